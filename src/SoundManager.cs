using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alritix.AOM
{
	/// <summary>
	/// Plays the sound effects and the scene's music, and keeps the player's sound and music
	/// switches. It lives through scene loads; each scene hands it its music source in bgm.
	/// Every sound effect is a child AudioSource named after its SoundType.
	/// </summary>
	public class SoundManager : MonoBehaviour
	{
	#region Fields

		public const string PP_MUSIC_ON = "PP_MUSIC_ON";
		public const string PP_SOUND_ON = "PP_SOUND_ON";

		public static SoundManager instance;

		/// <summary>
		/// The music source of the current scene; null between scenes.
		/// </summary>
		public AudioSource bgm;

		private bool musicOn;
		private bool soundOn;

	#endregion Fields

		#region ScriptLife cycle
		private void Awake()
		{
			instance = this;
			DontDestroyOnLoad(gameObject);

			musicOn = PlayerPrefs.GetInt(PP_MUSIC_ON, 1) == 1;
			soundOn = PlayerPrefs.GetInt(PP_SOUND_ON, 1) == 1;
		}
		#endregion ScriptLife cycle

		#region Music
		/// <summary>
		/// Applies the music switch to a newly handed bgm.
		/// </summary>
		public void FixBGM()
		{
			bgm.mute = !musicOn;
		}

		/// <summary>
		/// Starts the music of that type: SoundType.bgm is the scene's own music, another type
		/// its child source. Music that is switched off plays muted.
		/// </summary>
		public void PlayBgmWithType(SoundType type)
		{
			AudioSource music = type == SoundType.bgm ? bgm : SourceWithType(type);
			music.mute = !musicOn;
			music.Play();
		}

		/// <summary>
		/// The button of the setting menu: turns the music on or off, saves it and writes the new
		/// state on the button's label.
		/// </summary>
		public void SwitchMusicOnOff(Text t)
		{
			musicOn = !musicOn;
			PlayerPrefs.SetInt(PP_MUSIC_ON, musicOn ? 1 : 0);

			if (bgm != null)
			{
				bgm.mute = !musicOn;
			}

			t.text = musicOn ? "ON" : "OFF";
		}
		#endregion Music

		#region Sound
		/// <summary>
		/// Plays the sound effect of that type when sound is on.
		/// </summary>
		public void PlaySoundWithType(SoundType type)
		{
			if (soundOn)
			{
				SourceWithType(type).Play();
			}
		}

		/// <summary>
		/// Stops every sound effect that is playing.
		/// </summary>
		public void StopSound()
		{
			foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
			{
				source.Stop();
			}
		}

		/// <summary>
		/// The button of the setting menu: turns the sound effects on or off, saves it and writes
		/// the new state on the button's label.
		/// </summary>
		public void SwitchSoundOnOff(Text t)
		{
			soundOn = !soundOn;
			PlayerPrefs.SetInt(PP_SOUND_ON, soundOn ? 1 : 0);

			if (!soundOn)
			{
				StopSound();
			}

			t.text = soundOn ? "ON" : "OFF";
		}

		private AudioSource SourceWithType(SoundType type)
		{
			return transform.FindChild(type.ToString()).GetComponent<AudioSource>();
		}
		#endregion Sound
	}
}
