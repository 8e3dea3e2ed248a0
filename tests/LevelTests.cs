/*
 * Loads all eight missions from Content and checks that their boards, paths, waves and
 * transmission triggers fit together. It then tests path building, the path peek and the radial
 * board effect on a fresh board. walk drives one enemy through its own init and updates until it
 * reaches the end of a path. The first test saves and restores the shared enemy ring counters,
 * which carrier enemies change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

namespace Spoids.Tests
{
    [Collection("game")]
    public class LevelTests
    {
        static Board newBoard()
        {
            // 28 columns by 20 rows; onEdge depends on these sizes.
            return new Board(28, 20, new Vector2(Board.LEFT_EDGE, Board.BOTTOM_EDGE), Board.TILE_SIZE);
        }

        /// <summary>
        /// Sends one enemy of the type along the path, set up through its own init the way
        /// WaveDispatcher.getNewEnemy does (the carriers also take the enemy ring).
        /// </summary>
        static Enemy walk(Type type, Path path)
        {
            Enemy e = (Enemy)ObjectPool.getObject(type);
            // The init declared on the type itself is found by reflection and given only as many
            // of the four arguments as it takes, so both plain and carrier inits fit.
            MethodInfo init = type.GetMethods().First(m => m.Name == "init" && m.DeclaringType == type);
            object[] args = { 1, path, new Enemy[1024], 0 };
            init.Invoke(e, args.Take(init.GetParameters().Length).ToArray());
            e.start();
            // At most 20000 updates of 16 ms, about 320 s of game time; the enemy must finish
            // exactly on the last node's centre.
            for (int i = 0; i < 20000 && !e.hasReachedEnd(); i++)
            {
                e.update(16);
            }
            Assert.True(e.hasReachedEnd());
            Assert.Equal(path.nodeAt(path.size() - 1).center, e.center());
            return e;
        }

        static bool onEdge(Tile t)
        {
            // Column 0 or 27, or row 0 or 19: the outer ring of a 28 by 20 board.
            return t.state.columnPosition % 27 == 0 || t.state.rowPositions % 19 == 0;
        }

        [Fact]
        public void EveryMissionLoadsAndEveryWaveWalksItsPathToTheEnd()
        {
            // the carrier boss drops fliers into the game's enemy ring as it flies
            int ringEnd = PlayingGame.enemiesEnd, ringCount = PlayingGame.numEnemies;
            HashSet<Type> typesSent = new HashSet<Type>();
            for (int n = 1; n <= 8; n++)
            {
                Level level = new Level("Content/Levels/", "level" + n + ".xml");
                Board board = newBoard();
                board.load(level.folder + level.boardFile);
                // Paths are keyed by file name so that each wave can find its own by name.
                Dictionary<string, Path> paths = level.paths.ToDictionary(name => name, name => new Path(level.folder + name, board));
                board.setPaths(paths.Values.ToList());
                List<Tile> tiles = board.theBoard().SelectMany(row => row).ToList();

                // Ground paths must start and end on the board's edge, and every draw point must
                // lie over a PATH tile whose centre is within 15 units on each axis.
                foreach (Path p in paths.Values.Where(p => !p.isFlightPath))
                {
                    Assert.True(onEdge(p.getStart().tiles[0]) && onEdge(p.nodeAt(p.size() - 1).tiles[0]));
                    Assert.All(p.drawPoints, d => Assert.Equal(TileState.TileStatus.PATH,
                        tiles.First(t => Math.Abs(t.center.X - d.center.X) <= 15 && Math.Abs(t.center.Y - d.center.Y) <= 15).state.status));
                }
                // WaveDispatcher indexes its per-wave lists by waveNumber - 1
                Assert.Equal(level.waves.Max(w => w.waveNumber), level.waves.Select(w => w.waveNumber).Distinct().Count());
                // One enemy per distinct type and path pair; fliers must be on flight paths, and
                // ground enemies must end within 1 unit of the end.
                foreach (Wave w in level.waves.GroupBy(w => w.enemyType + w.path).Select(g => g.First()))
                {
                    Assert.NotNull(w.type);
                    Enemy e = walk(w.type, paths[w.path]);
                    Assert.Equal(paths[w.path].isFlightPath, e.isFlying());
                    if (!e.isFlying())
                    {
                        Assert.InRange(e.distanceLeft(), -1f, 1f);
                    }
                    typesSent.Add(w.type);
                }
            }
            // Across all eight missions, twelve enemy types are sent.
            Assert.Equal(12, typesSent.Count);
            PlayingGame.enemiesEnd = ringEnd;
            PlayingGame.numEnemies = ringCount;
        }

        [Fact]
        public void EveryMissionHasOneTriggerOfEachKindThatCanFire()
        {
            // cues holds the expected cue name at each TriggerType's value, so kinds must stay in
            // enum order.
            string[] cues = { "waveNum", "health", "timerNum", "timerVal", "lose", "partialWin", "fullWin" };
            TriggerType[] kinds = { TriggerType.WAVE_NUM, TriggerType.HEALTH, TriggerType.TIMER_NUM, TriggerType.TIMER_VAL,
                                    TriggerType.LOSE, TriggerType.PARTIAL_WIN, TriggerType.FULL_WIN };
            for (int n = 1; n <= 8; n++)
            {
                using Stream s = File.OpenRead("Content/Messages/TransmissionTriggers/level" + n + "Triggers.xml");
                List<TransmissionTrigger> triggers = (List<TransmissionTrigger>)new System.Xml.Serialization.XmlSerializer(typeof(List<TransmissionTrigger>)).Deserialize(s);
                // Sorted, the kinds must match exactly: one trigger of each of the seven kinds per
                // mission.
                Assert.Equal(kinds, triggers.Select(t => t.type).OrderBy(t => t));
                foreach (TransmissionTrigger t in triggers)
                {
                    Assert.Equal(cues[(int)t.type], t.cue);
                    // conditionMet compares a parameter only with containsParam, and checks the
                    // end of the level only without it; the end ones must play after the end
                    Assert.Equal(t.type <= TriggerType.TIMER_VAL, t.containsParam);
                    Assert.Equal(t.type >= TriggerType.LOSE, t.priority >= 5);
                }
            }
        }

        [Fact]
        public void PathChainsItsNodesAndMeasuresCentreToCentre()
        {
            Board board = newBoard();
            string file = System.IO.Path.GetTempFileName();
            // Tiles are written as column,row: the start lies between (0,9) and (0,10), the corner
            // is the middle of a 2 by 2 block, and the end is tile (6,3).
            File.WriteAllText(file, "<Path flight=\"true\"><N>0,9 0,10</N><N>6,9 6,10 7,9 7,10</N><N>6,3</N></Path>");
            Path p = new Path(file, board);
            File.Delete(file);

            Assert.True(p.isFlightPath);
            Assert.Equal(3, p.size());
            PathNode second = p.nextNode(p.getStart());
            Assert.Same(p.nodeAt(1), second);
            Assert.False(p.isLastNode(second));
            Assert.True(p.isLastNode(p.nextNode(second)));

            // theBoard() is indexed row first, so tile 0,9 is theBoard()[9][0].
            Vector2 start = (board.theBoard()[9][0].center + board.theBoard()[10][0].center) / 2;
            Vector2 corner = (board.theBoard()[9][6].center + board.theBoard()[10][7].center) / 2;
            Vector2 end = board.theBoard()[3][6].center;
            Assert.Equal(start, p.getStart().center);
            Assert.Equal(corner, second.center);
            // The total is the sum of straight legs between node centres, checked to 3 decimal
            // places.
            Assert.Equal(Vector2.Distance(start, corner) + Vector2.Distance(corner, end), p.totalDistance, 3);

            // evenly spaced points heading along each leg, the last on the end node
            Assert.Equal(start, p.drawPoints[0].center);
            Assert.Equal(end, p.drawPoints.Last().center);
            // The first leg runs straight along +X, since both ends average rows 9 and 10, so its
            // angle is 0.
            Assert.Equal(0f, p.drawPoints[0].angle);
            Assert.Equal(XnaUtility.calcAngle(ref corner, ref end), p.drawPoints.Last().angle);
            // One point every 15 units plus the end point; a length of 100 would give
            // (int)(100/15) + 2 = 8 points.
            Assert.Equal((int)(p.totalDistance / 15) + 2, p.drawPoints.Count);
        }

        [Fact]
        public void PeekShowsEveryPointOnceAndStartsAfreshWhenReused()
        {
            Path p = new Path("Content/Levels/level1Ground1.xml", newBoard());
            PathPeekEffect peek = new PathPeekEffect();
            peek.init(p.drawPoints, Color.Yellow, false);
            int updates = 0;
            for (; !peek.isDone() && updates < 10000; updates++)
            {
                peek.update(16);
            }
            // a point lights every third 16 ms update, then the last one fades out
            Assert.InRange(updates, 3 * p.drawPoints.Count, 3 * p.drawPoints.Count + 30);

            // clean followed by init must reset the effect, so a reused peek is not already done.
            peek.clean();
            peek.init(p.drawPoints, Color.Yellow, false);
            Assert.False(peek.isDone());
        }

        [Fact]
        public void RadialEffectLightsRingAfterRingOutToTheCorners()
        {
            Board board = newBoard();
            List<List<Tile>> tiles = board.theBoard();
            RadialBoardEffect effect = new RadialBoardEffect();
            // After one update, the starting tile is lit but the tile two columns over is not.
            effect.init(board, 10, 10);
            effect.update(16);
            Assert.True(tiles[10][10].getEffectAlpha() > 0);
            Assert.Equal(0f, tiles[10][12].getEffectAlpha());
            while (!effect.isDone())
            {
                effect.update(16);
            }
            // Run to the end, the rings reach both opposite corners.
            Assert.True(tiles[0][0].getEffectAlpha() > 0 && tiles[19][27].getEffectAlpha() > 0);
        }
    }
}
