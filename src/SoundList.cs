using UnityEngine;

/// <summary>
/// The clips that SoundPlayer plays by name or by index, set on it in the scene. Each indexer
/// gives null where there is no such clip.
/// </summary>
public class SoundList : MonoBehaviour {
	public AudioClip[] Clips;

	public static SoundList Instance {
		get; private set;
	}

	void Awake() {
		Instance = this;
	}

	public AudioClip this[string name] {
		get {
			return System.Array.Find (Clips, clip => clip.name == name);
		}
	}

	public AudioClip this[int index] {
		get {
			return index >= 0 && index < Clips.Length ? Clips [index] : null;
		}
	}
}
