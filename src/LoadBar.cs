using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// LED-style bar: numBars segments spaced evenly across widthHeight.X, lit in proportion to
    /// currentLoad / maxLoad, horizontally or rotated to run vertically.
    /// </summary>
    class LoadBar
    {
        public Vector2 position;

        /// <summary>
        /// The maximum amount of increase in the load bar.
        /// </summary>
        private float maxLoad;

        /// <summary>
        /// The current loading amount.
        /// </summary>
        private float currentLoad;

        /// <summary>
        /// Used for division purposes.
        /// </summary>
        private float inverseMaxLoad;

        /// <summary>
        /// The current load bar size.
        /// </summary>
        private float loadBarSize;

        /// <summary>
        /// The full size of the loadbar.
        /// </summary>
        private float loadBarFullSize;

        /// <summary>
        /// Dimensions of the image of the outline of the loadbar.
        /// </summary>
        private Vector2 outlineSize;

        /// <summary>
        /// The width and height of the whole contraption.
        /// </summary>
        private Vector2 widthHeight;

        private float currentPercentage;

        private ImageInfo ledBarTexture;
        private ImageInfo ledBarGlowTexture;
        private Vector2 ledBarSize;
        
        private int numBars;
        private int hundredOverNumBars;
        private float widthOverNumBars;
        private float inverseNumBars;

        /// <summary>
        /// Is the the bar horizontal?
        /// </summary>
        private bool horizontal;

        /// <summary>
        /// Create a new loadbar object.
        /// </summary>
        /// <param name="p">Top left corner.</param>
        /// <param name="mLoad">The maximum amount of load. (value of 100 percent)</param>
        /// <param name="wH">The dimensions of the possible surface area.</param>
        /// <param name="howManyBars">The number of bars to have in this system.</param>
        public LoadBar(Vector2 p, float mLoad, Vector2 wH, int howManyBars, bool horiz)
        {
            position = p;
            maxLoad = mLoad;
            // Cached reciprocal so that update and getPercentage multiply instead of divide.
            inverseMaxLoad = 1.0f / maxLoad;
            currentLoad = 0;
            loadBarSize = 0;
            loadBarFullSize = wH.X;
            widthHeight = wH;

            outlineSize = new Vector2(wH.X, wH.Y);

            horizontal = horiz;

            ledBarTexture = Image.getImageInfo("ledBarUI");
            ledBarGlowTexture = Image.getImageInfo("ledBarUIGlow");
            // Fixed LED image size, independent of wH; only the spacing scales with the bar width.
            ledBarSize = new Vector2(22.6f, 36);

            numBars = howManyBars;
            // Spacing between LED origins, used for both orientations, so a vertical bar is also
            // spaced by wH.X. Example: 230 wide with 10 bars gives 23.
            widthOverNumBars = widthHeight.X / (float)numBars;
            // Integer division: 100 over 7 bars gives 14, so the lighting thresholds are 0, 14, 28
            // and so on.
            hundredOverNumBars = 100 / numBars;
        }  // end constructor LoadBar

        /// <summary>
        /// Allows the load bar to be updated every frame.
        /// </summary>
        /// <param name="newLoad">If it's negative then the current load is unmodified.</param>
        public void update(float maxl, float newLoad)
        {
            //Want to change the max load?
            if (maxl != maxLoad)
            {
                maxLoad = maxl;
                inverseMaxLoad = 1.0f / maxLoad;
            }

            //More or less load?
            if (newLoad < 0)
            {
                // A negative load keeps the previous value. A changed maximum is still stored
                // above, but the percentage is not recomputed until a non-negative load arrives.
                return;
            }  // end if
            else
            {
                currentLoad = newLoad;
            }  // end else

            //Error bounds
            if (currentLoad > maxLoad ||
                maxLoad < 0.002f)
            {
                // Clamped so the bar never goes past full.
                currentLoad = maxLoad;
            }  // end current Load check

            // Fraction from 0 to 1 when the load is in range. Example: 30 of 120 gives 0.25.
            currentPercentage = currentLoad * inverseMaxLoad;

            loadBarSize = loadBarFullSize * currentPercentage;
        }  // end update

        /// <summary>
        /// Run through and draw every LED of the bar, with a glow on
        /// the lit ones.
        /// </summary>
        /// <param name="c">The color of the LEDs.</param>
        public void draw(Color c)
        {
            // LED i lights when the rounded percentage exceeds i * hundredOverNumBars. With 10
            // bars at 25%, LEDs 0, 1 and 2 light, because 25 > 20. The first LED lights once the
            // rounded percentage is above 0.
            for(int i = 0; i < numBars; ++i)
            {
                if (horizontal)
                {
                    // Check LED status
                    if (Math.Round(currentPercentage * 100) > i * (hundredOverNumBars))
                    {
                        // Just in case there's a little nuance in color to your glow
                        Image.draw(ledBarGlowTexture,
                                                new Vector2(position.X + (i * widthOverNumBars), position.Y),
                                                ledBarSize, 0, c);
                        // Regular LED
                        Image.draw(ledBarTexture,
                                                new Vector2(position.X + (i * widthOverNumBars), position.Y),
                                                ledBarSize, 0, c);
                    }
                    // Provide an "unlit" LED image
                    Image.draw(ledBarTexture,
                                            new Vector2(position.X + (i * widthOverNumBars), position.Y),
                                            ledBarSize, 0, c * 0.4f);
                }  // end horizontal check
                else
                {
                    // Check LED status
                    if (Math.Round(currentPercentage * 100) > i * (hundredOverNumBars))
                    {
                        // Just in case there's a little nuance in color to your glow
                        Image.draw(ledBarGlowTexture,
                                                new Vector2(position.X, position.Y + (i * widthOverNumBars)),
                                                ledBarSize, (float)Math.PI * 0.5f, c);
                        // Regular LED
                        Image.draw(ledBarTexture,
                                                new Vector2(position.X, position.Y + (i * widthOverNumBars)),
                                                ledBarSize, (float)Math.PI * 0.5f, c);
                    }
                    // Provde an "unlit" LED image
                    Image.draw(ledBarTexture,
                                            new Vector2(position.X, position.Y + (i * widthOverNumBars)),
                                            ledBarSize, (float)Math.PI * 0.5f, c * 0.4f);
                }  // end !horizontal else
            }  // end for
        }  // end draw

        /// <summary>
        /// For an easy percentage return.
        /// </summary>
        public float getPercentage()
        {
            // Percentage from 0 to 100. Example: 30 of 120 gives 25.
            return currentLoad * inverseMaxLoad * 100;
        }  // end getPercentage

        public bool isFull()
        {
            // update caps the load at the maximum, so a full bar holds exactly maxLoad.
            return currentLoad == maxLoad;
        }  // end isFull
    }  // end class LoadBar
}  // end namespace Spoids
