using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    /// <summary>
    /// The end of round results, pushed see-through over PlayingGame when a mission ends, won or
    /// lost. PlayingGame keeps updating beneath it, so the banners, effects and the end
    /// transmission go on. On entry it scores the round, gives the medal and saves the progress;
    /// once faded in it starts the leaderboard connection. Its button returns to the level
    /// selection.
    /// </summary>
    class ResultsScreen : GameState
    {
        private static char[] completeTitle = "Mission Complete".ToCharArray();
        private static char[] partialTitle = "Mission Partially Complete".ToCharArray();
        private static char[] failedTitle = "Mission Failed".ToCharArray();
        private static char[] unlimitedTitle = "The Spoids Have Overrun!".ToCharArray();
        private static char[] continueText = "Continue".ToCharArray();
        private static string[] medalNames = { "No Medal", "Bronze Medal", "Silver Medal", "Gold Medal", "Platinum Medal" };

        private static Vector2 medalPosition = new Vector2(250, 420);

        private MedalType medal;
        private bool unlimitedMode;
        private char[] title;
        private MvpCam mvpCam;
        private Vector2 mvpFocus;
        private Vector2 mvpTarget;
        private LeaderBoardsConnection leaderboard;
        private ScrollMenu continueMenu;
        private int timer;
        private float alpha;

        /// <summary>
        /// Called once, when the mission ends. The camera pans from the board's centre to the
        /// tower with the most kills, or stays on the board if there is none.
        /// </summary>
        public ResultsScreen(int levelIndex, bool unlimitedMode, RenderTarget2D boardTarget, List<Tower> turrets)
        {
            seeThrough = true;
            updatePriorState = true;
            this.unlimitedMode = unlimitedMode;

            Player.calculateScore();
            medal = unlimitedMode ? MedalType.NONE : getMedal();
            saveProgress(levelIndex, unlimitedMode, medal);

            if (unlimitedMode)
                title = unlimitedTitle;
            else if (medal >= MedalType.GOLD)
                title = completeTitle;
            else if (medal != MedalType.NONE)
                title = partialTitle;
            else
                title = failedTitle;

            Tower mvp = null;
            foreach (Tower t in turrets)
            {
                if (mvp == null || t.getKills() > mvp.getKills())
                    mvp = t;
            }
            mvpFocus = mvpTarget = new Vector2(Board.CENTER_X, Board.CENTER_Y);
            if (mvp != null)
                mvpTarget = mvp.killCamFocus;
            mvpCam = new MvpCam();
            mvpCam.init(900f, 1180f, 330f, 530f, boardTarget, mvp);

            continueMenu = new ScrollMenu();
            continueMenu.init(1.15f, new Vector2(960, 110), 50f, true);
            LevelSelectionMenuItem continueItem = new LevelSelectionMenuItem();
            continueItem.init(continueMenu, 0);
            continueItem.name = continueText;
            continueMenu.addMenuItem(continueItem);

            // Bronze, silver and gold burst in the colours of the objective they stand for.
            if (medal >= MedalType.BRONZE && medal <= MedalType.GOLD)
                ParticleEffectManager.doUIEffect(ParticleEffectType.OBJECTIVE_1_COMPLETE + (int)medal, medalPosition, 0f, MathHelper.TwoPi);
        }

        /// <summary>
        /// The medal for the round just ended, from the objectives the EvacuationTimer reached:
        /// none before the first is complete, bronze after the first, silver after the second,
        /// gold when all three are done, and platinum when they were done at full health.
        /// </summary>
        public static MedalType getMedal()
        {
            if (EvacuationTimer.isDone())
                return EvacuationTimer.playerHealthAtFinish == Player.MAX_HEALTH ? MedalType.PLATINUM : MedalType.GOLD;
            // Stage 1 gives NONE (-1), stage 2 BRONZE, stage 3 SILVER.
            return (MedalType)(EvacuationTimer.getStageNumber() - 2);
        }

        /// <summary>
        /// Writes the round into the save data and saves it. Every round keeps the best wave
        /// reached; unlimited mode also keeps its most destroyed, the high score EvacuationTimer
        /// shows against the kills. A story round keeps the best medal, and any medal completes the
        /// mission and unlocks the next one with its messages, dated today. Completing the last
        /// mission the first time brings its reply, the last intel message and the credits.
        /// </summary>
        private static void saveProgress(int levelIndex, bool unlimitedMode, MedalType medal)
        {
            LevelSaveInfo info = PlayerData.getLevelScoreData(levelIndex);
            char[] today = DateTime.Today.ToShortDateString().ToCharArray();

            info.maxWaveReached = Math.Max(info.maxWaveReached, (uint)Player.getLastWaveReached());
            if (unlimitedMode)
            {
                info.highscore = Math.Max(info.highscore, (uint)Player.getNumKills());
            }
            else if (medal != MedalType.NONE)
            {
                info.medal = (MedalType)Math.Max((int)info.medal, (int)medal);
                info.levelComplete = true;

                if (levelIndex < 7 && PlayerData.getLevelScoreData(levelIndex + 1).levelState == LevelSaveInfo.LOCKED)
                {
                    LevelSaveInfo next = PlayerData.getLevelScoreData(levelIndex + 1);
                    next.levelState = LevelSaveInfo.UNLOCKED;
                    next.missionDate = next.replyDate = next.gameinfoDate = today;
                }
                else if (levelIndex == 7 && !PlayerData.lastLevelComplete)
                {
                    PlayerData.lastLevelComplete = true;
                    PlayerData.getLevelScoreData(8).gameinfoDate = today;
                    MessageInbox.sendToLastIntelAndAutoPlayCredits = true;
                }
            }
            PlayerData.savePlayerData();
        }

        public override void update(int milliseconds)
        {
            // The end of the round shows for a second and a half before the results fade in.
            timer += milliseconds;
            alpha = MathHelper.Clamp((timer - 1500) / 1000f, 0f, 1f);

            MedalVisuals.update(milliseconds);
            mvpCam.update(milliseconds);
            mvpFocus = Vector2.Lerp(mvpFocus, mvpTarget, 0.02f);
            mvpCam.setFocus(mvpFocus, MathHelper.PiOver2);
            continueMenu.update(milliseconds);

            if (medal >= MedalType.GOLD)
                ParticleEffectManager.doEffect(ParticleEffectType.HYPER_SPACE, ScreenConstants.CENTER_OF_SCREEN, 0f, MathHelper.TwoPi);
            if (medal == MedalType.PLATINUM && timer % 500 < milliseconds)
                ParticleEffectManager.doEffect(ParticleEffectType.PLATINUM_MEDAL_SHIMMER, medalPosition, 0f, MathHelper.TwoPi);

            if (alpha < 1f)
                return;

            // The connection starts once the results are shown. A failed connection never
            // completes, so its bar keeps running; leaving does not wait for it.
            if (leaderboard == null)
                leaderboard = new LeaderBoardsConnection();
            leaderboard.update(milliseconds);

            Controller controller = Controller.getController1();
            if (controller.buttonPressed(ControllerButton.SELECT) || (controller.buttonPressed(ControllerButton.MENU_SELECT) && continueMenu.getItem(0).mouseHoveringOver))
                leave();
        }

        /// <summary>
        /// Back to the level selection: the mission's screens go, with its music and the lowered
        /// sound level.
        /// </summary>
        private void leave()
        {
            Music.stop();
            SoundControl.normalizeInGameAudio();
            gameStates.Clear();
            LevelSelection.getInstance().reset();
            gameStates.Add(LevelSelection.getInstance());
        }

        public override void draw(int milliseconds)
        {
            Image.drawCentered("blank", ScreenConstants.CENTER_OF_SCREEN, ScreenConstants.FULL_SCREEN, 0f, Color.Black * (0.75f * alpha));
            // The effects are drawn again over the dimmed board.
            ParticleEffectManager.draw();
            ParticleEffectManager.drawUIEffects();
            if (alpha <= 0f)
                return;

            StringToLargeTexture.drawCentered(title, 1f, new Vector2(ScreenConstants.CENTER_X, 640), false, Color.White * alpha);

            if (!unlimitedMode)
            {
                MedalVisuals.draw(medal, medalPosition, 0.75f, medal == MedalType.NONE ? 0.3f : 1f, alpha);
                Font.draw("Fonts/Font18", medalNames[(int)medal + 1], new Vector2(medalPosition.X, 250), true, 0f, Color.White * alpha);
            }
            Font.draw("Fonts/Font18", "Score: " + Player.getScore(), new Vector2(100, 200), Color.White * alpha);
            Font.draw("Fonts/Font18", "Destroyed: " + Player.getNumKills(), new Vector2(100, 170), Color.White * alpha);
            Font.draw("Fonts/Font18", "Wave Reached: " + Player.getLastWaveReached(), new Vector2(100, 140), Color.White * alpha);

            Font.draw("Fonts/Font18", "Most Valuable Tower", new Vector2(1040, 555), true, 0f, Color.White * alpha);
            mvpCam.drawBackground(alpha);
            mvpCam.draw(alpha);

            if (leaderboard != null)
            {
                Font.draw("Fonts/Font18", "Global Leaderboard", new Vector2(ScreenConstants.CENTER_X, 560), true, 0f, Color.White * alpha);
                if (!leaderboard.connectionComplete())
                {
                    leaderboard.draw();
                }
                else
                {
                    List<LeaderBoardEntry> rows = LeaderBoardsData.getCompleteListing();
                    for (int i = 0; i < rows.Count && i < 10; i++)
                    {
                        Vector2 row = new Vector2(470, 520 - i * 30);
                        Font.draw("Fonts/Font16", (i + 1) + ". " + rows[i].gamerTag, row, Color.White * alpha);
                        Font.draw("Fonts/Font16", rows[i].score, row + new Vector2(220, 0), Color.White * alpha);
                        Font.draw("Fonts/Font16", rows[i].region, row + new Vector2(310, 0), Color.White * alpha);
                    }
                }
            }

            continueMenu.draw(alpha);
        }
    }
}
