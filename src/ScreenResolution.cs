/*
 * Pairs a width and height with a labelled aspect ratio, all stored in public fields set by the
 * constructor.
 */
namespace Spoids
{
    class ScreenResolution
    {
        /// <summary>
        /// Labels only; nothing here derives them from width and height or checks them against
        /// those values.
        /// </summary>
        public enum ScreenRatio
        {
            FOUR_BY_THREE,
            SIXTEEN_BY_TEN,
            SIXTEEN_BY_NINE,
            FIVE_BY_FOUR,
            FIVE_BY_THREE,
            SEVENTEEN_BY_TEN,
            SIXTEEN_BY_NINE_ODD, //1184 x 666
            FIFTEEN_BY_NINE_ODD //1110 x 666
        }

        public int width;
        public int height;
        public ScreenRatio ratio;

        public ScreenResolution(int w, int h, ScreenRatio r)
        {
            width = w;
            height = h;
            ratio = r;
        }

    }
}
