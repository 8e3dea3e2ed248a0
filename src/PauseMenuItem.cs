/*
 * A pause-menu entry whose label is chosen by its menu index: 0 shows Resume, 1 shows Restart, and
 * 4 shows Abort. The label is drawn centered at 0.9 scale, and a hover pass is layered on top of
 * it.
 */
using Microsoft.Xna.Framework;

namespace Spoids
{
    class PauseMenuItem : MenuItem
    {
        private static char[] Resume = "Resume".ToCharArray();
        private static char[] Restart = "Restart".ToCharArray();
        private static char[] Options = "Options".ToCharArray();
        private static char[] Quit = "Abort".ToCharArray();
        private const string image = "levelSelectionBox";

        public override void init(Menu m, int index)
        {
            base.init(m, index);
            width = 195f;
            height = 45f;
        }

        /// <summary>
        /// The hit box is 195 wide and centered on the draw X, and it spans from 45 below the draw
        /// Y up to that Y. Drawn at (400,300), it accepts X 302.5 to 497.5 and Y 255 to 300.
        /// </summary>
        public override bool isMouseHoveringOver(Vector2 drawLocation, Vector2 mouseLocation)
        {
            if (mouseLocation.X >= drawLocation.X - width / 2.0f && mouseLocation.X <= drawLocation.X + width / 2.0f
                && mouseLocation.Y >= drawLocation.Y - height && mouseLocation.Y <= drawLocation.Y)
                return true;
            return false;
        }

        public override void draw(Vector2 pos, Color c)
        {
            char[] text = null;
            if (menuIndex == 0)
            {
                text = Resume;
            }
            else if (menuIndex == 1)
            {
                text = Restart;
            }
            else if (menuIndex == 4)
            {
                text = Quit;
            }
            StringToLargeTexture.drawCentered(text, 0.9f, new Vector2(pos.X, pos.Y), false, c);
            // While hovered, the label is drawn again with the color scaled by
            // hoverVisibilityAmount, layered over the base pass.
            if (hoverVisibilityAmount > 0)
            {
                c *= hoverVisibilityAmount;
                StringToLargeTexture.drawCentered(text, 0.9f, new Vector2(pos.X, pos.Y), false, c);
                StringToLargeTexture.drawCentered(text, 0.9f, new Vector2(pos.X, pos.Y), false, c);
            }
        }
    }
}
