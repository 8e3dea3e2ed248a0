// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class SoundVisuals
    {
        public static bool isPlaying;
        public SoundVisuals(Color c1, Color c2, Color c3, Vector2 lowerLeft, float height, float width, float barSize) { }
        public void update(int milliseconds, bool b) { }
        public bool isTransmittingVoice(bool b) { return false; }
        public void draw(float alpha) { }
    }
}
