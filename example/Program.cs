// The start: does the engine's part (scenes, frames) and calls each job.
using System;
using UnityEngine;
using static MusicManager;
using static SoundPlayer;
using static UnityEngine.Engine;

GameObject music = new GameObject("Music");
// At 10 samples a second, 100 samples make a 10 s clip.
music.AddComponent<AudioSource>().clip = AudioClip.Create("Theme", 100, 1, 10, false);
music.AddComponent<MusicManager>();
Frame(0.1f); Print("Start");
LoadScene();
// A second manager, made after the load, lets the next line show how many survive.
new GameObject("Music").AddComponent<MusicManager>();
Console.WriteLine($"Managers after a scene load and a copy: {Count<MusicManager>()}");
Pause(); Print("Pause");
Resume(); Print("Resume");
Stop(); Print("Stop");
Play(); Print("Play");
SetVolume(0); Print("SetVolume(0)");
SetVolume(0.8f); Print("SetVolume(0.8)");
Instance.Volume = 0.3f; Print("Volume = 0.3");

// Click is 1 sample and Bell 5, so they last 0.1 s and 0.5 s.
new GameObject("Sounds").AddComponent<SoundList>().Clips = new[] { AudioClip.Create("Click", 1, 1, 10, false), AudioClip.Create("Bell", 5, 1, 10, false) };
PlaySound("Click");
PlaySound(1);
PlaySound(SoundList.Instance[0], 0.5f);
PlaySound("Bell", 0.3f, 1f);
PlaySound("Missing");
// Frame(0.1f) runs after each print, so frame 0 is counted before any time passes and frame 10
// after 1 s.
for (int frame = 0; frame <= 10; frame++, Frame(0.1f)) Console.WriteLine($"Frame {frame}: {Count<SoundPlayer>()} sound copies");

Instance.FadeStop(0.5f);
for (int frame = 1; frame <= 12; frame++) {
	// Reached after six 0.1 s frames, 0.6 s after FadeStop.
	if (frame == 7) Instance.FadePlay(0.5f);
	Frame(0.1f); Print($"Fade, frame {frame}");
}

// Counts only components on objects in the scene, so prefabs and destroyed objects are left out.
static int Count<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().Length;
static void Print(string job) => Console.WriteLine($"{job}: IsPlaying {IsPlaying}, Volume {Instance.Volume}, GetVolume {GetVolume()}");
