/*
 * A menu entry that draws a fixed character array centered at the position and color the menu
 * passes to draw. init registers it with the menu at its index and sets the text, and it must run
 * before draw.
 */
using Microsoft.Xna.Framework;

namespace Spoids
{
    class CenteredMediumTextMenuItem : MenuItem
    {
        private char[] text;

        #region Constructors
        public CenteredMediumTextMenuItem()
        { }
        #endregion

        #region Init
        public void init(Menu m, int index, char[] txt)
        {
            base.init(m, index);
            this.text = txt;
        }
        #endregion

        #region Draw

        public override void draw(Vector2 pos, Color c)
        {
            StringToLargeTexture.drawCentered(text, 0.65f, pos, false, c);
        }
        #endregion
    }
}
