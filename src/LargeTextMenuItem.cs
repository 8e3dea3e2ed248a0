/*
 * A menu entry that keeps the character array given to init and renders it with the large-text
 * renderer at whatever position and colour draw receives.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class LargeTextMenuItem : MenuItem
    {
        private char[] text;

        public LargeTextMenuItem()
        {
        }

        public void init(Menu m, int index, char[] txt)
        {
            base.init(m, index);
            text = txt;
        }

        public override void draw(Vector2 pos, Color c)
        {
            StringToLargeTexture.draw(text, pos, false, c);
        }
    }
}
