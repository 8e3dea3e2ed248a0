/*
 * Defines a slow ground enemy drawn as two stacked sprites, a body and a spike layer, at a fixed
 * 20-unit size. loadStaticData must run before draw, because it loads the shared body image and
 * the scale. init sets the combat stats and restarts a colour pulse, which update advances before
 * calling the base Enemy update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class GroundEnemy4 : Enemy
    {
        static ImageInfo bruiserImage;
        static Vector2 drawSize;

        private float flashAmount = 0.2f;
        private bool flashWhite = true;

        public GroundEnemy4()
        {
            enemyImage = Image.getImageInfo("bruiserSpikes");

            size = 20;
            halfSize = size * .5f;
            color = Color.Red;
            armorTypeFlags = 2;
        }

        public static void loadStaticData()
        {
            if (bruiserImage == null)
            {
                bruiserImage = Image.getImageInfo("bruiserBody");
                // Scale that turns the body image's pixel size into 20 units on each axis; both
                // sprite layers are drawn with it.
                drawSize = new Vector2(20f / bruiserImage.pixelWidth, 20f / bruiserImage.pixelHeight);
            }
        }

        public void init(int waveNumber, Path path)
        {
            init(.75f, waveNumber, false, path);

            speed = .75f;
            health = 965;
            cashFromKill = 10;
            damageToPlayerHealth = 1;

            pointTowardsPath = false;

            rotationSpeed = .11f;

            flashAmount = 0.2f;
            flashWhite = true;

            flying = false;

            invisibleByDefault = false;
        }


        public override void draw()
        {
            Color temp = Color.White * dieingAlpha;
            Image.drawCenteredPreSized(bruiserImage, position, drawSize, false, angle - (float)Math.PI / 2, temp);
            Image.drawCenteredPreSized(enemyImage, position, drawSize, false, angle - (float)Math.PI / 2, temp);
        }

        public override void update(int miliseconds)
        {
            // flashAmount climbs by 0.05 until it reaches 3.0, jumps to 1.0, falls until -1.5,
            // then restarts at 0; from init's 0.2, the first climb takes about 56 updates.
            if (flashWhite)
            {
                flashAmount += .05f;
                if (flashAmount >= 3.0f)
                {
                    flashAmount = 1.0f;
                    flashWhite = false;
                }
            }
            else
            {
                flashAmount -= .05f;
                if (flashAmount <= -1.5)
                {
                    flashAmount = 0f;
                    flashWhite = true;
                }
            }

            color = Color.Lerp(Color.White * flashAmount, Color.White, flashAmount) * (1.0f/1.0f);

            base.update(miliseconds);
        }
    }
}
