// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    static class GameSettings
    {
        public static float soundVolume = 1f;
        public static float musicVolume = 1f;
        public static bool vibration = true;
        public static bool tileSkip = false;
        public static bool isFullscreen = false;
        public static int windowWidth = 1280;
        public static int windowHeight = 720;
        public static float screenZoom = 1f;
    }
}
