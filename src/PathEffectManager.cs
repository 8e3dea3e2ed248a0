/*
 * Keeps two pooled sets of path effects for the current level. One set holds one-off effects
 * requested through DoEffect. The other is a backdrop of repeated shots along every flight path,
 * which fades in while SHOW_PATHS is held. initialize returns the previous effects to ObjectPool,
 * records each flight path's draw points and pre-runs the backdrop so it starts already filled;
 * update then ages both sets, adds a backdrop shot every 400 ms and moves the backdrop alpha, and
 * draw renders them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class PathEffectManager
    {
        static List<PathEffect> effectList = new List<PathEffect>(100);
        static List<PathEffect> fullPathEffect = new List<PathEffect>(100);

        static float fullPathAlpha = 0;
        static int fullPathEffectTimer = 0;
        static int timeSinceLevelStarted = 0;
        static bool readyToAddShot = false;
        static readonly int fullPathDelayThreshold = 400;
        /// <summary>
        /// Indexed by a flight path's position in drawPointsList, so at most four flight paths can
        /// each get a colour.
        /// </summary>
        static readonly Color[] pathColors = { Color.Yellow, Color.LightSkyBlue, Color.Red, Color.Magenta };
        static List<List<DrawPoint>> drawPointsList = new List<List<DrawPoint>>(50);

        public static void initialize(List<Path> paths)
        {
            // clean must run before the lists are cleared, or their effects would never go back to
            // the pool.
            clean();
            effectList.Clear();
            fullPathEffect.Clear();
            drawPointsList.Clear();
            fullPathEffectTimer = 0;
            readyToAddShot = false;
            timeSinceLevelStarted = 0;
            for (int i = 0; i < paths.Count; i++)
            {
                if (paths[i].isFlightPath)
                {
                    drawPointsList.Add(paths[i].drawPoints);
                }
            } 
            handleInitialFullEffectSetup();
        }

        private static void clean()
        {
            foreach (PathEffect p in effectList)
            {
                p.clean();
                ObjectPool.returnObject(p);
            }
            foreach (PathEffect p in fullPathEffect)
            {
                p.clean();
                ObjectPool.returnObject(p);
            }
        }

        private static void handleInitialFullEffectSetup()
        {
            int iterations = 0;
            while (true)
            {
                // Each simulated 16 ms step adds to the timer, so the 400 ms threshold is reached
                // every 25 calls. Shots are added on the first 29 triggers and the loop stops on
                // the 30th, giving up to 29 staggered shots. timeSinceLevelStarted stays 0 here,
                // so the early return in handleFullEffect cannot fire.
                handleFullEffect(16); //hardcoded pretend millisecond value so an initial full effect list can be created quickly
                if (readyToAddShot)
                {
                    iterations += 1;
                    if (iterations >= 30) //should amount to a good amount of initial backdrop path points so there isn't a stark difference between static points of different alphas
                    {
                        readyToAddShot = false;
                        fullPathEffectTimer = 0;
                        break;
                    }
                    else
                    {
                        addFullShotEffect();
                    }
                }
            }
        }

        private static void addFullShotEffect() //creates a shot of every possible flight path for backdrop
        {
            readyToAddShot = false;
            for (int i = 0; i < drawPointsList.Count; i++)
            {
                PathSingleShotEffect newSingleShotEffect = (PathSingleShotEffect)ObjectPool.getObject(typeof(PathSingleShotEffect));
                newSingleShotEffect.init(drawPointsList[i], pathColors[i]);
                fullPathEffect.Add(newSingleShotEffect);
            }
        }

        private static void handleFullEffect(int milliseconds)
        {
            //if beyond first screen preview, remove any existing path points once they fade away
            //this is to remove any path points that might be left over from editor's "activate all paths to test points out flow"
            if (timeSinceLevelStarted > 10000 && fullPathAlpha <= 0) 
            {
                return;
            }

            for (int i = 0; i < fullPathEffect.Count; i++)
            {
                PathEffect p = fullPathEffect[i];
                if (p.isDone())
                {
                    p.clean();
                    ObjectPool.returnObject(p);
                    fullPathEffect.RemoveAt(i);
                    // Steps back after RemoveAt so the element that shifted into slot i is not
                    // skipped.
                    i--;
                }
                else
                {
                    p.update(milliseconds);
                }
            }
            fullPathEffectTimer += milliseconds;
            if (fullPathEffectTimer >= fullPathDelayThreshold)
            {
                // Subtracting keeps the overshoot: a timer of 390 plus 16 reaches 406 and carries
                // 6 into the next interval.
                fullPathEffectTimer -= fullPathDelayThreshold;
                readyToAddShot = true;
            }
        }

        public static void update(int milliseconds)
        {
            timeSinceLevelStarted += milliseconds;
            for (int i = 0; i < effectList.Count; i++)
            {
                PathEffect p = effectList[i];
                if (p.isDone())
                {
                    p.clean();
                    ObjectPool.returnObject(p);
                    effectList.RemoveAt(i);
                    i--;
                }
                else
                {
                    p.update(milliseconds);
                }
            }
            handleFullEffect(milliseconds);
            if (readyToAddShot)
            {
                addFullShotEffect();
            }
            if (Controller.getController1().buttonPressing(ControllerButton.SHOW_PATHS))
            {
                // Moves by 0.05 per update call whatever the elapsed milliseconds, so a full fade
                // in or out takes 20 calls.
                fullPathAlpha = Math.Min(1.0f, fullPathAlpha + 0.05f);
            }
            else
            {
                fullPathAlpha = Math.Max(0.0f, fullPathAlpha - 0.05f);
            }
            //update full path alpha
            foreach (PathEffect p in fullPathEffect)
            {
                p.setMasterAlpha(fullPathAlpha);
            }
        }

        public static void draw()
        {
            foreach (PathEffect p in effectList)
            {
                p.draw();
            }
            if (fullPathAlpha > 0.0f)
            {
                foreach (PathEffect p in fullPathEffect)
                {
                    p.draw();
                }
            }
        }

        public static void DoEffect(Path p, PathEffectIdentifier pEId)
        {
            Color pathColor = pathColors[0];
            if(p.isFlightPath)
            {
                // p must be a flight path given to the latest initialize, so that IndexOf finds
                // its drawPoints list and the effect gets the same colour as its backdrop shots.
                pathColor = pathColors[drawPointsList.IndexOf(p.drawPoints)];
            }
            // Identifiers other than Peek and SingleShot add no effect.
            if (pEId == PathEffectIdentifier.Peek)
            {
                PathPeekEffect pPE = (PathPeekEffect)ObjectPool.getObject(typeof(PathPeekEffect));
                pPE.init(p.drawPoints, pathColor, p.isFlightPath);
                effectList.Add(pPE);
            }
            else if (pEId == PathEffectIdentifier.SingleShot)
            {
                PathSingleShotEffect pE = (PathSingleShotEffect)ObjectPool.getObject(typeof(PathSingleShotEffect));
                pE.init(p.drawPoints, pathColor);
                effectList.Add(pE);
                
            }
        }
    }
}
