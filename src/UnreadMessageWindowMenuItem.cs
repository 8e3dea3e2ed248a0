/*
 * A menu popup saying there are unread messages and deployment is blocked, with a single Ok
 * button. update pulses the LED glow between 0.8 and 1, and draw renders the container, LEDs, text
 * and Ok label. isMouseHoveringOver reports hits on a box around that label.
 */
using System;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Audio;

namespace Spoids
{
    class UnreadMessageWindowMenuItem : MenuItem
    {
        private bool raiseGlow;
        private float glowAlpha = 1f;

        protected char[] text = " You have unread messages!\n\nCannot Deploy.".ToCharArray();
        private static char[] okText = "Ok".ToCharArray();
        public UnreadMessageWindowMenuItem()
        {
            
        }

        public override void update(int milliseconds)
        {
            base.update(milliseconds);
            if (raiseGlow)
            {
                // Glow moves 0.005 per update, so each rise or fall between 0.8 and 1 takes 40
                // updates. The equality checks work because Math.Min and Math.Max return the clamp
                // bound exactly once it is reached.
                glowAlpha = Math.Min(1, glowAlpha + 0.005f);
                if (glowAlpha == 1)
                {
                    raiseGlow = false;
                }
            }
            else
            {
                glowAlpha = (float)Math.Max(0.8, glowAlpha - 0.005f);
                if (glowAlpha == 0.8f)
                {
                    raiseGlow = true;
                }
            }
            
        }

        /// <summary>
        /// Restarts the glow at full brightness, falling, so every opening of the popup begins the
        /// same way.
        /// </summary>
        public override void init(Menu m, int index)
        {
            base.init(m, index);
            glowAlpha = 1;
            raiseGlow = false;
        }

        public override bool isMouseHoveringOver(Vector2 drawLocation, Vector2 mouseLocation)
        {
            // The box is 100 units wide and spans from 75 to 30 below the draw location, around
            // the Ok label drawn at Y - 47.5.
            if (mouseLocation.X >= drawLocation.X -50 && mouseLocation.X <= drawLocation.X + 50 && mouseLocation.Y >= drawLocation.Y - 75 && mouseLocation.Y <= drawLocation.Y - 30)
            {
                return true;
            }
            return false;
        }
        public override void draw(Vector2 pos, Color c)
        {
            // A fully transparent tint means the item is hidden, so nothing is drawn.
            if (c.A == 0)
            {
                return;
            }

            //draw top led
            Image.drawCentered("levelSelectMessageContainerLED", new Vector2( pos.X + 29,pos.Y + 101), new Vector2(210.6f, 31.5f), (float)Math.PI, c * glowAlpha);

            //draw bottom led
            Image.drawCentered("levelSelectMessageContainerLED", new Vector2(pos.X - 29,pos.Y - 101), new Vector2(210.6f, 31.5f), 0, c * glowAlpha);

            //draw container
            Image.drawCentered("levelSelectUnreadMessagesContainer", pos, new Vector2(384.6f, 215.3f), c);

            //top and bottom
            for (int i = 0; i < 5; i++)
            {
                // Five small LEDs per row, 4.5 units apart, running outward from 130 units either
                // side of centre to mirror the two long LEDs.
                Image.drawCentered("levelSelectCircleLED", new Vector2(pos.X + 130 + i * 4.5f, pos.Y + 97), new Vector2(3, 3), 0, c * glowAlpha);
                Image.drawCentered("levelSelectCircleLED", new Vector2(pos.X - 130 - i * 4.5f, pos.Y - 97), new Vector2(3, 3), 0, c * glowAlpha);
            }

            StringToLargeTexture.drawCentered(text, 0.65f, new Vector2(pos.X,pos.Y + 70), true, c);

            // With a controller detected, the A-button icon sits left of the label and the label
            // shifts right by 10. The label is drawn once at the base tint and twice more scaled
            // by hoverVisibilityAmount, so hovering stacks extra brightness on it.
            if (Controller.getController1().xboxControllerDetected())
            {
                Image.drawCentered("levelSelectAButton", new Vector2(pos.X - 25,pos.Y - 60), new Vector2(30, 30), c);
                StringToLargeTexture.drawCentered(okText, 0.65f, new Vector2(pos.X + 10,pos.Y - 47.5f), true, c);
                StringToLargeTexture.drawCentered(okText, 0.65f, new Vector2(pos.X + 10,pos.Y - 47.5f), true, c * hoverVisibilityAmount);
                StringToLargeTexture.drawCentered(okText, 0.65f, new Vector2(pos.X + 10,pos.Y - 47.5f), true, c * hoverVisibilityAmount);
            }
            else
            {
                StringToLargeTexture.drawCentered(okText, 0.65f, new Vector2(pos.X,pos.Y - 47.5f), true, c);
                StringToLargeTexture.drawCentered(okText, 0.65f, new Vector2(pos.X,pos.Y - 47.5f), true, c * hoverVisibilityAmount);
                StringToLargeTexture.drawCentered(okText, 0.65f, new Vector2(pos.X,pos.Y - 47.5f), true, c * hoverVisibilityAmount);
            }
        }

    }
}
