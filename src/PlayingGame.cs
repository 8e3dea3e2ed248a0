// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class PlayingGame : GameState
    {
        public static int enemiesStart, enemiesEnd, numEnemies, numBullets;
        public bool tutorialStarted, unlimitedMode, playLevelFullCompletionTransmission, playLevelPartialCompletionTransmission;
        public WaveDispatcher waveDispatcher;
        static PlayingGame instance;
        public static PlayingGame getInstance() { if (instance == null) instance = new PlayingGame(); return instance; }
        public bool sendingSpoids() { return false; }
    }
}
