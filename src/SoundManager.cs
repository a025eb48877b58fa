/*
 * Keeps a pool of AudioSources, MaxGroups groups of GroupSize each, made as child objects in
 * Start, and plays each SOUND through the next source of the group its Sounds entry names. Start
 * also builds a table from enum value to Sounds index and plays entries marked PlayOnStart.
 * Callers use the static Play, which does nothing while PDSound reports sound off or before Awake
 * has registered the instance. On and SoundOn set every pooled source's volume to 1 or 0.
 */
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public enum SOUND { BACKGROUND, CLICK, ZOMBIE_MISS, GAME_OVER, GOLD_BONE_HIT, ANIMAL_HIT, LAUNCH, LIMB_HIT, POWER_PICKUP, SLICE, PERFECT, GORE1, GORE2, GORE3, BARREL_LAUNCH, HEADSHOT };

	[Serializable]
	public class Sound
	{
		public SOUND Name;
		public AudioClip Clip;
		public bool Loop;
		public bool PlayOnStart;
		public int Group;
		public AudioSource CurrentSource;
	}
	public Sound[] Sounds;

	public int MaxGroups = 10;
	public int GroupSize = 5;

	/// <summary>
	/// Holds pool of audio sources.
	/// </summary>
	private AudioSource[][] _sourceGroup;
	private int[]			_groupSourceIndex;
	
	/// <summary>
	/// Singleton.
	/// </summary>
	/// <value>The SoundManager instance.</value>
	private static SoundManager _instance = null;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		_instance = this;
	}

	void Destroy()
	{
		_instance = null;
	}

	/// <summary>
	/// Holds, for each SOUND value, its index in Sounds or -1 if no entry names it; a name listed
	/// twice maps to its last entry.
	/// </summary>
	private static int[]	_SoundEnumToIndex;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		int		rawSize;
		int		s;

		_sourceGroup = new AudioSource[MaxGroups][];
		_groupSourceIndex = new int[MaxGroups];

		for (int g = 0; g < MaxGroups; g++)
		{
			_groupSourceIndex[g] = 0;		// No sources running. Start playing at 0.

			_sourceGroup[g] = new AudioSource[GroupSize];
			for (int i = 0; i < GroupSize; i++)
			{
				GameObject go = new GameObject("Group" + g + " - " + i);
				go.transform.parent = transform;
				_sourceGroup[g][i] = go.AddComponent<AudioSource>();
				_sourceGroup[g][i].playOnAwake = false;
			}
		}

		// A very fast way to key into the Sounds array. Essentially a hash table. :)
		rawSize = Enum.GetValues(typeof(SOUND)).Length;
		_SoundEnumToIndex = new int[rawSize];
		for (s = 0; s < rawSize; s++)
		{
			_SoundEnumToIndex[s] = -1;
		}
		for (s = 0; s < Sounds.Length; s++)
		{
			_SoundEnumToIndex[(int)Sounds[s].Name] = s;

			if (Sounds[s].PlayOnStart)
			{
				Play(Sounds[s].Name);
			}
		}
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
	}
	
	public void PlaySound(SOUND sound)
	{
		AudioSource source = null;
		Sound soundData = Sounds[_SoundEnumToIndex[(int)sound]];
		
		// A looping sound whose last source is still playing is not restarted, so repeated calls
		// keep one copy of a background loop.
		if (soundData.Loop && soundData.CurrentSource != null && soundData.CurrentSource.isPlaying)
		{
			return;
		}

		// Sources in a group are handed out in turn: with GroupSize 5, calls use sources 0 to 4
		// and the sixth call reuses 0, cutting off whatever it still plays.
		source = _sourceGroup[soundData.Group][_groupSourceIndex[soundData.Group]];
		_groupSourceIndex[soundData.Group]++;
		if (_groupSourceIndex[soundData.Group] >= GroupSize)
		{
			_groupSourceIndex[soundData.Group] = 0;
		}

		if (source != null)
		{
			source.clip = soundData.Clip;
			source.loop = soundData.Loop;
			source.Play();

			soundData.CurrentSource = source;
		}
	}

	public void On(bool on)
	{
		for (int g = 0; g < MaxGroups; g++)
		{
			for (int i = 0; i < GroupSize; i++)
			{
				_sourceGroup[g][i].volume = on ? 1 : 0;
			}
		}
	}

	/// <summary>
	/// Play the specified sound.
	/// </summary>
	/// <param name="sound">Sound.</param>
	public static void Play(SOUND sound)
	{
		if (PDSound.IsSoundOn() && _instance != null)
		{
			_instance.PlaySound(sound);
		}
	}

	public static void SoundOn(bool on)
	{
		_instance.On(on);
	}
}
