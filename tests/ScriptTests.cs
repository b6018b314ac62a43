/*
 * Each test rebuilds its objects, because Engine's scene list and PlayerPrefs are static and would
 * otherwise carry over between tests. The constructor empties both. The helpers build a started
 * MusicManager or a two-clip SoundList. Each test moves time only through Frame, then checks
 * IsPlaying, volumes or which SoundPlayer copies remain.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MusicManager;
using static SoundPlayer;
using static UnityEngine.Engine;
using static UnityEngine.Object;

// One class: the engine stand-in is static.
public class ScriptTests {
	public ScriptTests() {
		// An object with several components is destroyed once for each of them, which only sets
		// the flags again and does nothing on the repeated Remove.
		foreach (Component component in FindObjectsOfType<Component>()) Destroy(component.gameObject);
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// At 10 samples a second the clip lasts tenths/10 seconds, so Clip("Bell", 5) is 0.5 s.
	/// </summary>
	static AudioClip Clip(string name, int tenths) => AudioClip.Create(name, tenths, 1, 10, false);

	static MusicManager NewManager() {
		GameObject music = new GameObject("Music");
		music.AddComponent<AudioSource>().clip = Clip("Theme", 10);
		MusicManager manager = music.AddComponent<MusicManager>();
		// Runs the new scripts' Start once, so the manager has started before the test uses it.
		Frame(0.1f);
		return manager;
	}

	static void NewSoundList() =>
		new GameObject("Sounds").AddComponent<SoundList>().Clips = new[] { Clip("Click", 1), Clip("Bell", 5) };

	static string[] Playing() =>
		FindObjectsOfType<SoundPlayer>().Where(p => p.GetComponent<AudioSource>().isPlaying).Select(p => p.Clip.name).ToArray();

	[Fact]
	public void OneManagerSurvivesSceneLoads() {
		MusicManager first = NewManager();
		LoadScene();
		// The stub's == treats a destroyed object as null, so this expects the second manager to
		// be destroyed.
		Assert.True(NewManager() == null);
		Assert.Equal(new[] { first }, FindObjectsOfType<MusicManager>());
	}

	[Theory]
	[InlineData(null, 0.5f, true)]
	[InlineData(0.2f, 0.2f, true)]
	[InlineData(0f, 0f, false)]
	public void StartLoopsAtTheSavedVolume(float? saved, float volume, bool playing) {
		if (saved.HasValue) PlayerPrefs.SetFloat("MusicVolume", saved.Value);
		NewManager();
		// Theme lasts 1 s, and Tick stops a source that is not looping at the clip's end, so
		// IsPlaying after 1.5 s needs loop set.
		Frame(1.5f);
		Assert.Equal(volume, Instance.Volume);
		Assert.Equal(playing, IsPlaying);
		SetVolume(0.4f);
		Assert.True(IsPlaying);
	}

	[Fact]
	public void PlayStopPauseAndResume() {
		NewManager();
		Pause();
		Assert.False(IsPlaying);
		Resume();
		Assert.True(IsPlaying);
		Stop();
		Assert.False(IsPlaying);
		Play();
		Assert.True(IsPlaying);
		Stop();
		Instance.GetComponent<AudioSource>().clip.UnloadAudioData();
		Play();
		Assert.False(IsPlaying);
	}

	[Fact]
	public void SetVolumeSavesAndVolumeNever() {
		NewManager();
		SetVolume(0);
		Assert.False(IsPlaying);
		SetVolume(0.8f);
		SetVolume(0.3f, false);
		Assert.Equal(0.3f, Instance.Volume);
		Instance.Volume = 0;
		Assert.False(IsPlaying);
		Instance.Volume = 0.6f;
		Assert.True(IsPlaying);
		Assert.Equal(0.8f, GetVolume());
	}

	[Fact]
	public void PlaySoundByNameIndexOrClip() {
		NewSoundList();
		PlaySound("Missing");
		PlaySound(2);
		Assert.Empty(FindObjectsOfType<SoundPlayer>());
		PlaySound("Click");
		PlaySound(1);
		PlaySound(SoundList.Instance[0], 0.5f);
		// Click lasts 0.1 s and Bell 0.5 s, so after 0.2 s only Bell is expected, and after 0.6 s
		// no copies.
		Assert.Equal(new[] { "Click", "Bell", "Click" }, Playing());
		Frame(0.2f);
		Assert.Equal(new[] { "Bell" }, Playing());
		Frame(0.4f);
		Assert.Empty(FindObjectsOfType<SoundPlayer>());
	}

	[Fact]
	public void PlaySoundAfterADelay() {
		NewSoundList();
		PlaySound("Bell", 0.3f, 1f);
		PlaySound(SoundList.Instance[0], 0f, 1f);
		Assert.Empty(Playing());
		Frame(0.2f);
		// Click has no delay and ends at 0.1 s. Bell starts at 0.3 s and ends at 0.8 s, so it
		// alone plays at 0.4 s and is gone by 1.0 s.
		Assert.Equal(new[] { "Click" }, Playing());
		Frame(0.2f);
		Assert.Equal(new[] { "Bell" }, Playing());
		Frame(0.6f);
		Assert.Empty(FindObjectsOfType<SoundPlayer>());
	}

	[Fact]
	public void FadeStopThenFadePlay() {
		NewManager();
		Instance.FadeStop(1f);
		Frame(0.5f);
		// The fade runs from 0.5 to 0 over 1 s: 0.5 + (0 - 0.5) * 0.5 = 0.25.
		Assert.Equal(0.25f, Instance.Volume);
		Frame(0.5f);
		Assert.False(IsPlaying);
		Assert.False(PlayerPrefs.HasKey("MusicVolume"));
		Instance.FadePlay(1f);
		Frame(0.5f);
		Assert.True(IsPlaying);
		Frame(0.5f);
		// At done = 1 the fade reaches 0.5 and destroys its own object.
		Assert.Equal(0.5f, Instance.Volume);
		Assert.Empty(FindObjectsOfType<MusicFade>());
	}
}
