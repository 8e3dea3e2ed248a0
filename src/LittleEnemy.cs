/*
 * Defines a small ground enemy drawn as one pipBody sprite scaled to 12 units. loadStaticData must
 * set the shared drawSize before draw, and init sets the stats after the base Enemy init.
 */
using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class LittleEnemy : Enemy
    {
        public static Vector2 drawSize;

        public LittleEnemy()
        {
            enemyImage = Image.getImageInfo("pipBody");

            color = Color.White * 1.0f;

            size = 12;
            halfSize = size * .5f;
            armorTypeFlags = 1;
        }

        public static void loadStaticData()
        {
            drawSize = new Vector2(12f / Image.getImageInfo("pipBody").pixelWidth, 12f / Image.getImageInfo("pipBody").pixelHeight);
        }

        public void init(int waveNumber, Path path)
        {
            init(.75f, waveNumber, false, path);

            speed = .75f;
            health = 195;
            cashFromKill = 2;
            damageToPlayerHealth = 1;

            pointTowardsPath = false;

            rotationSpeed = .11f;

            flying = false;

            invisibleByDefault = false;
        }


        public override void draw()
        {
            // The sprite is turned a quarter turn back from angle, and its tint fades with
            // dieingAlpha.
            Image.drawCenteredPreSized(enemyImage, position, drawSize, false, angle - (float)Math.PI / 2, color * dieingAlpha);
        }
    }
}
