using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace Spoids
{
    /// <summary>
    /// Voice visualiser for the camera panel: a row of bars that jump while a transmission song
    /// plays on the MediaPlayer and sink back when it stops. MonoGame has no visualisation data,
    /// so the bars follow the playback state with random levels, not the sound itself.
    /// </summary>
    class SoundVisuals
    {
        /// <summary>
        /// True while the MediaPlayer plays, refreshed on every update.
        /// </summary>
        public static bool isPlaying;

        private static ImageInfo blankImage;
        private static Random random = new Random((int)DateTime.Now.Ticks);
        private const int LEVEL_CHANGE_TIME = 80;

        private Color lowColor, middleColor, highColor;
        private Vector2 lowerLeft;
        private float height;
        private float barSize;
        private float[] levels;
        private float[] targetLevels;
        private int timeSinceLevelChange;

        /// <summary>
        /// Bars are barSize wide with a gap of barSize between them, filling width; each is drawn
        /// in lowColor up to a third of height, middleColor up to two thirds and highColor above.
        /// </summary>
        public SoundVisuals(Color lowColor, Color middleColor, Color highColor, Vector2 lowerLeft, float height, float width, float barSize)
        {
            if (blankImage == null)
                blankImage = Image.getImageInfo("blank");
            this.lowColor = lowColor;
            this.middleColor = middleColor;
            this.highColor = highColor;
            this.lowerLeft = lowerLeft;
            this.height = height;
            this.barSize = barSize;
            levels = new float[(int)(width / (barSize * 2))];
            targetLevels = new float[levels.Length];
            timeSinceLevelChange = 0;
        }

        /// <summary>
        /// useVisualizationData is kept for the callers; there is no such data here.
        /// </summary>
        public void update(int milliseconds, bool useVisualizationData)
        {
            isPlaying = MediaPlayer.State == MediaState.Playing;

            timeSinceLevelChange += milliseconds;
            if (timeSinceLevelChange >= LEVEL_CHANGE_TIME)
            {
                timeSinceLevelChange = 0;
                for (int i = 0; i < levels.Length; i++)
                {
                    // Bars near the middle reach higher, like a voice's spectrum.
                    float envelope = 1f - Math.Abs(i - levels.Length * 0.5f) / levels.Length;
                    targetLevels[i] = isPlaying ? envelope * (0.2f + 0.8f * (float)random.NextDouble()) : 0f;
                }
            }

            for (int i = 0; i < levels.Length; i++)
            {
                levels[i] += (targetLevels[i] - levels[i]) * 0.3f;
            }
        }

        public bool isTransmittingVoice(bool useVisualizationData)
        {
            return isPlaying;
        }

        public void draw(float alpha)
        {
            for (int i = 0; i < levels.Length; i++)
            {
                float x = lowerLeft.X + barSize * (2 * i + 0.5f);
                float barHeight = levels[i] * height;
                drawSegment(x, 0f, Math.Min(barHeight, height / 3f), lowColor * alpha);
                drawSegment(x, height / 3f, Math.Min(barHeight, height * 2f / 3f), middleColor * alpha);
                drawSegment(x, height * 2f / 3f, barHeight, highColor * alpha);
            }
        }

        /// <summary>
        /// Draws the part of a bar between heights from and to above the lower edge; y grows upward.
        /// </summary>
        private void drawSegment(float x, float from, float to, Color color)
        {
            if (to > from)
                Image.draw(blankImage, new Vector2(x, lowerLeft.Y + to), new Vector2(barSize, to - from), 0f, color);
        }
    }
}
