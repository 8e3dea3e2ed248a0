/*
 * A board camera locked onto a tower. It tracks the tower's killCamFocus, rotates with the tower
 * and overlays a focus marker, a kill count and a shot-timing meter. update feeds the meter the
 * tower's shot delay and time since its last shot. drawCameraOverlays rebuilds the kill digits
 * only when the count changes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace Spoids
{
	internal class KillCam : BoardCam
	{
		private Tower turretFocusingOn;
		private LoadBar shotMeter;
		private static ImageInfo focusImage;
		private static ImageInfo killWordImage;
		private char[] numKillsText;
		private int lastNumKills;
		public KillCam() : base()
		{
			if(KillCam.focusImage == null)
			{
				KillCam.focusImage = Image.getImageInfo("focus");
			}
			if(KillCam.killWordImage == null)
			{
				KillCam.killWordImage = Image.getImageInfo("killsWord");
			}
			// The constructor runs before init, so the meter is placed from the default rectangle
			// fields: 1160 − 23 = 1137 across and 100 + 30 = 130 up. A later init does not move
			// it.
			this.shotMeter = new LoadBar(new Vector2(this.rightOfViewport - 23f, this.bottomOfViewport + 30f), 0f, new Vector2(70f, 50f), 7, false);
			// Buffer filled by StringConstants.getCharArray, which ends the digits with '\0'.
			this.numKillsText = new char[8];
			// −1 cannot equal a kill count, so the first overlay draw always builds the text.
			this.lastNumKills = -1;
		}
		public void init(float left, float right, float bottom, float top, RenderTarget2D rt, Tower t)
		{
			this.init(left, right, bottom, top, rt);
			this.turretFocusingOn = t;
			this.lastNumKills = -1;
		}
		public void setFocus(Tower turret)
		{
			this.turretFocusingOn = turret;
			this.offsetForFocus.X = -turret.killCamFocus.X;
			this.offsetForFocus.Y = -turret.killCamFocus.Y;
			// A FireBallTurret keeps whatever angle the camera already had. Other towers set it
			// just as BoardCam.setFocus does.
			if(turret.GetType() != typeof(FireBallTurret))
			{
				this.angle = -turret.angle + MathHelper.PiOver2;
			}
		}
		public override void update(int milliseconds)
		{
			base.update(milliseconds);
			if(this.turretFocusingOn != null)
			{
				this.shotMeter.update(this.turretFocusingOn.getShotDelay(), this.turretFocusingOn.getTimeSinceShot());
			}
		}
		public override void drawCameraOverlays(float externalAlpha)
		{
			if(this.camAlpha <= 0f || externalAlpha <= 0f)
			{
				return;
			}
			// Red marker at the rectangle's centre, which is where draw places the focus point.
			Image.drawCentered(KillCam.focusImage, new Vector2((this.rightOfViewport + this.leftOfViewport) * 0.5f, (this.topOfViewport + this.bottomOfViewport) * 0.5f), new Vector2(20f, 20f), 0f, Color.Red * (this.camAlpha * externalAlpha));
			if(this.turretFocusingOn != null)
			{
				Color shadowColor = Color.Black * (this.camAlpha * externalAlpha);
				Color topColor = Color.White * (this.camAlpha * externalAlpha);

				// kills:
				//shadow:
				Image.draw(KillCam.killWordImage, new Vector2(this.leftOfViewport + 3f, this.bottomOfViewport + 26f), new Vector2(52f, 27.3f), 0f, shadowColor);
				//top:
				Image.draw(KillCam.killWordImage, new Vector2(this.leftOfViewport + 1f, this.bottomOfViewport + 28f), new Vector2(52f, 27.3f), 0f, topColor);
				if(this.lastNumKills != this.turretFocusingOn.getKills())
				{
					this.lastNumKills = this.turretFocusingOn.getKills();
                    // Digits are regenerated only when the count changes, so most frames reuse the
                    // buffer.
                    StringConstants.getCharArray((uint)this.lastNumKills, ref this.numKillsText);
				}
                StringToSmallTexture.draw(this.numKillsText, 1f, false, new Vector2(this.leftOfViewport + 52f, this.bottomOfViewport + 24f), shadowColor);
                StringToSmallTexture.draw(this.numKillsText, 1f, false, new Vector2(this.leftOfViewport + 50f, this.bottomOfViewport + 26f), topColor);
				this.shotMeter.draw(topColor);
			}
		}
		public override void draw(float externalAlpha)
		{
			if(this.camAlpha <= 0f || externalAlpha <= 0f)
			{
				return;
			}
			if(this.turretFocusingOn != null)
			{
				// The focus is refreshed each draw, so the view follows the tower as its
				// killCamFocus moves between setFocus calls.
				this.offsetForFocus = this.turretFocusingOn.killCamFocus * -1f;
			}
			base.draw(externalAlpha);
		}
	}
}
