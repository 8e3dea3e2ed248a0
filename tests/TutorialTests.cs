/*
 * Tests whether deploying the first mission from the level selection starts the tutorial,
 * depending on the first level's levelComplete flag. deploy sets that flag, selects the first
 * entry of the level selection's private inbox and plays it without unlimited mode. field reads
 * private instance fields by reflection. Each test instance records the flag's original value, and
 * Dispose restores it, removes the game and tutorial screens, puts the level selection back on top
 * and stops the music.
 */
using System.Reflection;
using Xunit;

namespace Spoids.Tests
{
    [Collection("game")]
    public class TutorialTests : System.IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so this records the flag before each test changes
        /// it.
        /// </summary>
        bool wasComplete = PlayerData.getLevelScoreData(0).levelComplete;

        /// <summary>
        /// Deploys the first mission from the level selection, with that mission won or not.
        /// </summary>
        static PlayingGame deploy(bool firstMissionWon)
        {
            PlayerData.getLevelScoreData(0).levelComplete = firstMissionWon;
            MessageInbox inbox = field<MessageInbox>(LevelSelection.getInstance(), "inbox");
            // Tab 0, entry 0 selects the first mission's message.
            inbox.setTabSelection(0);
            inbox.setMenuIndex(0);
            LevelSelection.getInstance().playLevel(false);
            return PlayingGame.getInstance();
        }

        static T field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public void Dispose()
        {
            PlayerData.getLevelScoreData(0).levelComplete = wasComplete;
            Screens.all.RemoveAll(s => s is PlayingGame || s is TutorialState);
            Screens.all.Add(LevelSelection.getInstance());
            Music.stop();
        }

        [Fact]
        public void TutorialHoldsTheFirstMissionUntilATowerIsBought()
        {
            PlayingGame game = deploy(false);
            TutorialState tutorial = Assert.IsType<TutorialState>(Screens.top());
            GameFixture.runUntil(() => false, 60);
            // Sixty frames do not advance the tutorial while its first message is open.
            Assert.Equal(0, field<int>(tutorial, "step"));

            // The player has read the board message: it and its box close.
            field<InfoMessage[]>(tutorial, "messages")[0].close();
            field<HighlightBox[]>(tutorial, "boxes")[0].close();
            Assert.True(GameFixture.runUntil(() => field<int>(tutorial, "step") == 1, 100));
            GameFixture.runUntil(() => false, 60);
            Assert.Same(tutorial, Screens.top());
            // The wave timer stays at 0, so waves are held while the tutorial waits.
            Assert.Equal(0, game.waveDispatcher.waitTimeBetweenWavesTimer);

            PulseLaser template = new PulseLaser();
            template.init(null, null, null);
            Assert.True(TurretManagement.createSelectedTurret(template));
            // Buying a tower ends the tutorial and puts PlayingGame back on top.
            Assert.True(GameFixture.runUntil(() => Screens.top() == game, 100));
            Assert.False(game.tutorialStarted);
            GameFixture.runUntil(() => false, 5);
            // Once the tutorial ends, the wave timer starts counting up from 0.
            Assert.True(game.waveDispatcher.waitTimeBetweenWavesTimer > 0);
        }

        [Fact]
        public void FirstMissionWonSkipsTheTutorialAndKeepsTheHeadStart()
        {
            PlayingGame game = deploy(true);
            Assert.Same(game, Screens.top());
            // Without the tutorial, the wave timer starts at -15000 instead of being held at 0.
            Assert.Equal(-15000, game.waveDispatcher.waitTimeBetweenWavesTimer);
        }
    }
}
