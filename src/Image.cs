/*
 * Keeps a static cache of textures, loaded once through a ContentManager and keyed by asset name,
 * plus a table of named regions (ImageInfo) within those textures, and offers draw overloads that
 * forward to XnaUtility. loadImageInfo fills both tables: it makes sure the texture is cached,
 * then records the region under its alias. The draw and drawCentered overloads either take a
 * texture directly or look up an alias or ImageInfo. They combine the region's UV rectangle with
 * optional fractional sub-coordinates before forwarding. setContentManager has to run before any
 * texture is loaded, because loading goes through the shared content field.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Spoids
{
    /// <summary>
    /// All state and members are static, so every caller shares one cache of textures and aliases.
    /// </summary>
    class Image
    {
        /// <summary>
        /// Stays null until setContentManager is called; a load of an uncached name before then
        /// throws NullReferenceException.
        /// </summary>
        private static ContentManager content = null;

        /// <summary>
        /// Shared by load and loadTexture, and emptied one entry at a time by unload.
        /// </summary>
        private static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        private static Dictionary<string, ImageInfo> imageInfo = new Dictionary<string, ImageInfo>();

        public static void setContentManager(ContentManager c)
        {
            content = c;
        }

        /// <summary>
        /// The first registration of an alias wins: a later call with the same alias returns the
        /// existing entry and ignores the new texture name and UVs, though that texture is still
        /// loaded and cached.
        /// </summary>
        public static ImageInfo loadImageInfo(string alias, string textureName, Vector2 textureSize, Vector2 uvUpperLeft, Vector2 uvSize)
        {
            // This fills the cache first, so the textures lookup two lines below cannot miss.
            if (!textures.ContainsKey(textureName))
                loadTexture(textureName);

            if (!imageInfo.ContainsKey(alias))
                imageInfo.Add(alias, new ImageInfo(textures[textureName], textureSize, uvUpperLeft, uvSize));

            return imageInfo[alias];
        }
        public static bool imageInfoExists(string alias)
        {
            return imageInfo.ContainsKey(alias);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unregistered alias; imageInfoExists can be used to
        /// check first.
        /// </summary>
        public static ImageInfo getImageInfo(string alias)
        {
            return imageInfo[alias];
        }

        public static Texture2D load(string alias)
        {
            // content.Load is reached only on a cache miss, so repeated calls return the same
            // Texture2D instance.
            if (!textures.ContainsKey(alias))
            {
                Texture2D tex = content.Load<Texture2D>(alias);
                textures.Add(alias, tex);
            }
            return textures[alias];
        }

        private static Texture2D loadTexture(string alias)
        {
            if (!textures.ContainsKey(alias))
            {
                Texture2D tex = content.Load<Texture2D>(alias);
                textures.Add(alias, tex);
            }
            return textures[alias];
        }

        /// <summary>
        /// Disposes and forgets the texture; an unknown alias is a no-op, and a later load goes
        /// back through the ContentManager.
        /// </summary>
        public static void unload(string alias)
        {
            if (textures.ContainsKey(alias))
            {
                textures[alias].Dispose();
                textures.Remove(alias);
            }
        }

        /// <summary>
        /// Raw-texture overloads pass their texture coordinates to XnaUtility unchanged.
        /// </summary>
        public static void draw(Texture2D tex, Vector2 ul, Vector2 size, Vector2 textureCoordUL, Vector2 textureCoordSize, float angle, Color color)
        {
            XnaUtility.drawTexture(ref tex, ref ul, ref size, ref textureCoordUL, ref textureCoordSize, angle, ref color);
        }

        public static void draw(Texture2D tex, Vector2 ul, Vector2 size, float angle, Color color)
        {
            XnaUtility.drawTexture(ref tex, ref ul, ref size, angle, ref color);
        }

        public static void draw(Texture2D tex, Vector2 ul, Vector2 size, Color color)
        {
            XnaUtility.drawTexture(ref tex, ref ul, ref size, ref color);
        }

        public static void drawCentered(Texture2D tex, Vector2 center, Vector2 size, Color color)
        {
            // Upper-left is center minus half the width in X and plus half the height in Y: center
            // (100,50) with size (20,10) gives (90,55).
            Vector2 ul = new Vector2(center.X - size.X * 0.5f, center.Y + size.Y * 0.5f);
            XnaUtility.drawTexture(ref tex, ref ul, ref size, ref color);
        }

        public static void drawCentered(Texture2D tex, Vector2 center, Vector2 size, Vector2 textureCoordUL, Vector2 textureCoordSize, float angle, Color color)
        {
            Vector2 ul = new Vector2(center.X - size.X * 0.5f, center.Y + size.Y * 0.5f);
            XnaUtility.drawTexture(ref tex, ref ul, ref size, ref textureCoordUL, ref textureCoordSize, angle, ref color);
        }


        public static void drawCentered(Texture2D tex, Vector2 center, Vector2 size, float angle, Color color)
        {
            Vector2 ul = new Vector2(center.X - size.X * 0.5f, center.Y + size.Y * 0.5f);
            XnaUtility.drawTexture(ref tex, ref ul, ref size, angle, ref color);
        }

        /// <summary>
        /// textureCoordUL and textureCoordSize are fractions of the alias's region, not of the
        /// whole texture. With region UL (0.5,0), size (0.25,0.5), and sub-coords UL (0.5,0), size
        /// (0.5,1), the result is UL (0.625,0) and size (0.125,0.5).
        /// </summary>
        public static void draw(string alias, Vector2 ul, Vector2 size, Vector2 textureCoordUL, Vector2 textureCoordSize, float angle, Color color)
        {
            ImageInfo info = imageInfo[alias];

            Vector2 uvUpperLeft = info.uvUpperLeft + textureCoordUL * info.uvSize;
            Vector2 uvSize = info.uvSize * textureCoordSize;
            Texture2D tex = info.parentTexture;

            XnaUtility.drawTexture(ref tex, ref ul, ref size, ref uvUpperLeft, ref uvSize, angle, ref color);
        }

        public static void draw(string alias, Vector2 ul, Vector2 size, float angle, Color color)
        {
            ImageInfo info = imageInfo[alias];

            Vector2 uvUpperLeft = info.uvUpperLeft;
            Vector2 uvSize = info.uvSize;
            Texture2D tex = info.parentTexture;

            XnaUtility.drawTexture(ref tex, ref ul, ref size, ref uvUpperLeft, ref uvSize, angle, ref color);
        }

        /// <summary>
        /// Same as the angle overload above, with the angle fixed at 0.
        /// </summary>
        public static void draw(string alias, Vector2 ul, Vector2 size, Color color)
        {
            ImageInfo info = imageInfo[alias];

            Vector2 uvUpperLeft = info.uvUpperLeft;
            Vector2 uvSize = info.uvSize;
            Texture2D tex = info.parentTexture;

            float angle = 0f;

            XnaUtility.drawTexture(ref tex, ref ul, ref size, ref uvUpperLeft, ref uvSize, angle, ref color);
        }

        /// <summary>
        /// The ImageInfo itself is handed to XnaUtility instead of being unpacked into texture and
        /// UVs here.
        /// </summary>
        public static void draw(ImageInfo info, Vector2 ul, Vector2 size, float angle, Color color)
        {
            XnaUtility.drawTexture(info, ref ul, ref size, angle, ref color);
        }

        public static void drawWithPointFiltering(ImageInfo info, Vector2 ul, Vector2 size, float angle, Color color)
        {
            XnaUtility.drawTexturePointFiltered(info, ref ul, ref size, angle, ref color);
        }

        public static void drawCenteredWithPointFiltering(ImageInfo info, Vector2 center, Vector2 size, float angle, Color color)
        {
            XnaUtility.drawCenteredTexturePointFiltered(info, ref center, ref size, angle, ref color);
        }

        /// <summary>
        /// The same region-within-region arithmetic as the alias overload, written out per
        /// component.
        /// </summary>
        public static void draw(ImageInfo info, Vector2 ul, Vector2 size, Vector2 textureCoordUL, Vector2 textureCoordSize, float angle, Color color)
        {
            Vector2 uvUpperLeft = new Vector2(info.uvUpperLeft.X + (textureCoordUL.X * info.uvSize.X), info.uvUpperLeft.Y + (textureCoordUL.Y * info.uvSize.Y));
            Vector2 uvSize = new Vector2((info.uvSize.X * textureCoordSize.X), (info.uvSize.Y * textureCoordSize.Y));
            Texture2D tex = info.parentTexture;

            XnaUtility.drawTexture(ref tex, ref ul, ref size, ref uvUpperLeft, ref uvSize, angle, ref color);
        }


        /// <summary>
        /// relativeRotationLocation is passed straight through to XnaUtility.
        /// </summary>
        public static void drawWithOffsetRotation(Texture2D texture, Vector2 ul, Vector2 size, float angle, Vector2 relativeRotationLocation, Color color)
        {
            XnaUtility.drawTextureWithOffsetRotation(ref texture, ref ul, ref size, angle,ref relativeRotationLocation,ref color);
        }

        /// <summary>
        /// Unlike the other alias-based centered overloads, this one does not shift the center; it
        /// passes it unchanged to drawTextureCentered with angle 0. Here ul holds the region's UV
        /// corner, not a screen position.
        /// </summary>
        public static void drawCentered(string alias, Vector2 center, Vector2 size, Color color)
        {
            ImageInfo info = imageInfo[alias];
            Vector2 ul = info.uvUpperLeft;
            Vector2 uvSize = info.uvSize;
            Texture2D tex = info.parentTexture;

            XnaUtility.drawTextureCentered(ref tex, ref center, ref size, ref ul, ref uvSize, 0, ref color);
        }

        public static void drawCentered(string alias, Vector2 center, Vector2 size, Vector2 textureCoordUL, Vector2 textureCoordSize, float angle, Color color)
        {
            // The center parameter is reused as the upper-left corner after the shift; Vector2 is
            // a struct, so the caller's value is not changed.
            center.X = center.X - size.X * 0.5f;
            center.Y = center.Y + size.Y * 0.5f;
            ImageInfo info = imageInfo[alias];
            Vector2 uvUpperLeft = info.uvUpperLeft + textureCoordUL * info.uvSize;
            Vector2 uvSize = info.uvSize * textureCoordSize;
            Texture2D tex = info.parentTexture;

            XnaUtility.drawTexture(ref tex, ref center, ref size, ref uvUpperLeft, ref uvSize, angle, ref color);
        }

        public static void drawCentered(string alias, Vector2 center, Vector2 size, float angle, Color color)
        {
            center.X = center.X - size.X * 0.5f;
            center.Y = center.Y + size.Y * 0.5f;
            ImageInfo info = imageInfo[alias];
            XnaUtility.drawTexture(info, ref center, ref size, angle, ref color);
        }

        /// <summary>
        /// The point-filtering choice is forwarded as a flag instead of picking a separate method.
        /// </summary>
        public static void drawCenteredPreSized(ImageInfo info, Vector2 center, Vector2 size, bool usePointFiltering, float angle, Color color)
        {
            XnaUtility.drawTextureCenteredPreSized(info, ref center, ref size, usePointFiltering, angle, ref color);
        }


        public static void drawCentered(ImageInfo info, Vector2 center, Vector2 size, float angle, Color color)
        {
            XnaUtility.drawTextureCentered(info, ref center, ref size, angle, ref color);
        }

        /// <summary>
        /// This method will manipulate some of the fields of ImageInfo such that it is decreased in size by 1 pixel and shifted to the right and down. This is necessary when performing texture resizing using point-filtering to ensure pixels aren't visible near the edge of the texture.
        /// </summary>
        public static void contractImageInfoByOnePixel(ImageInfo info)
        {
            // textureSize is the region's size in pixels, truncated to int here.
            int imageWidth = (int)info.textureSize.X;
            int imageHeight = (int)info.textureSize.Y;
            // The region's pixel start is its UV times the parent width, truncated. For example,
            // UV 0.25 on a 256-wide texture gives 64, and the new UV becomes 65/256.
            int pixelStartX = ((int)(info.uvUpperLeft.X * info.parentTexture.Width));
            int pixelStartY = ((int)(info.uvUpperLeft.Y * info.parentTexture.Height));
            info.uvUpperLeft.X = ((pixelStartX + 1) / (float)(info.parentTexture.Width));
            info.uvUpperLeft.Y = ((pixelStartY + 1) / (float)(info.parentTexture.Height));
            // The size shrinks by two pixels, one from each side: a 32-pixel-wide region becomes
            // 30/256 on that texture.
            info.uvSize.X = ((imageWidth - 2) / (float)info.parentTexture.Width);
            info.uvSize.Y = ((imageHeight - 2) / (float)info.parentTexture.Height);
            // These halves are of the whole parent texture and use integer division.
            info.halfTextureSizeX = info.parentTexture.Width / 2;
            info.halfTextureSizeY = info.parentTexture.Height / 2;
            // The source rectangle is rebuilt in pixels from the updated UVs, so in the example it
            // starts at X 65 and is 30 wide.
            info.sourceRectangle = new Rectangle((int)(info.uvUpperLeft.X * info.parentTexture.Width), (int)(info.uvUpperLeft.Y * info.parentTexture.Height), (int)(info.uvSize.X * info.parentTexture.Width), (int)(info.uvSize.Y * info.parentTexture.Height));
            // Origin is half the region's pixel size: (256/2)*(30/256) gives 15 in the example.
            info.origin = new Vector2(info.parentTexture.Width / 2 * info.uvSize.X, info.parentTexture.Height / 2 * info.uvSize.Y);
            info.pixelWidth = (int)(info.parentTexture.Width * info.uvSize.X);
            info.pixelHeight = (int)(info.parentTexture.Height * info.uvSize.Y);
            // These reciprocals are cached; a 2-pixel textureSize makes pixelWidth 0, and the
            // float division then yields infinity.
            info.inversePixelWidth = 1f / ((float)info.pixelWidth);
            info.inversePixelHeight = 1f / ((float)info.pixelHeight);
        }
    }
}
