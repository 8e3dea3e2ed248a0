/*
 * Runs the enemy scanner strip for a wave dispatcher. init binds the dispatcher, creates an
 * EnemyScanner and resets the state, and it must come before update or draw. update records the
 * player's last reached wave while the player has not lost. It also advances the scanner and
 * widens the strip while spoids are being sent, and flashes the upcoming paths once per wave. draw
 * layers a backing, the honeycomb, the clipped scanner and an LED overlay, all widened by
 * scannerLEDSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class WaveDetailsUI
    {
        /// <summary>
        /// lastPeekWave starts at -1, so the first wave number can trigger a peek.
        /// </summary>
        private int lastPeekWave = -1, lastWaveAlive = 0;
        public EnemyScanner scanner;
        private WaveDispatcher waveDispatcher;
        private static ImageInfo scannerLEDImage, scannerHoneycombImage, blurSquareImage;
        private float scannerLEDSize = 0.0f;

        public WaveDetailsUI()
        {
            if (scannerLEDImage == null)
                scannerLEDImage = Image.getImageInfo("enemyScannerLEDs");
            if (scannerHoneycombImage == null)
                scannerHoneycombImage = Image.getImageInfo("enemyScannerHoneycomb");
            if (blurSquareImage == null)
                blurSquareImage = Image.getImageInfo("blurSquare");
        }

        public void init(WaveDispatcher dispatcher)
        {
            waveDispatcher = dispatcher;
            scanner = new EnemyScanner(dispatcher);
            lastWaveAlive = 0;
            lastPeekWave = -1;
            scannerLEDSize = 0.0f;
        }

        /// <summary>
        /// Peeks fire once per wave number. The first call where the next wave is under 2.5 away
        /// records that wave number and runs the Peek effect on every path returned for the next
        /// wave.
        /// </summary>
        public void updatePathPeeks(int milliseconds)
        {
            //Handle peeks
            if (waveDispatcher.getCurrentWaveNumber() != lastPeekWave && waveDispatcher.timeUntilNextWave() < 2.5f)
            {
                lastPeekWave = waveDispatcher.getCurrentWaveNumber();
                List<Path> paths = waveDispatcher.getPathsForNextWave();
                for (int i = 0; i < paths.Count; i++)
                {
                    PathEffectManager.DoEffect(paths[i], PathEffectIdentifier.Peek);
                }
            }
        }

        public void update(int milliseconds)
        {
            //handle last wave alive
            if (!Player.didLose())
            {
                // The stored wave follows the current wave only until a loss is detected; after
                // that it stays at the last value recorded.
                lastWaveAlive = waveDispatcher.getCurrentWaveNumber();
                Player.setLastWaveReached(lastWaveAlive);
            }
            if (PlayingGame.getInstance().sendingSpoids())
            {
                scanner.update(milliseconds);
                // The strip grows by 0.015 per update while spoids are being sent, reaching full
                // width after 67 updates. Nothing here shrinks it again before init.
                scannerLEDSize = Math.Min(scannerLEDSize + 0.015f, 1.0f);
            }
            updatePathPeeks(milliseconds);
        }

        public void draw(float externalAlpha, float warningAlpha)
        {
            Image.draw(blurSquareImage, new Vector2(Board.LEFT_EDGE + 80.0f, Board.TOP_EDGE + 33.0f), new Vector2(694.5f * scannerLEDSize, 46.5f), Vector2.Zero, new Vector2(scannerLEDSize, 1.0f), 0.0f, new Color(0.0f, 0.15f, 0.26f) * 0.6f * externalAlpha);
            //back
            Image.draw(scannerHoneycombImage, new Vector2(Board.LEFT_EDGE + 100.0f, Board.TOP_EDGE + 38.0f), new Vector2(654.5f * scannerLEDSize, 55.0f), Vector2.Zero,
                            new Vector2(scannerLEDSize * 0.825f, 0.825f), 0.0f, new Color(0.0f, 0.45f, 0.75f) * externalAlpha);
            Image.draw(scannerHoneycombImage, new Vector2(Board.LEFT_EDGE + 100.0f, Board.TOP_EDGE + 38.0f), new Vector2(654.5f * scannerLEDSize, 55.0f), Vector2.Zero,
                            new Vector2(scannerLEDSize * 0.825f, 0.825f), 0.0f, new Color(0.0f, 0.45f, 0.75f) * externalAlpha);
            // The scanner is drawn inside a restricted viewport and coordinate space. Full-screen
            // settings are restored before the LED overlay, so later drawing is not clipped.
            XnaUtility.setViewPort(160f, 835f, 622f, 666f);
            XnaUtility.setCoord(160f, 835f, 622f, 666f);
            scanner.draw(externalAlpha);
            XnaUtility.setFullViewPort();
            XnaUtility.setCoord(ScreenConstants.LEFT_X, ScreenConstants.RIGHT_X, ScreenConstants.BOTTOM_Y, ScreenConstants.TOP_Y);

            // warningAlpha blends the LEDs from white at 0 to red at 1.
            Image.draw(scannerLEDImage, new Vector2(Board.LEFT_EDGE + 100.0f, Board.TOP_EDGE + 38.0f), new Vector2(654.5f * scannerLEDSize, 58.6f), Vector2.Zero, new Vector2(scannerLEDSize, 1.0f),
                                0.0f, Color.Lerp(Color.White, Color.Red, warningAlpha) * externalAlpha);
        }
    }
}
