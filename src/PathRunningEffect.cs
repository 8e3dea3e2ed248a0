/*
 * Animates a run along a path: starting at index from, it copies one drawPoints entry into a
 * fading list each time the timer passes 32 ms, until it reaches index to. Every update lowers
 * each listed point's alpha by 0.045 and drops the point at zero, so a fading tail follows the
 * head. done is set once the head has reached to and the tail is empty; draw shows air paths as
 * shadowed nodes and ground paths as larger orbs.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class PathRunningEffect : PathEffect
    {
        public int from;
        public int to;
        int position;

        List<DrawPoint> alphaDown;

        protected bool airPath;

        int timer;
        
        static ImageInfo nodeImage;
        static ImageInfo groundNodeImage;

        public PathRunningEffect()
        {
            alphaDown = new List<DrawPoint>(100);
            // The images are static, so only the first instance constructed loads them.
            if (nodeImage == null)
            {
                nodeImage = Image.getImageInfo("pathNode");
            }
            if (groundNodeImage == null)
            {
                groundNodeImage = Image.getImageInfo("empGeneratorOrb");
            }
        }

        public void init(List<DrawPoint> dP, Color c, int f, int t, bool ap)
        {
            init(dP, c);
            from = f;
            to = t;

            position = from;

            alphaDown.Clear();
            timer = 0;

            airPath = ap;
        }

        public override void update(int milli)
        {
            // The update that fires does not add its milliseconds, so steps come every 32 ms or a
            // little more.
            if (timer >= 32) //32 milliseconds
            {
                timer = 0;

                if (position < to)
                {
                    alphaDown.Add(new DrawPoint(drawPoints[position].center, drawPoints[position].angle));
                    DrawPoint d = alphaDown[alphaDown.Count - 1];
                    d.alpha = 1.0f;
                    alphaDown[alphaDown.Count - 1] = d;
                    position++;
                }
            }
            else
            {
                timer += milli;
            }

            // A point starting at 1 reaches 0.01 after 22 steps and is removed on the 23rd,
            // counting the step in the update that added it.
            for (int i = 0; i < alphaDown.Count; i++)
            {
                DrawPoint d = alphaDown[i];
                d.alpha = d.alpha - .045f;
                alphaDown[i] = d;
                if (alphaDown[i].alpha <= 0)
                {
                    alphaDown.RemoveAt(i);
                    // Stepping i back keeps the entry that shifts into the removed slot from being
                    // skipped.
                    i--;
                }
            }

            if ((position >= to) && alphaDown.Count == 0)
            {
                done = true;
            }
        }

        public override void draw()
        {
            if (masterAlpha <= 0)
            {
                return;
            }

            foreach (DrawPoint d in alphaDown)
            {
                if (d.alpha > 0)
                {
                    if (airPath)
                    {
                        // The black copy, offset by (3.5, -3.5) at 40% alpha, serves as a drop
                        // shadow.
                        Image.drawCentered(nodeImage, d.center + new Vector2(3.5f, -3.5f), new Vector2(9, 9), d.angle, Color.Black * (d.alpha * masterAlpha * 0.4f));
                        Image.drawCentered(nodeImage, d.center, new Vector2(9, 9), d.angle, color * (d.alpha * masterAlpha));
                    }
                    else
                    {
                        Image.drawCentered(groundNodeImage, d.center, new Vector2(11.5f, 11.5f), d.angle, color * (d.alpha * masterAlpha));
                    }
                }
            }
        }

        public override void reset()
        {
            // Only the head and done are reset; the fading list and the timer keep their values.
            position = from;
            done = false;
        }
    }
}
