using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.IO;
using System.Xml.Serialization;
namespace Spoids
{
    /// <summary>
    /// Turns a level's Wave entries into timed enemy releases. Wave numbers 1..maxWave form one
    /// cycle. Later wave numbers map back into the cycle through loadWaveInfo.
    /// </summary>
    class WaveDispatcher
    {
        public Level level;
        private Board board;

        private Enemy[] enemies;
        private List<Wave> waveInfo;
        private Dictionary<string, Path> paths;

        private int currentWave = 1;
        public int maxWave; //Maximum number of waves in a cycle of enemy spawn waves
        private List<Wave> wavesForCurrentWave;
        private List<int> timersForWave; //Index corresponds with the index of wavesForCurrentWave
        private List<int> numReleasedPerWave; //Numer of enemies released per wave containing more than one enemy
        private List<int> cycleNumForWave;
        private List<List<Path>> waveContainsFliers; //Path containers for each wave index that will dispatch enemies to the air
        private List<List<Path>> pathsForWave; //Paths for each wave index.
        private List<bool> waveContainsInvisibles;

        public int waitTimeBetweenWavesTimer;

        int lastWave;

        bool waitingForNextWave;

        bool done;
        int levelOverTimeFromPreviousWave;

        /// <summary>
        /// The Sort static method to set the order in which waves will be released on the level.
        /// </summary>
        /// <param name="w1">The first Wave object</param>
        /// <param name="w2">The second Wave object</param>
        /// <returns>Sorting criteria</returns>
        private static int waveSortFunction(Wave w1, Wave w2)
        {
            // Orders entries by waveNumber ascending. List.Sort is not stable, so entries sharing
            // a waveNumber may change order.
            if (w1.waveNumber == w2.waveNumber)
            {
                return 0;
            }
            else if (w1.waveNumber < w2.waveNumber)
            {
                return (-1);
            }
            else
            {
                return (1);
            }
        }

        /// <summary>
        /// The constructor for the WaveDispatcher class
        /// </summary>
        /// <param name="l">The level to which this wave dispatcher is associated</param>
        /// <param name="enemyList">The array of enemy objects that the dispatcher will use to set the next wave of enemies</param>
        /// <param name="pathMap">A dictionary mapping of string path names to Path objects</param>
        /// <param name="b">The board the wave dispatcher will use to determine factors such as whether there are air enemies to be spawned</param>
        public WaveDispatcher(Level l, Enemy[] enemyList, Dictionary<string, Path> pathMap, Board b)
        {
            this.board = b;
            this.level = l;
            this.enemies = enemyList;

            waveInfo = level.waves;
            // This sorts level.waves in place, because waveInfo is the same list.
            this.waveInfo.Sort(new Comparison<Wave>(WaveDispatcher.waveSortFunction));
            maxWave = 0;
            for (int i = 0; i < waveInfo.Count; i++)
            {
                if (waveInfo[i].waveNumber > maxWave)
                {
                    maxWave = waveInfo[i].waveNumber;
                }
            }

            this.wavesForCurrentWave = new List<Wave>(20);
            timersForWave = new List<int>(50);
            numReleasedPerWave = new List<int>(50);
            cycleNumForWave = new List<int>(50);

            // These three lists are indexed by waveNumber - 1. Every waveNumber must be in
            // 1..maxWave, or the lookups below go out of range.
            waveContainsFliers = new List<List<Path>>(maxWave);
            pathsForWave = new List<List<Path>>(maxWave);
            this.waveContainsInvisibles = new List<bool>(maxWave);
            
            this.paths = pathMap;
            currentWave = 0;
            
            levelOverTimeFromPreviousWave = 0;

            done = false;
            // 15 seconds controlling time before first wave starts (negative value)
            waitTimeBetweenWavesTimer = Player.getLevelPlaying() == 1 && !PlayingGame.getInstance().tutorialStarted && !PlayingGame.getInstance().unlimitedMode ? -15000 : 0;
            waitingForNextWave = false;

            for (int i = 0; i < maxWave; i++)
            {
                waveContainsFliers.Add(new List<Path>());
                pathsForWave.Add(new List<Path>());
                waveContainsInvisibles.Add(false);
            }

            for (int i = 0; i < waveInfo.Count; i++)
            {
                // A throwaway enemy is taken from the pool only to ask whether the type flies or
                // starts invisible. It is returned at the end of the loop. An unknown enemyType
                // gives null here and throws.
                Enemy enemy = getNewEnemy(waveInfo[i].enemyType, 0, paths.Values.ElementAt(0));
                if (enemy.isFlying())
                {
                    // Flier paths are kept once per wave. pathsForWave below adds a path once per
                    // entry, so it can hold duplicates.
                    if (!waveContainsFliers[waveInfo[i].waveNumber - 1].Contains(paths[waveInfo[i].path]))
                    {
                        waveContainsFliers[waveInfo[i].waveNumber - 1].Add(paths[waveInfo[i].path]);
                    }
                }

                if (enemy.isInvisibleByDefault())
                {
                    waveContainsInvisibles[waveInfo[i].waveNumber - 1] = true;
                }

                pathsForWave[waveInfo[i].waveNumber - 1].Add(paths[waveInfo[i].path]);
                ObjectPool.returnObject(enemy);
            }
            // currentWave is 0 here, so w stays 0 in loadWaveInfo and no entry matches. The first
            // wave is loaded by increaseWave once the between-waves timer runs out.
            loadWaveInfo(currentWave);
        }

