// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    static class PreLoad
    {
        public static void loadInitialResources() { }
        public static void start() { }
    }
}
