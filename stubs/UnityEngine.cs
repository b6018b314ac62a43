// A stand-in for the Unity engine: only the members that src/ calls, plus the engine's part
// (Engine.Frame, Engine.LoadScene). It plays no sound: an AudioSource only keeps time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

#pragma warning disable 660, 661
public class Object {
	internal bool destroyed;
	public string name;

	// As in Unity, a destroyed object equals null.
	static bool Alive(Object o) => !(o is null) && !o.destroyed;
	public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
	public static bool operator !=(Object a, Object b) => !(a == b);

	// Copies a GameObject, or a component's GameObject and returns the copy's matching component.
	public static T Instantiate<T>(T original) where T : Object {
		GameObject source = original as GameObject ?? (original as Component).gameObject, copy = new GameObject(source.name);
		copy.components = source.components.Select(c => (Component)c.MemberwiseClone()).ToList();
		copy.components.ForEach(c => c.gameObject = copy);
		copy.components.ForEach(c => c.Call("Awake"));
		return (original is GameObject ? copy : (Object)copy.components[source.components.IndexOf(original as Component)]) as T;
	}

	public static void Destroy(Object obj) {
		GameObject g = (GameObject)obj;
		g.destroyed = true;
		g.components.ForEach(c => c.destroyed = true);
		Engine.scene.Remove(g);
	}

	public static void DestroyObject(Object obj) => Destroy(obj);

	public static void DontDestroyOnLoad(Object obj) => ((GameObject)obj).kept = true;

	public static T[] FindObjectsOfType<T>() where T : Object => Engine.scene.SelectMany(g => g.components).OfType<T>().ToArray();
}

public class GameObject : Object {
	internal List<Component> components = new();
	internal bool kept;

	public GameObject(string name) {
		this.name = name;
		Engine.scene.Add(this);
	}

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

	internal Component AddComponent(Type type) {
		foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>())
			if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
		Component c = (Component)Activator.CreateInstance(type);
		c.gameObject = this;
		components.Add(c);
		if (Engine.scene.Contains(this)) c.Call("Awake");
		return c;
	}

	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object {
	internal bool started;
	public GameObject gameObject { get; internal set; }
	public T GetComponent<T>() => gameObject.GetComponent<T>();
	internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class MonoBehaviour : Component { }

public class RequireComponent(Type type) : Attribute {
	public Type type = type;
}

public class AudioSource : Component {
	public AudioClip clip;
	public bool loop;
	public float volume = 1;
	float time, oneShotLeft;
	bool playing, paused;

	public bool isPlaying => playing || oneShotLeft > 0;

	// Plays from the start, or goes on where a Pause left it.
	public void Play() {
		if (!paused) time = 0;
		playing = clip != null;
		paused = false;
	}

	public void Stop() => playing = paused = false;

	public void Pause() => (paused, playing) = (true, false);

	public void PlayOneShot(AudioClip clip, float volumeScale) => oneShotLeft = clip.length;

	internal void Tick(float deltaTime) {
		oneShotLeft -= deltaTime;
		if (playing && (time += deltaTime) >= clip.length && !loop) Stop();
	}
}

public enum AudioDataLoadState { Unloaded, Loaded }

public class AudioClip : Object {
	public float length;
	public AudioDataLoadState loadState;

	// A silent placeholder clip, loaded.
	public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
		new AudioClip { name = name, length = (float)lengthSamples / frequency, loadState = AudioDataLoadState.Loaded };

	public void UnloadAudioData() => loadState = AudioDataLoadState.Unloaded;
}

public static class PlayerPrefs {
	static readonly Dictionary<string, float> floats = new();
	public static void SetFloat(string key, float value) => floats[key] = value;
	public static float GetFloat(string key) => floats.GetValueOrDefault(key);
	public static bool HasKey(string key) => floats.ContainsKey(key);
	public static void DeleteAll() => floats.Clear();
}

public static class Debug {
	public static void Log(object message) => Console.WriteLine(message);
}

public static class Time {
	public static float deltaTime;
}

// There are no asset files: a prefab is made from the script class of that name, outside the scene.
public static class Resources {
	public static Object Load(string path) {
		GameObject prefab = new GameObject(path);
		Engine.scene.Remove(prefab);
		prefab.AddComponent(Type.GetType(path));
		return prefab;
	}

	public static T Load<T>(string path) where T : Object => ((GameObject)Load(path)).GetComponent<T>();
}

// The engine's part, which no script calls.
public static class Engine {
	internal static readonly List<GameObject> scene = new();

	// Moves audio time on, then calls each script's Start once before its first Update.
	public static void Frame(float deltaTime) {
		Time.deltaTime = deltaTime;
		foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>()) source.Tick(deltaTime);
		// Where() skips a script destroyed earlier in the frame.
		foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>().Where(s => !s.destroyed)) {
			if (!script.started) {
				script.started = true;
				script.Call("Start");
			}
			script.Call("Update");
		}
	}

	// Destroys every object that DontDestroyOnLoad did not keep.
	public static void LoadScene() {
		foreach (GameObject g in scene.Where(g => !g.kept).ToList()) Object.Destroy(g);
	}
}