        /// <summary>
        /// The alternative constructor for the WaveDispatcher class. This constructor sets the level up to start at a particular wave.
        /// This is mainly used for testing the level at an arbitrary wave.
        /// </summary>
        /// <param name="l">The level associated with the WaveDispatcher</param>
        /// <param name="enemyList">The list of enemy objects that the dispatcher will use to set up waves</param>
        /// <param name="pathMap">A dictionary mapping of string names to Path objects</param>
        /// <param name="b">The board associated with the level. Primariy used to determine air paths</param>
        /// <param name="startWave">The wave number that the wave dispatcher will begin dispatching at.</param>
        public WaveDispatcher(Level l, Enemy[] enemyList, Dictionary<string, Path> pathMap, Board b, int startWave)
            : this(l, enemyList, pathMap, b)
        {
            /*This is used for the Editor's testing capability*/

            this.board = b;
            this.level = l;
            this.enemies = enemyList;

            this.waveInfo = level.waves;
            this.wavesForCurrentWave = new List<Wave>(100);
            this.timersForWave = new List<int>(100);
            this.numReleasedPerWave = new List<int>(100);
            this.currentWave = startWave;
            this.paths = pathMap;

            this.waveInfo.Sort(new Comparison<Wave>(WaveDispatcher.waveSortFunction));
            loadWaveInfo(currentWave);
            done = false;
            waitTimeBetweenWavesTimer = 0;
            waitingForNextWave = false;
        }

        /// <summary>
        /// This method loads information for incoming waves
        /// </summary>
        /// <param name="wave">The wave number from which to loaded information.</param>
        public void loadWaveInfo(int wave)
        {
            // Appends the entries for the given wave to the active lists and keeps any still being
            // released. It also tracks lastWave as the highest waveNumber seen.
            for (int i = 0; i < waveInfo.Count; i++)
            {
                Wave info = waveInfo[i];
                if (info.waveNumber > lastWave)
                {
                    lastWave = waveInfo[i].waveNumber;
                }
                // Maps the running wave number into the cycle, and an exact multiple maps to
                // maxWave. With maxWave 5, wave 7 gives w 2 in cycle 1, and wave 10 gives w 5 in
                // cycle 1.
                int w = wave % maxWave;
                if (w == 0 && wave != 0) w = maxWave;
                if (info.waveNumber == w)
                {
                    wavesForCurrentWave.Add((info));
                    // New entries start from the time left over from the previous release. This
                    // keeps spacing from drifting when a frame overshoots.
                    timersForWave.Add((levelOverTimeFromPreviousWave));
                    numReleasedPerWave.Add(0);
                    // The cycle number lifts the enemy's wave number at release. With maxWave 5,
                    // entry 2 in cycle 1 is created as wave 7.
                    cycleNumForWave.Add((wave - 1) / maxWave);
                }
            }
        }

