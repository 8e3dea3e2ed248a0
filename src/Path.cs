// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class Path
    {
        public bool isFlightPath;
        public float totalDistance;
        public List<DrawPoint> drawPoints = new List<DrawPoint>();
        public PathNode getStart() { return null; }
        public PathNode nextNode(PathNode n) { return null; }
        public bool isLastNode(PathNode n) { return true; }
        public PathNode nodeAt(int i) { return null; }
        public int size() { return 0; }
    }
}
