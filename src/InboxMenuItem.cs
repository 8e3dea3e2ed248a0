/*
 * Draws one row of a message list inside a menu: an unread indicator, an optional medal checkmark,
 * and the sender, subject and date text. init binds the row to a Message and a medal. update
 * pulses a flash alpha between 0.35 and 1 while the message stays unopened. draw scales the
 * indicator, checkmark and text by that alpha and by the alpha of the color passed in. Hovering
 * draws extra copies of the indicator and text at hoverVisibilityAmount, so the row brightens as
 * that amount rises. The indicator, checkmark and cursor images are static fields, fetched by name
 * only while they are still null.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Spoids;

namespace Spoids
{
    class InboxMenuItem : MenuItem
    {
        /// <summary>
        /// The message this row shows; its opened flag decides whether the row pulses and how the
        /// indicator is tinted.
        /// </summary>
        public Message messageInfo;
        static ImageInfo unreadIndicatorImage;
        static ImageInfo bronzeCheckImage, silverCheckImage, goldCheckImage, platinumCheckImage;
        static ImageInfo messageCursorImage;
        /// <summary>
        /// Multiplier between 0.35 and 1 applied to the indicator, checkmark and text;
        /// lowerFlashAlpha records whether it is currently falling or rising.
        /// </summary>
        float flashAlpha;
        bool lowerFlashAlpha;
        bool beaten;
        MedalType medalType;

        /// <summary>
        /// Each image is fetched only while its static field is still null, so later instances
        /// reuse the ImageInfo objects already stored.
        /// </summary>
        public InboxMenuItem()
        {
            if (unreadIndicatorImage == null)
            {
                unreadIndicatorImage = Image.getImageInfo("levelSelectNewMessageIndicator");
            }

            if (bronzeCheckImage == null)
            {
                bronzeCheckImage = Image.getImageInfo("levelSelectBronzeCheckmark");
            }

            if (silverCheckImage == null)
            {
                silverCheckImage = Image.getImageInfo("levelSelectSilverCheckmark");
            }

            if (goldCheckImage == null)
            {
                goldCheckImage = Image.getImageInfo("levelSelectGoldCheckmark");
            }

            if (platinumCheckImage == null)
            {
                platinumCheckImage = Image.getImageInfo("levelSelectPlatinumCheckmark");
            }

            if (messageCursorImage == null)
            {
                messageCursorImage = Image.getImageInfo("levelSelectMessageCursor");
            }
        }

        /// <summary>
        /// Must run before update or draw, since both read messageInfo. Starting at full alpha with
        /// lowerFlashAlpha set means an unread row begins its pulse by dimming.
        /// </summary>
        public void init(Menu m, int index, Message ms, bool beaten, MedalType medal)
        {
            base.init(m, index);
            this.width = 500.0F;
            this.height = 35.0F;
            this.messageInfo = ms;
            this.medalType = medal;
            this.beaten = beaten;

            this.flashAlpha = 1.0F;
            this.lowerFlashAlpha = true;
        }

        /// <summary>
        /// While unread, alpha falls 0.025 per call down to 0.35 and then climbs back to 1, about
        /// 26 calls each way. Once opened, only the rising branch runs, and it never sets
        /// lowerFlashAlpha again, so an opened row settles at full brightness.
        /// </summary>
        public override void update(int milliseconds)
        {
            base.update(milliseconds);

            if (!messageInfo.opened && lowerFlashAlpha)
            {
                flashAlpha = Math.Max(0.35F, flashAlpha - 0.025F);

                // The exact comparison matches because Math.Max returns the floor constant itself
                // once the subtraction goes below it.
                if (flashAlpha == 0.35F)
                {
                    lowerFlashAlpha = false;
                }
            }

            else
            {
                flashAlpha = Math.Min(1, flashAlpha + 0.025F);
                if (flashAlpha == 1F && !messageInfo.opened)
                {
                    lowerFlashAlpha = true;
                }
            }
        }

        public Message getMessage()
        {
            return messageInfo;
        }

        public override bool isMouseHoveringOver(Vector2 drawLocation, Vector2 mouseLocation)
        {
            // The hit box spans from 46 to 600 pixels right of the draw position and from 22
            // pixels above it down to its Y. This matches text drawn with its baseline at pos.Y.
            if (mouseLocation.X >= drawLocation.X + 46 && mouseLocation.X <= drawLocation.X + 600 &&
                mouseLocation.Y >= drawLocation.Y - 22 && mouseLocation.Y <= drawLocation.Y)
            {
                return true;
            }

            return false;
        }

        static char[] openBracketArray = "[".ToCharArray();
        static char[] closeBracketArray = "]".ToCharArray();
        public override void draw(Vector2 pos, Color c)
        {
            float smallTextScale = 1F;
            float baseAlpha = 1F;
            if (parentMenu.getSelectedIndex() != menuIndex)
            {
                baseAlpha = 1F;
            }

            // The cursor image is drawn only when the passed color has a zero blue channel; its
            // opacity follows that color's alpha.
            if (c.B == 0)
            {
                Image.drawCentered(messageCursorImage, new Vector2(pos.X + 35, pos.Y - 14), new Vector2(16.6F, 16),
                    0, Color.White * ((float)(c.A) / 255 * baseAlpha));
            }

            // Opened messages show the indicator at a fixed 30% of the color's alpha. Unread ones
            // use a slightly pink tint multiplied by flashAlpha, so only unread indicators pulse.
            Image.draw(unreadIndicatorImage, new Vector2(pos.X + 46, pos.Y - 3),
                new Vector2(23.44F, 20.8F), 0, messageInfo.opened ? (Color.White * (0.3F * c.A / 255)) :
                (new Color(1F, 0.9F, 0.9F) * ((float)(c.A) / 255 * baseAlpha * flashAlpha)));

            // Two more copies at hoverVisibilityAmount are stacked over the first, so at an amount
            // of 1 the indicator is drawn three times.
            if (hoverVisibilityAmount > 0)
            {
                Image.draw(unreadIndicatorImage, new Vector2(pos.X + 46, pos.Y - 3),
                    new Vector2(23.44F, 20.8F), 0, messageInfo.opened ? (Color.White * (0.3F * c.A / 255 * hoverVisibilityAmount)) :
                    (new Color(1F, 0.9F, 0.9F) * ((float)(c.A) / 255 * baseAlpha * flashAlpha * hoverVisibilityAmount)));

                Image.draw(unreadIndicatorImage, new Vector2(pos.X + 46, pos.Y - 3),
                    new Vector2(23.44F, 20.8F), 0, messageInfo.opened ? (Color.White * (0.3F * c.A / 255 * hoverVisibilityAmount)) :
                    (new Color(1F, 0.9F, 0.9F) * ((float)(c.A) / 255 * baseAlpha * flashAlpha * hoverVisibilityAmount)));
            }

            // Any MedalType other than bronze, silver or gold falls through to the platinum check.
            if (beaten)
            {
                Color checkColor = Color.White * ((float)(c.A) / 255 * baseAlpha * flashAlpha);

                if (this.medalType == MedalType.BRONZE)
                {
                    Image.draw(bronzeCheckImage, new Vector2(pos.X + 46, pos.Y + 3), new Vector2(28.5F, 28.5F), 0, checkColor);
                }

                else if (this.medalType == MedalType.SILVER)
                {
                    Image.draw(silverCheckImage, new Vector2(pos.X + 46, pos.Y + 3), new Vector2(28.5F, 28.5F), 0, checkColor);
                }

                else if (this.medalType == MedalType.GOLD)
                {
                    Image.draw(goldCheckImage, new Vector2(pos.X + 46, pos.Y + 3), new Vector2(28.5F, 28.5F), 0, checkColor);
                }

                else
                {
                    Image.draw(platinumCheckImage, new Vector2(pos.X + 46, pos.Y + 3), new Vector2(28.5F, 28.5F), 0, checkColor);
                }
            }

            // Text color takes the flash multiplier in place, so an unread row's text pulses with
            // its indicator. The hover pass below scales this already multiplied color again.
            c *= (baseAlpha * flashAlpha);

            StringToSmallTexture.draw(messageInfo.sender, smallTextScale, true, new Vector2(pos.X + 75, pos.Y), c);

            StringToSmallTexture.draw(messageInfo.subject, smallTextScale, true, new Vector2(pos.X + 198, pos.Y), c);

            StringToSmallTexture.draw(messageInfo.date, smallTextScale, true, new Vector2(pos.X + 499, pos.Y), c);

            if (hoverVisibilityAmount > 0)
            {
                // With flashAlpha 0.5 and hoverVisibilityAmount 0.5, these copies draw at a
                // quarter of the original color. Each string is drawn twice more.
                c *= hoverVisibilityAmount;
                StringToSmallTexture.draw(messageInfo.sender, smallTextScale, true, new Vector2(pos.X + 75, pos.Y), c);

                StringToSmallTexture.draw(messageInfo.subject, smallTextScale, true, new Vector2(pos.X + 198, pos.Y), c);

                StringToSmallTexture.draw(messageInfo.date, smallTextScale, true, new Vector2(pos.X + 499, pos.Y), c);

                StringToSmallTexture.draw(messageInfo.sender, smallTextScale, true, new Vector2(pos.X + 75, pos.Y), c);

                StringToSmallTexture.draw(messageInfo.subject, smallTextScale, true, new Vector2(pos.X + 198, pos.Y), c);

                StringToSmallTexture.draw(messageInfo.date, smallTextScale, true, new Vector2(pos.X + 499, pos.Y), c);
            }
        }
    }
}