        /// <summary>
        /// Creates a pooled enemy from its type name, and returns null for a name not listed.
        /// "BossEnemy2" gives a FlyingCarrierBoss.
        /// </summary>
        public Enemy getNewEnemy(string type, int waveNumber, Path p)
        {
            if (type.Equals("FlyingEnemy1"))
            {
                FlyingEnemy1 enemy = (FlyingEnemy1)ObjectPool.getObject(typeof(FlyingEnemy1));
                enemy.init(waveNumber, p);
                return enemy;
            }
            else if (type.Equals("FlyingEnemy2"))
            {
                FlyingEnemy2 enemy = (FlyingEnemy2)ObjectPool.getObject(typeof(FlyingEnemy2));
                enemy.init(waveNumber, p);
                return enemy;
            }
            else if (type.Equals("FlyingEnemy3"))
            {
                FlyingEnemy3 enemy = (FlyingEnemy3)ObjectPool.getObject(typeof(FlyingEnemy3));
                enemy.init(waveNumber, p);
                return enemy;
            }
            else if (type.Equals("GroundEnemy1"))
            {
                GroundEnemy1 enemy = (GroundEnemy1)ObjectPool.getObject(typeof(GroundEnemy1));
                enemy.init(waveNumber, p);
                return enemy;
            }
            else if (type.Equals("InvisibleEnemy"))
            {
                InvisibleEnemy enemy = (InvisibleEnemy)ObjectPool.getObject(typeof(InvisibleEnemy));
                enemy.init(waveNumber, p);
                return enemy;
            }
            else if (type.Equals("BossEnemy1"))
            {
                BossEnemy1 enemy = (BossEnemy1)ObjectPool.getObject(typeof(BossEnemy1));
                enemy.init(waveNumber, p);
                return enemy;
            }
            else if (type.Equals("BossEnemy2"))
            {
                FlyingCarrierBoss enemy = (FlyingCarrierBoss)ObjectPool.getObject(typeof(FlyingCarrierBoss));
                // The & 1023 wraps the index at 1024. It equals the next flier slot only when
                // enemies has 1024 entries.
                enemy.init(waveNumber, p, enemies, (PlayingGame.enemiesEnd + 1) & 1023);
                return enemy;
            }
            else if (type.Equals("GroundEnemy2"))
            {
                GroundEnemy2 enemy = (GroundEnemy2)ObjectPool.getObject(typeof(GroundEnemy2));
                enemy.init(waveNumber, p);
                return enemy;
            }
            else if (type.Equals("GroundEnemy3"))
            {
                GroundEnemy3 enemy = (GroundEnemy3)ObjectPool.getObject(typeof(GroundEnemy3));
                enemy.init(waveNumber, p);
                return enemy;
            }
            else if (type.Equals("LittleEnemy"))
            {
                LittleEnemy enemy = (LittleEnemy)ObjectPool.getObject(typeof(LittleEnemy));
                enemy.init(waveNumber, p);
                return enemy;
            }
            else if (type.Equals("GroundEnemy4"))
            {
                GroundEnemy4 enemy = (GroundEnemy4)ObjectPool.getObject(typeof(GroundEnemy4));
                enemy.init(waveNumber, p);
                return enemy;
            }
            else if (type.Equals("GroundCarrier"))
            {
                GroundCarrier enemy = (GroundCarrier)ObjectPool.getObject(typeof(GroundCarrier));
                enemy.init(waveNumber, p, enemies);
                return enemy;
            }

            return null;
        }

