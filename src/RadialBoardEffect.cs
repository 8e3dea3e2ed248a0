/*
 * Plays a square ripple of alpha across the board, spreading outward from a start tile. init
 * groups tiles into rings by their row or column distance from the start, whichever is larger,
 * clipped at the board edges, and starts one stage for ring 0. Each update moves every live
 * stage's alpha up to its midpoint and back down. When a stage passes its trigger, it starts a
 * stage for the next ring. Every stage adds its current alpha to the tiles of its own ring, and
 * the effect reports done once no stages remain. Tile sets and stages come from ObjectPool and are
 * returned to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spoids;

namespace Spoids
{
    class RadialBoardEffect : BoardEffect
    {
        /// <summary>
        /// Index r holds the tiles at distance r from the start, and a stage's stageNum selects its
        /// ring.
        /// </summary>
        List<BoardEffectTileSet> tileSets;
        int startColumn, startRow;

        public RadialBoardEffect()
        {
            this.tileSets = new List<BoardEffectTileSet>(100);
        }

        /// <summary>
        /// Takes the row before the column. The rings are built before the first stage exists,
        /// because update looks up tileSets by stage number and stops starting new stages at the
        /// last ring.
        /// </summary>
        public void init(Board b, int sR, int sC)
        {
            init(b);

            this.startColumn = sC;
            this.startRow = sR;

            this.tileSets.Clear();
            ProcessTileSets();

            BoardEffectStage e = (BoardEffectStage)ObjectPool.getObject(typeof(BoardEffectStage));
            // The last argument is the trigger alpha that starts the next ring.
            e.init(currentStage++, 0, 0.5F, 0F, 0.2F);
            effectStages.Add(e);
        }

        /// <summary>
        /// Returns every ring set to the pool and clears the list, so the effect can be initialized
        /// again without keeping old tiles.
        /// </summary>
        public override void clean()
        {
            base.clean();
            foreach (BoardEffectTileSet b in tileSets)
            {
                ObjectPool.returnObject(b);
            }
            tileSets.Clear();
        }

        public override void update(int milli)
        {
            // Done is set on the update after the last stage was removed, not on the same call.
            if (this.effectStages.Count == 0)
            {
                this.done = true;
                return;
            }

            for (int i = 0; i < this.effectStages.Count; ++i)
            {
                BoardEffectStage s = effectStages[i];

                // A rising stage whose start is below its mid climbs by 0.05 to mid and then turns
                // to falling. A falling stage whose start is not above mid drops to end and is
                // removed. With start 0, mid 0.5 and end 0 that is 10 steps up and 10 down.
                if (s.increasingAlpha)
                {
                    if (s.startAlpha < s.midAlpha)
                    {
                        s.currentAlpha = Math.Min(s.midAlpha, s.currentAlpha + 0.05F);

                        // The exact comparison matches because Math.Min returns midAlpha itself
                        // once the sum passes it.
                        if (s.currentAlpha == s.midAlpha)
                        {
                            s.increasingAlpha = false;
                        }
                    }

                    else
                    {
                        s.currentAlpha = Math.Min(s.endAlpha, s.currentAlpha + 0.05F);

                        if (s.currentAlpha == s.endAlpha)
                        {
                            // Removing at i and stepping i back keeps the loop from skipping the
                            // stage that slides into slot i.
                            this.effectStages.RemoveAt(i);
                            ObjectPool.returnObject(s);
                            i--;
                        }
                    }
                }

                else
                {
                    if (s.startAlpha > s.midAlpha)
                    {
                        s.currentAlpha = Math.Max(s.midAlpha, s.currentAlpha - 0.05F);

                        if (s.currentAlpha == s.midAlpha)
                        {
                            s.increasingAlpha = true;
                        }
                    }

                    else
                    {
                        s.currentAlpha = Math.Max(s.endAlpha, s.currentAlpha - 0.05F);

                        if (s.currentAlpha == s.endAlpha)
                        {
                            this.effectStages.RemoveAt(i);
                            ObjectPool.returnObject(s);
                            i--;
                        }
                    }
                }

                // Each stage starts at most one successor, and none once its ring is the last, so
                // stages never index past the end of tileSets. The new stage takes the next
                // currentStage value as its ring number.
                if (!s.triggeredNextStage && s.pastTrigger())
                {
                    if (s.stageNum < tileSets.Count - 1)
                    {
                        BoardEffectStage e = (BoardEffectStage)ObjectPool.getObject(typeof(BoardEffectStage));
                        e.init(currentStage++, 0, 0.5F, 0F, 0.2F);
                        effectStages.Add(e);
                    }
                    s.triggeredNextStage = true;
                }

                BoardEffectTileSet b = this.tileSets[s.stageNum];

                // Each stage adds alpha only to its own ring, so rings at different distances can
                // glow at different strengths in the same frame.
                for (int t = b.Count(), j = 0; j < t; ++j)
                {
                    b.At(j).addEffectAlpha(s.currentAlpha);
                }
            }
        }

        /// <summary>
        /// Builds ring 0 as the start tile alone. For each larger radius r, it adds the right,
        /// left, bottom and top edges of the square around the start at distance r, plus the
        /// square's four corners, and leaves out any side already past the board edge. Rows and
        /// columns along each edge are clipped to the board as well.
        /// </summary>
        void ProcessTileSets()
        {
            bool reachedRight = false, reachedBottom = false, reachedTop = false, reachedLeft = false;
            int maxRow = this.board.rows - 1, maxCol = this.board.columns - 1;
            
            // Example on a 4 by 4 board starting at row 1, column 1: ring 1 holds all 8
            // neighbours. At radius 2 the top and left sides are off the board, so ring 2 holds
            // column 3 in rows 0 to 2, row 3 in columns 0 to 2, and the corner at row 3, column 3,
            // seven tiles in all. After that, every side has passed an edge and the loop ends with
            // 3 rings.
            int radius = 0;
            do
            {
                BoardEffectTileSet tileSet = (BoardEffectTileSet)ObjectPool.getObject(typeof(BoardEffectTileSet));
                tileSet.init();

                if (radius > 0)
                {
                    for (int i = 0; i < radius && !reachedRight; ++i)
                    {
                        if (i + startRow <= maxRow)
                        {
                            tileSet.Add(this.board.theBoard()[startRow + i][startColumn + radius]);
                        }
                        if (i > 0 && startRow - i >= 0)
                        {
                            tileSet.Add(this.board.theBoard()[startRow - i][startColumn + radius]);
                        }
                    }
                    for (int i = 0; i < radius && !reachedLeft; ++i)
                    {
                        if (startRow + i <= maxRow)
                        {
                            tileSet.Add(this.board.theBoard()[startRow + i][startColumn - radius]);
                        }
                        if (i > 0 && startRow - i >= 0)
                        {
                            tileSet.Add(this.board.theBoard()[startRow - i][startColumn - radius]);
                        }
                    }
                    for (int i = 0; i < radius && !reachedBottom; ++i)
                    {
                        if (i + startColumn <= maxCol)
                        {
                            tileSet.Add(this.board.theBoard()[startRow + radius][startColumn + i]);
                        }
                        if (i > 0 && startColumn - i >= 0)
                        {
                            tileSet.Add(this.board.theBoard()[startRow + radius][startColumn - i]);
                        }
                    }
                    for (int i = 0; i < radius && !reachedTop; ++i)
                    {
                        if (i + startColumn <= maxCol)
                        {
                            tileSet.Add(this.board.theBoard()[startRow - radius][startColumn + i]);
                        }
                        if (i > 0 && startColumn - i >= 0)
                        {
                            tileSet.Add(this.board.theBoard()[startRow - radius][startColumn - i]);
                        }
                    }

                    if (!reachedBottom && !reachedRight)
                    {
                        tileSet.Add(this.board.theBoard()[startRow + radius][startColumn + radius]);
                    }
                    if (!reachedBottom && !reachedLeft)
                    {
                        tileSet.Add(this.board.theBoard()[startRow + radius][startColumn - radius]);
                    }
                    if (!reachedTop && !reachedRight)
                    {
                        tileSet.Add(this.board.theBoard()[startRow - radius][startColumn + radius]);
                    }
                    if (!reachedTop && !reachedLeft)
                    {
                        tileSet.Add(this.board.theBoard()[startRow - radius][startColumn - radius]);
                    }
                }

                else
                {
                    tileSet.Add(this.board.theBoard()[startRow][startColumn]);
                }

                this.tileSets.Add(tileSet);
                ++radius;

                // The flags are set after radius is incremented, so they describe the next ring.
                // Once set, a flag stays set, since radius only grows, and the loop ends when all
                // four are set.
                if (startRow + radius > maxRow)
                {
                    reachedBottom = true;
                }
                if (startColumn + radius > maxCol)
                {
                    reachedRight = true;
                }
                if (startColumn - radius < 0)
                {
                    reachedLeft = true;
                }
                if (startRow - radius < 0)
                {
                    reachedTop = true;
                }
            } while (!reachedTop || !reachedLeft || !reachedRight || !reachedBottom);
        }
    }
}
