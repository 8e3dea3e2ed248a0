// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    static class SoundControl
    {
        public static void update(int milliseconds) { }
        public static void dimInGameAudio() { }
        public static void normalizeInGameAudio() { }
    }
}
