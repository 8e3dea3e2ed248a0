using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// The screen after the intro and after every mission: the message inbox, where the player
    /// reads messages and deploys a mission. Whoever pushes it on the stack calls reset() first,
    /// which rebuilds the inbox from the save data.
    /// </summary>
    class LevelSelection : GameState
    {
        /// <summary>
        /// Set by the inbox when it moves to a message that should open without a key press. The
        /// inbox clears it when the message opens.
        /// </summary>
        public static bool autoPlay;
        /// <summary>
        /// Set every frame before the inbox updates; the inbox clears it on the reply and intel
        /// tabs and on an opened message. This screen draws no board, so nothing reads it yet.
        /// </summary>
        public bool updateBoard;

        private static LevelSelection instance;
        private MessageInbox inbox;
        private ScrollMenu replayMenu;
        private ScrollMenu deployMenu;
        private ScrollMenu checkMessagesMenu;
        private bool checkingMessages;
        private int numNewMessages;
        /// <summary>
        /// Messages in the inbox at the last entry, or -1 before the first entry.
        /// </summary>
        private int numMessagesReceived;

        private static Vector2 inboxPosition = new Vector2(130, 612);
        private static Vector2 videoPlayerCenter = new Vector2(1016.5f, 490);
        private static Vector2 videoPlayerSize = new Vector2(300, 206);
        private static Vector2 scrollUpArrowPosition = new Vector2(790, 622);
        private static Vector2 scrollDownArrowPosition = new Vector2(790, 392);
        private static char[][] tabNames = { "Missions".ToCharArray(), "Replies".ToCharArray(), "Intel".ToCharArray() };
        private static char[] deployText = "Deploy".ToCharArray();

        public static LevelSelection getInstance()
        {
            if (instance == null)
            {
                instance = new LevelSelection();
            }
            return instance;
        }

        private LevelSelection()
        {
            inbox = new MessageInbox();
            numMessagesReceived = -1;

            replayMenu = new ScrollMenu();
            replayMenu.init(1.15f, new Vector2(1008, 330), 50f, true);
            LevelSelectionAudioButtonMenuItem replayItem = new LevelSelectionAudioButtonMenuItem();
            replayItem.init(replayMenu, 0, true);
            replayMenu.addMenuItem(replayItem);

            deployMenu = new ScrollMenu();
            deployMenu.init(1.15f, new Vector2(975, 292), 50f, true);
            LevelSelectionMenuItem deployItem = new LevelSelectionMenuItem();
            deployItem.init(deployMenu, 0);
            deployItem.name = deployText;
            deployMenu.addMenuItem(deployItem);

            checkMessagesMenu = new ScrollMenu();
            checkMessagesMenu.init(1.15f, ScreenConstants.CENTER_OF_SCREEN, 50f, true);
            CheckForMessagesWindowMenuItem checkItem = new CheckForMessagesWindowMenuItem();
            checkItem.init(checkMessagesMenu, 0, 0);
            checkMessagesMenu.addMenuItem(checkItem);
        }

        /// <summary>
        /// Runs on every entry: the inboxes are rebuilt from the save data and every tab moves to
        /// its newest message. After a mission (every entry but the first) the new-message check
        /// window counts what arrived since the last entry.
        /// </summary>
        public override void reset()
        {
            MessageServer.setAllReceivedMessages();
            inbox.init(inboxPosition);
            inbox.moveAllToLatestMessage();
            autoPlay = false;

            int received = MessageServer.missionMessageInbox.Count + MessageServer.replyMessageInbox.Count + MessageServer.gameInfoMessageInbox.Count;
            checkingMessages = numMessagesReceived >= 0;
            // Winning a mission brings three messages at most, the number the window can show.
            numNewMessages = Math.Min(3, received - Math.Max(0, numMessagesReceived));
            numMessagesReceived = received;
            ((CheckForMessagesWindowMenuItem)checkMessagesMenu.getItem(0)).init(checkMessagesMenu, 0, numNewMessages);
        }

        public override void update(int milliseconds)
        {
            // The check window is modal: the inbox waits, so its timers (the automatic credits
            // among them) start once the window has closed.
            if (checkingMessages)
            {
                checkMessagesMenu.update(milliseconds);
                if (((CheckForMessagesWindowMenuItem)checkMessagesMenu.getItem(0)).isDone())
                {
                    checkingMessages = false;
                    inbox.moveToMostRecentReply = numNewMessages > 0 || MessageInbox.sendToLastIntelAndAutoPlayCredits;
                }
                return;
            }

            updateBoard = true;
            inbox.update(true, milliseconds);

            // The button shows Stop while the message is typed or spoken, Repeat otherwise.
            if (inbox.messageIsPlaying())
            {
                replayMenu.getItem(0).decreaseItemValue();
            }
            else
            {
                replayMenu.getItem(0).increaseItemValue();
            }
            replayMenu.update(milliseconds);
            deployMenu.update(milliseconds);

            handleInput();
        }

        /// <summary>
        /// What the inbox does not read itself: moving through the rows, and the mouse on the
        /// tab names, the scroll arrows, the buttons and the video panel. The inbox's popups take
        /// all input while they are open.
        /// </summary>
        private void handleInput()
        {
            if (inbox.showUnreadMessagesWindow || inbox.showBuyGameWindow || inbox.showLevelModeWindow || MessageInbox.loadingVideo)
            {
                return;
            }
            Controller controller = Controller.getController1();
            if (controller.buttonPressed(ControllerButton.VERTICAL_MENU_NEXT))
            {
                inbox.nextItem();
            }
            else if (controller.buttonPressed(ControllerButton.VERTICAL_MENU_PREV))
            {
                inbox.prevItem();
            }

            if (!controller.buttonPressed(ControllerButton.MENU_SELECT))
            {
                return;
            }
            Vector2 mouse = controller.getMouseLocation();
            for (int i = 0; i < tabNames.Length; i++)
            {
                if (mouse.X >= 145 + i * 180 && mouse.X <= 315 + i * 180 && mouse.Y >= 637 && mouse.Y <= 672)
                {
                    inbox.safelySetTabSelection(i);
                }
            }
            if (inbox.canScrollUp() && Vector2.Distance(mouse, scrollUpArrowPosition) < 15)
            {
                inbox.prevItem();
            }
            else if (inbox.canScrollDown() && Vector2.Distance(mouse, scrollDownArrowPosition) < 15)
            {
                inbox.nextItem();
            }
            else if (replayMenu.getItem(0).mouseHoveringOver && inbox.isSelectedMessageOpened())
            {
                inbox.signalReplayOrStopMessage();
            }
            else if (deployMenu.getItem(0).mouseHoveringOver && inbox.getSelectedTab() == (int)MessageTabType.MISSION_MESSAGES)
            {
                inbox.deployButtonPressed();
            }
            else if (inbox.getSelectedTab() == (int)MessageTabType.GAMEINFO_MESSAGES && isMouseHoveringVideoPlayer())
            {
                inbox.signalReplayOrStopMessage();
            }
        }

        public override void draw(int milliseconds)
        {
            XnaUtility.setCoord(ScreenConstants.LEFT_X - xCoordOffset,
                                ScreenConstants.RIGHT_X - xCoordOffset,
                                ScreenConstants.BOTTOM_Y - yCoordOffset,
                                ScreenConstants.TOP_Y - yCoordOffset);

            for (int i = 0; i < tabNames.Length; i++)
            {
                StringToSmallTexture.draw(tabNames[i], true, new Vector2(178 + i * 180, 665),
                    i == inbox.getSelectedTab() ? Color.Yellow : Color.White * 0.65f);
            }
            if (inbox.canScrollUp())
            {
                Image.drawCentered("arrowDown", scrollUpArrowPosition, new Vector2(19.5f, 12), MathHelper.Pi, Color.White);
            }
            if (inbox.canScrollDown())
            {
                Image.drawCentered("arrowDown", scrollDownArrowPosition, new Vector2(19.5f, 12), 0, Color.White);
            }
            if (inbox.isSelectedMessageOpened())
            {
                replayMenu.draw(1f);
            }
            if (inbox.getSelectedTab() == (int)MessageTabType.MISSION_MESSAGES)
            {
                deployMenu.draw(1f);
            }

            inbox.draw(xCoordOffset, yCoordOffset, true, 1f);
            inbox.drawOverlay(1f);

            if (checkingMessages)
            {
                Image.drawCentered("levelSelectBlank", ScreenConstants.CENTER_OF_SCREEN, ScreenConstants.FULL_SCREEN * 3, 0.0f, Color.Black * 0.8f);
                checkMessagesMenu.draw(1f);
            }
        }

        /// <summary>
        /// A hit test on the video panel the inbox draws on the intel tab.
        /// </summary>
        public bool isMouseHoveringVideoPlayer()
        {
            Vector2 mouse = Controller.getController1().getMouseLocation();
            return Math.Abs(mouse.X - videoPlayerCenter.X) <= videoPlayerSize.X / 2 && Math.Abs(mouse.Y - videoPlayerCenter.Y) <= videoPlayerSize.Y / 2;
        }

        /// <summary>
        /// The inbox has already written the opened state to the save data and saved it, so this
        /// screen has nothing of its own to record.
        /// </summary>
        public void missionMessageOpened()
        {
        }

        /// <summary>
        /// Starts the selected mission. Player counts levels from 1, the inbox from 0. The
        /// mission screen builds its level in reset(), called before it is pushed.
        /// </summary>
        public void playLevel(bool unlimited)
        {
            Player.setLevelPlaying(inbox.getSelectedIndex() + 1);
            PlayingGame.getInstance().unlimitedMode = unlimited;
            // The tutorial runs on the first mission in standard mode until that mission is won.
            PlayingGame.getInstance().tutorialStarted = Player.getLevelPlaying() == 1 && !unlimited && !PlayerData.getLevelScoreData(0).levelComplete;
            Music.stop();
            gameStates.Remove(this);
            PlayingGame.getInstance().reset();
            gameStates.Add(PlayingGame.getInstance());
            if (PlayingGame.getInstance().tutorialStarted)
                gameStates.Add(new TutorialState());
        }

        /// <summary>
        /// The credits are the last intel message, "Credits": its voice, typed text and video.
        /// When the automatic credits after the last mission end or are stopped, that mode just
        /// ends; when the player chooses the opened Credits message, it plays again.
        /// </summary>
        public void playCredits()
        {
            autoPlay = false;
            if (MessageInbox.sendToLastIntelAndAutoPlayCredits)
            {
                MessageInbox.sendToLastIntelAndAutoPlayCredits = false;
            }
            else
            {
                inbox.signalReplayOrStopMessage();
            }
        }
    }
}
