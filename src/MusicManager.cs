/*
 * Keeps a single looping music player alive across scene loads and exposes static calls that
 * forward to it. Awake claims the static Instance for the first copy and destroys later ones.
 * Start applies the saved PlayerPrefs volume, or BaseVolume, and plays only if that is above zero.
 * Volume changes start or stop playback depending on whether the level is above zero. FadeStop
 * records the current volume so a later FadePlay can fade back to it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour {
	AudioSource audioSource;
    /// <summary>
    /// Set only by FadeStop; FadePlay uses it as its target, so before any FadeStop it holds 0.
    /// </summary>
    float fadeStopVolume;
    GameObject musicFader;

	public float BaseVolume = 0.5f;

	public static MusicManager Instance {
		get; private set;
	}

	void Awake() {
		// Only the first copy survives; duplicates created by reloaded scenes destroy themselves,
		// so the static calls keep reaching the first one.
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			DestroyObject(gameObject);
		}
	}

	void Start() {
		audioSource = GetComponent<AudioSource>();
		if (audioSource != null) {
			audioSource.loop = true;
			audioSource.volume = _GetVolume ();
			if (audioSource.volume > 0) {
				audioSource.Play ();
			}
		}
	}

    public static bool IsPlaying {
        get {
            return Instance != null && Instance.audioSource != null ?
                Instance.audioSource.isPlaying : false;
        }
    }

	void _Play() {
		if (audioSource != null) {
			AudioClip clip = audioSource.clip;
			// Playback is skipped while the clip's audio data is not yet loaded, and the call is
			// not retried here.
			if (!audioSource.isPlaying && clip != null &&
				clip.loadState == AudioDataLoadState.Loaded) {
				audioSource.Play ();
			}
		}
	}

	void _Stop() {
		if (audioSource != null) {
			if (audioSource.isPlaying) {
				audioSource.Stop ();
			}
		}
	}

	void _Pause() {
		if (audioSource != null) {
			if (audioSource.isPlaying) {
				audioSource.Pause ();
			}
		}
	}

	void _SetVolume(float volume, bool save = true) {
		if (save) {
			PlayerPrefs.SetFloat ("MusicVolume", volume);
		}
		if (audioSource != null) {
			audioSource.volume = volume;
			// A volume of zero stops rather than pauses, so raising it again starts the clip over
			// through _Play.
			if (audioSource.volume > 0) {
				_Play ();
			}
			else {
				_Stop ();
			}
		}
		else {
			Debug.Log ("AudioSource not set yet!");
		}
	}

	float _GetVolume() {
		if (PlayerPrefs.HasKey ("MusicVolume")) {
			return PlayerPrefs.GetFloat ("MusicVolume");
		}
		return BaseVolume;
	}

	public float Volume {
		get {
			return audioSource != null ? audioSource.volume : 0;
		}
		// Unlike SetVolume, this setter never writes PlayerPrefs, so the change is not kept for
		// the next run.
		set {
			if (audioSource != null) {
				audioSource.volume = value;
				if (audioSource.volume > 0) {
					_Play ();
				}
				else {
					_Stop ();
				}
			}
		}
	}

    GameObject MusicFader {
        get {
            // The prefab is loaded from Resources once and cached; each fade instantiates a fresh
            // copy of it.
            if (musicFader == null) {
                musicFader = Resources.Load("MusicFade") as GameObject;
            }
            return musicFader;
        }
    }

    public void FadeStop(float fadeTime = 0.5f) {
        fadeStopVolume = Volume;

        GameObject musicFade = Instantiate(MusicFader);
        musicFade.GetComponent<MusicFade>().Stop(fadeTime);
    }

    public void FadePlay(float fadeTime = 0.5f) {
        GameObject musicFade = Instantiate(MusicFader);
        musicFade.GetComponent<MusicFade>().Play(fadeStopVolume, fadeTime);
    }

    public static void Play() {
		if (Instance != null) {
			Instance._Play ();
		}
	}

	public static void Stop() {
		if (Instance != null) {
			Instance._Stop ();
		}
	}

	public static void Pause() {
		if (Instance != null) {
			Instance._Pause ();
		}
	}

	public static void Resume() {
		if (Instance != null) {
			Instance._Play ();
		}
	}

	public static void SetVolume(float volume, bool save = true) {
		if (Instance != null) {
			Instance._SetVolume (volume, save);
		}
	}

	/// <summary>
	/// Returns the saved or default volume, not the live source volume that the Volume property
	/// reports.
	/// </summary>
	public static float GetVolume() {
		return Instance != null ? Instance._GetVolume () : 0;
	}
}
