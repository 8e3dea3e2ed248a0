// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    static class ThreadLocks
    {
        public static readonly object bulletsLock = new object();
        public static readonly object enemiesLock = new object();
        public static readonly object heatRaySoundLock = new object();
        public static readonly object voltBolterSoundLock = new object();
        public static readonly object objectPoolLock = new object();
        public static readonly object objectPoolLoadingLock = new object();
        public static readonly object particlesLock = new object();
        public static readonly object particleEffectLock = new object();
    }
}
