using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    /// <summary>
    /// Runs one mission: builds the level in reset, then each frame moves the waves, enemies,
    /// towers and bullets, pays for kills, takes health for escapes, and decides the end.
    /// </summary>
    class PlayingGame : GameState
    {
        /// <summary>
        /// The live enemies are a ring over enemies: numEnemies entries from enemiesStart, wrapped
        /// with & 1023. Ground enemies are added before enemiesStart and fliers after enemiesEnd.
        /// </summary>
        public static int enemiesStart, enemiesEnd, numEnemies, numBullets;
        public bool tutorialStarted, unlimitedMode, playLevelFullCompletionTransmission, playLevelPartialCompletionTransmission;
        public WaveDispatcher waveDispatcher;

        private static PlayingGame instance;

        /// <summary>
        /// Objective stage lengths in milliseconds, one row of three per level index; each row adds
        /// up to about the time the level's waves take to be sent. Level index 7 has no timer
        /// ("--:--"), so its stages never run out; it ends when the waves are cleared.
        /// </summary>
        private static int[][] stageTimes = new int[][]
        {
            new int[] { 60000, 90000, 100000 },
            new int[] { 70000, 90000, 90000 },
            new int[] { 80000, 90000, 90000 },
            new int[] { 90000, 90000, 105000 },
            new int[] { 90000, 100000, 110000 },
            new int[] { 100000, 100000, 110000 },
            new int[] { 120000, 120000, 130000 },
            new int[] { int.MaxValue / 2, int.MaxValue / 2, int.MaxValue / 2 },
        };

        /// <summary>
        /// Death explosion for each enemy class, by matching index.
        /// </summary>
        private static Type[] enemyTypes = new Type[] { typeof(LittleEnemy), typeof(GroundEnemy1), typeof(GroundEnemy2), typeof(GroundEnemy3), typeof(InvisibleEnemy), typeof(GroundEnemy4),
                                        typeof(FlyingEnemy1), typeof(FlyingEnemy2), typeof(FlyingEnemy3), typeof(BossEnemy1), typeof(GroundCarrier), typeof(FlyingCarrierBoss)};
        private static ParticleEffectType[] deathExplosions = new ParticleEffectType[] { ParticleEffectType.PIP_EXPLOSION, ParticleEffectType.SPINNER_EXPLOSION, ParticleEffectType.ROCKER_EXPLOSION,
                                        ParticleEffectType.RACER_EXPLOSION, ParticleEffectType.FADER_EXPLOSION, ParticleEffectType.BRUISER_EXPLOSION, ParticleEffectType.SCOUT_EXPLOSION,
                                        ParticleEffectType.INTERCEPTOR_EXPLOSION, ParticleEffectType.JET_EXPLOSION, ParticleEffectType.ENFORCER_EXPLOSION, ParticleEffectType.HATCHER_EXPLOSION,
                                        ParticleEffectType.CARRIER_EXPLOSION};

        private Enemy[] enemies;
        private Bullet[] bullets;
        private List<Tower> turrets;
        private List<KillText> killTexts;

        private int levelIndex;
        private Board board;
        public TileSelector selector;
        private InGameAudioWarnings inGameAudioWarnings;
        private RenderTarget2D boardTarget;
        public InGameUI inGameUI;

        private bool gameOver;

        /// <summary>
        /// Builds nothing of the level: WaveDispatcher and EnemyScanner call getInstance while
        /// they are built, so the level is built in reset.
        /// </summary>
        private PlayingGame()
        {
            // Must be 1024 long, since every walk of the ring wraps with & 1023.
            enemies = new Enemy[1024];
            bullets = new Bullet[4096];
            turrets = new List<Tower>(100);
            killTexts = new List<KillText>(100);
        }

        public static PlayingGame getInstance()
        {
            if (instance == null)
            {
                instance = new PlayingGame();
            }
            return instance;
        }

        /// <summary>
        /// True while the mission runs; the enemy scanner only moves while spoids are being sent.
        /// </summary>
        public bool sendingSpoids()
        {
            return !gameOver;
        }

        /// <summary>
        /// Builds the mission for Player.getLevelPlaying() (1-based) and unlimitedMode. Called
        /// before this state is pushed, and again to restart it.
        /// </summary>
        public override void reset()
        {
            clearBoardObjects();
            levelIndex = Player.getLevelPlaying() - 1;
            gameOver = false;
            playLevelFullCompletionTransmission = false;
            playLevelPartialCompletionTransmission = false;

            // Before InGameUI.init, which snapshots money and health.
            Player.reset();

            Level level = new Level("Content/Levels/", "level" + Player.getLevelPlaying() + ".xml");
            // A tile's position is its upper-left corner, so the first row's top edge is one tile
            // above BOTTOM_EDGE; the board then fills LEFT_EDGE..RIGHT_EDGE by BOTTOM_EDGE..TOP_EDGE.
            board = new Board(28, 20, new Vector2(Board.LEFT_EDGE, Board.BOTTOM_EDGE + Board.TILE_SIZE), Board.TILE_SIZE);
            board.load(level.folder + level.boardFile);
            Tile.setLevel(levelIndex);

            Dictionary<string, Path> pathMap = new Dictionary<string, Path>();
            List<Path> paths = new List<Path>();
            foreach (string name in level.paths)
            {
                Path p = new Path(level.folder + name, board);
                pathMap.Add(name, p);
                paths.Add(p);
            }
            board.setPaths(paths);
            PathEffectManager.initialize(paths);

            BoardEffectsManager.initialize(board);
            waveDispatcher = new WaveDispatcher(level, enemies, pathMap, board);

            selector = new TileSelector(board);
            TurretManagement.init(selector, enemies, turrets, bullets);

            EvacuationTimer.init(levelIndex, unlimitedMode, stageTimes[levelIndex][0], stageTimes[levelIndex][1], stageTimes[levelIndex][2]);
            TransmissionTriggerSystem.reset(levelIndex);
            inGameAudioWarnings = new InGameAudioWarnings(waveDispatcher);

            ParticleEffectManager.init();
            HeatRay.resetSounds();
            VoltBolter.resetSounds();

            // The previous run's target is no longer queued: frames are drawn before the next update.
            if (boardTarget != null)
                XnaUtility.freeRenderTarget(boardTarget);
            boardTarget = XnaUtility.getNewRenderTarget();
            inGameUI = new InGameUI();
            inGameUI.init(waveDispatcher, selector, Player.getLevelPlaying(), enemies, turrets, boardTarget, killTexts);
        }

        /// <summary>
        /// Hands the enemies, bullets and towers of a previous run back to the pool and empties the ring.
        /// </summary>
        private void clearBoardObjects()
        {
            int index = enemiesStart;
            for (int i = 0; i < numEnemies; i++)
            {
                ObjectPool.returnObject(enemies[index]);
                index = (index + 1) & 1023;
            }
            for (int i = 0; i < numBullets; i++)
            {
                ObjectPool.returnObject(bullets[i]);
            }
            foreach (Tower t in turrets)
            {
                if (t.GetType() == typeof(HeatRay))
                    ((HeatRay)t).stopAudio();
                if (t.GetType() == typeof(VoltBolter))
                    ((VoltBolter)t).stopAudio();
                ObjectPool.returnObject(t);
            }
            turrets.Clear();
            killTexts.Clear();

            // An empty ring has its end one slot before its start.
            enemiesStart = 0;
            enemiesEnd = 1023;
            numEnemies = 0;
            numBullets = 0;
        }

        public override void update(int miliseconds)
        {
            // The pause menu goes on top and stops this state's updates until it closes; once the
            // mission is over the results are on top instead.
            if (!gameOver && (Controller.getController1().buttonPressed(ControllerButton.PAUSE) || Controller.getController1().buttonPressed(ControllerButton.PAUSE2)))
            {
                PauseMenu.getInstance().reset();
                gameStates.Add(PauseMenu.getInstance());
                return;
            }
            TurretManagement.handleInput();
            inGameUI.handleInput();

            // The speed-up buttons run the play-field two or three times per frame; the enemies
            // move a fixed step per update, so a longer time step would not speed them up.
            int steps = 1;
            if (Controller.getController1().buttonPressing(ControllerButton.SPEED_UP_X3))
                steps = 3;
            else if (Controller.getController1().buttonPressing(ControllerButton.SPEED_UP_X2))
                steps = 2;

            for (int i = 0; i < steps; i++)
            {
                updatePlayField(miliseconds);
            }

            TransmissionTriggerSystem.update(miliseconds);
            inGameAudioWarnings.update(miliseconds);
            inGameUI.update(miliseconds);
        }

        /// <summary>
        /// One step of the play-field. After the end only the effects and the timer banners move.
        /// </summary>
        private void updatePlayField(int miliseconds)
        {
            if (!gameOver)
            {
                waveDispatcher.update(miliseconds);

                // The count is taken first: carriers add enemies while they update, and those
                // start moving next frame.
                int index = enemiesStart;
                int count = numEnemies;
                for (int i = 0; i < count; i++)
                {
                    enemies[index].update(miliseconds);
                    index = (index + 1) & 1023;
                }

                foreach (Tower t in turrets)
                {
                    t.update(miliseconds);
                }
                Tower.spoidCreatedThisFrame = false;
                updateTowerAudio(miliseconds);

                // Bullets may add bullets while they update; those are updated in this same pass.
                for (int i = 0; i < numBullets; i++)
                {
                    bullets[i].update(miliseconds);
                }
                removeDisposedBullets();

                handleEnemyOutcomes();
            }

            ParticleEffectManager.update(miliseconds);
            PathEffectManager.update(miliseconds);
            BoardEffectsManager.update(miliseconds);
            board.update(miliseconds);
            Player.update(miliseconds);
            EvacuationTimer.update(!Player.didLose(), miliseconds);

            if (!gameOver)
            {
                checkForEnd();
            }
        }

        /// <summary>
        /// The towers' shared sound handling, once per step.
        /// </summary>
        private static void updateTowerAudio(int miliseconds)
        {
            PulseLaser.updateCues(miliseconds);
            BurstLauncher.updateCues(miliseconds);
            EMPGenerator.updateCues(miliseconds);
            HomingMissileTower.updateCues(miliseconds);
            RadarTower.updateCues(miliseconds);

            PulseLaser.handleAudioCuing();
            BurstLauncher.handleAudioCuing();
            EMPGenerator.handleAudioCuing();
            HomingMissileTower.handleAudioCuing();
            RadarTower.handleAudioCuing();
            BeamCannon.handleAudioCuing();
            HeatRay.handleAudioCuing();
            VoltBolter.handleAudioCuing();
        }

        /// <summary>
        /// Swap-removes every bullet ready for disposal and returns it to the pool.
        /// </summary>
        private void removeDisposedBullets()
        {
            for (int i = 0; i < numBullets; i++)
            {
                if (bullets[i].readyForDisposal())
                {
                    ObjectPool.returnObject(bullets[i]);
                    bullets[i] = bullets[--numBullets];
                    bullets[numBullets] = null;
                    i--;
                }
            }
        }

        /// <summary>
        /// Pays for new kills, takes health for enemies that reached the end, and removes those
        /// and the faded dead from the ring, keeping the order of the rest.
        /// </summary>
        private void handleEnemyOutcomes()
        {
            int read = enemiesStart;
            int write = enemiesStart;
            int kept = 0;
            for (int i = 0; i < numEnemies; i++)
            {
                Enemy e = enemies[read];
                read = (read + 1) & 1023;

                if (e.isDead() && !e.haveAccountedForDeath())
                {
                    e.setDeathAccountedFor();
                    Player.killedEnemy();
                    Player.addMoney(e.getCashForKilling());
                    killTexts.Add(new KillText(e.position, "+" + e.getCashForKilling()));
                    ParticleEffectManager.doEffect(deathExplosions[Array.IndexOf(enemyTypes, e.GetType())], e.position, 0, MathHelper.TwoPi);
                }

                if (e.hasReachedEnd())
                {
                    Player.removeHealth(e.getDamageToPlayerHealth());
                    ParticleEffectManager.doEffect(ParticleEffectType.EXIT_EXPLOSION, e.position, 0, MathHelper.TwoPi);
                    ParticleEffectManager.doUIEffect(ParticleEffectType.HEALTH_EXPLOSION, PlayerStatsUI.PLAYER_HEALTH_LOCATION, 0, MathHelper.TwoPi);
                    FullFlashBoardEffect flash = (FullFlashBoardEffect)ObjectPool.getObject(typeof(FullFlashBoardEffect));
                    flash.init(board);
                    BoardEffectsManager.DoEffect(flash);
                }

                if (e.hasReachedEnd() || e.readyForDisposal())
                {
                    e.dispose();
                    ObjectPool.returnObject(e);
                }
                else
                {
                    enemies[write] = e;
                    write = (write + 1) & 1023;
                    kept++;
                }
            }
            numEnemies = kept;
            enemiesEnd = (enemiesStart + numEnemies - 1) & 1023;
        }

        /// <summary>
        /// Lost at 0 health; won when the timer's objectives are done, or on the last mission,
        /// which has no timer, when every wave is sent and the board is empty. Unlimited mode ends
        /// only by losing.
        /// </summary>
        private void checkForEnd()
        {
            if (Player.getHealth() == 0)
            {
                Player.setLost(true);
                // Dying after at least one objective is a partial completion.
                playLevelPartialCompletionTransmission = !unlimitedMode && EvacuationTimer.getStageNumber() > 1;
                endMission();
            }
            else if (!unlimitedMode && levelIndex == 7 && waveDispatcher.noMoreEnemiesToDispatch() && numEnemies == 0)
            {
                EvacuationTimer.setDone();
                playLevelFullCompletionTransmission = true;
                endMission();
            }
            else if (!unlimitedMode && EvacuationTimer.isDone())
            {
                playLevelFullCompletionTransmission = true;
                endMission();
            }
        }

        /// <summary>
        /// The one place a mission ends: the play-field stops, the in-game menus close and the
        /// results go over this state.
        /// </summary>
        private void endMission()
        {
            gameOver = true;
            inGameUI.setGameComplete(true);
            gameStates.Add(new ResultsScreen(levelIndex, unlimitedMode, boardTarget, turrets));
        }

        public override void draw(int milliseconds)
        {
            // The path tiles target must be drawn before the board target that uses it.
            board.redrawTargets();

            // The play-field goes into boardTarget, which the kill and warning cameras sample.
            XnaUtility.setRenderTarget(boardTarget);
            board.draw(1f);
            board.drawPathEnds(1f);
            foreach (Tower t in turrets)
            {
                t.draw();
            }
            int index = enemiesStart;
            for (int i = 0; i < numEnemies; i++)
            {
                enemies[index].draw();
                index = (index + 1) & 1023;
            }
            for (int i = 0; i < numBullets; i++)
            {
                bullets[i].draw();
            }
            ParticleEffectManager.draw();
            XnaUtility.setRenderTarget(null);

            Image.draw(boardTarget, ScreenConstants.TOP_LEFT, ScreenConstants.FULL_SCREEN, Color.White);

            inGameUI.drawLightsAndGlows();
            inGameUI.draw();
        }
    }
}
