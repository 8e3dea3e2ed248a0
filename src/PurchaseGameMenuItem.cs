using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// Popup the demo shows when a mission past the demo's is chosen. It only tells the player;
    /// its Ok button closes it and nothing is bought or unlocked.
    /// </summary>
    class PurchaseGameMenuItem : MenuItem
    {
        private bool raiseGlow;
        private float glowAlpha = 1f;

        private static char[] text = "This mission is not\nin the demo. Get the\nfull game to play it.".ToCharArray();
        private static char[] okText = "Ok".ToCharArray();

        public PurchaseGameMenuItem()
        {

        }

        public override void update(int milliseconds)
        {
            base.update(milliseconds);
            // Same pulse as the unread messages window: 0.005 per update between 0.8 and 1.
            if (raiseGlow)
            {
                glowAlpha = Math.Min(1f, glowAlpha + 0.005f);
                if (glowAlpha == 1f)
                {
                    raiseGlow = false;
                }
            }
            else
            {
                glowAlpha = Math.Max(0.8f, glowAlpha - 0.005f);
                if (glowAlpha == 0.8f)
                {
                    raiseGlow = true;
                }
            }
        }

        public override void init(Menu m, int index)
        {
            base.init(m, index);
            glowAlpha = 1;
            raiseGlow = false;
        }

        /// <summary>
        /// The hit box covers only the Ok button, as in UnreadMessageWindowMenuItem.
        /// </summary>
        public override bool isMouseHoveringOver(Vector2 drawLocation, Vector2 mouseLocation)
        {
            return mouseLocation.X >= drawLocation.X - 50 && mouseLocation.X <= drawLocation.X + 50 &&
                mouseLocation.Y >= drawLocation.Y - 75 && mouseLocation.Y <= drawLocation.Y - 30;
        }

        public override void draw(Vector2 pos, Color c)
        {
            if (c.A == 0)
            {
                return;
            }

            Image.drawCentered("levelSelectMessageContainerLED", new Vector2(pos.X + 29, pos.Y + 101), new Vector2(210.6f, 31.5f), (float)Math.PI, c * glowAlpha);
            Image.drawCentered("levelSelectMessageContainerLED", new Vector2(pos.X - 29, pos.Y - 101), new Vector2(210.6f, 31.5f), 0, c * glowAlpha);
            Image.drawCentered("levelSelectUnreadMessagesContainer", pos, new Vector2(384.6f, 215.3f), c);
            for (int i = 0; i < 5; i++)
            {
                Image.drawCentered("levelSelectCircleLED", new Vector2(pos.X + 130 + i * 4.5f, pos.Y + 97), new Vector2(3, 3), 0, c * glowAlpha);
                Image.drawCentered("levelSelectCircleLED", new Vector2(pos.X - 130 - i * 4.5f, pos.Y - 97), new Vector2(3, 3), 0, c * glowAlpha);
            }

            StringToLargeTexture.drawCentered(text, 0.55f, new Vector2(pos.X, pos.Y + 70), true, c);

            // Ok is drawn once, then twice more scaled by the hover amount so hovering brightens it.
            StringToLargeTexture.drawCentered(okText, 0.65f, new Vector2(pos.X, pos.Y - 47.5f), true, c);
            StringToLargeTexture.drawCentered(okText, 0.65f, new Vector2(pos.X, pos.Y - 47.5f), true, c * hoverVisibilityAmount);
            StringToLargeTexture.drawCentered(okText, 0.65f, new Vector2(pos.X, pos.Y - 47.5f), true, c * hoverVisibilityAmount);
        }
    }
}
