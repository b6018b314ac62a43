using UnityEngine;

/// <summary>
/// A copy of the "MusicFade" prefab moves MusicManager's Volume, which never writes the setting,
/// from where it starts to where it ends over the fade time, and then removes itself.
/// </summary>
public class MusicFade : MonoBehaviour {
	float fromVolume;
	float toVolume;
	float fadeTime;
	float elapsed;

	/// <summary>
	/// Fades from the current volume down to 0, which stops the music.
	/// </summary>
	public void Stop(float fadeTime) {
		fromVolume = MusicManager.Instance.Volume;
		this.fadeTime = fadeTime;
	}

	/// <summary>
	/// Fades from 0 up to the volume given, which starts the music again.
	/// </summary>
	public void Play(float volume, float fadeTime) {
		toVolume = volume;
		this.fadeTime = fadeTime;
	}

	void Update() {
		elapsed += Time.deltaTime;
		float done = System.Math.Min (1f, elapsed / fadeTime);
		MusicManager.Instance.Volume = fromVolume + (toVolume - fromVolume) * done;
		if (done >= 1) {
			Destroy (gameObject);
		}
	}
}
