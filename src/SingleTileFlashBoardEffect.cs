/*
 * Flashes one board tile by adding a stage's alpha to it on each update, moving 0.015 per call.
 * init starts a single stage with start 0, mid 0.5 and end 0. update drives only the first stage
 * and marks the effect done on the call after that stage has been removed and returned to the
 * pool.
 */
using System;
using System.Linq;
using Spoids;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class SingleTileFlashBoardEffect : BoardEffect
    {
        int row, column;

        public SingleTileFlashBoardEffect()
        {
        }

        /// <summary>
        /// Takes the row before the column. Every update indexes the board with these values, so
        /// they must lie on the board.
        /// </summary>
        public void init(Board b, int row, int column)
        {
            init(b);

            this.row = row;
            this.column = column;

            BoardEffectStage e = (BoardEffectStage)ObjectPool.getObject(typeof(BoardEffectStage));
            e.init(0, 0, 0.5F, 0, 0);
            this.effectStages.Add(e);
        }

        public override void update(int milliseconds)
        {
            if (effectStages.Count == 0)
            {
                this.done = true;
                return;
            }

            BoardEffectStage s = effectStages[0];

            if (s.increasingAlpha)
            {
                if (s.startAlpha < s.midAlpha)
                {
                    // Rising from 0 to 0.5 at 0.015 per call takes 34 calls. The last step is
                    // clamped by Math.Min, which lets the equality test match.
                    s.currentAlpha = Math.Min(s.midAlpha, s.currentAlpha + 0.015F);

                    if (s.currentAlpha == s.midAlpha)
                    {
                        s.increasingAlpha = false;
                    }
                }

                else
                {
                    s.currentAlpha = Math.Min(s.endAlpha, s.currentAlpha + 0.015F);

                    if (s.currentAlpha == s.endAlpha)
                    {
                        this.effectStages.RemoveAt(0);
                        ObjectPool.returnObject(s);
                    }
                }
            }

            else
            {
                if (s.startAlpha > s.midAlpha)
                {
                    s.currentAlpha = Math.Max(s.midAlpha, s.currentAlpha - 0.015F);

                    if (s.currentAlpha == s.midAlpha)
                    {
                        s.increasingAlpha = false;
                    }
                }

                else
                {
                    s.currentAlpha = Math.Max(s.endAlpha, s.currentAlpha - 0.015F);

                    if (s.currentAlpha == s.endAlpha)
                    {
                        this.effectStages.RemoveAt(0);
                        ObjectPool.returnObject(s);
                    }
                }
            }

            // Also runs on the call that removes the stage, so the tile gets the stage's end value
            // one last time.
            this.board.theBoard()[this.row][this.column].addEffectAlpha(s.currentAlpha);
        }
    }
}
