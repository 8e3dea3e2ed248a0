/*
 * Tests the end of a mission: the medal ResultsScreen.getMedal gives, the progress PlayerData
 * writes and reads back, the best wave kept in unlimited mode, and the leaderboard listing on the
 * results screen. start first rewrites the nine level saves so only the first mission is unlocked,
 * then builds the mission through GameFixture. lose drains health and runs one frame, after which
 * the results screen must be on top. The tests poll PlayerData.isDataProcessingComplete before
 * touching save data and again in Dispose, so no save is still in progress between tests. Private
 * members of ResultsScreen and LeaderBoardsConnection are reached by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Spoids.Tests
{
    /// <summary>
    /// The end of a mission: the medal, the saved progress, unlimited mode's best wave and the
    /// leaderboard on the results (MariaDB with db/schema.sql, found through SPOIDS_LEADERBOARD_SERVER).
    /// </summary>
    [Collection("game")]
    public class ResultsTests : IDisposable
    {
        static PlayingGame game;

        static ResultsTests()
        {
            // A server already set in the environment wins; otherwise the local machine address is
            // used. The static constructor runs before any test in this class.
            Environment.SetEnvironmentVariable("SPOIDS_LEADERBOARD_SERVER", Environment.GetEnvironmentVariable("SPOIDS_LEADERBOARD_SERVER") ?? "127.0.0.1");
        }

        /// <summary>
        /// A new game's save (only the first mission unlocked), then mission n built as the level
        /// selection does, with the first wave held back.
        /// </summary>
        static PlayingGame start(int n, bool unlimited = false)
        {
            waitForSave();
            // Nine levels, with only index 0 marked as unlocked.
            for (int i = 0; i < 9; i++)
                PlayerData.setLevelScoreData(i, new LevelSaveInfo { levelState = i == 0 });
            return game = GameFixture.startMission(n, unlimited);
        }

        static void waitForSave()
        {
            // Polls every 10 ms with no time limit.
            while (!PlayerData.isDataProcessingComplete())
                Thread.Sleep(10);
        }

        static ResultsScreen lose()
        {
            Player.removeHealth(Player.MAX_HEALTH);
            game.update(16);
            // IsType fails unless the top screen is a ResultsScreen, and returns it cast.
            return Assert.IsType<ResultsScreen>(Screens.top());
        }

        static void leave(ResultsScreen results)
        {
            typeof(ResultsScreen).GetMethod("leave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(results, null);
        }

        static LeaderBoardsConnection leaderboard(ResultsScreen results)
        {
            // The results fade in for 2.5 s, then start the connection.
            for (int i = 0; i < 26; i++)
                results.update(100);
            return (LeaderBoardsConnection)typeof(ResultsScreen).GetField("leaderboard", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(results);
        }

        public void Dispose()
        {
            GameFixture.leaveMission();
            waitForSave();
        }

        [Fact]
        public void MedalFollowsTheObjectivesReachedAndTheHealthAtTheEnd()
        {
            Player.reset();
            EvacuationTimer.init(0, false, 1000, 1000, 1000);
            // With this setup, 999 ms reaches no objective, and the next millisecond reaches the
            // first one, giving bronze.
            EvacuationTimer.update(true, 999);
            Assert.Equal(MedalType.NONE, ResultsScreen.getMedal());
            EvacuationTimer.update(true, 1);
            Assert.Equal(MedalType.BRONZE, ResultsScreen.getMedal());
            EvacuationTimer.update(true, 1000);
            Assert.Equal(MedalType.SILVER, ResultsScreen.getMedal());
            // Losing one point of health before the last objective caps the result at gold.
            // Platinum below needs full health and a finished timer.
            Player.removeHealth(1);
            EvacuationTimer.update(true, 1000);
            Assert.Equal(MedalType.GOLD, ResultsScreen.getMedal());
            Player.reset();
            EvacuationTimer.setDone();
            Assert.Equal(MedalType.PLATINUM, ResultsScreen.getMedal());
        }

        [Fact]
        public void WinningSavesTheMedalAndUnlocksTheNextMissionWhichLoadAgainFromTheFile()
        {
            start(1);
            for (int stage = 1; stage <= 3; stage++)
            {
                EvacuationTimer.update(true, 1000000);
                game.update(16);
            }
            ResultsScreen results = Assert.IsType<ResultsScreen>(Screens.top());

            // Forget what is in memory and load the save file back.
            waitForSave();
            // Blank entries wipe what is in memory, so the assertions below can only pass from the
            // file.
            for (int i = 0; i < 9; i++)
                PlayerData.setLevelScoreData(i, new LevelSaveInfo());
            PlayerData.loadPlayerData();
            waitForSave();

            LevelSaveInfo first = PlayerData.getLevelScoreData(0), second = PlayerData.getLevelScoreData(1);
            Assert.Equal(MedalType.PLATINUM, first.medal);
            Assert.True(first.levelComplete);
            Assert.True(second.levelState);
            // The newly unlocked mission carries today's date in short form as a char array.
            Assert.Equal(DateTime.Today.ToShortDateString(), new string(second.missionDate));
            Assert.False(PlayerData.getLevelScoreData(2).levelState);

            leave(results);
            Assert.Same(LevelSelection.getInstance(), Screens.top());
            // Leaving delivers messages. The test expects two mission, one reply and two game-info
            // messages in the inboxes.
            Assert.Equal(new[] { 2, 1, 2 }, new[] { MessageServer.missionMessageInbox.Count, MessageServer.replyMessageInbox.Count, MessageServer.gameInfoMessageInbox.Count });
        }

        [Fact]
        public void LosingBeforeTheFirstObjectiveUnlocksNothing()
        {
            start(1);
            lose();
            // Losing with no objective reached gives no medal and does not unlock mission 2.
            Assert.Equal(MedalType.NONE, PlayerData.getLevelScoreData(0).medal);
            Assert.False(PlayerData.getLevelScoreData(0).levelComplete);
            Assert.False(PlayerData.getLevelScoreData(1).levelState);
        }

        [Fact]
        public void UnlimitedWavesCycleAndTheBestWaveIsKept()
        {
            start(1, true);
            WaveDispatcher waves = game.waveDispatcher;
            // maxWave + 1 increases push the dispatcher past its last wave.
            for (int i = 0; i <= waves.maxWave; i++)
                waves.increaseWave();
            // Up to 600 frames (9.6 s) are allowed for the next wave to put an enemy in play.
            for (int i = 0; i < 600 && PlayingGame.numEnemies == 0; i++)
                game.update(16);
            // The dispatcher is not done, so the waves cycle on instead of ending.
            Assert.False(waves.isDone());
            Assert.True(PlayingGame.numEnemies > 0);
            int best = Player.getLastWaveReached();
            Assert.True(best > waves.maxWave);
            lose();
            LevelSaveInfo info = PlayerData.getLevelScoreData(0);
            // The best wave is stored as a uint, even though the medal stays at none.
            Assert.Equal((uint)best, info.maxWaveReached);
            Assert.Equal(MedalType.NONE, info.medal);

            // A shorter run keeps the best wave.
            Screens.all.RemoveAll(s => s is ResultsScreen);
            game.unlimitedMode = true;
            game.reset();
            game.update(16);
            lose();
            // The second run, reset from the start, reaches a lower wave, and the saved best is
            // unchanged.
            Assert.Equal((uint)best, PlayerData.getLevelScoreData(0).maxWaveReached);
        }

        [Fact]
        public void ResultsListTheLeaderboardRowsInScoreOrder()
        {
            // LeaderboardTests.Net builds the direct database connection used to seed and clean
            // the table.
            MySqlNetworking net = LeaderboardTests.Net("<db-password>");
            Assert.True(net.connect());
            // Rows with the rstest prefix left by an earlier run are cleared first.
            net.command("delete from global where gamertag like 'rstest%'");
            // Rows are inserted out of order, so the listing must sort them: scores 30, 20 and 10
            // give A, B, C.
            Assert.True(net.command("insert into global values ('rstestB', 20, 'EU'), ('rstestC', 10, 'JP'), ('rstestA', 30, 'NA')"));

            start(1);
            ResultsScreen results = lose();
            LeaderBoardsConnection lb = leaderboard(results);
            // At most 1000 rounds of one update and a 10 ms sleep while the connection works.
            for (int i = 0; i < 1000 && !lb.connectionComplete(); i++)
            {
                results.update(16);
                Thread.Sleep(10);
            }
            // The table is cleaned before the assertions, so a failing assert still leaves no test
            // rows behind.
            net.command("delete from global where gamertag like 'rstest%'");
            net.disconnect();

            Assert.True(lb.connectionComplete());
            // Only rstest rows are compared, since the table may hold other scores.
            Assert.Equal(new[] { "rstestA", "rstestB", "rstestC" }, LeaderBoardsData.getCompleteListing().Select(e => e.gamerTag).Where(t => t.StartsWith("rstest")));
        }

        [Fact]
        public void FailedConnectionKeepsTheBarRunningAndThePlayerCanLeave()
        {
            start(1);
            ResultsScreen results = lose();
            LeaderBoardsConnection lb = leaderboard(results);
            // A connection built with a wrong password is put into the private connection field.
            MySqlNetworking net = LeaderboardTests.Net("wrong");
            typeof(LeaderBoardsConnection).GetField("connection", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lb, net);
            // Waits until the head of the message queue reports the failed attempt.
            for (int i = 0; i < 1000 && net.messages.Peek() != "Connection attempt failed."; i++)
            {
                results.update(16);
                Thread.Sleep(10);
            }
            // Forty more frames show that the bar keeps running without the connection ever
            // completing.
            for (int i = 0; i < 40; i++)
                results.update(16);

            Assert.Equal("Connection attempt failed.", net.messages.Peek());
            Assert.False(lb.connectionComplete());
            leave(results);
            Assert.Same(LevelSelection.getInstance(), Screens.top());
        }
    }
}
