using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
	/// <summary>
	/// Menu button whose label is either a repeat/stop toggle or a fixed main menu entry, with a
	/// glow that pulses while it is shown.
	/// </summary>
	internal class LevelSelectionAudioButtonMenuItem : MenuItem
	{
		/// <summary>
		/// Labels are shared char arrays, so buttonText only ever points at one of them and must
		/// not be written into.
		/// </summary>
		private static char[] repeatText = "Repeat Message".ToCharArray();
		private static char[] stopText = "Stop Message".ToCharArray();
		private static char[] mainMenuText = "Main Menu".ToCharArray();
		private static ImageInfo buttonImage;
		private static ImageInfo buttonLEDImage;
        private char[] buttonText;
        private bool replayStopItem;
		private static ImageInfo xButtonImage;
		private static ImageInfo bButtonImage;
		private static ImageInfo circleLEDImage;
		private float glowAlpha;
		private bool raiseGlow;
		public LevelSelectionAudioButtonMenuItem() : base()
		{
			// Images are cached in statics and loaded once, by the first instance built.
			if(LevelSelectionAudioButtonMenuItem.buttonImage == null)
			{
				LevelSelectionAudioButtonMenuItem.buttonImage = Image.getImageInfo("levelSelectSideButtonContainer");
			}
			if(LevelSelectionAudioButtonMenuItem.buttonLEDImage == null)
			{
				LevelSelectionAudioButtonMenuItem.buttonLEDImage = Image.getImageInfo("levelSelectSideButtonLED");
			}
			if(LevelSelectionAudioButtonMenuItem.xButtonImage == null)
			{
				LevelSelectionAudioButtonMenuItem.xButtonImage = Image.getImageInfo("levelSelectXButton");
			}
			if(LevelSelectionAudioButtonMenuItem.bButtonImage == null)
			{
				LevelSelectionAudioButtonMenuItem.bButtonImage = Image.getImageInfo("levelSelectBButton");
			}
			if(LevelSelectionAudioButtonMenuItem.circleLEDImage == null)
			{
                LevelSelectionAudioButtonMenuItem.circleLEDImage = Image.getImageInfo("levelSelectCircleLED");
			}
			// Replay items start on the repeat label; init switches non-replay items to the main
			// menu label.
			this.buttonText = LevelSelectionAudioButtonMenuItem.repeatText;
		}

        public override bool isMouseHoveringOver(Vector2 drawLocation, Vector2 mouseLocation)
        {
            // Only the selected item can report a hover, so the mouse never picks an item that is
            // not already highlighted.
            if (this.parentMenu.getSelectedIndex() != this.menuIndex)
            {
                return false;
            }
            // Hit box is 326 by 34 centred on drawLocation, matching the button image size drawn
            // in draw.
            if (mouseLocation.X >= drawLocation.X - 163f &&
                mouseLocation.X <= drawLocation.X + 163f &&
                mouseLocation.Y >= drawLocation.Y - 17f &&
                mouseLocation.Y <= drawLocation.Y + 17f)
            {
                return true;
            }
            return false;
        }

		public override void update(int milliseconds)
		{
			base.update(milliseconds);
			// Glow ping-pongs between 0.8 and 1 in steps of 0.005 per call, so a full cycle takes
			// 80 updates regardless of milliseconds.
			if(this.raiseGlow)
			{
				this.glowAlpha = Math.Min(1f, this.glowAlpha + 0.005f);
				// The exact compare works because Math.Min clamps to 1f itself.
				if(this.glowAlpha == 1f)
				{
					this.raiseGlow = false;
					return;
				}
			}
			else
			{
				this.glowAlpha = Math.Max(0.8f, this.glowAlpha - 0.005f);
				if(this.glowAlpha == 0.8f)
				{
					this.raiseGlow = true;
				}
			}
		}
		/// <summary>
		/// Call after construction; it resets the glow to full and fixes which label set the item
		/// uses.
		/// </summary>
		public void init(Menu m, int index, bool isReplayStopItem)
		{
			base.init(m, index);
			this.glowAlpha = 1f;
			this.raiseGlow = false;
            this.replayStopItem = isReplayStopItem;
            if (!this.replayStopItem)
            {
                this.buttonText = LevelSelectionAudioButtonMenuItem.mainMenuText;
            }
		}

        /// <summary>
        /// Raising the value shows repeat and lowering it shows stop; non-replay items keep their
        /// main menu label.
        /// </summary>
        public override void increaseItemValue()
        {
            base.increaseItemValue();
            if (this.replayStopItem)
            {
                this.buttonText = LevelSelectionAudioButtonMenuItem.repeatText;
            }
        }

        public override void decreaseItemValue()
        {
            base.decreaseItemValue();
            if (this.replayStopItem)
            {
                this.buttonText = LevelSelectionAudioButtonMenuItem.stopText;
            }
        }
		public override void draw(Vector2 pos, Color c)
		{
			// LED strip is drawn first so the container image sits on top of it.
			Image.drawCentered(LevelSelectionAudioButtonMenuItem.buttonLEDImage, new Vector2(pos.X, pos.Y + 19f), new Vector2(182.3f, 20.6f), 0f, c * this.glowAlpha);
			Image.drawCentered(LevelSelectionAudioButtonMenuItem.buttonImage, pos, new Vector2(326f, 34f), 0f, c);
			if(Controller.getController1().xboxControllerDetected())
			{
				// Replay items use the X button hint, 95 either side; the main menu item uses B,
				// 80 either side.
				if(this.replayStopItem)
				{
					Image.drawCentered(LevelSelectionAudioButtonMenuItem.xButtonImage, new Vector2(pos.X - 95f, pos.Y - 0.5f), new Vector2(25f, 25f), 0f, c * this.glowAlpha);
					Image.drawCentered(LevelSelectionAudioButtonMenuItem.xButtonImage, new Vector2(pos.X + 95f, pos.Y - 0.5f), new Vector2(25f, 25f), 0f, c * this.glowAlpha);
				}
				else
				{
					Image.drawCentered(LevelSelectionAudioButtonMenuItem.bButtonImage, new Vector2(pos.X - 80f, pos.Y - 0.5f), new Vector2(25f, 25f), 0f, c * this.glowAlpha);
					Image.drawCentered(LevelSelectionAudioButtonMenuItem.bButtonImage, new Vector2(pos.X + 80f, pos.Y - 0.5f), new Vector2(25f, 25f), 0f, c * this.glowAlpha);
				}
			}
            // Drop shadow offset 1.5 right and 1.5 down, with its alpha taken from the tint so it
            // fades with the button.
            StringToLargeTexture.drawCentered(this.buttonText, .575f, new Vector2(pos.X + 1.5f, pos.Y + 11.5f - 1.5f), true, Color.Black * ((float)c.A/255f) * 0.55f * this.glowAlpha);
            StringToLargeTexture.drawCentered(this.buttonText, .575f, new Vector2(pos.X, pos.Y + 11.5f), true, c * this.glowAlpha);
            Color drawColor;
            // A second copy of the label is laid over the first while hovered, brightening it by
            // hoverVisibilityAmount.
            if (this.hoverVisibilityAmount > 0)
            {
                drawColor = c * this.hoverVisibilityAmount;
                StringToLargeTexture.drawCentered(this.buttonText, .575f, new Vector2(pos.X, pos.Y + 11.5f), true, drawColor * this.glowAlpha);
            }
			float widthGab = 6f;
			// Five dots per side, 6 apart: left centres at, right at X+118 to
			// X+142, drawn in mirrored order.
			for(int i = 0; i < 5; i++)
			{
				Image.drawCentered(LevelSelectionAudioButtonMenuItem.circleLEDImage, new Vector2(pos.X - 130f - widthGab * (float)(2 - i), pos.Y - 11.9f), new Vector2(4.25f, 4.25f), 0f, c * this.glowAlpha);
				Image.drawCentered(LevelSelectionAudioButtonMenuItem.circleLEDImage, new Vector2(pos.X + 130f - widthGab * (float)(2 - (4 - i)), pos.Y - 11.9f), new Vector2(4.25f, 4.25f), 0f, c * this.glowAlpha);
			}
		}
	}
}
