using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// Marks the live enemies that are close to the exit with a pulsing red glow on the board.
    /// The list and the pulse are static because the UI's LED and the warning camera read them.
    /// </summary>
    class WarningOverlaysUI
    {
        /// <summary>
        /// Enemies within this path distance of the exit count as a warning, as in WarningCam.
        /// </summary>
        private const float WARNING_DISTANCE = 430f;
        private const int PULSE_TIME = 800;

        /// <summary>
        /// Rebuilt on every update from PlayingGame's enemy ring.
        /// </summary>
        public static List<Enemy> warningEnemies = new List<Enemy>(50);
        /// <summary>
        /// 1 while there is no warning; it pulses between 0.4 and 1 while there is one. It never
        /// reaches 0, because it also scales the warning camera's labels.
        /// </summary>
        public static float focusBrightness = 1f;

        private Enemy[] enemies;
        private int pulseTime;

        public WarningOverlaysUI()
        {
        }

        public void init(Enemy[] enemies)
        {
            this.enemies = enemies;
            warningEnemies.Clear();
            focusBrightness = 1f;
            pulseTime = 0;
        }

        public void update(int milliseconds)
        {
            warningEnemies.Clear();
            int enemyIndex = PlayingGame.enemiesStart;
            for (int i = 0; i < PlayingGame.numEnemies; i++)
            {
                Enemy e = enemies[enemyIndex];
                if (!e.enemyDead && e.distanceFromEnd < WARNING_DISTANCE)
                    warningEnemies.Add(e);
                enemyIndex = (enemyIndex + 1) & 1023;
            }

            // The pulse restarts from full brightness whenever the warnings clear.
            if (warningEnemies.Count > 0)
                pulseTime = (pulseTime + milliseconds) % PULSE_TIME;
            else
                pulseTime = 0;
            focusBrightness = 0.7f + 0.3f * (float)Math.Cos(pulseTime * MathHelper.TwoPi / PULSE_TIME);
        }

        public void draw()
        {
            foreach (Enemy e in warningEnemies)
            {
                Image.drawCentered("strongGlow", e.position, new Vector2(e.size * 3f, e.size * 3f), 0f, Color.Red * (0.6f * focusBrightness));
            }
        }
    }
}