        /// <summary>
        /// Updates the WaveDispatcher. Which enemies are dispatched and when
        /// </summary>
        /// <param name="miliseconds">The amount of time that has passed since an update was last sent to the wave dispatcher.</param>
        public void update(int miliseconds)
        {
            // Nothing more happens once the level is done and every active entry has been fully
            // released.
            if (done && wavesForCurrentWave.Count == 0) return;

            // This stays true only if no active entry still has enemies to release. That is what
            // lets the between-waves timer run.
            bool release = true;
            for (int i = 0; i < wavesForCurrentWave.Count; i++)
            {
                timersForWave[i] += miliseconds;
                // The first enemy of an entry waits timeBeforeRelease. Each later one waits
                // enemyReleaseTime. At most one enemy per entry is released per update.
                if (numReleasedPerWave[i] == 0)
                {
                    Wave wave = wavesForCurrentWave[i];

                    release = false;
                    if (timersForWave[i] >= wave.timeBeforeRelease)
                    {
                        numReleasedPerWave[i]++;
                        // The overshoot is kept rather than zeroed. A timer of 1030 with a 1000
                        // wait leaves 30 toward the next release.
                        timersForWave[i] -= wave.timeBeforeRelease;
                        levelOverTimeFromPreviousWave = timersForWave[i];

                        Enemy enemy = getNewEnemy(wave.enemyType, wave.waveNumber + (cycleNumForWave[i] * maxWave), paths[wave.path]);

                        int front = 0;
                        // enemies is used as a ring. Fliers are added after enemiesEnd and ground
                        // enemies before enemiesStart, so ground enemies sit at the front of the
                        // range walked from enemiesStart.
                        if (enemy.flying)
                        {
                            PlayingGame.enemiesEnd++;
                            if (PlayingGame.enemiesEnd >= enemies.Length)
                            {
                                PlayingGame.enemiesEnd -= enemies.Length;
                            }
                            front = PlayingGame.enemiesEnd;
                        }
                        else
                        {
                            PlayingGame.enemiesStart--;
                            if (PlayingGame.enemiesStart < 0)
                            {
                                PlayingGame.enemiesStart += enemies.Length;
                            }
                            front = PlayingGame.enemiesStart;
                        }
                        PlayingGame.numEnemies++;
                        enemies[front] = enemy;
                        enemy.start();
                        Tower.spoidCreatedThisFrame = true;
                    }
                }
                else if (numReleasedPerWave[i] < wavesForCurrentWave[i].numberOfEnemies)
                {
                    Wave wave = wavesForCurrentWave[i];

                    release = false;
                    if (timersForWave[i] >= wave.enemyReleaseTime)
                    {
                        numReleasedPerWave[i]++;
                        timersForWave[i] -= wave.enemyReleaseTime;
                        levelOverTimeFromPreviousWave = timersForWave[i];

                        Enemy enemy = getNewEnemy(wave.enemyType, wave.waveNumber + (cycleNumForWave[i] * maxWave), paths[wave.path]);

                        int front = 0;
                        if (enemy.flying)
                        {
                            PlayingGame.enemiesEnd++;
                            if (PlayingGame.enemiesEnd >= enemies.Length)
                            {
                                PlayingGame.enemiesEnd -= enemies.Length;
                            }
                            front = PlayingGame.enemiesEnd;
                        }
                        else
                        {
                            PlayingGame.enemiesStart--;
                            if (PlayingGame.enemiesStart < 0)
                            {
                                PlayingGame.enemiesStart += enemies.Length;
                            }
                            front = PlayingGame.enemiesStart;
                        }
                        PlayingGame.numEnemies++;
                        enemies[front] = enemy;
                        enemy.start();
                        Tower.spoidCreatedThisFrame = true;
                    }
                }
                else
                {
                    // An entry that has released all its enemies is removed at the same index from
                    // all four parallel lists. The lists must stay aligned.
                    wavesForCurrentWave.RemoveAt(i);
                    timersForWave.RemoveAt(i);
                    numReleasedPerWave.RemoveAt(i);
                    cycleNumForWave.RemoveAt(i);

                    //decrements counter because items following the one removed shifts by one and the indices used to access
                    //an item are no longer valid
                    i--;
                }
            }

            waitingForNextWave = release;

            if (release && !done)
            {
                // This timer can start negative (-15000), which makes the first wait that much
                // longer.
                waitTimeBetweenWavesTimer += miliseconds;
                if (waitTimeBetweenWavesTimer >= level.timeBetweenWaves)
                {
                    // increaseWave passes this overshoot to the new entries' timers through
                    // loadWaveInfo, then resets it to 0.
                    levelOverTimeFromPreviousWave += waitTimeBetweenWavesTimer - level.timeBetweenWaves;
                    increaseWave();
                }
            }
        }

        /// <summary>
        /// Determines whether the dispatcher has dispatched everything for the level.
        /// </summary>
        /// <returns>Whether the dispatcher has finished dispatching enemies for the level.</returns>
        public bool isDone()
        {
            return (done);
        }

