/*
 * Tints every board tile red through one fading stage. init takes a BoardEffectStage from
 * ObjectPool and queues it. Each update moves that stage's alpha 0.03 toward its mid value, then
 * toward its end value, and pushes the result to all tiles. The stage is returned to the pool on
 * arrival, and the next update, finding the list empty, sets done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class FullFlashBoardEffect : BoardEffect
    {
        int stageNum;
        public FullFlashBoardEffect()
        {

        }

        public void init(Board b)
        {
            base.init(b);
            stageNum = 0;

            BoardEffectStage newStage = (BoardEffectStage)ObjectPool.getObject(typeof(BoardEffectStage));
            // Only this one stage is queued, so the effect ends once it has run its course.
            newStage.init(stageNum++, 0.5f - 0.01f, 0.5f, 0f, 0f);
            effectStages.Add(newStage);
        }

        public override void update (int milliseconds)
        {
            if (effectStages.Count == 0)
            {
                done = true;
                return;
            }

            BoardEffectStage stage = effectStages[0];

            {
                //update the stage alpha
                if (stage.increasingAlpha)
                {
                    if (stage.startAlpha < stage.midAlpha)
                    {
                        // Math.Min clamps exactly to midAlpha, so the equality test below can end
                        // the rise; for example, stepping from 0 reaches 0.5 on the 17th update,
                        // since 16 steps give 0.48.
                        stage.currentAlpha = Math.Min(stage.midAlpha, stage.currentAlpha + .03f);
                        if (stage.currentAlpha == stage.midAlpha)
                        {
                            stage.increasingAlpha = false;
                        }
                    }
                    else
                    {
                        stage.currentAlpha = Math.Min(stage.endAlpha, stage.currentAlpha + .03f);
                        if (stage.currentAlpha == stage.endAlpha)
                        {
                            // The finished stage leaves the list and goes back to the pool, so the
                            // following update sees an empty list.
                            effectStages.RemoveAt(0);
                            ObjectPool.returnObject(stage);
                        }
                    }
                }
                else
                {
                    if (stage.startAlpha > stage.midAlpha)
                    {
                        stage.currentAlpha = Math.Max(stage.midAlpha, stage.currentAlpha - .03f);
                        if (stage.currentAlpha == stage.midAlpha)
                        {
                            stage.increasingAlpha = false;
                        }
                    }
                    else
                    {
                        stage.currentAlpha = Math.Max(stage.endAlpha, stage.currentAlpha - .03f);
                        if (stage.currentAlpha == stage.endAlpha)
                        {
                            effectStages.RemoveAt(0);
                            ObjectPool.returnObject(stage);
                        }
                    }
                }
                
                foreach (List<Tile> row in board.theBoard())
                {
                    foreach (Tile tile in row)
                    {
                        // setEffectColor keeps the larger red, and the percent is added rather
                        // than set, so it builds on what the tile already holds.
                        tile.setEffectColor(1.0f, 0.0f, 0.0f);
                        tile.addEffectColorChangePercent(stage.currentAlpha * 2f);
                    }
                }
            }
        }
    }
}
