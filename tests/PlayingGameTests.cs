/*
 * Tests PlayingGame's frame update directly, reaching its private enemies ring, bullets array,
 * turrets list and kill texts through reflection. Enemies live in a 1024-slot ring addressed with
 * & 1023. Like WaveDispatcher, send puts ground enemies just before enemiesStart and fliers just
 * after enemiesEnd, and ring reads numEnemies slots from enemiesStart onward. Each test starts a
 * mission into the static game field and drives game.update(16) until a condition holds, and
 * Dispose leaves the mission. The cases cover an enemy reaching the end, tower kills and pay,
 * upgrading through the tower menu, radar reveals, bullet removal, ring order across the wrap, and
 * how a mission ends.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Spoids.Tests
{
    [Collection("game")]
    public class PlayingGameTests : System.IDisposable
    {
        /// <summary>
        /// A bullet that fires one finished bullet the first time it updates.
        /// </summary>
        class SplittingBullet : Bullet
        {
            /// <summary>
            /// Set to the game's bullets array and cleared after the first update, so exactly one
            /// bullet is added.
            /// </summary>
            internal Bullet[] bullets;
            public override void update(int miliseconds)
            {
                if (bullets != null)
                {
                    // Writes at numBullets and bumps the count while the game is walking the
                    // array, as a bullet fired mid-frame would. The new bullet is already dead,
                    // and the test expects it to be gone after that same update.
                    bullets[PlayingGame.numBullets++] = new Bullet { dead = true };
                    bullets = null;
                }
            }
        }

        /// <summary>
        /// Static because all the helpers are static. Each test sets it through start before using
        /// any helper.
        /// </summary>
        static PlayingGame game;

        static PlayingGame start(int n, bool unlimited = false)
        {
            return game = GameFixture.startMission(n, unlimited);
        }

        public void Dispose()
        {
            GameFixture.leaveMission();
        }

        static T field<T>(string name)
        {
            // Reads a private instance field of the current game. A wrong name gives a null
            // FieldInfo, so the call throws a NullReferenceException.
            return (T)typeof(PlayingGame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        }

        static Path path()
        {
            Level level = game.waveDispatcher.level;
            // Each call builds a fresh Path from the level's first path file on the shared board.
            return new Path(level.folder + level.paths[0], Board.getInstance());
        }

        /// <summary>
        /// Puts an enemy into the ring as WaveDispatcher does: ground ones before the start,
        /// fliers after the end.
        /// </summary>
        static Enemy send(string type)
        {
            Enemy e = game.waveDispatcher.getNewEnemy(type, 1, path());
            Enemy[] enemies = field<Enemy[]>("enemies");
            if (e.flying)
                enemies[PlayingGame.enemiesEnd = (PlayingGame.enemiesEnd + 1) & 1023] = e;
            else
                enemies[PlayingGame.enemiesStart = (PlayingGame.enemiesStart + 1023) & 1023] = e;
            PlayingGame.numEnemies++;
            // The enemy is started only after it is in the ring and counted.
            e.start();
            return e;
        }

        static List<Enemy> ring()
        {
            Enemy[] enemies = field<Enemy[]>("enemies");
            // Masking wraps the read. With start 1021 and five enemies, it reads slots 1021, 1022,
            // 1023, 0 and 1.
            return Enumerable.Range(0, PlayingGame.numEnemies).Select(i => enemies[(PlayingGame.enemiesStart + i) & 1023]).ToList();
        }

        static void runUntil(System.Func<bool> condition)
        {
            // Capped at 20000 frames of 16 ms (320 s of game time), so a condition that never
            // comes true fails the assert below instead of hanging.
            for (int i = 0; i < 20000 && !condition(); i++)
                game.update(16);
            Assert.True(condition());
        }

        [Fact]
        public void EnemyThatReachesTheEndCostsHealthAndLeavesTheRing()
        {
            start(1);
            Enemy e = send("GroundEnemy1");
            runUntil(() => PlayingGame.numEnemies == 0);
            Assert.Equal(Player.MAX_HEALTH - e.getDamageToPlayerHealth(), Player.getHealth());
            // An empty ring has its start one past its end, modulo 1024.
            Assert.Equal(PlayingGame.enemiesStart, (PlayingGame.enemiesEnd + 1) & 1023);
            // Reaching the end costs health but does not count as a kill.
            Assert.Equal(0, Player.getNumKills());
        }

        [Fact]
        public void TowerKillPaysTheEnemysCashOnce()
        {
            start(1);
            // The free tile nearest the path's start, so the tower reaches the enemy early on its
            // route.
            Tile nearStart = Board.getInstance().theBoard().SelectMany(row => row)
                .Where(t => t.state.status == TileState.TileStatus.FREE)
                .OrderBy(t => Microsoft.Xna.Framework.Vector2.Distance(t.center, path().getStart().center)).First();
            PulseLaser tower = new PulseLaser();
            // The tower gets the game's own enemy and bullet arrays, so the game's update moves
            // its shots and they can hit the enemy.
            tower.init(nearStart, field<Enemy[]>("enemies"), field<Bullet[]>("bullets"));
            // Only towers in the private turrets list are updated by the game.
            field<List<Tower>>("turrets").Add(tower);
            Enemy e = send("LittleEnemy");

            runUntil(() => e.haveAccountedForDeath());
            // The test expects mission 1 to begin with 350 money, plus the enemy's cash for the
            // kill.
            Assert.Equal(350 + e.getCashForKilling(), Player.getMoney());
            Assert.Equal(1, Player.getNumKills());
            Assert.Equal(1, tower.getKills());
            // The kill shows a floating text of "+" followed by the cash amount.
            Assert.Contains(field<List<KillText>>("killTexts"), k => k.text == "+" + e.getCashForKilling());
            // the dead enemy fades, then leaves the ring; its pay is not counted again
            runUntil(() => PlayingGame.numEnemies == 0);
            Assert.Equal(350 + e.getCashForKilling(), Player.getMoney());
        }

        [Fact]
        public void UpgradeIsTheTowerMenusFirstChoiceAndRaisesTheTowerALevelForItsPrice()
        {
            start(1);
            PulseLaser template = new PulseLaser();
            template.init(null, null, null);
            // Places the template as a new tower, which the test then takes as turrets[0].
            Assert.True(TurretManagement.createSelectedTurret(template));
            Tower tower = field<List<Tower>>("turrets")[0];
            int money = Player.getMoney();
            // Money and price are read while the tower is still at level 1.
            int price = tower.getUpgradePrice();

            UpgradeSellMenuInterface menu = new UpgradeSellMenuInterface();
            menu.init(game.selector, field<List<Tower>>("turrets"));
            menu.setActive(true);
            // Enter, pressed this frame, on the menu's first choice
            XnaUtility.gameIsActive(true);
            // Controller's current keyboard state is private, so it is set by reflection to a
            // state with only Enter down.
            typeof(Controller).GetField("currentKeyboardState", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(Controller.getController1(), new Microsoft.Xna.Framework.Input.KeyboardState(Microsoft.Xna.Framework.Input.Keys.Enter));
            menu.handleInput();

            // One Enter on the first choice takes the tower from level 1 to 2 and charges the
            // price read earlier.
            Assert.Equal(2, tower.getLevel());
            Assert.Equal(money - price, Player.getMoney());
            Assert.Contains(tower, field<List<Tower>>("turrets"));

            // the tower keeps an enemy in the reach the upgrade added
            tower.focus = send("GroundEnemy1");
            // Five units inside the upgraded range, straight to the right of the tower's center.
            tower.focus.position = tower.center + new Microsoft.Xna.Framework.Vector2(tower.getRange() - 5, 0);
            Assert.True((bool)typeof(Tower).GetMethod("checkIfEnemyIsStillInRange", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tower, null));
        }

        [Fact]
        public void RadarSweepRevealsACloakedEnemyBesideItsLineAndARevealWearsOffToTheDefault()
        {
            start(1);
            Tile tile = Board.getInstance().theBoard().SelectMany(row => row).First(t => t.state.status == TileState.TileStatus.FREE);
            RadarTower radar = new RadarTower();
            radar.init(tile, field<Enemy[]>("enemies"), field<Bullet[]>("bullets"));
            Enemy cloaked = send("InvisibleEnemy");
            // 60 along the sweep and 5 beside it, inside the enemy's half size
            cloaked.position = tile.center + new Microsoft.Xna.Framework.Vector2(60, 5);
            RadarTowerBullet sweep = new RadarTowerBullet();
            sweep.init(radar, field<Enemy[]>("enemies"), 100, 500, true, 0, 0, 1280, 0, 720);
            sweep.update(16);
            Assert.False(cloaked.invisible);

            Enemy plain = send("GroundEnemy1");
            plain.affectVisibility(50);
            // Forty frames of 16 ms (640 ms) later, the cloaked enemy's reveal has worn off and it
            // is invisible again, while the plain enemy keeps its default visibility.
            for (int i = 0; i < 40; i++)
                game.update(16);
            Assert.True(cloaked.invisible);
            Assert.False(plain.invisible);
        }

        [Fact]
        public void FinishedBulletsAreRemovedIncludingThoseFiredThisFrame()
        {
            start(1);
            Bullet[] bullets = field<Bullet[]>("bullets");
            // Dead but marked for delayed disposal, so it must survive this update.
            Bullet delayed = new Bullet { dead = true, delayDisposal = true };
            SplittingBullet splitter = new SplittingBullet { bullets = bullets };
            bullets[0] = new Bullet { dead = true };
            bullets[1] = delayed;
            bullets[2] = splitter;
            // The array was filled by hand, so the count is set to match.
            PlayingGame.numBullets = 3;

            game.update(16);
            // Three bullets plus the one fired during the update make four. The two plain dead
            // ones go, leaving the splitter and the delayed one.
            Assert.Equal(2, PlayingGame.numBullets);
            // The expected order pins how removal compacts the array: the splitter, third before
            // the update, ends up first.
            Assert.Equal(new Bullet[] { splitter, delayed }, bullets.Take(2));
        }

        [Fact]
        public void RingKeepsItsOrderAcrossTheWrapAsEnemiesComeAndGo()
        {
            start(1);
            Enemy ground1 = send("LittleEnemy"), ground2 = send("GroundEnemy1"), ground3 = send("LittleEnemy");
            Enemy flier1 = send("FlyingEnemy1"), flier2 = send("FlyingEnemy2");
            Assert.Equal(new[] { ground3, ground2, ground1, flier1, flier2 }, ring());
            // Three ground sends from an empty ring moved the start from 0 to 1021, and the two
            // fliers sit in slots 0 and 1.
            Assert.Equal(1021, PlayingGame.enemiesStart);

            // Damage far above any health kills the enemy outright.
            ground2.subtractHealth(100000);
            flier1.subtractHealth(100000);
            // The two dead enemies leave after fading, and the survivors close up in their old
            // order.
            runUntil(() => PlayingGame.numEnemies == 3);
            Assert.Equal(new[] { ground3, ground1, flier2 }, ring());
            // Three entries starting at enemiesStart put enemiesEnd two slots after it.
            Assert.Equal((PlayingGame.enemiesStart + 2) & 1023, PlayingGame.enemiesEnd);

            Enemy flier3 = send("FlyingEnemy3");
            // A new flier goes after the last surviving flier, at the ring's end.
            Assert.Equal(new[] { ground3, ground1, flier2, flier3 }, ring());
        }

        [Fact]
        public void LosingAfterAnObjectiveEndsTheMissionAsAPartialCompletion()
        {
            start(1);
            // Sixty seconds on the evacuation timer are what this test relies on to pass mission
            // 1's first objective before losing.
            EvacuationTimer.update(true, 60000);
            Player.removeHealth(Player.MAX_HEALTH);
            game.update(16);

            Assert.True(Player.didLose());
            Assert.False(game.sendingSpoids());
            Assert.True(game.playLevelPartialCompletionTransmission);
            Assert.False(game.playLevelFullCompletionTransmission);

            // the play-field has stopped
            Enemy e = send("LittleEnemy");
            game.update(16);
            // One more frame does not move a newly sent enemy off the path's start, so the
            // play-field no longer advances.
            Assert.Equal(path().getStart().center, e.center());
        }

        [Fact]
        public void OutlastingTheTimerWinsTheMission()
        {
            start(2);
            // Mission 2 has three stages here. Each is pushed past with a 1000000 ms timer jump
            // and one frame, and spoids are still being sent before each jump.
            for (int stage = 1; stage <= 3; stage++)
            {
                Assert.True(game.sendingSpoids());
                EvacuationTimer.update(true, 1000000);
                game.update(16);
            }
            Assert.False(game.sendingSpoids());
            Assert.True(game.playLevelFullCompletionTransmission);
            Assert.False(Player.didLose());
        }

        [Fact]
        public void UnlimitedModeGoesOnAfterTheTimerIsDone()
        {
            start(1, true);
            // Even with the timer done, unlimited mode keeps sending and never plays the
            // full-completion transmission.
            EvacuationTimer.setDone();
            game.update(16);
            Assert.True(game.sendingSpoids());
            Assert.False(game.playLevelFullCompletionTransmission);
        }
    }
}
