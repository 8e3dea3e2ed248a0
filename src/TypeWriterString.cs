// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class TypeWriterString
    {
        public TypeWriterString() { }
        public void init(char[] text, Vector2 pos, int a, int b, bool c, Color color) { }
        public void play() { }
        public void finish() { }
        public bool isDone() { return true; }
        public bool update(int milliseconds) { return false; }
        public void draw(float scale, bool levelSelect, float alpha) { }
    }
}
