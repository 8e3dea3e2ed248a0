/*
 * Describes one region of a texture given as fractions of the texture's size. It turns those
 * fractions into a pixel source rectangle, a center origin and pixel dimensions for drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    public class ImageInfo
    {
        public Texture2D parentTexture;
        public Vector2 uvUpperLeft;
        public Vector2 uvSize;
        public Vector2 textureSize;
        public Rectangle sourceRectangle;
        public Vector2 origin;

        public int pixelWidth;
        public int pixelHeight;
        public int halfTextureSizeX;
        public int halfTextureSizeY;
        public float inversePixelWidth;
        public float inversePixelHeight;

        public ImageInfo(Texture2D t, Vector2 tSize, Vector2 ul, Vector2 size)
        {
            // A null texture leaves every field at its default, and StringToLargeTexture uses such
            // entries as empty placeholders.
            if (t == null)
            {
                return;
            }

            parentTexture = t;
            textureSize = tSize;

            uvUpperLeft = ul;
            uvSize = size;

            halfTextureSizeX = t.Width / 2;
            halfTextureSizeY = t.Height / 2;

            // For a 512x256 texture with ul (0.5, 0) and size (0.25, 0.5), this gives rectangle
            // (256, 0, 128, 128), origin (64, 64) and a 128x128 pixel size.
            sourceRectangle = new Rectangle((int)(ul.X * t.Width), (int)(ul.Y * t.Height), (int)(size.X * t.Width), (int)(size.Y * t.Height));
            origin = new Vector2((t.Width / 2) * size.X, (t.Height / 2) * size.Y);

            pixelWidth = (int)(t.Width * size.X);
            pixelHeight = (int)(t.Height * size.Y);

            inversePixelWidth = 1f / pixelWidth;
            inversePixelHeight = 1f / pixelHeight;
        }
    }
}
