/*
 * Draws a board render target inside a small on-screen rectangle, centred on a focus point and
 * rotated, and fades it in or out. init stores the rectangle and derives its centre and size,
 * which draw and drawBackground use, so it must run before either. setFocus sets the offset and
 * angle. update moves camAlpha toward 1 while on and toward 0 while off. draw narrows the viewport
 * and coordinate system to the rectangle, draws the target, then restores the full screen.
 * drawCameraOverlays does nothing here and lets subclasses add markings.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Spoids
{
	internal class BoardCam
	{
		protected float camAlpha;
		protected bool on;
		protected float leftOfViewport = 920f;
		protected float rightOfViewport = 1160f;
		protected float bottomOfViewport = 100f;
		protected float topOfViewport = 250f;
		protected Vector2 renderTargetOffset;
		protected Vector2 size;
		protected Vector2 offsetForFocus;
		protected float angle;
		protected RenderTarget2D boardRenderTarget;
		protected int timeSinceStaticChange;
		protected Texture2D currentStaticTexture;
		protected bool flipHorizontal;
		protected bool flipVertical;
		private static ImageInfo blankImage;
		private static ImageInfo cameraBorderImage;
		protected static Random rand = new Random((int)DateTime.Now.Ticks);
		/// <summary>
		/// Loads the shared images only when the static fields are still null, so building more
		/// cameras does not repeat the lookup.
		/// </summary>
		public BoardCam()
		{
			if(BoardCam.blankImage == null)
			{
				BoardCam.blankImage = Image.getImageInfo("blank");
			}
			if(BoardCam.cameraBorderImage == null)
			{
				BoardCam.cameraBorderImage = Image.getImageInfo("camBorder");
			}
		}
		public void init(float left, float right, float bottom, float top, RenderTarget2D rt)
		{
			this.leftOfViewport = left;
			this.rightOfViewport = right;
			this.bottomOfViewport = bottom;
			this.topOfViewport = top;
			this.boardRenderTarget = rt;
			// The rectangle's centre, used as the draw anchor. With left 920, right 1160, bottom
			// 100 and top 250 it is (1040, 175).
			this.renderTargetOffset = new Vector2((this.rightOfViewport + this.leftOfViewport) / 2f, (this.topOfViewport + this.bottomOfViewport) / 2f);
			// Width and height of the rectangle. The same example gives (240, 150).
			this.size = new Vector2(this.rightOfViewport - this.leftOfViewport, this.topOfViewport - this.bottomOfViewport);
			// Switches the camera on but leaves camAlpha alone, so update fades it in from its
			// current value.
			this.on = true;
			this.timeSinceStaticChange = 0;
		}
		public void setRenderTarget(RenderTarget2D rt)
		{
			this.boardRenderTarget = rt;
		}
		public void setFocus(Vector2 f, float a)
		{
			// The focus is negated so that draw can add the offset and move the focus point onto
			// the rectangle's centre.
			this.offsetForFocus.X = -f.X;
			this.offsetForFocus.Y = -f.Y;
			// Turns the given angle into the draw rotation. An angle of PiOver2 gives 0, which
			// means no rotation.
			this.angle = -a + MathHelper.PiOver2;
		}
		public virtual void update(int milliseconds)
		{
			if(!this.on)
			{
				// The step is a fixed 0.04 per call whatever milliseconds says, so a fade from 1
				// to 0 takes 25 calls.
				this.camAlpha = Math.Max(0f, this.camAlpha - 0.04f);
				return;
			}
			this.camAlpha = Math.Min(1f, this.camAlpha + 0.04f);
		}
		public void setOnState(bool state)
		{
			this.on = state;
		}
		public void drawBackground(float externalAlpha)
		{
			// Nothing is drawn once the camera has faded out or the caller's alpha is zero.
			if(this.camAlpha <= 0f || externalAlpha <= 0f)
			{
				return;
			}
			// A black panel over the whole rectangle at 80% of the combined alpha.
			Image.drawCentered(BoardCam.blankImage, this.renderTargetOffset, this.size, 0f, Color.Black * (0.8f * this.camAlpha * externalAlpha));
		}
		public virtual void drawCameraOverlays(float externalAlpha)
		{
		}
		public virtual void draw(float externalAlpha)
		{
			if(this.camAlpha <= 0f || externalAlpha <= 0f)
			{
				return;
			}
			XnaUtility.setViewPort(this.leftOfViewport, this.rightOfViewport, this.bottomOfViewport, this.topOfViewport);
			XnaUtility.setCoord(this.leftOfViewport, this.rightOfViewport, this.bottomOfViewport, this.topOfViewport);
			float screenTransX = -this.offsetForFocus.X - ScreenConstants.LEFT_X;
			float screenTransY = -this.offsetForFocus.Y - ScreenConstants.BOTTOM_Y;
			float zoom = 1f;
			// With zoom fixed at 1 this is always 0.
			float topModifier = (zoom - 1f) * ScreenConstants.COORD_HEIGHT * 0.5f;
			// The last vector is the rotation origin as a fraction of the target. It is the focus
			// point's screen position divided by the coordinate width and height, with Y flipped
			// by 1 minus.
			Image.drawWithOffsetRotation(this.boardRenderTarget, new Vector2(ScreenConstants.TOP_LEFT.X + this.offsetForFocus.X * zoom + this.renderTargetOffset.X + 0f, ScreenConstants.TOP_LEFT.Y + this.offsetForFocus.Y * zoom + this.renderTargetOffset.Y + topModifier), new Vector2(ScreenConstants.FULL_SCREEN.X * zoom, ScreenConstants.FULL_SCREEN.Y * zoom), this.angle, new Vector2(screenTransX * ScreenConstants.INVERSE_COORD_WIDTH, 1f - screenTransY * ScreenConstants.INVERSE_COORD_HEIGHT), Color.White * (this.camAlpha * externalAlpha));
			XnaUtility.setFullViewPort();
			XnaUtility.setCoord(ScreenConstants.LEFT_X, ScreenConstants.RIGHT_X, ScreenConstants.BOTTOM_Y, ScreenConstants.TOP_Y);
		}
	}
}