        /// <summary>
        /// This method determines whether or not there are any more enemies to be dispatched.
        /// NOTE: Enemies currently on the board must be taken into account separately
        /// </summary>
        /// <returns>Whether or not the level has any more enemies to dispatch.</returns>
        public bool noMoreEnemiesToDispatch()
        {
            return (done && wavesForCurrentWave.Count == 0);
        }

        /// <summary>
        /// A simple getter to the dispatcher's currentWave member.
        /// </summary>
        /// <returns>The dispatcher's currentWave member</returns>
        public int getCurrentWaveNumber()
        {
            return (currentWave);
        }

        /// <summary>
        /// Tells whether the dispatcher in between sets of enemies being dispatched.
        /// </summary>
        /// <returns>Whether the dispatcher is in between sets of enemies.</returns>
        public bool inBetweenWaves()
        {
            return (waitingForNextWave);
        }

        /// <summary>
        /// Returns how much time is remaining until the wave of enemies changes.
        /// </summary>
        /// <returns>The amount of time until the next set of enemies is set</returns>
        public float timeUntilNextWave()
        {
            // The integer division drops the remainder below 100 ms before converting to seconds.
            // For example, 4567 ms left shows as 4.5.
            return ((level.timeBetweenWaves - waitTimeBetweenWavesTimer) / 100 * 100 / 1000f);
        }

        /// <summary>
        /// Increases the level's current wave, and loads wave information for the new wave. This
        /// method also starts the wave board effect and plays the wave start cue.
        /// </summary>
        public void increaseWave()
        {
            //This first statement is used to handle the unlimited wave mode
            //where the dispatcher is set to done when all enemies are eliminated
            //on the board.
            if (done)
                return; 

            // In normal mode the final wave is still loaded before done is set. update keeps
            // releasing it until the active list empties, but that wave gets no board effect or
            // start cue.
            currentWave++;
            loadWaveInfo(currentWave);
            levelOverTimeFromPreviousWave = 0;
            if (currentWave >= lastWave && !PlayingGame.getInstance().unlimitedMode)
            {
                done = true;
                return;
            }

            // In unlimited mode, moving past the first full cycle ends the evacuation timer.
            if (currentWave > maxWave && PlayingGame.getInstance().unlimitedMode)
            {
                if(!EvacuationTimer.isDone())
                    EvacuationTimer.setDone();
            }

            waitTimeBetweenWavesTimer = 0;
            waitingForNextWave = false;

            WaveBoardEffect waveBoardEffect = (WaveBoardEffect)ObjectPool.getObject(typeof(WaveBoardEffect));
            waveBoardEffect.init(board, Axis.X_AXIS, WaveEffectDirection.POSITIVE);
            BoardEffectsManager.DoEffect(waveBoardEffect);

            XACTAudio.playCue("waveStart");
        }

        /// <summary>
        /// Determines whether the next wave of enemies will contain flying enemies.
        /// </summary>
        /// <returns>Whether the next set of enemies will contain fliers.</returns>
        public bool nextWaveContainsFliers()
        {
            // Index currentWave % maxWave is the entry for wave currentWave + 1 within the cycle.
            // With maxWave 5, currentWave 5 gives index 0, which is wave 1 of the next cycle.
            return (waveContainsFliers[currentWave % maxWave].Count > 0);
        }

        public List<Path> getAirPathsForNextWave()
        {
            return (waveContainsFliers[currentWave % maxWave]);
        }

        public List<Path> getPathsForNextWave()
        {
            return (pathsForWave[(currentWave % maxWave)]);
        }

        public bool nextWaveContainsInvisibles()
        {
            return waveContainsInvisibles[(currentWave % maxWave)];
        }

        /// <summary>
        /// Tells whether the dispatcher is not waiting for the next wave.
        /// </summary>
        /// <returns>true - dispatcher is not waiting for the next wave. false - dispatcher is waiting</returns>
        public bool waiting()
        {
            // This is the inverse of inBetweenWaves: true while enemies are still pending.
            return (!this.waitingForNextWave);
        }

        public List<Wave> waveInformationList()
        {
            return (waveInfo);
        }
    }
}
