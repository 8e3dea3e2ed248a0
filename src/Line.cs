/*
 * A line segment stored as a center, a length and an angle, so that one shared blank image can be
 * drawn stretched to length by width and rotated around the center.
 */
using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    struct Line
    {
        public Vector2 p1;
        public Vector2 p2;
        public Vector2 center;
        private float length;
        private float angle;
        private float lineWidth;
        private Color color;
        private static ImageInfo lineImage;

        public Line(Vector2 p1, Vector2 p2, float width, Color c)
        {
            // The shared image is loaded on the first constructor call and then reused by every
            // Line.
            if (Line.lineImage == null)
                Line.lineImage = Image.getImageInfo("blank");
            this.p1 = p1;
            this.p2 = p2;
            this.color = c;
            center = new Vector2((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
            // The length is the square root of the squared distance. For example, (0,0) to (3,4)
            // gives length 5 and center (1.5,2).
            length = (float)Math.Sqrt(XnaUtility.squaredDistanceBetween(ref p1, ref p2));
            angle = XnaUtility.calcAngle(ref p1, ref p2);
            lineWidth = width;
        }

        /// <summary>
        /// Only the center, length and angle are recomputed here; the width and color set by the
        /// constructor are kept.
        /// </summary>
        public void setValues(Vector2 p1, Vector2 p2)
        {
            center = new Vector2((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
            length = (float)Math.Sqrt(XnaUtility.squaredDistanceBetween(ref p1, ref p2));
            angle = XnaUtility.calcAngle(ref p1, ref p2);
        }

        public void draw()
        {
            Image.drawCenteredWithPointFiltering(Line.lineImage, center, new Vector2(length, lineWidth), angle, color);
        }
        public void draw(Color c)
        {
            Image.drawCentered(Line.lineImage, center, new Vector2(length, lineWidth), angle, c);
        }
    }
}
