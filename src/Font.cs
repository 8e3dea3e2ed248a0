// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    static class Font
    {
        public static void draw(string asset, string text, Vector2 pos, Color c) { }
        public static void draw(string asset, string text, Vector2 pos, bool centered, float angle, Color c) { }
        public static void draw(string asset, string text, Vector2 pos, bool centered, float angle, float scale, Color c) { }
    }
}
