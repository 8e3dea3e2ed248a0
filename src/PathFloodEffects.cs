/*
 * Provides two board helpers. PathNode groups one, two or four tiles and stores the point between
 * their centres. WaveBoardEffect sweeps an alpha wave across board columns or rows using pooled
 * BoardEffectStage objects, one per layer. Each update moves every stage's alpha by 0.05 toward
 * its mid value and then its end value, starts the next layer's stage once a stage passes its
 * trigger, and passes the current alpha to every tile in that stage's column or row. The effect
 * reports done once its stage list is empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class PathNode
    {
        public List<Tile> tiles; //always at least 1, at most 2 or 4
        public Vector2 center; //avg of all tiles in node
        public PathNode(Tile t)
        {
            tiles = new List<Tile>(1);
            tiles.Add(t);
            center = t.Center();
        }
        public PathNode(Tile t1, Tile t2)
        {
            tiles = new List<Tile>(2);
            tiles.Add(t1);
            tiles.Add(t2);
            // Assumes the two tiles share a column or a row: centres (16,8) and (16,24) give
            // (16,16). If neither coordinate matches, center keeps its default of (0,0).
            if(tiles[0].Center().X == tiles[1].Center().X)
            {
                center = new Vector2(tiles[0].Center().X, (tiles[0].Center().Y + tiles[1].Center().Y) / 2);
            }
            else if (tiles[0].Center().Y == tiles[1].Center().Y)
            {
                center = new Vector2((tiles[0].Center().X + tiles[1].Center().X) / 2, tiles[0].Center().Y);
            }
        }
        /// <summary>
        /// (t1,t2) and (t3,t4) are each reduced to a midpoint, and those two are averaged. Pairs
        /// (8,8)-(24,8) and (8,24)-(24,24) give (16,8) and (16,24), so center is (16,16). A pair
        /// sharing neither coordinate contributes (0,0) to the average.
        /// </summary>
        public PathNode(Tile t1, Tile t2, Tile t3, Tile t4)
        {
            tiles = new List<Tile>(4);
            tiles.Add(t1);
            tiles.Add(t2);
            tiles.Add(t3);
            tiles.Add(t4);
            Vector2 center1 = Vector2.Zero;
            Vector2 center2 = Vector2.Zero;
            if (tiles[0].Center().X == tiles[1].Center().X)
            {
                center1 = new Vector2(tiles[0].Center().X, (tiles[0].Center().Y + tiles[1].Center().Y) / 2);
            }
            else if (tiles[0].Center().Y == tiles[1].Center().Y)
            {
                center1 = new Vector2((tiles[0].Center().X + tiles[1].Center().X) / 2, tiles[0].Center().Y);
            }
            if (tiles[2].Center().X == tiles[3].Center().X)
            {
                center2 = new Vector2(tiles[2].Center().X, (tiles[2].Center().Y + tiles[3].Center().Y) / 2);
            }
            else if (tiles[2].Center().Y == tiles[3].Center().Y)
            {
                center2 = new Vector2((tiles[2].Center().X + tiles[3].Center().X) / 2, tiles[2].Center().Y);
            }
            center = new Vector2((center1.X + center2.X) / 2, (center1.Y + center2.Y) / 2);
        }

        public Vector2 getCenter()
        {
            return center;
        }

        public void draw()
        {
            Image.drawCentered(Image.getImageInfo("point"), center, new Vector2(6, 6), 0.0f, Color.Red * 1.0f);
        }

        /// <summary>
        /// Returns 1, 2 or 4 depending on which constructor built the node.
        /// </summary>
        public int nodeType()
        {
            return tiles.Count;
        }
    }

    class WaveBoardEffect : BoardEffect
    {
        /// <summary>
        /// Layer indices along effectAxis: column indices for X_AXIS and row indices for Y_AXIS,
        /// because the handle methods index theBoard[row][column].
        /// </summary>
        private int startIndex;
        private int endIndex;
        private Axis effectAxis; //can only be X or Y
        private WaveEffectDirection direction;
        private float changePerLayer;

        public WaveBoardEffect()
        {
        }

        public void init(Board b, int start, int end, Axis axis, WaveEffectDirection dir, float chPerLay)
        {
            init(b);
            startIndex = start;
            endIndex = end;
            effectAxis = axis;
            direction = dir;
            changePerLayer = chPerLay;
            BoardEffectStage newStage = (BoardEffectStage)ObjectPool.getObject(typeof(BoardEffectStage));
            // Only the first layer's stage is created here; later layers get their stages as
            // earlier stages pass their trigger.
            newStage.init(currentStage++, 0.0f, 0.5f, 0.0f, 0.2f);
            effectStages.Add(newStage);
        }
        
        public void init(Board b, Axis axis, WaveEffectDirection dir) //for tile updates to full grid
        {
            init(b);
            startIndex = 0;
            if (axis == Axis.X_AXIS)
            {
                // Covers the whole board, from the first to the last column or row.
                endIndex = b.columns - 1;
            }
            else
            {
                endIndex = b.rows - 1;
            }
            effectAxis = axis;
            direction = dir;
            changePerLayer = 1.0f;
            BoardEffectStage newStage = (BoardEffectStage)ObjectPool.getObject(typeof(BoardEffectStage));
            // This first stage is initialised with 0.55, while stages added on trigger use 0.5.
            newStage.init(currentStage++, 0.0f, 0.55f, 0.0f, 0.2f);
            effectStages.Add(newStage);
        }

        public override void update(int milliseconds)
        {
            if (effectStages.Count == 0) //if wave effect has been completed, remove it
            {
                done = true;
                return;
            }

            handleAlphaCalculationsAndTriggering();
        }

        private void handleAlphaCalculationsAndTriggering()
        {
            for (int i = 0; i < effectStages.Count; i++)
            {
                BoardEffectStage b = effectStages[i];
                if (b.increasingAlpha) //if increasing alpha, increase by change, but don't exceed target alpha
                {
                    // Math.Min clamps to midAlpha, so the equality test is met exactly even though
                    // repeated 0.05 float steps do not add up exactly. Rising from 0 to 0.5 takes
                    // about 10 updates.
                    if (b.startAlpha < b.midAlpha)
                    {
                        b.currentAlpha = Math.Min(b.midAlpha, b.currentAlpha + 0.05f);
                        if (b.currentAlpha == b.midAlpha)
                        {
                            // On the next update the decreasing branch runs. When startAlpha is
                            // not above midAlpha, that branch lowers the alpha to endAlpha and
                            // then removes the stage.
                            b.increasingAlpha = false;
                        }
                    }
                    else
                    {
                        b.currentAlpha = Math.Min(b.endAlpha, b.currentAlpha + 0.05f);
                        if (b.currentAlpha == b.endAlpha)
                        {
                            // i-- keeps the loop on the stage that shifted into slot i. b is still
                            // used for the trigger and tile steps below in this pass.
                            effectStages.RemoveAt(i);
                            ObjectPool.returnObject(b);
                            i--;
                        }
                    }
                }
                else  //increasing alpha flag false, decrease alpha by change, but don't go below target alpha
                {
                    if (b.startAlpha > b.midAlpha)
                    {
                        // The mirror case: a stage that starts above midAlpha dips to it first,
                        // then rises toward endAlpha.
                        b.currentAlpha = Math.Max(b.midAlpha, b.currentAlpha - 0.05f);
                        if (b.currentAlpha == b.midAlpha)
                        {
                            b.increasingAlpha = true;
                        }
                    }
                    else
                    {
                        b.currentAlpha = Math.Max(b.endAlpha, b.currentAlpha - 0.05f);
                        if (b.currentAlpha == b.endAlpha)
                        {
                            effectStages.RemoveAt(i);
                            ObjectPool.returnObject(b);
                            i--;
                        }
                    }
                }
                //see if trigger has been reached
                if (!b.triggeredNextStage && b.pastTrigger())
                {
                    //add next wave stage, but only if first axis boundary hasn't been reached yet
                    if (startIndex + b.stageNum < endIndex)
                    {
                        BoardEffectStage newStage = (BoardEffectStage)ObjectPool.getObject(typeof(BoardEffectStage));
                        newStage.init(currentStage++, 0.0f, 0.5f, 0.0f, 0.2f);
                        effectStages.Add(newStage);
                    }
                    // Set even when no stage is added, so each stage triggers at most once.
                    b.triggeredNextStage = true;
                }
                //set alpha of effected tiles
                if (direction == WaveEffectDirection.POSITIVE) //positive means start from index, and apply effect to positive direction
                {
                    if (effectAxis == Axis.X_AXIS)
                    {
                        handlePositiveXWaveAlphaSetting(b);
                    }
                    else
                    {
                        handlePositiveYWaveAlphaSetting(b);
                    }
                }
                else //Negative means start at end and add threshold as loop proceeds
                {
                    if (effectAxis == Axis.X_AXIS)
                    {
                        handleNegativeXWaveAlphaSetting(b);
                    }
                    else
                    {
                        handleNegativeYWaveAlphaSetting(b);
                    }
                }
            }
        }

        private void handlePositiveXWaveAlphaSetting(BoardEffectStage stage)
        {
            List<List<Tile>> theBoard = board.theBoard();
            for (int i = board.rows - 1; i >= 0; i--)
            {
                // Positive waves count layers up from startIndex, touching every row of column
                // startIndex + stageNum.
                theBoard[i][startIndex + stage.stageNum].addEffectAlpha(stage.currentAlpha);
            }
        }

        private void handlePositiveYWaveAlphaSetting(BoardEffectStage stage)
        {
            List<List<Tile>> theBoard = board.theBoard();
            for (int i = board.columns - 1; i >= 0; i--)
            {
                theBoard[startIndex + stage.stageNum][i].addEffectAlpha(stage.currentAlpha);
            }
        }

        private void handleNegativeXWaveAlphaSetting(BoardEffectStage stage)
        {
            List<List<Tile>> theBoard = board.theBoard();
            for (int i = 0; i < board.rows; i++)
            {
                // Negative waves count back from endIndex: stage 0 touches column endIndex, stage
                // 1 touches column endIndex-1, and so on.
                theBoard[i][endIndex - stage.stageNum].addEffectAlpha(stage.currentAlpha);
            }
        }

        private void handleNegativeYWaveAlphaSetting(BoardEffectStage stage)
        {
            List<List<Tile>> theBoard = board.theBoard();
            for (int i = 0; i < board.columns; i++)
            {
                // Same as the negative X case, but the layer is a row and every column in it is
                // touched.
                theBoard[endIndex - stage.stageNum][i].addEffectAlpha(stage.currentAlpha);
            }
        }
    }  
}
