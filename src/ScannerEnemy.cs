// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class ScannerEnemy
    {
        public float xPos;
        public Type type;
        public int waveNum;
        public float alpha;
        public ScannerEnemy() { }
        public void init(int releaseTime, Type enemyType, int waveNumber, WaveDispatcher waveD) { }
        public void update(int milliseconds, float zoom, int timeBetweenWaves, WaveDispatcher waveD) { }
        public void reuseEnemy(int cycleDelay, int waveNum) { }
    }
}
