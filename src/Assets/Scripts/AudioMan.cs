/*
 * A singleton, created on first use, that survives scene loads and plays named sound clips through
 * one AudioSource. Tracks are registered by name, and a later track with the same name replaces
 * the earlier one. play looks up the name and checks the sound option, then starts a coroutine
 * that waits out the delay before PlayOneShot. Reset empties the track table but keeps the
 * instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum TrackType
{
	SFX
}

public class AudioTrack
{
	public string Name;
	public AudioClip Clip;
	public TrackType Type;
	public float Volume;

	public AudioTrack(string name, AudioClip clip, TrackType type, float volume)
	{
		Name = name;
		Clip = clip;
		Type = type;
		Volume = volume;
	}
}

public class AudioMan : MonoBehaviour
{
	private static AudioMan instance;
	private Dictionary<string, AudioTrack> tracks = new Dictionary<string, AudioTrack>();
	private AudioSource source;

	public static AudioMan GetInstance()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("AudioMan");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<AudioMan>();
			instance.source = go.AddComponent<AudioSource>();
		}
		return instance;
	}

	public static void Reset()
	{
		GetInstance().tracks.Clear();
	}

	public void addTrack(AudioTrack track)
	{
		tracks[track.Name] = track;
	}

	public void play(string name, float delay = 0f)
	{
		AudioTrack track;
		// An unknown name does nothing. The sound option is read when play is called, not when a
		// delayed clip starts.
		if (DataManager.Options.SoundEnabled && tracks.TryGetValue(name, out track))
		{
			StartCoroutine(playAfter(track, delay));
		}
	}

	IEnumerator playAfter(AudioTrack track, float delay)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		source.PlayOneShot(track.Clip, track.Volume);
	}
}
