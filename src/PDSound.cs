/*
 * Stores the sound and music on/off switches in PlayerPrefs as 1 or 0, treating a missing key as
 * on. Each toggle writes the flipped value and returns it as read back.
 */
using UnityEngine;
public class PDSound
{
	static string PD_SOUND_STATUS = "PD_SOUND_STATUS";
	static string PD_MUSIC_STATUS = "PD_MUSIC_STATUS";
	
	public static bool IsSoundOn() { return PlayerPrefs.GetInt(PD_SOUND_STATUS, 1) == 1; }
	public static void SetSoundOn(bool on) { PlayerPrefs.SetInt(PD_SOUND_STATUS, on ? 1 : 0); }
	public static bool ToggleSound()
	{
		if (IsSoundOn())
			SetSoundOn(false);
		else
			SetSoundOn(true);
		return IsSoundOn();
	}
	
	public static bool IsMusicOn() { return PlayerPrefs.GetInt(PD_MUSIC_STATUS, 1) == 1; }
	public static void SetMusicOn(bool on) { PlayerPrefs.SetInt(PD_MUSIC_STATUS, on ? 1 : 0); }
	public static bool ToggleMusic()
	{
		if (IsMusicOn())
			SetMusicOn(false);
		else
			SetMusicOn(true);
		return IsMusicOn();
	}
}
