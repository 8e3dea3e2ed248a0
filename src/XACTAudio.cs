using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Spoids
{
	internal class AudioCue
	{
		private Cue cue;
		public AudioCue()
		{
		}
	}
	/// <summary>
	/// Static front that forwards every audio call to XACTAudio unchanged.
	/// </summary>
	internal class Audio
	{
        public static void playCue(string cueName)
        {
            XACTAudio.playCue(cueName);
        }
		public static void update()
		{
			XACTAudio.update();
		}
		public static void init()
		{
			XACTAudio.init();
		}
		public static void setSoundVolume(float volume)
		{
			XACTAudio.setSoundVolume(volume);
		}
		public static void setMusicVolume(float volume)
		{
			XACTAudio.setMusicVolume(volume);
		}
		public static float getMusicVolume()
		{
			return XACTAudio.getMusicVolume();
		}
		public static float getSoundVolume()
		{
			return XACTAudio.getSoundVolume();
		}
		public static void stopMusic()
		{
			XACTAudio.stopMusic();
		}
		public static void stopAll()
		{
			XACTAudio.stopAllActivity();
		}
		public static void stopSounds()
		{
			XACTAudio.stopSounds();
		}
		public static void stopInGameSounds()
		{
			XACTAudio.stopInGameSounds();
		}
		public static void pauseAll()
		{
			XACTAudio.pauseAll();
		}
		public static void unpauseAll()
		{
			XACTAudio.unPauseAll();
		}
		public static void pauseInGameAudio()
		{
			XACTAudio.pauseInGameAudio();
		}
		public static void resumeInGameAudio()
		{
			XACTAudio.resumeInGameAudio();
		}
		/// <summary>
		/// Routes to setXACTSoundVolume, which is a separate setting from setSoundVolume.
		/// </summary>
		public static void setSFXVolume(float vol)
		{
			XACTAudio.setXACTSoundVolume(vol);
		}
	}
	/// <summary>
	/// The XACT engine, wave bank and sound bank loaded from Content/XACT. The categories are
	/// "Music", "Default" (menu sounds) and "InGame" (towers, alerts and level events). The user's
	/// sound volume drives Default and InGame; the XACT sound level is a second factor on InGame
	/// only, which SoundControl lowers while a voice plays. Music here covers the Music category and
	/// the songs played through Music.
	/// </summary>
	static class XACTAudio
	{
		static AudioEngine engine;
		static WaveBank waveBank;
		static SoundBank soundBank;

		static AudioCategory musicCategory;
		static AudioCategory soundCategory;
		static AudioCategory inGameCategory;

		static float soundVolume = 1f;
		static float musicVolume = 1f;
		internal static float xactSoundVolume = 1f;

		/// <summary>
		/// Must run before the first update or cue.
		/// </summary>
		public static void init()
		{
			engine = new AudioEngine("Content/XACT/Spoids.xgs");
			waveBank = new WaveBank(engine, "Content/XACT/Wave Bank.xwb");
			soundBank = new SoundBank(engine, "Content/XACT/Sound Bank.xsb");

			musicCategory = engine.GetCategory("Music");
			soundCategory = engine.GetCategory("Default");
			inGameCategory = engine.GetCategory("InGame");
		}

		public static void update()
		{
			engine.Update();
		}

		public static void playCue(string cueName)
		{
			soundBank.PlayCue(cueName);
		}

		/// <summary>
		/// The caller keeps the cue and stops it; the looping cues (typing, heatRay, voltbolter)
		/// play until then.
		/// </summary>
		public static Cue playAndReturnCue(string cueName)
		{
			Cue cue = soundBank.GetCue(cueName);
			cue.Play();
			return cue;
		}

		public static void setSoundVolume(float volume)
		{
			soundVolume = volume;
			soundCategory.SetVolume(soundVolume);
			inGameCategory.SetVolume(soundVolume * xactSoundVolume);
		}

		public static void setMusicVolume(float volume)
		{
			musicVolume = volume;
			musicCategory.SetVolume(musicVolume);
			Music.setVolume(musicVolume);
		}

		public static float getSoundVolume()
		{
			return soundVolume;
		}

		public static float getMusicVolume()
		{
			return musicVolume;
		}

		/// <summary>
		/// Scales the in-game sounds on top of the sound volume, which it leaves unchanged.
		/// </summary>
		public static void setXACTSoundVolume(float volume)
		{
			xactSoundVolume = volume;
			inGameCategory.SetVolume(soundVolume * xactSoundVolume);
		}

		public static void stopMusic()
		{
			musicCategory.Stop(AudioStopOptions.Immediate);
			Music.stop();
		}

		public static void stopAllActivity()
		{
			stopMusic();
			stopSounds();
		}

		public static void stopSounds()
		{
			soundCategory.Stop(AudioStopOptions.Immediate);
			inGameCategory.Stop(AudioStopOptions.Immediate);
		}

		public static void stopInGameSounds()
		{
			inGameCategory.Stop(AudioStopOptions.Immediate);
		}

		public static void pauseAll()
		{
			musicCategory.Pause();
			soundCategory.Pause();
			inGameCategory.Pause();
			Music.pause();
		}

		public static void unPauseAll()
		{
			musicCategory.Resume();
			soundCategory.Resume();
			inGameCategory.Resume();
			Music.resume();
		}

		public static void pauseInGameAudio()
		{
			inGameCategory.Pause();
		}

		public static void resumeInGameAudio()
		{
			inGameCategory.Resume();
		}
	}
}
