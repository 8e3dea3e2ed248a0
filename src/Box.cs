/*
 * Draws a rectangle outline as four Line edges worked out from a center and a size. The
 * constructor fixes each edge's width and color. setCenter later moves the outline by recomputing
 * every edge from the stored size, and draw passes to the four edges in turn.
 */
using Microsoft.Xna.Framework;

namespace Spoids
{
    class Box
    {
        private Line   l1;
        private Line   l2;
        private Line   l3;
        private Line   l4;
        private Vector2 size;
        private float thickness;
        private Color c;

        public Box(Vector2 center, Vector2 size, float thickness, Color c)
        {
            this.c = c;
            this.thickness = thickness;
            this.size = size;
            // The edges run corner to corner around the rectangle, so they meet end to end. For
            // example, center (10,10) with size (4,2) gives the corners (8,11), (12,11), (12,9)
            // and (8,9).
            this.l1 = new Line(new Vector2(center.X - size.X / 2, center.Y + size.Y / 2), new Vector2(center.X + size.X / 2, center.Y + size.Y / 2), thickness, c);
            this.l2 = new Line(new Vector2(center.X + size.X / 2, center.Y + size.Y / 2), new Vector2(center.X + size.X / 2, center.Y - size.Y / 2), thickness, c);
            this.l3 = new Line(new Vector2(center.X + size.X / 2, center.Y - size.Y / 2), new Vector2(center.X - size.X / 2, center.Y - size.Y / 2), thickness, c);
            this.l4 = new Line(new Vector2(center.X - size.X / 2, center.Y - size.Y / 2), new Vector2(center.X - size.X / 2, center.Y + size.Y / 2), thickness, c);
        }

        /// <summary>
        /// Line is a struct, so these calls change the fields in place. Each edge keeps its width
        /// and color while its center, length and angle are recomputed.
        /// </summary>
        public void setCenter(Vector2 center)
        {
            this.l1.setValues(new Vector2(center.X - size.X / 2, center.Y + size.Y / 2), new Vector2(center.X + size.X / 2, center.Y + size.Y / 2));
            this.l2.setValues(new Vector2(center.X + size.X / 2, center.Y + size.Y / 2), new Vector2(center.X + size.X / 2, center.Y - size.Y / 2));
            this.l3.setValues(new Vector2(center.X + size.X / 2, center.Y - size.Y / 2), new Vector2(center.X - size.X / 2, center.Y - size.Y / 2));
            this.l4.setValues(new Vector2(center.X - size.X / 2, center.Y - size.Y / 2), new Vector2(center.X - size.X / 2, center.Y + size.Y / 2));
        }

        /// <summary>
        /// This goes through Line.draw(Color), which draws without point filtering and uses the
        /// color passed in. The parameterless draw uses each edge's own color and draws with point
        /// filtering.
        /// </summary>
        public void draw(Color c)
        {
            this.l1.draw(c);
            this.l2.draw(c);
            this.l3.draw(c);
            this.l4.draw(c);
        }
        public void draw()
        {
            this.l1.draw();
            this.l2.draw();
            this.l3.draw();
            this.l4.draw();
        }
    }
}
