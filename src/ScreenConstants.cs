/*
 * Holds the screen's coordinate bounds and values derived from them, defaulting to a 1280 by 720
 * space where Y rises from 0 at the bottom to 720 at the top. All fields are mutable statics;
 * setConstants rewrites the four edges and recomputes every derived value.
 */
using Microsoft.Xna.Framework;

namespace Spoids
{
    class ScreenConstants
    {
        public static float SCALE = 1;

        public static float COORD_WIDTH = 1280;
        public static float COORD_HEIGHT = 720;

        /// <summary>
        /// Static initializers run in textual order, so these read the width and height above;
        /// placed before them, they would divide by zero and hold infinity.
        /// </summary>
        public static float INVERSE_COORD_WIDTH = 1 / COORD_WIDTH;
        public static float INVERSE_COORD_HEIGHT = 1 / COORD_HEIGHT;

        public static Vector2 FULL_SCREEN = new Vector2(COORD_WIDTH, COORD_HEIGHT);

        public static float LEFT_X = 0;
        public static float RIGHT_X = 1280;
        public static float BOTTOM_Y = 0;
        public static float TOP_Y = 720;

        public static float CENTER_X = (RIGHT_X + LEFT_X) / 2;
        public static float CENTER_Y = (TOP_Y + BOTTOM_Y) / 2;

        public static Vector2 CENTER_OF_SCREEN = new Vector2(CENTER_X, CENTER_Y);

        public static Vector2 TOP_LEFT = new Vector2(LEFT_X, TOP_Y);
        public static Vector2 TOP_RIGHT = new Vector2(RIGHT_X, TOP_Y);
        public static Vector2 BOTTOM_LEFT = new Vector2(LEFT_X, BOTTOM_Y);
        public static Vector2 BOTTOM_RIGHT = new Vector2(RIGHT_X, BOTTOM_Y);

        /// <summary>
        /// Writing an edge field directly leaves the derived fields stale; this recomputes all of
        /// them from the new edges. Example: (0, 1280, 0, 720) gives width 1280, height 720 and
        /// center (640, 360). Equal left and right edges give width 0, and float division then
        /// yields infinity instead of throwing.
        /// </summary>
        public static void setConstants(float screenLeft, float screenRight, float screenBottom, float screenTop)
        {

            ScreenConstants.LEFT_X = screenLeft;
            ScreenConstants.RIGHT_X = screenRight;
            ScreenConstants.BOTTOM_Y = screenBottom;
            ScreenConstants.TOP_Y = screenTop;

            ScreenConstants.COORD_WIDTH = ScreenConstants.RIGHT_X - ScreenConstants.LEFT_X;
            ScreenConstants.COORD_HEIGHT = ScreenConstants.TOP_Y - ScreenConstants.BOTTOM_Y;

            ScreenConstants.INVERSE_COORD_WIDTH = 1 / ScreenConstants.COORD_WIDTH;
            ScreenConstants.INVERSE_COORD_HEIGHT = 1 / ScreenConstants.COORD_HEIGHT;

            ScreenConstants.FULL_SCREEN = new Vector2(ScreenConstants.COORD_WIDTH, ScreenConstants.COORD_HEIGHT);

            ScreenConstants.CENTER_X = (ScreenConstants.RIGHT_X + ScreenConstants.LEFT_X) / 2;
            ScreenConstants.CENTER_Y = (ScreenConstants.TOP_Y + ScreenConstants.BOTTOM_Y) / 2;

            ScreenConstants.CENTER_OF_SCREEN = new Vector2(ScreenConstants.CENTER_X, ScreenConstants.CENTER_Y);

            ScreenConstants.TOP_LEFT = new Vector2(ScreenConstants.LEFT_X, ScreenConstants.TOP_Y);
            ScreenConstants.TOP_RIGHT = new Vector2(ScreenConstants.RIGHT_X, ScreenConstants.TOP_Y);
            ScreenConstants.BOTTOM_LEFT = new Vector2(ScreenConstants.LEFT_X, ScreenConstants.BOTTOM_Y);
            ScreenConstants.BOTTOM_RIGHT = new Vector2(ScreenConstants.RIGHT_X, ScreenConstants.BOTTOM_Y);
        }
    }
}
