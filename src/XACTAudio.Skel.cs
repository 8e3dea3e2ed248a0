// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    static class XACTAudio
    {
        public static void init() { }
        public static void update() { }
        public static void playCue(string cueName) { }
        public static Microsoft.Xna.Framework.Audio.Cue playAndReturnCue(string cueName) { return null; }
        public static void setSoundVolume(float v) { }
        public static void setMusicVolume(float v) { }
        public static float getSoundVolume() { return 1f; }
        public static float getMusicVolume() { return 1f; }
        public static void setXACTSoundVolume(float v) { }
        public static void stopMusic() { }
        public static void stopAllActivity() { }
        public static void stopSounds() { }
        public static void stopInGameSounds() { }
        public static void pauseAll() { }
        public static void unPauseAll() { }
        public static void pauseInGameAudio() { }
        public static void resumeInGameAudio() { }
    }
}
