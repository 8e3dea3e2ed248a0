/*
 * Drives a board camera that follows whichever living enemy has the smallest distanceFromEnd, or
 * wanders to random points when no enemy is alive. Each update picks the focus enemy, then runs
 * the idle-search timer, glides the focus point toward the target, fades the two overlay words,
 * and passes the result to setFocus. The search timer and the movement step read the
 * targetLocation and targetAngle fields written by the focusing step. init must run before update,
 * because it supplies the enemy array and resets the focus, the alphas and the timer.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class WarningCam : BoardCam
    {
        private Enemy[] enemies;
        private Enemy enemyFocusedOn;
        private float warningCamAngle;
        private Vector2 warningCamFocus;
        private Vector2 targetLocation;
        private float targetAngle;
        /// <summary>
        /// Shared by every instance and seeded from the clock, so wander points and wait times
        /// differ from run to run.
        /// </summary>
        private static System.Random random = new System.Random((int)System.DateTime.Now.Ticks);
        private float warningWordAlpha, searchingWordAlpha;
        int idleTime, timeToWaitForNewSearch;
        /// <summary>
        /// Loaded once in the constructor and shared by all instances.
        /// </summary>
        static ImageInfo warningWordImage = null;
        static ImageInfo searchingWordImage = null;
        public WarningCam()
        {
            if (warningWordImage == null) warningWordImage = Image.getImageInfo("warningWord");
            if (searchingWordImage == null) searchingWordImage = Image.getImageInfo("searchingWord");
        }
        public void init(float left, float right, float bottom, float top, RenderTarget2D rt, Enemy[] enemies)
        {
            init(left, right, bottom, top, rt);
            this.enemies = enemies;
            warningCamAngle = MathHelper.PiOver2;
            warningCamFocus = targetLocation = new Vector2(400, 400);
            // Gives a wait from 1000 to 2499 milliseconds before the next wander target.
            timeToWaitForNewSearch = random.Next(1500) + 1000;
            targetAngle = 0;
            searchingWordAlpha = 1;
            warningWordAlpha = 0;
            enemyFocusedOn = null;
            // Centre of the viewport; the overlays use its X to centre the words horizontally.
            renderTargetOffset = new Vector2((rightOfViewport + leftOfViewport) / 2, (topOfViewport + bottomOfViewport) / 2);
        }
        private void moveToTargetLocationAndAngle(int milliseconds)
        {
            //Location
            float camLocationMoveSpeed = 6;
            float squaredDistanceToTargetLocation = XnaUtility.squaredDistanceBetween(ref warningCamFocus, ref targetLocation);
            float angleToTargetLocation = XnaUtility.calcAngle(ref warningCamFocus, ref targetLocation);
            // Snaps to the target once it is within one step of 6 units, so the focus cannot
            // overshoot and jitter around it. The step is per update, not scaled by milliseconds.
            if (squaredDistanceToTargetLocation <= camLocationMoveSpeed * camLocationMoveSpeed)
                warningCamFocus = targetLocation;
            else
                warningCamFocus += new Vector2(
                    camLocationMoveSpeed * XnaUtility.cos(angleToTargetLocation),
                    camLocationMoveSpeed * XnaUtility.sin(angleToTargetLocation));

            //Rotation
            float camRotationMoveSpeed = 0;
            float fullCircle = 6.28f;
            if (System.Math.Abs(targetAngle - warningCamAngle) > camRotationMoveSpeed)
            {
                if (targetAngle - warningCamAngle > 0)
                {
                    // A positive difference above pi means turning the other way is shorter, so
                    // the sign of the step flips.
                    if (targetAngle - warningCamAngle < MathHelper.Pi)
                        warningCamAngle += camRotationMoveSpeed;
                    else
                        warningCamAngle -= camRotationMoveSpeed;
                }
                else
                {
                    if (targetAngle - warningCamAngle > -MathHelper.Pi)
                        warningCamAngle -= camRotationMoveSpeed;
                    else
                        warningCamAngle += camRotationMoveSpeed;
                }

                //Keep angle between 0 and 2pi
                if (warningCamAngle > fullCircle)
                    warningCamAngle -= fullCircle;
                if (warningCamAngle < 0)
                    warningCamAngle += fullCircle;

                if (System.Math.Abs(targetAngle - warningCamAngle) < camRotationMoveSpeed)
                    warningCamAngle = targetAngle;
            }
            else
                warningCamAngle = targetAngle;
        }
        /// <summary>
        /// Each call moves an alpha by 0.02, whatever milliseconds is, so a full fade in or out
        /// takes 50 updates.
        /// </summary>
        private void handleUIFading(int milliseconds)
        {
            if (enemyFocusedOn != null)
            {
                // The warning word fades in only when the focused enemy's distanceFromEnd is under
                // 430. Otherwise it fades out, while the searching word fades out as long as any
                // enemy is focused.
                if (enemyFocusedOn.distanceFromEnd < 430)
                    warningWordAlpha = System.Math.Min(1, warningWordAlpha + 2f / 100);
                else
                    warningWordAlpha = System.Math.Max(0, warningWordAlpha - 2f / 100);
                searchingWordAlpha = System.Math.Max(0, searchingWordAlpha - 2f / 100);
            }
            else
            {
                searchingWordAlpha = System.Math.Min(1, searchingWordAlpha + 2f / 100);
                warningWordAlpha = System.Math.Max(0, warningWordAlpha - 2f / 100);
            }
        }
        private void handleSearchingForEnemyFocusing(int milliseconds)
        {
            if (enemyFocusedOn == null)
            {
                idleTime += milliseconds;
                // Fires only while no enemy is focused, because any focus resets idleTime to 0.
                if (idleTime >= timeToWaitForNewSearch)
                {
                    // Subtracting keeps the overshoot. With a wait of 1200 and idleTime at 1216,
                    // the next wait starts from 16.
                    idleTime -= timeToWaitForNewSearch;
                    timeToWaitForNewSearch = random.Next(1500) + 1000;
                    // Picks x in 150..749 and y in 100..499.
                    targetLocation = new Vector2(random.Next(600) + 150, random.Next(400) + 100);
                    targetAngle = 0;
                }
            }
            else
                idleTime = 0;
        }
        private void handleEnemyFocusing(int milliseconds)
        {
            // Cleared first so that if every enemy is dead, the camera falls back to searching.
            enemyFocusedOn = null;
            int cEnemyID = PlayingGame.enemiesStart;
            for (int i = 0; i < PlayingGame.numEnemies; i++)
            {
                Enemy cE = enemies[cEnemyID];
                // A dead enemy never replaces the current pick, even with a smaller distance. Ties
                // keep the earlier enemy in ring order.
                if (enemyFocusedOn == null || cE.distanceFromEnd < enemyFocusedOn.distanceFromEnd)
                    if (!cE.enemyDead)
                        enemyFocusedOn = cE;
                // Walks a 1024-slot ring from enemiesStart. Starting at 1022 with 4 enemies visits
                // 1022, 1023, 0, 1.
                cEnemyID = (cEnemyID + 1) & 1023;
            }
            if (enemyFocusedOn != null)
            {
                targetLocation = enemyFocusedOn.position;
                targetAngle = enemyFocusedOn.getMovingAngle();
            }
        }
        public override void update(int milliseconds)
        {
            base.update(milliseconds);

            // Focusing must run before searching so the idle timer sees this frame's focus.
            // Movement and fading then use the fresh target, and setFocus comes last.
            handleEnemyFocusing(milliseconds);
            handleSearchingForEnemyFocusing(milliseconds);

            moveToTargetLocationAndAngle(milliseconds);
            handleUIFading(milliseconds);

            setFocus(warningCamFocus, warningCamAngle);
        }
        public override void drawCameraOverlays(float externalAlpha)
        {
            if (camAlpha <= 0 || externalAlpha <= 0)
                return;

            if (warningWordAlpha > 0)
            {
                // A black copy 2 pixels up and left at half alpha is drawn first, so it sits as a
                // shadow under the white word.
                Image.drawCentered(warningWordImage, new Vector2(renderTargetOffset.X - 2, topOfViewport - 20 - 2), new Vector2(90.6f, 32), 0, Color.Black * (.5f * warningWordAlpha * camAlpha * externalAlpha));
                Image.drawCentered(warningWordImage, new Vector2(renderTargetOffset.X, topOfViewport - 20), new Vector2(90.6f, 32), 0, Color.White * (warningWordAlpha * camAlpha * externalAlpha));
            }
                
            if (searchingWordAlpha > 0)
            {
                Image.drawCentered(searchingWordImage, new Vector2(renderTargetOffset.X - 2, topOfViewport - 25 - 2), new Vector2(148.6f, 50), 0, Color.Black * (.5f * searchingWordAlpha * camAlpha * externalAlpha));
                Image.drawCentered(searchingWordImage, new Vector2(renderTargetOffset.X, topOfViewport - 25), new Vector2(148.6f, 50), 0, Color.White * (searchingWordAlpha * camAlpha * externalAlpha));
            }
        }
        public override void draw(float externalAlpha)
        {
            if (camAlpha <= 0 || externalAlpha <= 0)
                return;

            base.draw(externalAlpha);
        }
    }
}
