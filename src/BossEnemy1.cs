/*
 * Drives a boss enemy that reverses its spin each time it crosses its target node's X position. It
 * pulses the brightness of its spiked outer image and draws a fading motion trail after each
 * reversal. Every fifth update, update records the position and movement angle into two parallel
 * eight-entry lists that start seeds, advances the blur and flash timers, and then hands movement
 * to the base Enemy. draw saves the live position and angle, swaps in each stored sample so
 * drawOneFrame renders ghost copies, and then restores them. loadStaticData must run before draw,
 * because both draw paths use its static images and size.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class BossEnemy1 : Enemy
    {
        //static stuff
        static ImageInfo bossImage;
        static ImageInfo bossEndsImage;
        static ImageInfo bossCenterImage;

        /// <summary>
        /// Per-axis scale that makes an image draw 53 units across whatever its pixel size; a
        /// 106-pixel-wide texture gives 0.5. The spikes image uses it as well.
        /// </summary>
        static Vector2 drawSize;

        float flashAmount;
        bool flashWhite = true;

        float flashAmount2 = 1.5f;
        bool flashWhite2 = true;

        bool drawBlur = false;
        float blurAlpha = 1f;

        /// <summary>
        /// Parallel trail buffers where index 0 is the oldest sample and the last index the newest;
        /// draw reads indices 0 to 7.
        /// </summary>
        List<Vector2> oldPositions;
        List<float> oldAngles;

        /// <summary>
        /// blurDrawTime counts milliseconds since the blur was triggered, and counter counts
        /// updates between trail samples.
        /// </summary>
        int blurDrawTime;
        int counter;

        /// <summary>
        /// These hold the live position and angle while draw temporarily overwrites them.
        /// </summary>
        Vector2 oldPos;
        float oldAngle;

        public BossEnemy1()
            : base()
        {
            //Initialize everything
            oldPositions = new List<Vector2>(15);
            oldAngles = new List<float>(15);

            size = 53f;
            // 26.5 for a size of 53.
            halfSize = size * 0.5f;

            armorTypeFlags = 4;
        }
        public static void loadStaticData()
        {
            if (bossImage == null)
            {
                bossImage = Image.getImageInfo("enforcerBody");
                bossEndsImage = Image.getImageInfo("enforcerSpikes");

                // The null guard means the images and drawSize are set only on the first call.
                drawSize = new Vector2(53f / bossImage.pixelWidth, 53f / bossImage.pixelHeight);
            }
        }
        /// <summary>
        /// Resets every animation field and empties the trail lists, so a second init on the same
        /// object starts like a fresh one; start then refills the trail.
        /// </summary>
        public void init(int waveNumber, Path path)
        {
            init(.4f, waveNumber, false, path);
            color = Color.White;
            speed = 0.4f;
            health = 9950;
            cashFromKill = 50;
            damageToPlayerHealth = 2;
            pointTowardsPath = false;
            rotationSpeed = -0.035f;
            flying = false;
            invisible = false;
            invisibleByDefault = false;

            drawBlur = false;
            blurDrawTime = 0;
            counter = 0;
            blurAlpha = 1f;
            flashAmount = 0f;
            flashWhite = true;
            flashAmount2 = 1.5f;
            flashWhite2 = true;
            // The lists are left empty here, and drawing the blur before start runs would index
            // past their end.
            oldPositions.Clear();
            oldAngles.Clear();
        }

        public override void start()
        {
            base.start();
            // Seeds eight copies of the starting position and angle so the blur, which reads
            // indices 0 to 7, has data at once and starts collapsed onto the boss.
            oldPositions.Add(position);
            oldAngles.Add(moveAngle);
            oldPositions.Add(position);
            oldAngles.Add(moveAngle);
            oldPositions.Add(position);
            oldAngles.Add(moveAngle);

            oldPositions.Add(position);
            oldAngles.Add(moveAngle);
            oldPositions.Add(position);
            oldAngles.Add(moveAngle);
            oldPositions.Add(position);
            oldAngles.Add(moveAngle);
            oldPositions.Add(position);
            oldAngles.Add(moveAngle);
            oldPositions.Add(position);
            oldAngles.Add(moveAngle);
        }

        public override void update(int miliseconds)
        {
            // When the boss is level with the node's X, neither flag is set and the spin keeps its
            // direction.
            bool xLessThan = position.X < nodeToTravelTo.getCenter().X;
            bool xGreaterThan = position.X > nodeToTravelTo.getCenter().X;

            // Starting from -0.035, a boss right of the node switches to +0.035 and one left of it
            // switches back to -0.035; each reversal starts the blur.
            if (xGreaterThan && rotationSpeed < 0)
            {
                rotationSpeed *= -1f;
                drawBlur = true;
            }
            else if (xLessThan && rotationSpeed > 0)
            {
                rotationSpeed *= -1f;
                drawBlur = true;
            }

            if (drawBlur)
            {
                // For the first 1500 ms, alpha climbs 0.01 per update up to 1. After that it drops
                // 0.01 per update, so from 1 the trail takes about 100 updates to vanish; then the
                // blur ends and its timers reset.
                blurDrawTime += miliseconds;
                if (blurDrawTime >= 1500)
                {
                    blurAlpha -= 0.01f;
                    if (blurAlpha <= 0f)
                    {
                        drawBlur = false;
                        blurDrawTime = 0;
                        counter = 0;
                    }
                }
                else
                {
                    blurAlpha += 0.01f;
                    if (blurAlpha > 1f)
                    {
                        blurAlpha = 1f;
                    }
                }
            }

            // Every fifth update drops the oldest sample and appends the current one, keeping
            // eight entries that reach about 40 updates back.
            counter++;
            if (counter == 5)
            {
                oldPositions.RemoveAt(0);
                oldPositions.Add(position);

                oldAngles.RemoveAt(0);
                oldAngles.Add(moveAngle);

                counter = 0;
            }

            // flashAmount ramps between about -0.5 and 1.5 in steps of 0.03, roughly 67 updates
            // each way. XNA clamps the scaled color, so for part of each cycle the spikes stay
            // full white above 1 and vanish below 0.
            if (flashWhite)
            {
                flashAmount += 0.03f;
                if (flashAmount >= 1.5f)
                {
                    flashWhite = false;
                }
            }
            else
            {
                flashAmount -= 0.03f;
                if (flashAmount <= -0.5f)
                {
                    flashWhite = true;
                }
            }

            if (flashWhite2)
            {
                flashAmount2 += 0.1f;
                if (flashAmount2 >= 1f)
                {
                    flashWhite2 = false;
                }
            }
            else
            {
                flashAmount2 -= 0.1f;
                if (flashAmount2 <= 0f)
                {
                    flashWhite2 = true;
                }
            }

            // Called last, so the trail sample and the direction checks use the position from
            // before this update's movement.
            base.update(miliseconds);
        }
        public override void draw()
        {
            //Draw the ends
            Image.drawCenteredPreSized(bossEndsImage,
                                        position,
                                        drawSize,
                                        false,
                                        angle - XnaUtility.PiOver2,
                                        Color.White * flashAmount);

            // position and moveAngle are overwritten for each ghost and must be restored below, or
            // the boss would be left at its oldest trail sample.
            oldPos = position;
            oldAngle = moveAngle;
            
            //Draw the blur (and the middle)
            if (drawBlur)
            {
                // Ghosts run from the oldest at 0.10 opacity to the newest at 0.45, each scaled by
                // blurAlpha, so the trail brightens toward the boss.
                position = oldPositions[0];
                moveAngle = oldAngles[0];
                drawOneFrame(0.10f * blurAlpha);

                position = oldPositions[1];
                moveAngle = oldAngles[1];
                drawOneFrame(0.15f * blurAlpha);

                position = oldPositions[2];
                moveAngle = oldAngles[2];
                drawOneFrame(0.20f * blurAlpha);

                position = oldPositions[3];
                moveAngle = oldAngles[3];
                drawOneFrame(0.25f * blurAlpha);

                position = oldPositions[4];
                moveAngle = oldAngles[4];
                drawOneFrame(0.30f * blurAlpha);

                position = oldPositions[5];
                moveAngle = oldAngles[5];
                drawOneFrame(0.35f * blurAlpha);

                position = oldPositions[6];
                moveAngle = oldAngles[6];
                drawOneFrame(0.40f * blurAlpha);

                position = oldPositions[7];
                moveAngle = oldAngles[7];
                drawOneFrame(0.45f * blurAlpha);
            }

            position = oldPos;
            moveAngle = oldAngle;
            // The real body is drawn last, at full opacity, on top of any ghosts.
            drawOneFrame(1f);
        }

        /// <summary>
        /// Renders the body at whatever position is current; dieingAlpha from the base scales every
        /// copy, so the ghosts fade along with the body.
        /// </summary>
        private void drawOneFrame(float drawAlpha)
        {
            Image.drawCenteredPreSized(bossImage,
                                        position,
                                        drawSize,
                                        false,
                                        angle - XnaUtility.PiOver2,
                                        color * (drawAlpha * dieingAlpha));
        }
    }
}
