/*
 * Shows a message in a box that grows open and fades its text in, and that on closing fades the
 * text out before shrinking. open and close only set flags; update advances the animation one
 * fixed step per call, and isOpened and isClosed report the finished states. init sets the
 * starting values and must be called, since the constructor leaves them at their defaults.
 */
using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class InfoMessage
    {
        char[] message;

        bool opened;
        bool closed;
        bool opening;

        float internalContainerAlpha;
        float internalTextAlpha;

        float height;

        int numLines;

        static ImageInfo blankImage;

        /// <summary>
        /// The line count is one plus the number of '\n' characters, so "a\nb" gives 2. Drawing
        /// uses it for both the box height and the text offset.
        /// </summary>
        public InfoMessage(char[] m)
        {
            this.message = m;

            this.numLines = 1;
            for (int i = 0; i < m.Length; ++i)
            {
                if (m[i] == '\n')
                {
                    numLines++;
                }
            }

            if (blankImage == null)
            {
                blankImage = Image.getImageInfo("blank");
            }
        }

        public void init()
        {
            this.internalContainerAlpha = 0;
            this.internalTextAlpha = 0;

            this.opened = false;
            this.closed = true;

            this.height = 0;
        }

        /// <summary>
        /// Clears closed at once; opened becomes true only later, when update brings the height to
        /// 45.
        /// </summary>
        public void open()
        {
            this.closed = false;
            this.opening = true;
        }

        /// <summary>
        /// Clears opened at once; closed becomes true only after update has faded the text and
        /// shrunk the box to 0.
        /// </summary>
        public void close()
        {
            this.opening = false;
            this.opened = false;
        }

        public bool isOpened()
        {
            return this.opened;
        }

        public bool isClosed()
        {
            return this.closed;
        }

        public void update(int milliseconds)
        {
            if (this.opening) //if the info message is opening or is currently being opened
            {
                // Height grows 4.5 per update and is clamped, so starting from 0 it equals exactly
                // 45 after 10 updates and the equality test below succeeds.
                this.height = Math.Min(45f, this.height + 4.5f);
                this.internalContainerAlpha = Math.Min(1, this.internalContainerAlpha + 0.05f);

                if (this.height == 45f)
                {
                    this.opened = true;
                }

                if (this.opened)
                {
                    // Text starts fading in only once the box is at full height, taking 20 more
                    // updates to reach 1.
                    this.internalTextAlpha = Math.Min(1, this.internalTextAlpha + 0.05f);
                }
            }
            else //if the info message is closed or is currently being closed
            {
                // On closing, the text must reach 0 first; only then does the box shrink, taking
                // 10 updates from 45 to 0.
                if (this.internalTextAlpha > 0)
                {
                    this.internalTextAlpha = Math.Max(0, this.internalTextAlpha - 0.05f);
                }
                else
                {
                    this.height = Math.Max(0, this.height - 4.5f);
                    this.internalContainerAlpha = Math.Max(0, this.internalContainerAlpha - 0.05f);

                    if (this.height == 0)
                    {
                        this.closed = true;
                    }
                }
            }
        }

        public void draw(float externalAlpha)
        {
            // The box is a band across the screen, as tall as height per line.
            Image.drawCentered(blankImage, ScreenConstants.CENTER_OF_SCREEN, new Vector2(ScreenConstants.COORD_WIDTH, this.height * this.numLines), 0f, Color.Black * (0.6f * this.internalContainerAlpha * externalAlpha));

            //text drawning
            StringToLargeTexture.drawCentered(this.message, 0.75f, new Vector2(ScreenConstants.CENTER_X + 4, ScreenConstants.CENTER_Y + (this.numLines - 1) * 30 / 2 - 4), false, Color.Black * 0.8f * this.internalTextAlpha * externalAlpha);
            // The integer offset (numLines - 1) * 30 / 2 gives 15 for two lines and 30 for three.
            // A shadow copy shifted by (+4, -4) is drawn first, then the white text.
            StringToLargeTexture.drawCentered(this.message, 0.75f, new Vector2(ScreenConstants.CENTER_X, ScreenConstants.CENTER_Y + (this.numLines - 1) * 30 / 2), false, Color.White * this.internalTextAlpha * externalAlpha);
        }
    }
}
