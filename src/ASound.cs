/*
 * Plays background music and sound effects through two AudioSources, with static methods that
 * reach the instance stored in Current by Awake. Music tracks fade in, start fading out the fade
 * duration before the clip ends, and move to the next track in a loop one second after the end.
 * Effects can play at once or be queued with a start time, and Update plays them once that time
 * has passed.
 */
using System.Collections.Generic;
using ProtectedSystem;
using UnityEngine;

public class ASound : MonoBehaviour
{
	public AudioSource MusicSource;
	public AudioSource EffectSource;

	public AudioClip[] Musics;
	public float MusicVolume;

	public SoundItem[] Effects;
	public SoundPack Sounds;

	/// <summary>
	/// Set in Awake, so the static methods only work once an instance has woken.
	/// </summary>
	public static ASound Current;
	private float _nextMusic;
	private int _currentMusic;
	private static bool _needEvent;
	/// <summary>
	/// Static queue of delayed effects that Update drains. _needEvent lets Update skip the loop
	/// when the queue is empty.
	/// </summary>
	private static List<SoundEvent> _events=new List<SoundEvent>();

	private float _volumeMusicST, _volumeMusicDT;
	private bool _volimePlay;
	private float _volumeMusicStopTime;

	public void Awake()
	{
		Current=this;
	}

	public void Start()
	{
		PlayDefaultMusic();
	}

	/// <summary>
	/// Plays the first effect whose Name matches and returns its clip length. It returns 0 when
	/// scale is zero or below or no effect matches.
	/// </summary>
	public static float PlayEffect(string name, float scale=1)
	{
		if (scale<=.0f) return .0f;
		foreach (var item in Current.Effects)
		{
			if (item.Name==name)
			{
				Current.EffectSource.PlayOneShot(item.Clip, scale.Between(.01f, 1));
				return item.Clip.length;
			}
		}
		Debug.LogWarning("Effect not found");
		return .0f;
	}

	/// <summary>
	/// A time already in the past plays the effect at once. Otherwise it queues the effect and
	/// returns the clip length straight away.
	/// </summary>
	public static float AddPlayEffect(string name, float time, float scale=1)
	{
		if (scale<=.0f) return .0f;
		if (time<Time.time) return PlayEffect(name, scale);
		Debug.Log("Play sound: "+name+" Scale: "+scale);
		foreach (var item in Current.Effects)
		{
			if (item.Name==name)
			{
				_events.Add(new SoundEvent {Clip=item.Clip, PlayTime=time, Scale=scale.Between(.01f, 1)});
				_needEvent=true;
				return item.Clip.length;
			}
		}
		Debug.LogWarning("Effect not found");
		return .0f;
	}

	public static float Play(string name)
	{
		return Current.Sounds.Play(name);
	}

	public static void PlayClip(AudioClip clip)
	{
		Current.EffectSource.PlayOneShot(clip);
	}

	public static bool IsPlaying()
	{
		return Current.EffectSource.isPlaying;
	}

	public static void Stop()
	{
		Current.EffectSource.Stop();
	}

	public static void PlayDefaultMusic()
	{
		PlayMusic(Random.Range(0, Current.Musics.Length), 3);
	}

	public static void PlayNextMusic()
	{
		int index=Current._currentMusic+1;
		// Wraps from the last track back to track 0.
		if (index>=Current.Musics.Length) index=0;
		PlayMusic(index, 3);
	}

	public static void PlayMusic(int index, float duration=0)
	{
		// Stop runs before the index check, so an out-of-range index leaves the music silent and
		// schedules nothing.
		Current.MusicSource.Stop();
		if (index<0 || index>=Current.Musics.Length) return;
		Current.MusicSource.clip=Current.Musics[index];
		Current.MusicSource.Play();
		Current._volimePlay=true;
		Current._volumeMusicST=Time.time;
		Current._volumeMusicDT=duration;
		// Starts the fade-out the fade duration before the clip ends. For example, a 120 s clip
		// with a 3 s fade starts fading at 117 s.
		Current._volumeMusicStopTime=Time.time+Current.Musics[index].length-duration;
		Current._currentMusic=index;
		Current._nextMusic=Time.time+Current.Musics[index].length+1;
	}

	public static void StopMusic(float duration=0)
	{
		Current._volumeMusicST=Time.time;
		Current._volumeMusicDT=duration;
		Current._volimePlay=false;
	}

	public void Update()
	{
		if (_volumeMusicST+_volumeMusicDT>=Time.time)
		{
			// Ramps volume linearly over _volumeMusicDT. With a 3 s fade, 1.5 s in, it reaches
			// half of MusicVolume, rising or falling.
			MusicSource.volume=_volimePlay ? Mathf.Min(MusicVolume, MusicVolume*((Time.time-_volumeMusicST)/_volumeMusicDT)) : Mathf.Max(0, MusicVolume*(1-(Time.time-_volumeMusicST)/_volumeMusicDT));
		}
		else if (_volumeMusicST!=0)
		{
			// Zero marks the fade as finished, so this final step runs only once per fade.
			_volumeMusicST=0;
			if (_volimePlay)
			{
				MusicSource.volume=MusicVolume;
			}
			else
			{
				MusicSource.Stop();
			}
		}

		if (_volumeMusicStopTime!=0 && _volumeMusicStopTime<Time.time)
		{
			_volumeMusicStopTime=0;
			StopMusic(_volumeMusicDT);
		}

		if (_nextMusic!=0 && _nextMusic<Time.time)
		{
			PlayNextMusic();
		}

		if (_needEvent)
		{
			// Walks the queue backwards so that RemoveAt does not skip the next entry.
			for (int i=_events.Count-1; i>=0; i--)
			{
				if (_events[i].PlayTime<Time.time)
				{
					Current.EffectSource.PlayOneShot(_events[i].Clip, _events[i].Scale);
					_events.RemoveAt(i);
				}
			}
			_needEvent=_events.Count!=0;
		}
	}
}
