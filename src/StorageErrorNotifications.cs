/*
 * Queues storage and profile error messages and shows them one at a time in a box near the
 * top-right of the screen. add appends an error to a static list, and index 0 is the one on
 * screen. update runs a state machine over shared static fields. On fade-in the box grows, then
 * the text fades in, then a timer holds it. On fade-out the text fades first, then the box
 * shrinks. When the box reaches zero the entry is removed and the next one starts. init must set
 * the image before draw will render anything.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Spoids;
namespace Spoids
{
    class StorageErrorNotifications
    {
        /// <summary>
        /// The order must match the StorageError values, because draw casts the front entry to int
        /// to pick its message.
        /// </summary>
        static char[][] errorMessages = new char[][] {
            ("Game Save Error!\nUnable to save data.\nContinuing without saving.").ToCharArray(),
            ("Game Load Error!\nUnable to load data.\nContinuing without loading.").ToCharArray(),
            ("Cannot open marketplace.\nProfile on controller must\nbe signed into Xbox Live.").ToCharArray(),
            ("Guest Profile Detected.\nUnable to save data.\nContinuing without saving.").ToCharArray(),
            ("No storage device\nwas selected.\nContinuing without saving.").ToCharArray(),
        };

        static List<StorageError> notificationStack = new List<StorageError>(4);//0 will always be the currently displayed notification.

        //Net result of all the above is first-in first-out order, with one exception (see below).

        //Everything revolves around individual alpha.
        static float alpha = 0, textAlpha = 0;

        static int timer = 0;//Determines how long a notification will be displayed until it fades.

        /// <summary>
        /// fadeOut is checked first in update, so while it is set, fadeIn has no effect until the
        /// box has fully shrunk.
        /// </summary>
        static bool fadeIn = false, fadeOut = false;

        static float maxHeight = 100, maxWidth = 275;
        /// <summary>
        /// This step is applied once per update call, not per millisecond, so a full fade from 0 to
        /// 1 takes about 23 calls.
        /// </summary>
        static float fadeSpeed = 0.045f;

        /// <summary>
        /// The box size follows alpha, e.g. at alpha 0.5 it is 137.5 by 50.
        /// </summary>
        static float currentHeight = 0, currentWidth = 0;

        /// <summary>
        /// This is the box's center, so its full-size right edge sits 66 units left of RIGHT_X and
        /// its top sits 36 units down.
        /// </summary>
        static Vector2 position = new Vector2(ScreenConstants.RIGHT_X - 66 - maxWidth / 2, 36 + maxHeight / 2);

        static ImageInfo image;
        public static void init()
        {
            image = Image.getImageInfo("blank");
        }
        public static void add(StorageError type)
        {
            // If a new profile error arrives while another profile error is showing, the shown one
            // is dropped and all fade state is reset. The next entry in the queue then starts
            // fading in from zero.
            if (type == StorageError.PROFILE_ERROR)
            {
                if (notificationStack.Count > 0 && notificationStack[0] == StorageError.PROFILE_ERROR)
                {//Profile error is from too high of a rarity that we fade it out infront of (only) another profile error if it somehow occurs.  This is rare so it doesn't detract from the system.
                    fadeIn = true;
                    fadeOut = false;
                    textAlpha = 0;
                    currentHeight = 0;
                    currentWidth = 0;
                    alpha = 0;
                    timer = 0;
                    notificationStack.RemoveAt(0);
                }
            }
            // Setting fadeIn again is harmless when something is already showing, since the
            // sequence just carries on from its current alpha.
            notificationStack.Add(type);
            fadeIn = true;
        }

        /// <summary>
        /// Updates the current notification's fade in, display time and fade out.
        /// </summary>
        public static void update(int milliseconds)
        {
            if (notificationStack.Count > 0)
            {
                if (fadeOut)
                {
                    // The text must reach zero before the box starts to shrink, which mirrors the
                    // fade-in order in reverse.
                    if (textAlpha > 0)
                    {
                        textAlpha -= fadeSpeed;
                        if (textAlpha <= 0)
                        {
                            textAlpha = 0;   
                        }
                    }
                    else if (alpha > 0)
                    {
                        alpha -= fadeSpeed;
                        currentHeight = maxHeight * alpha;
                        currentWidth = maxWidth * alpha;
                        if (alpha <= 0)
                        {
                            alpha = 0;
                            // Removal happens only once the box has fully shrunk, so index 0 stays
                            // the displayed entry for the whole fade-out.
                            notificationStack.RemoveAt(0);

                            fadeOut = false;
                            if (notificationStack.Count > 0)
                            {
                                fadeIn = true;
                            }
                            else
                            {
                                fadeIn = false;
                            }
                        }
                    }
                    
                }
                else
                {
                    if (fadeIn)
                    {
                        // The box grows to full size before the text begins to appear.
                        if (alpha < 1)
                        {
                            alpha += fadeSpeed;
                            currentHeight = maxHeight * alpha;
                            currentWidth = maxWidth * alpha;
                            if (alpha >= 1)
                            {
                                alpha = 1;
                            }
                        }
                        else if (textAlpha < 1)
                        {
                            textAlpha += fadeSpeed;
                            if (textAlpha >= 1)
                            {
                                textAlpha = 1;
                            }
                        }
                        else
                        {
                            // The hold timer counts real milliseconds, unlike the fades, and
                            // starts only once both alphas have reached 1.
                            timer += milliseconds;
                            if (timer >= 6000)
                            {//maxes out at 6 seconds.
                                fadeIn = false;
                                fadeOut = true;
                                timer = 0;
                            }
                        }
                    }
                }
            }
        }
        public static void draw(float dAlpha)
        {
            // Nothing is drawn until init has set the image.
            if (notificationStack.Count > 0 && image != null)
            {//image shouldn't be null unless error.
                // A dark backing and a faint white overlay are drawn at the same size, and both
                // scale with alpha and the caller's dAlpha.
                Image.drawCentered(image, position, new Vector2(currentWidth, currentHeight), 0, Color.Black * 0.9f * alpha * dAlpha);
                Image.drawCentered(image, position, new Vector2(currentWidth, currentHeight), 0, Color.White * 0.25f * alpha * dAlpha);
                
                // This black copy is a drop shadow offset 2 units right and 2 units up from the
                // white text drawn next. Both are placed 40 units below the box center.
                StringToSmallTexture.drawCentered(errorMessages[(int)notificationStack[0]], 1, false, new Vector2(position.X + 2, position.Y + 40 - 2), Color.Black * textAlpha * dAlpha);
                StringToSmallTexture.drawCentered(errorMessages[(int)notificationStack[0]], 1, false, new Vector2(position.X, position.Y + 40), Color.White * textAlpha * dAlpha);
            }
        }
    }
}
