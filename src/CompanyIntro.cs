using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// First screen: fades the studio line in and out while PreLoad finishes in the background,
    /// then hands over to the level selection. Start or Select skips the wait once loading is done.
    /// </summary>
    class CompanyIntro : GameState
    {
        private static CompanyIntro instance;

        private const int FADE_TIME = 1000;
        private const int SHOW_TIME = 3000;

        private int timeShown;

        private CompanyIntro()
        {
            timeShown = 0;
        }

        public static CompanyIntro getInstance()
        {
            if (instance == null)
                instance = new CompanyIntro();
            return instance;
        }

        public override void update(int miliseconds)
        {
            timeShown += miliseconds;
            bool skip = Controller.checkAndSetControllerThatPressedStart();
            if ((timeShown >= SHOW_TIME + 2 * FADE_TIME || skip) && PreLoad.isDone())
            {
                gameStates.Remove(this);
                LevelSelection.getInstance().reset();
                gameStates.Add(LevelSelection.getInstance());
            }
        }

        public override void draw(int milliseconds)
        {
            // Fades in over the first FADE_TIME and out over the last, holding full in between.
            float alpha = Math.Min(1f, Math.Min(timeShown, SHOW_TIME + 2 * FADE_TIME - timeShown) / (float)FADE_TIME);
            StringToLargeTexture.drawCentered(StringConstants.velberexGamesCharArray, 1f, new Vector2(640, 360), false, Color.White * Math.Max(0f, alpha));
        }
    }
}
