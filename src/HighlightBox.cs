/*
 * Animates a rectangular highlight that grows out from its center to full size and shrinks back.
 * It draws the highlight as black masks over the screen around the box, plus a thin orange-yellow
 * border. open and close only set the direction; update must run each frame to move scale toward 1
 * or 0 and to set the opened and closed flags when an end is reached. draw uses the current size
 * and center, and reset snaps straight back to closed.
 */
using Microsoft.Xna.Framework;
using System;

namespace Spoids
{
    class HighlightBox
    {
        private float maxWidth;
        private float maxHeight;
        private Vector2 center;

        private float currentWidth;
        private float currentHeight;

        private bool openBox;
        private bool opened;
        private bool closed;

        /// <summary>
        /// Open fraction from 0 to 1; currentWidth and currentHeight are the maximum sizes times
        /// this.
        /// </summary>
        private float scale;
        private float speed;

        /// <summary>
        /// Shared by every box and loaded by the first constructor; it is stretched and tinted for
        /// each mask and border strip.
        /// </summary>
        private static ImageInfo outerBox;

        public HighlightBox(float width, float height, Vector2 cent)
        {
            if (outerBox == null)
            {
                outerBox = Image.getImageInfo("blank");
            }
            maxHeight = height;
            maxWidth = width;
            currentHeight = 0f;
            currentWidth = 0f;
            center = cent;
            openBox = false;
            opened = false;
            closed = true;
            scale = 0f;
        }

        public void open()
        {
            openBox = true;
            closed = false;
        }
        public void close()
        {
            // closed is not set here; it turns true only once update has shrunk scale to 0.
            openBox = false;
            opened = false;
        }
        public void update(int milliseconds)
        {
            // Progress toward the current target: scale while opening, 1 - scale while closing.
            float currentDist = openBox ? scale : 1f - scale;
            
            // The step shrinks as the target nears: 0.112 below 0.5, then 0.064, 0.032 and 0.016
            // up to 0.9. Past 0.9 it is 0.16 times the remaining distance, e.g. 0.008 at 0.95,
            // which the floor below raises to 0.01.
            float delta = 0.016f * ((1f - currentDist) * 10f);
            if (currentDist < 0.5f)
            {
                delta = 0.112f;
            }
            else if (currentDist < 0.7f)
            {
                delta = 0.064f;
            }
            else if (currentDist < 0.85f)
            {
                delta = 0.032f;
            }
            else if (currentDist < 0.9f)
            {
                delta = 0.016f;
            }
            delta = Math.Max(0.01f, delta);
            speed = delta;

            if (openBox)
            {
                // Clamping to exactly 1f, or 0f below, is what lets the equality tests that follow
                // set opened and closed.
                scale = Math.Min(scale + speed, 1f);
            }
            else
            {
                scale = Math.Max(scale - speed, 0f);
            }
            currentHeight = maxHeight * scale;
            currentWidth = maxWidth * scale;

            if (scale == 1f)
            {
                opened = true;
            }
            else
            {
                opened = false;
            }

            if (scale == 0f)
            {
                closed = true;
                return;
            }
            closed = false;
        }
        public void draw(float alpha)
        {
            // Y grows upward: the top mask runs from TOP_Y down to the box's upper edge at
            // center.Y + currentHeight / 2, the side masks span the box's height, and the bottom
            // mask runs from the lower edge down to BOTTOM_Y.
            Image.drawWithPointFiltering(outerBox, ScreenConstants.TOP_LEFT,
                                         new Vector2(ScreenConstants.COORD_WIDTH, ScreenConstants.TOP_Y - (center.Y + currentHeight / 2)), 0, Color.Black * alpha);

            Image.drawWithPointFiltering(outerBox, new Vector2(ScreenConstants.LEFT_X, center.Y + currentHeight / 2), new Vector2(center.X - currentWidth / 2, currentHeight), 0, Color.Black * alpha);
            Image.drawWithPointFiltering(outerBox, new Vector2(center.X + currentWidth / 2, center.Y + currentHeight / 2), new Vector2(ScreenConstants.RIGHT_X - center.X + currentWidth / 2, currentHeight), 0, Color.Black * alpha);

            Image.drawWithPointFiltering(outerBox, new Vector2(ScreenConstants.LEFT_X, center.Y - currentHeight / 2),
                                         new Vector2(ScreenConstants.COORD_WIDTH, center.Y - currentHeight / 2 - ScreenConstants.BOTTOM_Y), 0, Color.Black * alpha);

            // The border ignores alpha: 2-unit strips along the top and bottom edges, then along
            // the left edge and just inside the right edge.
            Image.drawWithPointFiltering(outerBox, new Vector2(center.X - currentWidth / 2, center.Y + currentHeight / 2), new Vector2(currentWidth, 2), 0, new Color(1f, 0.8f, 0f));
            Image.drawWithPointFiltering(outerBox, new Vector2(center.X - currentWidth / 2, center.Y - currentHeight / 2), new Vector2(currentWidth, 2), 0, new Color(1f, 0.8f, 0f));

            Image.drawWithPointFiltering(outerBox, new Vector2(center.X - currentWidth / 2, center.Y + currentHeight / 2), new Vector2(2, currentHeight), 0, new Color(1f, 0.8f, 0f));
            Image.drawWithPointFiltering(outerBox, new Vector2(center.X + currentWidth / 2 - 2, center.Y + currentHeight / 2), new Vector2(2, currentHeight), 0, new Color(1f, 0.8f, 0f));
        }

        public bool isOpened()
        {
            return opened;
        }
        public bool isClosed()
        {
            return closed;
        }

        public void setCenter(Vector2 c)
        {
            center = c;
        }

        public void reset()
        {
            currentHeight = 0f;
            currentWidth = 0f;
            openBox = false;
            opened = false;
            closed = true;
            scale = 0f;
        }
    }
}
