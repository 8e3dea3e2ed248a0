/*
 * Draws a glow at a fixed position that grows by growSpeed per update up to max, then shrinks at
 * half that speed to zero, with its brightness tied to its size. init marks it dead with
 * delayDisposal set, and update clears delayDisposal only when the size reaches zero.
 * loadStaticData must run before draw, because draw uses the cached image.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Spoids
{
    class ExplosionBullet : RadialBullet
    {
        private static ImageInfo explosionImage = null;

        private Color color;
        private Color drawColor;
        private Vector2 pos;
        private float explodeSize;
        private float max;
        private float growSpeed;
        private float halfGrowSpeed;
        private bool explodeGrowing;

        public ExplosionBullet()
        {

        }

        public static void loadStaticData()
        {
            if (explosionImage == null)
            {
                explosionImage = Image.getImageInfo("strongGlow");
            }
        }

        public void init(ref Vector2 p, float start, float m, float s, ref Color c)
        {
            init(null, null, 0, start, m, s, 0, 1, 0, 0);
            pos = p;
            color = c;
            max = m;
            explodeSize = start;
            growSpeed = s;
            // Shrinking uses half the speed: with max 50 and speed 5, a glow starting at 0 grows
            // for 10 updates and fades over 20.
            halfGrowSpeed = growSpeed * 0.5F;
            explodeGrowing = true;
            delayDisposal = true;
            dead = true;
        }

        public override void update(int miliseconds)
        {
            if (explodeGrowing)
            {
                explodeSize = Math.Min(explodeSize + growSpeed, max);
                if (explodeSize >= max) explodeGrowing = false;
            }
            else
            {
                explodeSize -= halfGrowSpeed;
                if (explodeSize <= 0)
                {
                    explodeSize = 0;
                    delayDisposal = false;
                }
            }

            // The brightness factor is size times 0.04, so a size of 25 gives the full color and a
            // size of 12.5 gives half.
            drawColor = color * (explodeSize * 0.04F);
        }

        public override void draw()
        {
            Image.drawCentered(explosionImage, pos, new Vector2(explodeSize, explodeSize), 0, drawColor);
        }
    }
}
