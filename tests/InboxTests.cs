/*
 * Tests the level selection's message inbox. The typewriter text and the scrolling menu are tested
 * alone; the inbox itself runs in the shared, started game. setSave writes a record for each of
 * nine levels and resets the level selection, after which the tests read the mission, reply and
 * intel lists as that save leaves them. The inbox is a private field reached by reflection. Tests
 * that change shared state restore it in finally blocks or with GameFixture.leaveMission.
 */
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace Spoids.Tests
{
    public class InboxTests
    {
        [Fact]
        public void TypeWriterRevealsOneCharacterPerStepUntilDone()
        {
            TypeWriterString s = new TypeWriterString();
            // 16 ms per character and 50 characters per line, so no wrapping; before play the
            // string counts as done.
            s.init("abc".ToCharArray(), Vector2.Zero, 50, 16, true, Color.White);
            Assert.True(s.isDone());
            s.play();
            Assert.False(s.isDone());
            // 8 ms reveals nothing and returns false; the next 8 ms completes a 16 ms step and
            // reveals a character.
            Assert.False(s.update(8));
            Assert.True(s.update(8));
            // 32 ms reveals the last two characters, ending the string; after that updates reveal
            // nothing and return false.
            Assert.True(s.update(32));
            Assert.True(s.isDone());
            Assert.False(s.update(16));
        }

        [Fact]
        public void TypeWriterFinishShowsEverythingAtOnce()
        {
            TypeWriterString s = new TypeWriterString();
            s.init("abc".ToCharArray(), Vector2.Zero, 50, 16, true, Color.White);
            s.play();
            s.finish();
            Assert.True(s.isDone());
            Assert.False(s.update(100));
        }

        [Fact]
        public void TypeWriterWrapsAtTheLastSpaceOfALongLine()
        {
            char[] text = "ab cd ef\nghijklm".ToCharArray();
            TypeWriterString s = new TypeWriterString();
            // With 5 per line, "ab cd ef" breaks at its last space within the line, giving "ab
            // cd\nef"; "ghijklm" has no space and stays whole. The passed array is left unchanged.
            s.init(text, Vector2.Zero, 5, 16, true, Color.White);
            Assert.Equal("ab cd\nef\nghijklm", new string(s.text));
            Assert.Equal("ab cd ef\nghijklm", new string(text));
        }

        [Fact]
        public void WindowedMenuScrollsOnlyWhenTheSelectionLeavesTheWindow()
        {
            WindowedScrollMenu menu = new WindowedScrollMenu();
            // Seven rows are visible and nine items are added, so the window must slide to reach
            // the last two.
            menu.init(7, 0.25f, new Vector2(130, 612), 31f, true, Color.Yellow);
            for (int i = 0; i < 9; i++)
            {
                MenuItem item = new MenuItem();
                item.init(menu, i);
                menu.addMenuItem(item);
            }
            // Item 6 is the bottom row of the window 0..6, so nothing slides.
            menu.setSelection(6);
            Assert.True(menu.notSliding());
            Assert.Equal(0, menu.topMenuIndex);
            // Item 7 is outside the window, which slides by one to rows 1..7.
            menu.moveToNextItem();
            Assert.False(menu.notSliding());
            Assert.Equal(1, menu.topMenuIndex);
            Assert.Equal(7, menu.bottomMenuIndex);
            menu.setSelection(0);
            Assert.Equal(0, menu.topMenuIndex);
        }
    }

    [Collection("game")]
    public class InboxScreenTests
    {
        /// <summary>
        /// A save where missions before `completed` are won, mission `completed` is unlocked, and
        /// each level's messages are opened as `opened` says: one "mission reply intel" triple of
        /// o/u per level, missing levels unopened.
        /// </summary>
        static void setSave(int completed, params string[] opened)
        {
            // Levels up to and including `completed` are unlocked and those below it are won with
            // gold; levels past the end of `opened` are all unread.
            for (int i = 0; i < 9; i++)
            {
                LevelSaveInfo info = new LevelSaveInfo();
                info.levelState = i <= completed;
                info.levelComplete = i < completed;
                info.medal = i < completed ? MedalType.GOLD : MedalType.NONE;
                string o = i < opened.Length ? opened[i] : "uuu";
                info.missionMsgState = o[0] == 'o';
                info.replyMsgState = o[1] == 'o';
                info.gameInfoMsgState = o[2] == 'o';
                PlayerData.setLevelScoreData(i, info);
            }
            LevelSelection.getInstance().reset();
        }

        static string states(List<Message> inbox)
        {
            return string.Concat(inbox.Select(m => m.opened ? "o" : "u"));
        }

        static MessageInbox inbox()
        {
            // inbox is a private instance field, read from the single LevelSelection instance.
            return (MessageInbox)typeof(LevelSelection).GetField("inbox", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(LevelSelection.getInstance());
        }

        [Fact]
        public void FreshSaveListsTheFirstMissionAndIntelUnread()
        {
            // Checks the loaded message text first: 8 missions, 8 replies and 9 intel entries.
            Assert.Equal(new[] { 8, 8, 9 }, new[] { MessageServer.missionMessageText.Count, MessageServer.replyMessageText.Count, MessageServer.gameInfoMessageText.Count });
            setSave(0);
            Assert.Equal("u", states(MessageServer.missionMessageInbox));
            Assert.Equal("", states(MessageServer.replyMessageInbox));
            Assert.Equal("u", states(MessageServer.gameInfoMessageInbox));
            Assert.Equal(1, inbox().getMissionInboxCount());
        }

        [Fact]
        public void TwoWonMissionsListThreeMissionsTwoRepliesAndSelectTheNewest()
        {
            // Missions 0 and 1 are won and 2 is unlocked, with level 1's reply unread; only won
            // missions list replies, and the newest mission, index 2, ends up selected.
            setSave(2, "ooo", "ouo");
            Assert.Equal("oou", states(MessageServer.missionMessageInbox));
            Assert.Equal("ou", states(MessageServer.replyMessageInbox));
            Assert.Equal("oou", states(MessageServer.gameInfoMessageInbox));
            Assert.Equal(2, inbox().getReplyInboxCount());
            Assert.Equal(2, inbox().getSelectedIndex());
        }

        [Fact]
        public void DemoListsThreeMissionsAndTheThirdOnlyShowsThePurchaseWindow()
        {
            // All eight levels are won, yet the demo lists three missions, and playing the third
            // only opens the purchase window.
            setSave(8, "ooo", "ooo", "ooo", "ooo", "ooo", "ooo", "ooo", "ooo");
            Assert.True(SpoidsGame.isDemo);
            Assert.Equal(3, MessageServer.missionMessageInbox.Count);
            MessageInbox box = inbox();
            box.setMenuIndex(2);
            box.update(false, 16);
            box.signalPlayLevelOrCredits();
            Assert.True(box.showBuyGameWindow);
            Assert.Same(LevelSelection.getInstance(), Screens.top());

            box.showBuyGameWindow = false;
            // The test expects index 1 to push the playing screen with level 2 playing.
            box.setMenuIndex(1);
            box.update(false, 16);
            box.signalPlayLevelOrCredits();
            try
            {
                Assert.Same(PlayingGame.getInstance(), Screens.top());
                Assert.Equal(2, Player.getLevelPlaying());
            }
            finally
            {
                // The stack is put back whether or not the assertions pass.
                Screens.all.Remove(PlayingGame.getInstance());
                Screens.all.Add(LevelSelection.getInstance());
            }
        }

        [Fact]
        public void AfterAWinTheCheckWindowRunsThenTheNewReplyOpens()
        {
            // Going from one win to two makes level 1's reply new; frames then run until the inbox
            // opens it without input.
            setSave(1, "ooo");
            setSave(2, "ooo", "ouo");
            Assert.False(MessageServer.replyMessageInbox[1].opened);
            // It opens on the reply tab, and the save records it as opened.
            Assert.True(GameFixture.runUntil(() => MessageServer.replyMessageInbox[1].opened, 1500));
            Assert.Equal((int)MessageTabType.REPLY_MESSAGES, inbox().getSelectedTab());
            Assert.True(PlayerData.getLevelScoreData(1).replyMsgState);

            // the window runs again the next time messages arrive
            setSave(1, "ooo");
            setSave(2, "ooo", "ouo");
            // Dropping back to one win and returning to two must bring the window up a second
            // time.
            Assert.True(GameFixture.runUntil(() => MessageServer.replyMessageInbox[1].opened, 1500));
            // the reply's voice dimmed the sound
            GameFixture.leaveMission();
        }

        [Fact]
        public void NewGameLeavesTheEmptyReplyTab()
        {
            setSave(0, "ouu");
            bool newGame = PlayerData.newGame;
            // newGame is shared static state, so its old value is restored in finally.
            PlayerData.newGame = true;
            try
            {
                MessageInbox box = inbox();
                box.setTabSelection((int)MessageTabType.REPLY_MESSAGES);
                box.update(false, 16);
                // From the reply tab under a new game, safelySetTabSelection must land on the
                // mission tab.
                box.safelySetTabSelection((int)MessageTabType.MISSION_MESSAGES);
                Assert.Equal((int)MessageTabType.MISSION_MESSAGES, box.getSelectedTab());
            }
            finally
            {
                PlayerData.newGame = newGame;
            }
        }
    }
}
