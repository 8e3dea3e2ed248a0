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
}
