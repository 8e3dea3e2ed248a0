using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

namespace Spoids.Tests
{
    /// <summary>
    /// Starts the game once for the whole test run (its start-up loads static data that can load
    /// only once), in a fresh home folder whose Documents folder holds the save folder as
    /// Program.Main makes it. The
    /// start runs through the intro to the level selection, and the screens seen on the way are kept.
    /// </summary>
    public class GameFixture : IDisposable
    {
        internal static SpoidsGame game;
        internal static List<Type> screensSeen = new List<Type>();
        internal static string home;

        public GameFixture()
        {
            home = Directory.CreateTempSubdirectory("spoids-home").FullName;
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.CreateDirectory(home + "/Documents/My Games/Spoids");

            game = new SpoidsGame();
            game.RunOneFrame();
            screensSeen.Add(Screens.top().GetType());
            while (!PreLoad.isDone())
                Thread.Sleep(10);
            runUntil(() => !(Screens.top() is CompanyIntro), 1000);
            screensSeen.Add(Screens.top().GetType());
        }

        /// <summary>
        /// Runs frames until the condition holds or the frame budget is spent.
        /// </summary>
        internal static bool runUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
                game.RunOneFrame();
            return condition();
        }

        /// <summary>
        /// Builds mission n as the level selection does, without the tutorial and with the first
        /// wave held back, and puts it alone on the stack.
        /// </summary>
        internal static PlayingGame startMission(int n, bool unlimited = false)
        {
            Player.setLevelPlaying(n);
            PlayingGame mission = PlayingGame.getInstance();
            mission.unlimitedMode = unlimited;
            mission.tutorialStarted = false;
            mission.reset();
            mission.waveDispatcher.waitTimeBetweenWavesTimer = -10000000;
            Screens.all.Clear();
            Screens.all.Add(mission);
            return mission;
        }

        /// <summary>
        /// Leaves the level selection alone on the stack and the sound as a mission found it: a
        /// transmission may have started and dimmed the other sounds.
        /// </summary>
        internal static void leaveMission()
        {
            Screens.all.Clear();
            Screens.all.Add(LevelSelection.getInstance());
            Music.stop();
            SoundControl.normalizeInGameAudio();
            SoundControl.update(1000);
        }

        public void Dispose()
        {
            game.Dispose();
        }
    }

    /// <summary>
    /// Reaches the shared stack of screens.
    /// </summary>
    class Screens : GameState
    {
        internal static List<GameState> all { get { return gameStates; } }
        internal static GameState top() { return gameStates[gameStates.Count - 1]; }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
