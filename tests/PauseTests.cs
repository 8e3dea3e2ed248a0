/*
 * Tests the pause menu over a running mission and the saving of game settings. pauseMission starts
 * mission 1, plays 30 frames, then resets the PauseMenu singleton and adds it to Screens.all so it
 * covers PlayingGame. choose calls the menu's private choice handler by reflection, and the tests
 * use index 0 to resume, 1 to restart and 4 to abort. Dispose aborts whenever the level selection
 * is not on top, so the next test in the shared "game" collection starts from it. The settings
 * test saves to the home save folder, overwrites every value, loads them back and restores the
 * originals in finally.
 */
using System.IO;
using System.Reflection;
using Xunit;

namespace Spoids.Tests
{
    [Collection("game")]
    public class PauseTests : System.IDisposable
    {
        /// <summary>
        /// Starts the first mission as the level selection does (without the tutorial), plays it a
        /// while, then opens the pause menu over it the way PlayingGame does.
        /// </summary>
        static PauseMenu pauseMission()
        {
            GameFixture.startMission(1);
            // The condition never holds, so this call only advances play by its 30 frames.
            GameFixture.runUntil(() => false, 30);
            // The menu is one shared instance reused by every test, so it is reset before it goes
            // on top again.
            PauseMenu.getInstance().reset();
            Screens.all.Add(PauseMenu.getInstance());
            return PauseMenu.getInstance();
        }

        static void choose(int index)
        {
            // choose is a non-public instance method taking the index as its only argument. If it
            // is renamed, GetMethod returns null and this line throws at run time.
            typeof(PauseMenu).GetMethod("choose", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(PauseMenu.getInstance(), new object[] { index });
        }

        /// <summary>
        /// Leaves the level selection on top, as the other tests expect.
        /// </summary>
        public void Dispose()
        {
            // Choice 4 aborts, which removes both PlayingGame and PauseMenu from Screens.all and
            // leaves the level selection on top.
            if (Screens.top() != LevelSelection.getInstance())
                choose(4);
        }

        [Fact]
        public void SettingsSurviveSaveAndLoad()
        {
            // Snapshot all eight settings so finally can put them back, since these statics are
            // shared with every other test.
            float sound = GameSettings.soundVolume, music = GameSettings.musicVolume, zoom = GameSettings.screenZoom;
            bool vibration = GameSettings.vibration, tileSkip = GameSettings.tileSkip, fullscreen = GameSettings.isFullscreen;
            int width = GameSettings.windowWidth, height = GameSettings.windowHeight;
            try
            {
                GameSettings.soundVolume = 0.35f;
                GameSettings.musicVolume = 0.6f;
                GameSettings.vibration = false;
                GameSettings.tileSkip = true;
                GameSettings.isFullscreen = true;
                GameSettings.windowWidth = 1600;
                GameSettings.windowHeight = 900;
                GameSettings.screenZoom = 0.9f;
                GameSettings.save();
                // Saving writes under GameFixture.home, in the same save folder that the migration
                // test in StartTests checks.
                Assert.True(File.Exists(GameFixture.home + "/Documents/My Games/Spoids/settings.xml"));

                // Each value is set to something other than what was saved, so a passing load
                // proves every field really came from the file.
                GameSettings.soundVolume = GameSettings.musicVolume = GameSettings.screenZoom = 1f;
                GameSettings.vibration = true;
                GameSettings.tileSkip = GameSettings.isFullscreen = false;
                GameSettings.windowWidth = GameSettings.windowHeight = 0;
                GameSettings.load();
                // Boxed values are compared one by one, so the literals must keep their types:
                // 0.35f stays float, because a boxed double would not equal a boxed float.
                Assert.Equal(new object[] { 0.35f, 0.6f, false, true, true, 1600, 900, 0.9f },
                    new object[] { GameSettings.soundVolume, GameSettings.musicVolume, GameSettings.vibration, GameSettings.tileSkip,
                        GameSettings.isFullscreen, GameSettings.windowWidth, GameSettings.windowHeight, GameSettings.screenZoom });
            }
            finally
            {
                // Remove the saved file so later tests do not pick up these settings.
                File.Delete(GameFixture.home + "/Documents/My Games/Spoids/settings.xml");
                GameSettings.soundVolume = sound;
                GameSettings.musicVolume = music;
                GameSettings.screenZoom = zoom;
                GameSettings.vibration = vibration;
                GameSettings.tileSkip = tileSkip;
                GameSettings.isFullscreen = fullscreen;
                GameSettings.windowWidth = width;
                GameSettings.windowHeight = height;
            }
        }

        [Fact]
        public void MissionStandsStillUnderThePauseMenuAndResumeGoesBackToIt()
        {
            pauseMission();
            int timer = EvacuationTimer.getCurrentStageTimer();
            GameFixture.runUntil(() => false, 30);
            // Thirty more frames with the menu on top leave the stage timer unchanged, so the
            // mission underneath is not being updated.
            Assert.Equal(timer, EvacuationTimer.getCurrentStageTimer());

            // Choice 0 resumes: PlayingGame is back on top, and five frames are then enough to
            // move the timer.
            choose(0);
            Assert.Same(PlayingGame.getInstance(), Screens.top());
            GameFixture.runUntil(() => false, 5);
            Assert.NotEqual(timer, EvacuationTimer.getCurrentStageTimer());
        }

        [Fact]
        public void RestartPutsTheMissionBackAtItsStart()
        {
            pauseMission();
            // Keep the old dispatcher so the test can show that restart builds a new one rather
            // than rewinding it.
            WaveDispatcher before = PlayingGame.getInstance().waveDispatcher;
            int timer = EvacuationTimer.getCurrentStageTimer();

            choose(1);
            Assert.Same(PlayingGame.getInstance(), Screens.top());
            Assert.NotSame(before, PlayingGame.getInstance().waveDispatcher);
            // After restart the stage timer is larger than after 30 played frames, so it has gone
            // back toward its starting value.
            Assert.True(EvacuationTimer.getCurrentStageTimer() > timer);
            Assert.Equal(Player.MAX_HEALTH, Player.getHealth());
        }

        [Fact]
        public void AbortReturnsToTheLevelSelection()
        {
            pauseMission();
            choose(4);
            Assert.Same(LevelSelection.getInstance(), Screens.top());
            // Both screens are gone from the list, not merely covered by the level selection.
            Assert.DoesNotContain(PlayingGame.getInstance(), Screens.all);
            Assert.DoesNotContain(PauseMenu.getInstance(), Screens.all);
        }
    }
}
