using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// One icon on the enemy scanner, standing for a group of enemies. Its place on the strip
    /// follows the time left until the group is released: it reaches the entrance bar at the
    /// release time and keeps sliding left afterwards. Pooled through EnemyScanner.
    /// </summary>
    class ScannerEnemy
    {
        public float xPos;
        public Type type;
        public int waveNum;
        public float alpha;

        /// <summary>
        /// Milliseconds until the group is released; negative once it has been.
        /// </summary>
        private int timeUntilRelease;
        private WaveDispatcher waveD;

        public ScannerEnemy()
        {
        }

        /// <summary>
        /// releaseTime is counted from the start of the level. The icon starts on the entrance
        /// bar and eases out to its place, so callers run updates with 0 ms to settle it there.
        /// </summary>
        public void init(int releaseTime, Type enemyType, int waveNumber, WaveDispatcher waveD)
        {
            timeUntilRelease = releaseTime;
            type = enemyType;
            waveNum = waveNumber;
            this.waveD = waveD;
            xPos = EnemyScanner.ENTRANCE_BAR_X;
            alpha = 0f;
        }

        /// <summary>
        /// One wave gap spans 1/zoom of the strip right of the entrance bar. The icon closes a
        /// tenth of the gap to its place each update, and it stays hidden until it is on the
        /// strip, where the scanner's slider reveals it.
        /// </summary>
        public void update(int milliseconds, float zoom, int timeBetweenWaves, WaveDispatcher waveD)
        {
            timeUntilRelease -= milliseconds;
            float target = EnemyScanner.ENTRANCE_BAR_X + timeUntilRelease * (EnemyScanner.RIGHT_X - EnemyScanner.ENTRANCE_BAR_X) / (zoom * timeBetweenWaves);
            xPos += (target - xPos) * 0.1f;
            if (xPos > EnemyScanner.RIGHT_X)
                alpha = 0f;
        }

        /// <summary>
        /// Unlimited mode: the icon comes round again one cycle later, for the same group in the
        /// next cycle of waves.
        /// </summary>
        public void reuseEnemy(int cycleDelay, int waveNum)
        {
            timeUntilRelease += cycleDelay;
            this.waveNum = waveNum + waveD.maxWave;
            xPos = EnemyScanner.RIGHT_X;
            alpha = 0f;
        }
    }
}
