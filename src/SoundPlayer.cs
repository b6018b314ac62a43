/*
 * Plays one-shot sound effects by instantiating a copy of a SoundPlayer prefab from Resources for
 * each sound. Clips are passed in directly or looked up by name or index in SoundList. A request
 * without a delay plays at once. A delayed request counts Delay down in Update and then plays.
 * Each copy survives scene loads and destroys itself once its AudioSource stops playing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
    static SoundPlayer instance = null;
    bool running;
    bool delayed;
    float Delay;
    float Volume;

    AudioSource audioSource;
    public AudioClip Clip {get; private set;}

    //Sound Player is a prefab - it gets serialized in and any changes on this script need to be saved to any prefab that uses the SoundPlayer component
    static SoundPlayer Create() {
        // The prefab is cached in the static field after the first load; if the load fails it
        // stays null, later calls try again, and PlaySound does nothing.
        if (instance == null) {
            instance = Resources.Load<SoundPlayer>("SoundPlayer");
        }
        return instance;
    }

    public static void PlaySound(string name, float volume = 1.0f) {
        AudioClip clip = SoundList.Instance[name];
        // A null clip from SoundList drops the request silently.
        if (clip != null) {
            PlaySound(clip, volume);
        }
    }

    public static void PlaySound(int index, float volume = 1.0f) {
        AudioClip clip = SoundList.Instance[index];
        if (clip != null) {
            PlaySound(clip, volume);
        }
    }

    public static void PlaySound(AudioClip sound, float volume = 1.0f) {
        SoundPlayer instance = Create();
        if (instance != null) {
            SoundPlayer player = Instantiate(instance);
            player.Clip = sound;
            player.Volume = volume;
            player.Play();
        }
    }

    public static void PlaySound(AudioClip sound, float delay, float volume = 1.0f) {
        SoundPlayer instance = Create();
        if (instance != null) {
            SoundPlayer player = Instantiate(instance);
            player.Clip = sound;
            player.Volume = volume;
            // Play is not called here; Update starts the sound when Delay reaches zero, e.g. a
            // delay of 0.5 with a 0.02 s frame time plays after 25 frames.
            player.Delay = delay;
            player.delayed = true;
        }
    }

    public static void PlaySound(string name, float delay, float volume = 1.0f) {
        AudioClip clip = SoundList.Instance[name];
        if (clip != null) {
            PlaySound(clip, delay, volume);
        }
    }

    void Play() {
        delayed = false;
        running = true;
        audioSource = GetComponent<AudioSource>();
        audioSource.PlayOneShot(Clip, Volume);
    }

	void Awake() {
		DontDestroyOnLoad (gameObject);
	}

    void Update() {
        // running is checked first, so a copy that has started never returns to the delay branch;
        // once its one-shot ends, isPlaying turns false and the copy is destroyed.
        if (running) {
            if (!audioSource.isPlaying) {
                Destroy(gameObject);
            }
        } else if (delayed) {
            Delay -= Time.deltaTime;
            if (Delay <= 0) {
                Play();
            }
        }
    }
}
