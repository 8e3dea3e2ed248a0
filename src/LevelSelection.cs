// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class LevelSelection : GameState
    {
        public static bool autoPlay;
        public bool updateBoard;
        static LevelSelection instance;
        public static LevelSelection getInstance() { if (instance == null) instance = new LevelSelection(); return instance; }
        public bool isMouseHoveringVideoPlayer() { return false; }
        public void missionMessageOpened() { }
        public void playLevel(bool unlimited) { }
        public void playCredits() { }
    }
}
