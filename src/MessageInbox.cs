/*
 * Drives the mission-select message inbox: three tabs (missions, replies, intel), each a scrolling
 * list of messages, plus a planet picture, a typewriter message text, a transmission video panel
 * and three popup windows (unread messages, buy game, level mode). Each frame update counts unread
 * messages and handles input. It then detects tab or message changes in handleContectSwitching and
 * fades the planet and text out and back in, so the new content is swapped in only at zero
 * opacity. Opening or replaying a message starts the typewriter, the typing cue and the voice
 * track; intel messages also hand a video path to a background loader thread through two
 * AutoResetEvents. The static counters playSignaled and cancelAudioSignaled let the media-player
 * callback stop the music when a played message is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Threading;

namespace Spoids
{
    class MessageInbox
    {
        /// <summary>
        /// Clip rectangle for the message header list, in the coordinate space used by XnaUtility;
        /// TOP is larger than BOTTOM, so y grows upward, and draw subtracts the caller's offsets so
        /// the region moves with the screen.
        /// </summary>
        private const int LEFT_HEADERS_VIEWPORT = 130;
        private const int RIGHT_HEADERS_VIEWPORT = 838;
        private const int TOP_HEADERS_VIEWPORT = 632;
        private const int BOTTOM_HEADERS_VIEWPORT = 382;

        /// <summary>
        /// The three message lists, plus activeTab, which always points at the list of the tab
        /// currently selected in tabs.
        /// </summary>
        private WindowedScrollMenu missionTab, replyTab, gameInfoTab, activeTab;
        /// <summary>
        /// Tab strip whose items, in order mission, reply, intel, each wrap one of the
        /// WindowedScrollMenu lists; its selected index is the tab index used throughout.
        /// </summary>
        private ScrollMenu tabs;
        /// <summary>
        /// When set from outside, the next update jumps to the last reply (or to the last intel in
        /// the credits case) and clears the flag.
        /// </summary>
        public bool moveToMostRecentReply;
        public bool showLevelModeWindow;
        public bool showUnreadMessagesWindow;
        public bool showBuyGameWindow;
        private int videoLoadTimer;
        private bool replay;
        Vector2 position;
        /// <summary>
        /// Counts of unopened messages per tab, recomputed every frame by checkForUnreadMessages
        /// and drawn as badges over the tabs.
        /// </summary>
        private int unreadMissions, unreadReplys, unreadGameInfo;
        /// <summary>
        /// True when any reply or intel message is unopened; missions are not counted. While true,
        /// a mission level cannot be started and the unread window is shown instead.
        /// </summary>
        private bool unreadMessages;
        public TypeWriterString messageString;
        public bool raisePlanetAlpha;
        /// <summary>
        /// Set by init but not read in the shown methods; levelMapAlpha is likewise only reset.
        /// </summary>
        private bool raiseLevelMapAlpha;
        private bool raiseTextAlpha;
        private float textAlpha;
        /// <summary>
        /// Set when the tab or message changes; while set, planet and text fade down, and
        /// updateTextVisualData clears it once the text reaches zero opacity.
        /// </summary>
        private bool changedMessage;
        public float planetAlpha;
        private float levelMapAlpha;
        private float overlayAlpha;
        private ImageInfo characterToDraw;
        private ImageInfo planetToDraw;
        /// <summary>
        /// currentPlanetToDraw is the image actually drawn; planetToDraw is the target, copied over
        /// only when planetAlpha is zero so the old planet finishes fading out first.
        /// </summary>
        private ImageInfo currentPlanetToDraw;

        private float planetAngle;
        private float clouds1Angle;
        private float clouds2Angle;
        /// <summary>
        /// currentMessageToOutput is what the typewriter shows; nextMessageToOutput is queued until
        /// the text has faded out.
        /// </summary>
        private char[] currentMessageToOutput;
        private char[] nextMessageToOutput;
        /// <summary>
        /// Pulses between 0.35 and 1.0 in steps of 0.025, driving the brightness of the
        /// unread-count badges.
        /// </summary>
        private float newMessageGlow;
        private bool raiseNewMessageGlow;
        private float playCircleAngle;
        private float playCircleAngle2;

        /// <summary>
        /// Incremented each time a message is stopped early; compared with playSignaled in
        /// mediaPlayerStateChanged and reset to zero there.
        /// </summary>
        public static uint cancelAudioSignaled = 0;
        /// <summary>
        /// Incremented each time a message is started or replayed; together with
        /// cancelAudioSignaled it tells the media callback whether to stop music.
        /// </summary>
        public static uint playSignaled = 0;
        /// <summary>
        /// Written on the game thread just before the loader thread is released; read by that
        /// thread in playTransmissionVideo.
        /// </summary>
        private static string videoToPlay;
        /// <summary>
        /// Set by the loader thread once a video starts; update clears it when neither the video
        /// nor the message is still playing.
        /// </summary>
        private static bool drawVideo;
        /// <summary>
        /// True from the moment a video load is requested until the loader thread has started
        /// playback; blocks input and video drawing meanwhile.
        /// </summary>
        public static bool loadingVideo;
        private float videoAlpha;
        private Message currentMessage;
        /// <summary>
        /// Milliseconds since the last replay; handleContectSwitching waits until it exceeds 1000
        /// before normalizing audio.
        /// </summary>
        private int timeSinceLastTransmission;
        /// <summary>
        /// Fades in while the intel tab (index 2) is selected and out otherwise, in steps of 0.065
        /// per frame.
        /// </summary>
        private float intelTransmissionContainerAlpha;
        private ScrollMenu unreadMessagesWindow;
        private ScrollMenu buyGameMenu;
        private ScrollMenu levelModeMenu;
        private float videoPlayerHoverHighlight;
        private static Vector2 messageStartLocation;

        /// <summary>
        /// Images are static and loaded lazily in init, so they are fetched once and shared by
        /// every instance.
        /// </summary>
        private static ImageInfo unknownPlanetImage;
        private static ImageInfo intelTransmissionContainerImage;
        private static ImageInfo blankImage;
        private static ImageInfo arrowImage;
        private static ImageInfo intelPlayOutterCircleImage;
        private static ImageInfo intelPlayInnerCircleImage;

        private static ImageInfo clouds1Image;
        private static ImageInfo clouds2Image;

        private static char[][] planetNames;


        /// <summary>
        /// mStringTimer counts milliseconds since the last typewriter step; mStringDelay is the
        /// random gap, 50 to 99 ms, chosen in updateMessageString.
        /// </summary>
        int mStringTimer;
        int mStringDelay;
        /// <summary>
        /// Last tab index seen by handleContectSwitching; a difference from the current tab marks a
        /// tab change.
        /// </summary>
        int prevTabIndex;

        /// <summary>
        /// Last selected message index per tab, indexed by tab number 0 to 2. Being static, it
        /// survives across instances, so a returning player lands on the same message in each tab.
        /// </summary>
        private static int[] prevMessageIndex = new int[3];
        
        /// <summary>
        /// Seeded from the day's tick count cast to int, so the typewriter delays follow the same
        /// sequence within one day.
        /// </summary>
        static Random r;
        Thread videoLoadThread;
        /// <summary>
        /// videoLoadWaitSignal is set when the loader thread is idle; videoLoadStartSignal releases
        /// it to load videoToPlay. AutoResetEvent lets one waiter through per Set, so only one load
        /// runs at a time.
        /// </summary>
        AutoResetEvent videoLoadWaitSignal;
        AutoResetEvent videoLoadStartSignal;

        /// <summary>
        /// When set, the inbox is steered to the last intel message, tab switching is blocked, and
        /// the credits start once that message is stopped or finishes.
        /// </summary>
        public static bool sendToLastIntelAndAutoPlayCredits;
        /// <summary>
        /// Set by a mouse click on an unopened message; the next update opens it through
        /// signalPlayLevelOrCredits.
        /// </summary>
        public bool openMessageOnNextFrame;
        /// <summary>
        /// Handle to the looping typing sound; stopped and replaced whenever a message starts, and
        /// stopped when the typewriter finishes.
        /// </summary>
        private Microsoft.Xna.Framework.Audio.Cue typingCue;
        /// <summary>
        /// Sets the static defaults once per program run: video flags off, text origin, the table
        /// of ten planet names and the credits flag cleared.
        /// </summary>
        static MessageInbox()
        {
            r = new Random((int)DateTime.Today.Ticks);

            drawVideo = false;
            loadingVideo = false;

            messageStartLocation = new Vector2(357, 343);

            planetNames = new char[][]
            {
                "Aleon".ToCharArray(),
                "Ardos".ToCharArray(),
                "Poltor".ToCharArray(),
                "Ceress".ToCharArray(),
                "Phycha".ToCharArray(),
                "Sasuva".ToCharArray(),
                "Strodar".ToCharArray(),
                "Onori".ToCharArray(),
                "Kalor".ToCharArray(),
                "Eston".ToCharArray()
            };

            sendToLastIntelAndAutoPlayCredits = false;
        }

        /// <summary>
        /// Starts the background video loader thread right away; it first signals that it is idle
        /// and then blocks until a load is requested. IsBackground keeps this endless thread from
        /// holding the process open on exit. The media-state handler is also attached here.
        /// </summary>
        public MessageInbox()
        {
            videoLoadThread = new Thread(new ParameterizedThreadStart(playTransmissionVideo));
            videoLoadWaitSignal = new AutoResetEvent(false);
            videoLoadStartSignal = new AutoResetEvent(false);
            videoLoadThread.IsBackground = true;
            videoLoadThread.Start();

            messageString = new TypeWriterString();

            MediaPlayer.MediaStateChanged += new EventHandler<EventArgs>(mediaPlayerStateChanged);
        }

        /// <summary>
        /// Resets all fades and angles, loads shared images on first use, rebuilds the tab lists
        /// from MessageServer and selects the mission tab. It relies on the mission tab having a
        /// selected item, since it reads the current message without a count check. An opened
        /// message is shown in full at once; an unopened one starts with empty text. Finally it
        /// builds the three popup menus.
        /// </summary>
        public void init(Vector2 pos)
        {
            planetAlpha = 0.0f;
            textAlpha = 0.0f;
            levelMapAlpha = 0.0f;
            planetAngle = 0.0f;
            clouds1Angle = 0;
            clouds2Angle = 0;
            timeSinceLastTransmission = 0;

            if (clouds1Image == null)
            {
                clouds1Image = Image.getImageInfo("planetClouds1");
            }
            if (clouds2Image == null)
            {
                clouds2Image = Image.getImageInfo("planetClouds2");
            }

            if (unknownPlanetImage == null)
            {
                unknownPlanetImage = Image.getImageInfo("UnknownPlanet");
            }

            if (intelTransmissionContainerImage == null)
            {
                intelTransmissionContainerImage = Image.getImageInfo("levelSelectIntelContainer");
            }

            if (blankImage == null)
            {
                blankImage = Image.getImageInfo("levelSelectBlank");
            }

            if (arrowImage == null)
            {
                arrowImage = Image.getImageInfo("levelSelectIntelPlay");
            }

            if (intelPlayInnerCircleImage == null)
            {
                intelPlayInnerCircleImage = Image.getImageInfo("levelSelectIntelPlayInnerCircle");
            }

            if(intelPlayOutterCircleImage == null)
            {
                intelPlayOutterCircleImage = Image.getImageInfo("levelSelectIntelPlayOutterCircle");
            }

            // Planet and text targets start raised, but the alphas start at zero, so the content
            // fades in over about ten frames at 0.1 per frame.
            overlayAlpha = 0.0f;
            raiseLevelMapAlpha = true;
            raisePlanetAlpha = true;
            raiseTextAlpha = true;
            newMessageGlow = 1.0f;
            raiseNewMessageGlow = false;
            mStringTimer = mStringDelay = prevTabIndex = 0;

            replay = false;
            position = pos;

            loadMessages();

            // Item 0 of tabs is the mission tab, added first in loadMessages.
            activeTab = ((InboxTabMenuItem)tabs.getItem(0)).getTab();
            moveToMostRecentReply = false;
            unreadMessages = false;
            showUnreadMessagesWindow = false;
            showLevelModeWindow = false;
            showBuyGameWindow = false;

            currentMessage = ((InboxMenuItem)activeTab.getSelectedItem()).getMessage();

            if (currentMessage.opened)
            {
                characterToDraw = currentMessage.character;
                currentPlanetToDraw = planetToDraw = currentMessage.planet;
                nextMessageToOutput = currentMessageToOutput = currentMessage.message;
                messageString.init(currentMessage.message,
                                      messageStartLocation,
                                      50, 
                                      16,
                                      true,
                                      Microsoft.Xna.Framework.Color.White);

                // play followed by finish jumps the typewriter straight to the full text, with no
                // typing animation, because the message was already read.
                messageString.play();
                messageString.finish();

            }
            else
            {
                nextMessageToOutput = currentMessageToOutput = StringConstants.emptyCharArray;
                messageString.init(StringConstants.emptyCharArray,
                                      Vector2.Zero,
                                      50,
                                      16,
                                      true,
                                      Microsoft.Xna.Framework.Color.White);
            }

            // Each popup is a ScrollMenu whose item 0 is a blank text item and item 1 is the real
            // content. update selects item 1 while the popup is shown and item 0 otherwise, and
            // treats a change away from 0 as the moment the popup opens.
            unreadMessagesWindow = new ScrollMenu();
            unreadMessagesWindow.init(1.15f, ScreenConstants.CENTER_OF_SCREEN, ScreenConstants.COORD_HEIGHT / 2f, true);
            MenuItem tempItem = new CenteredMediumTextMenuItem();
            ((CenteredMediumTextMenuItem)tempItem).init(unreadMessagesWindow, 0, StringConstants.emptyCharArray);
            unreadMessagesWindow.addMenuItem(tempItem);

            tempItem = new UnreadMessageWindowMenuItem();
            ((UnreadMessageWindowMenuItem)tempItem).init(unreadMessagesWindow, 1);
            unreadMessagesWindow.addMenuItem(tempItem);

            buyGameMenu = new ScrollMenu();
            buyGameMenu.init(1.15f, ScreenConstants.CENTER_OF_SCREEN, ScreenConstants.COORD_HEIGHT / 2f, true);
            tempItem = new CenteredMediumTextMenuItem();
            ((CenteredMediumTextMenuItem)tempItem).init(buyGameMenu, 0, StringConstants.emptyCharArray);
            buyGameMenu.addMenuItem(tempItem);

            tempItem = new PurchaseGameMenuItem();
            ((PurchaseGameMenuItem)tempItem).init(buyGameMenu, 1);
            buyGameMenu.addMenuItem(tempItem);

            levelModeMenu = new ScrollMenu();
            levelModeMenu.init(1.15f, ScreenConstants.CENTER_OF_SCREEN, ScreenConstants.COORD_HEIGHT / 2f, true);
            tempItem = new CenteredMediumTextMenuItem();
            ((CenteredMediumTextMenuItem)tempItem).init(levelModeMenu, 0, StringConstants.emptyCharArray);
            levelModeMenu.addMenuItem(tempItem);

            tempItem = new LevelModeMenuItem();
            ((LevelModeMenuItem)tempItem).init(levelModeMenu, 1);
            levelModeMenu.addMenuItem(tempItem);

        }

        /// <summary>
        /// Runs on every media-player state change. If every started message has been cancelled as
        /// often as started, for example one play and one cancel giving 1 and 1, the music is
        /// stopped. Both counters then go back to zero, so each change event settles the counts
        /// once.
        /// </summary>
        private static void mediaPlayerStateChanged(object sender, EventArgs e)
        {
            if (playSignaled == cancelAudioSignaled && playSignaled > 0)
            {
                Music.stop();
            }
            cancelAudioSignaled = 0;
            playSignaled = 0;
        }

        /// <summary>
        /// Moves planet and text opacity by 0.1 per frame, down while a change is pending or the
        /// raise flag is off, else up, clamped to 0 to 1. The planet image is swapped only when
        /// planetAlpha is zero, or when nothing is drawn yet, so the old planet is never cut off
        /// mid-fade.
        /// </summary>
        public void updatePlanetVisualData(int milliseconds)
        {
            if (raisePlanetAlpha && !changedMessage)
            {
                planetAlpha = Math.Min(planetAlpha + 0.1f, 1.0f);
            }
            else
            {
                planetAlpha = Math.Max(planetAlpha - 0.1f, 0);
            }
            if (raiseTextAlpha && !changedMessage)
            {
                textAlpha = Math.Min(textAlpha + 0.1f, 1.0f);
            }
            else
            {
                textAlpha = Math.Max(textAlpha - 0.1f, 0);
            }
            if (planetAlpha == 0 || currentPlanetToDraw == null)
            {
                currentPlanetToDraw = planetToDraw;
            }
            // Planet rotation advances 0.002 rad per frame and wraps into 0 to 2π.
            planetAngle += 0.002f;
            while (planetAngle > MathHelper.TwoPi)
            {
                planetAngle -= MathHelper.TwoPi;
            }
        }

        /// <summary>
        /// Completes a pending message change: once the text has faded to exactly zero (Math.Max
        /// clamps it there), the queued text replaces the shown text. It is shown in full at once,
        /// and clearing changedMessage lets the next updates fade it back in.
        /// </summary>
        public void updateTextVisualData(int milliseconds)
        {
            if (textAlpha == 0 && changedMessage)
            {
                changedMessage = false;
                currentMessageToOutput = nextMessageToOutput;
                messageString.init(currentMessageToOutput,
                                    messageStartLocation,
                                    50,
                                    16,
                                    true,
                                    Microsoft.Xna.Framework.Color.White);
                messageString.play();
                messageString.finish();
            }
        }

        /// <summary>
        /// Per-frame driver; the order matters. The selected message is read first, then pending
        /// jumps, unread counts and next-frame opens are applied before input, so input sees fresh
        /// counts. Tab movement and handleContectSwitching follow before the fades, so a change
        /// starts its fade-out on the same frame. Popups, glow, video and play-circle animations
        /// come last.
        /// </summary>
        public void update(bool allowUserInput, int milliseconds)
        {
            timeSinceLastTransmission += milliseconds;
            // An empty tab leaves currentMessage null; later steps such as handleInput check for
            // null before using it.
            if (activeTab.count() > 0)
            {
                currentMessage = ((InboxMenuItem)activeTab.getSelectedItem()).getMessage();
            }
            else
            {
                currentMessage = null;
            }
            // Two cloud layers turn at different speeds, 0.000625 and 0.000325 rad per frame, and
            // wrap at 2π.
            clouds1Angle += .000625f;
            if (clouds1Angle > MathHelper.TwoPi)
            {
                clouds1Angle -= MathHelper.TwoPi;
            }
            clouds2Angle += .000325f;
            if (clouds2Angle > MathHelper.TwoPi)
            {
                clouds2Angle -= MathHelper.TwoPi;
            }
            if (moveToMostRecentReply)
            {
                moveToLatestReply();
            }
            checkForUnreadMessages();
            // Opening here rather than in the click handler lets the click's selection settle
            // first. Alphas of 0.001 start the fades from nearly zero yet above zero, so
            // updatePlanetVisualData does not swap the planet image again.
            if(openMessageOnNextFrame)
            {
                signalPlayLevelOrCredits();
                openMessageOnNextFrame = false;
                changedMessage = false;
                currentMessageToOutput = currentMessage.message;
                planetToDraw = currentMessage.planet;
                currentPlanetToDraw = currentMessage.planet;
                planetAlpha = 0.001f;
                textAlpha = 0.001f;
                    
            }
            if (allowUserInput && !loadingVideo)
            {
                handleInput();
            }
            // The tab strip is frozen while any popup is open.
            if (!(showUnreadMessagesWindow || showBuyGameWindow || showLevelModeWindow))
            {
                tabs.update(milliseconds);
            }
            handleContectSwitching();
            updatePlanetVisualData(milliseconds);
            updateTextVisualData(milliseconds);

            // The board update flag is cleared whenever a reply or intel tab is selected, or the
            // selected message is opened.
            if (tabs.getSelectedIndex() >= 1 || (currentMessage != null && currentMessage.opened))
            {
                LevelSelection.getInstance().updateBoard = false;
            }

            updateMessageString(milliseconds);
            // replay is set by signalPlayLevelOrCredits or by a replay request, and consumed here
            // on the next frame, where the voice and any video start.
            if (replay && activeTab.count() > 0)
            {
                replayCurrentMessage();
            }

            // The open cue plays only on the frame the popup goes from item 0 to item 1. The black
            // overlay then rises by 0.07 per frame up to 0.8.
            if (showUnreadMessagesWindow)
            {
                if (unreadMessagesWindow.getSelectedIndex() == 0)
                {
                    XACTAudio.playCue("checkingMessagesWindow");
                }
                unreadMessagesWindow.setSelection(1);
                overlayAlpha = Math.Min(0.8f, overlayAlpha + 0.07f);

            }
            else
            {
                unreadMessagesWindow.setSelection(0);
                // When no popup is shown, each of the three else branches lowers the overlay, so
                // it fades by 0.21 per frame in total.
                if (!showBuyGameWindow && !showLevelModeWindow && !showUnreadMessagesWindow)
                {
                    overlayAlpha = Math.Max(0, overlayAlpha - 0.07f);
                }
            }

            if (showBuyGameWindow)
            {
                if (buyGameMenu.getSelectedIndex() == 0)
                {
                    XACTAudio.playCue("checkingMessagesWindow");
                }
                buyGameMenu.setSelection(1);
                overlayAlpha = Math.Min(0.8f, overlayAlpha + 0.07f);

            }
            else
            {
                buyGameMenu.setSelection(0);
                if (!showUnreadMessagesWindow && !showLevelModeWindow && !showBuyGameWindow)
                {
                    overlayAlpha = Math.Max(0, overlayAlpha - 0.07f);
                }
            }

            // On opening, the level mode item is reset and told which level, the selected mission
            // index, it belongs to.
            if (showLevelModeWindow)
            {
                if(levelModeMenu.getSelectedIndex() == 0)
                {
                    XACTAudio.playCue("checkingMessagesWindow");
                    levelModeMenu.getItem(1).reset();
                    ((LevelModeMenuItem)(levelModeMenu.getItem(1))).levelIndex = activeTab.getSelectedIndex();
                }
                levelModeMenu.setSelection(1);
                // Each frame the mode value is pushed up while unlimited mode is unlocked for this
                // level, and down otherwise.
                if (PlayerData.checkIfUnlimitedModeUnlocked(activeTab.getSelectedIndex()))
                {
                    levelModeMenu.getSelectedItem().increaseItemValue();
                }
                else
                {
                    levelModeMenu.getSelectedItem().decreaseItemValue();
                }
                // This popup darkens the screen further than the others, up to 0.9.
                overlayAlpha = Math.Min(0.9f, overlayAlpha + 0.07f);

            }
            else
            {
                levelModeMenu.setSelection(0);
                if (!showLevelModeWindow && !showBuyGameWindow && !showUnreadMessagesWindow)
                {
                    overlayAlpha = Math.Max(0, overlayAlpha - 0.07f);
                }
            }

            // Math.Min and Math.Max clamp to exactly 1.0 and 0.35, so the equality checks do match
            // and the pulse reverses; one half-cycle takes 26 frames.
            if (raiseNewMessageGlow)
            {
                newMessageGlow = Math.Min(newMessageGlow + 0.025f, 1.0f);
                if (newMessageGlow == 1.0f)
                {
                    raiseNewMessageGlow = false;
                }
            }
            else
            {
                newMessageGlow = Math.Max(newMessageGlow - 0.025f, .35f);
                if (newMessageGlow == .35f)
                {
                    raiseNewMessageGlow = true;
                }
            }
            // The video stays marked for drawing until both the video and the voice or typewriter
            // have finished; it then fades out at 0.025 per frame.
            if (drawVideo && !VideoPlayback.isPlaying() && !messageIsPlaying())
            {
                drawVideo = false;
            }
            if (drawVideo)
            {
                videoAlpha = Math.Min(videoAlpha + 0.025f, 1);
            }
            else
            {
                videoAlpha = Math.Max(videoAlpha - 0.025f, 0);
            }
            if (getSelectedTab() == 2)
            {
                intelTransmissionContainerAlpha = Math.Min(intelTransmissionContainerAlpha + 0.065f, 1f);
            }
            else
            {
                intelTransmissionContainerAlpha = Math.Max(intelTransmissionContainerAlpha - 0.065f, 0f);
            }

            // The two play-button rings turn in opposite directions at different speeds.
            playCircleAngle -= 0.01f;
            if (playCircleAngle < 0f)
            {
                playCircleAngle += MathHelper.TwoPi;
            }
            playCircleAngle2 += 0.005f;
            if (playCircleAngle2 > MathHelper.TwoPi)
            {
                playCircleAngle2 -= MathHelper.TwoPi;
            }

            unreadMessagesWindow.update(milliseconds);
            buyGameMenu.update(milliseconds);
            levelModeMenu.update(milliseconds);
        }

        //Moves to the first unread reply, or else the first unread intel message
        public void moveToNearestUnreadMessage()
        {
            // Replies take priority over intel. The tab is switched and handleContectSwitching
            // runs once to restore that tab's stored message. The first unopened message is then
            // selected, and a second handleContectSwitching registers it as a message change.
            // autoPlay makes the next handleInput act as if SELECT had been pressed, opening it.
            if (unreadReplys > 0)
            {
                tabs.setSelection(1);
                activeTab = replyTab;
                handleContectSwitching();
                for (int i = 0; i < replyTab.count(); i++)
                {
                    if (!((InboxMenuItem)replyTab.getItem(i)).getMessage().opened)
                    {
                        replyTab.setSelection(i);
                        currentMessage = ((InboxMenuItem)replyTab.getItem(i)).getMessage();
                        break;
                    }
                }

                handleContectSwitching();
                LevelSelection.autoPlay = true;
            }
            else if (unreadGameInfo > 0)
            {
                tabs.setSelection(2);
                activeTab = gameInfoTab;
                handleContectSwitching();
                for (int i = 0; i < gameInfoTab.count(); i++)
                {
                    if (!((InboxMenuItem)gameInfoTab.getItem(i)).getMessage().opened)
                    {
                        gameInfoTab.setSelection(i);
                        currentMessage = ((InboxMenuItem)gameInfoTab.getItem(i)).getMessage();
                        break;
                    }
                }
                handleContectSwitching();
                LevelSelection.autoPlay = true;
            }
        }

        /// <summary>
        /// Reads controller 1. Cancel or back closes whichever popup is open; closing the unread
        /// window also jumps to the unread message. Replay stops a playing message or replays an
        /// opened one, and select or autoPlay opens, plays or confirms. A mouse click picks a
        /// hovered list item or popup button, and left or right switches tabs or changes the level
        /// mode. The replay, select and cancel branches run only when a message is selected.
        /// </summary>
        private void handleInput()
        {
            if (currentMessage != null)
            {
                if (Controller.getController1().buttonPressed(ControllerButton.CANCEL) || 
                    Controller.getController1().buttonPressed(ControllerButton.BACK))
                {
                    if (showUnreadMessagesWindow)
                    {
                        moveToNearestUnreadMessage();
                        showUnreadMessagesWindow = false;
                    }
                    if (showBuyGameWindow)
                    {
                        XACTAudio.playCue("menuCancel");
                        showBuyGameWindow = false;
                    }

                    if (showLevelModeWindow)
                    {
                        XACTAudio.playCue("menuCancel");
                        showLevelModeWindow = false;
                    }
                }

                else if (Controller.getController1().buttonPressed(ControllerButton.REPLAY_MESSAGE) && messageIsPlaying() && textAlpha >= 1)
                {
                    VideoPlayback.stop();
                    Music.stop();
                    SoundControl.normalizeInGameAudio();
                    messageString.finish();
                    cancelAudioSignaled++;
                    if (sendToLastIntelAndAutoPlayCredits)
                    {
                        LevelSelection.getInstance().playCredits();
                    }
                }
                else if (Controller.getController1().buttonPressed(ControllerButton.REPLAY_MESSAGE) && tabs.notSliding()
                && textAlpha >= 1)
                {
                    if (!showUnreadMessagesWindow && !showBuyGameWindow && !showLevelModeWindow && currentMessage.opened)
                    {
                        messageString.finish();
                        SoundControl.normalizeInGameAudio();
                        replay = true;
                        playSignaled++;
                    }
                }
                else if (Controller.getController1().buttonPressed(ControllerButton.SELECT) || LevelSelection.autoPlay)
                {
                    // Input is ignored while the tab strip is still sliding.
                    if(tabs.notSliding())
                    {
                        if(showUnreadMessagesWindow)
                        {
                            moveToNearestUnreadMessage();
                            showUnreadMessagesWindow = false;
                            XACTAudio.playCue("tabSwipe");						
                        }
                        else if(!showBuyGameWindow)
                        {
                            if(showLevelModeWindow)
                            {
                                // Standard mode is always allowed; unlimited only when unlocked
                                // for this level, otherwise the refusal sound plays and the popup
                                // stays open.
                                if(levelModeMenu.getSelectedItem().getItemValue() == (int)LevelMode.STANDARD || PlayerData.checkIfUnlimitedModeUnlocked(activeTab.getSelectedIndex()))
                                {
                                    signalPlayLevelOrCredits();
                                    showLevelModeWindow = false;
                                }
                                else
                                {
                                    XACTAudio.playCue("menuMoveBad");
                                }
                            }
                            else 
                            {
                                // Select does nothing while a message is typing, its voice is
                                // playing or the media player is busy.
                                if((!messageIsPlaying() && MediaPlayer.State != MediaState.Playing))
                                {
                                    // An opened mission with no unread replies or intel asks for a
                                    // level mode first; every other case, such as an unopened
                                    // message, goes straight to signalPlayLevelOrCredits.
                                    if(!showLevelModeWindow && tabs.getSelectedIndex() == (int)MessageTabType.MISSION_MESSAGES && currentMessage.opened != LevelSaveInfo.UNOPENED && !unreadMessages)
                                    {
                                        showLevelModeWindow = true;
                                    }
                                    else
                                    {
                                        signalPlayLevelOrCredits();
                                    }
                                }
                            }
                        }
                    }
                    
                }
            }
            if (Controller.getController1().buttonPressed(ControllerButton.MENU_SELECT))
            {
                if (!showUnreadMessagesWindow && !showBuyGameWindow && !showLevelModeWindow)
                {
                    // A click selects the first hovered list item. An opened message is only
                    // selected; an unopened one is also opened, on the next frame.
                    for (int i = 0; i < activeTab.count(); i++)
                    {
                        if (activeTab.getItem(i).mouseHoveringOver)
                        {
                            if (activeTab.getSelectedIndex() != i)
                            {
                                XACTAudio.playCue("miniMenuMove");
                            }
                            activeTab.setSelection(i);
                            currentMessage = ((InboxMenuItem)activeTab.getSelectedItem()).getMessage();
                            if (currentMessage.opened != LevelSaveInfo.UNOPENED)
                            {
                                break;
                            }
                            else
                            {
                                openMessageOnNextFrame = true;
                                break;
                            }
                        }
                    }
                }
                else if (showUnreadMessagesWindow && unreadMessagesWindow.getSelectedItem().mouseHoveringOver)
                {
                    showUnreadMessagesWindow = false;
                    XACTAudio.playCue("tabSwipe");
                    moveToNearestUnreadMessage();
                }
                else if (showLevelModeWindow && levelModeMenu.getSelectedItem().mouseHoveringOver)
                {
                    if(levelModeMenu.getSelectedItem().getItemValue() == (int)LevelMode.STANDARD || PlayerData.checkIfUnlimitedModeUnlocked(activeTab.getSelectedIndex()))
                    {
                        signalPlayLevelOrCredits();
                        showLevelModeWindow = false;
                    }
                    else
                    {
                        XACTAudio.playCue("menuMoveBad");
                    }
                }
                else if (showBuyGameWindow && buyGameMenu.getSelectedItem().mouseHoveringOver)
                {
                    showBuyGameWindow = false;
                }
            }
            // Right or next tab moves to the following tab only when no popup is open, the text
            // has finished, no media is playing and credits are not pending. With the level mode
            // popup open it raises the mode value instead. The early return keeps a left press on
            // the same frame from being handled.
            if (Controller.getController1().buttonPressed(ControllerButton.RIGHT) || Controller.getController1().buttonPressed(ControllerButton.NEXT_TAB))
            {
                if (!replay)
                {
                    if (!showUnreadMessagesWindow && !showBuyGameWindow && !showLevelModeWindow && messageString.isDone() && MediaPlayer.State != MediaState.Playing
                        && !sendToLastIntelAndAutoPlayCredits)
                    {
                        if (tabs.moveToNextItem())
                        {
                            XACTAudio.playCue("tabSwipe");
                        }
                        else
                        {
                            XACTAudio.playCue("menuMoveBad");
                        }
                    }
                    else if (showLevelModeWindow)
                    {
                        levelModeMenu.getSelectedItem().increaseItemValue();
                    }
                    return;
                }
            }

            if (Controller.getController1().buttonPressed(ControllerButton.LEFT) || Controller.getController1().buttonPressed(ControllerButton.PREVIOUS_TAB))
            {
                if (!replay)
                {
                    // A new game keeps the player on the first unopened message. Once that message
                    // has been opened, or the player stands on an empty tab, the flag is cleared
                    // for good.
                    if (PlayerData.newGame && currentMessage != null && currentMessage.opened == LevelSaveInfo.UNOPENED)
                    {
                        return;
                    }
                    else if (PlayerData.newGame && (currentMessage == null || currentMessage.opened))
                    {
                        PlayerData.newGame = false;
                    }

                    if (!showUnreadMessagesWindow && !showBuyGameWindow && !showLevelModeWindow && !PlayerData.newGame && messageString.isDone() && MediaPlayer.State != MediaState.Playing 
                        && !sendToLastIntelAndAutoPlayCredits)
                    {
                        if (tabs.moveToPrevItem())
                        {
                            XACTAudio.playCue("tabSwipe");
                        }
                        else
                        {
                            XACTAudio.playCue("menuMoveBad");
                        }
                    }
                    else if (showLevelModeWindow)
                    {
                        levelModeMenu.getSelectedItem().decreaseItemValue();
                    }
                }
            }
        }

        /// <summary>
        /// Detects whether the tab or the selected message changed since the last call and sets up
        /// the cross-fade. On a tab change, the new tab's stored message index is restored and
        /// snapped into place. An opened target message becomes the next planet, character and
        /// text, with both raise flags on. An unopened target, or an empty tab, keeps the previous
        /// image and text but lowers them, so the display fades to blank.
        /// </summary>
        private void handleContectSwitching()
        {

            ImageInfo prevImage = planetToDraw;
            char[] prevMsg = nextMessageToOutput;
            bool changed = false;
            bool planetExists = false;
            // prevTabIndex differs only on the first call after tabs' selection moved, so this
            // branch runs once per tab switch.
            if (prevTabIndex != tabs.getSelectedIndex())
            {
                changed = true;
                if (activeTab.count() > 0)
                {
                    Music.stop();
                    characterToDraw = null;
                    planetToDraw = null;
                }

                activeTab = ((InboxTabMenuItem)tabs.getSelectedItem()).getTab();

                if (activeTab.count() > 0)
                {
                    // updateUntilSettled finishes the list scroll at once, so the restored
                    // selection is in place before its message is read.
                    activeTab.setSelection(prevMessageIndex[tabs.getSelectedIndex()]);
                    activeTab.updateUntilSettled();
                    currentMessage = ((InboxMenuItem)activeTab.getSelectedItem()).getMessage();
                    if (currentMessage.opened)
                    {
                        planetExists = true;
                        characterToDraw = currentMessage.character;
                        planetToDraw = currentMessage.planet;
                        nextMessageToOutput = currentMessage.message;
                    }
                }
                prevTabIndex = tabs.getSelectedIndex();
                if (activeTab.count() > 0)
                {
                    // Recording the index here keeps the per-message check below from firing again
                    // for the same switch.
                    prevMessageIndex[tabs.getSelectedIndex()] = activeTab.getSelectedIndex();
                }
            }
            // Catches a selection moved within the same tab; voice and video are stopped at once,
            // while the visuals fade.
            if (prevMessageIndex[tabs.getSelectedIndex()] != activeTab.getSelectedIndex())
            {
                changed = true;
                Music.stop();
                VideoPlayback.stop();
                characterToDraw = null;
                planetToDraw = null;
                if (currentMessage.opened)
                {
                    planetExists = true;

                    characterToDraw = currentMessage.character;
                    planetToDraw = currentMessage.planet;
                    nextMessageToOutput = currentMessage.message;
                }
                prevMessageIndex[tabs.getSelectedIndex()] = activeTab.getSelectedIndex();
            }

            if (changed)
            {
                changedMessage = true;
            }
            // A null target, such as an intel message whose planet was cleared in loadMessages or
            // an unopened message, restores the previous image with the raise flag off. The old
            // planet then fades out instead of vanishing.
            if (planetToDraw == null || (changed && !planetExists))
            {
                planetToDraw = prevImage;
                raisePlanetAlpha = false;
            }
            else if (planetToDraw != null)
            {
                if (changed)
                {
                    if (planetExists)
                    {
                        raisePlanetAlpha = true;
                    }
                }
            }

            if (changed && !planetExists)
            {
                nextMessageToOutput = prevMsg;
                raiseTextAlpha = false;
            }
            else if (changed)
            {
                if (planetExists)
                {
                    raiseTextAlpha = true;
                }
            }

            // Once a message has finished typing, no video is loading, the voice is stopped and
            // over a second has passed since the last replay, in-game audio is put back to normal.
            // If credits are pending they start here, so a finished last intel leads into the
            // credits.
            if (messageString.isDone() && !loadingVideo && Music.isStopped() && timeSinceLastTransmission > 1000 && !LevelSelection.autoPlay)
            {
                SoundControl.normalizeInGameAudio();
                if (sendToLastIntelAndAutoPlayCredits)
                {
                    LevelSelection.getInstance().playCredits();
                }
            }
        }

        public int numMessagesInActiveTab()
        {
            return activeTab.count();
        }

        /// <summary>
        /// Returns false for an empty tab instead of reading a missing item.
        /// </summary>
        public bool isSelectedMessageOpened()
        {
            if (activeTab.count() == 0)
            {
                return false;
            }
            return ((InboxMenuItem)activeTab.getSelectedItem()).getMessage().opened;
        }

        /// <summary>
        /// Draws the intel video panel when faded in, then the planet and clouds, then the tab
        /// strip and message headers inside the header viewport. It restores the full viewport to
        /// draw the unread badges and finally the typewriter text. The alpha argument scales the
        /// planet, tabs and text.
        /// </summary>
        public void draw(float xCoordOffset, float yCoordOffset, bool useViewport, float alpha)
        {
            if (intelTransmissionContainerAlpha > 0)
            {
                // Black backing for the video, drawn at 80% of the panel's opacity.
                Image.drawCentered(blankImage, new Vector2(1016.5f, 490), new Vector2(300, 206f), 0,
                    Microsoft.Xna.Framework.Color.Black * (intelTransmissionContainerAlpha * 0.8f));
                if (!loadingVideo)
                {
                    // While a video is marked for drawing it is shown live; otherwise the last
                    // valid frame stays on screen, both at least a quarter visible.
                    if (drawVideo)
                    {
                        VideoPlayback.drawCentered(new Vector2(1016.5f, 490), new Vector2(300, 206f), (videoAlpha + 0.25f) *
                            intelTransmissionContainerAlpha);
                    }
                    else
                    {
                        VideoPlayback.drawLastValidFrameCentered(new Vector2(1016.5f, 490), new Vector2(300, 206f), (videoAlpha + 0.25f) *
                            intelTransmissionContainerAlpha);
                    }
                }
                Image.drawCentered(intelTransmissionContainerImage, new Vector2(1016.5f, 490), new Vector2(313.3f, 252.6f), 0,
                    Microsoft.Xna.Framework.Color.White * (intelTransmissionContainerAlpha));
                // The play arrow and rings fade as the video fades in, through the factor 0.9
                // minus videoAlpha; at a videoAlpha of 0.5 they are at 40% of the panel's opacity.
                Image.drawCentered(arrowImage, new Vector2(1021.5f, 490), new Vector2(70f, 66.083333f), 0,
                    Microsoft.Xna.Framework.Color.White * (intelTransmissionContainerAlpha * (0.9f - videoAlpha)));
                Image.drawCentered(intelPlayInnerCircleImage, new Vector2(1016.5f, 490), new Vector2(133.83333f, 133.83333f), playCircleAngle2,
                    Microsoft.Xna.Framework.Color.White * (intelTransmissionContainerAlpha * (0.9f - videoAlpha)));
                Image.drawCentered(intelPlayOutterCircleImage, new Vector2(1016.5f, 490), new Vector2(133.83333f, 133.83333f), playCircleAngle,
                    Microsoft.Xna.Framework.Color.White * (intelTransmissionContainerAlpha * (0.9f - videoAlpha)));

                // Hovering the player raises a highlight by 0.175 per frame, full after six
                // frames, which redraws the arrow and rings on top to brighten them.
                if (!loadingVideo && LevelSelection.getInstance().isMouseHoveringVideoPlayer())
                {
                    videoPlayerHoverHighlight = Math.Min(1f, videoPlayerHoverHighlight + 0.175f);
                }
                else
                {
                    videoPlayerHoverHighlight = Math.Max(0f, videoPlayerHoverHighlight - 0.175f);
                }
                if (videoPlayerHoverHighlight > 0f)
                {
                    Image.drawCentered(arrowImage, new Vector2(1021.5f, 490), new Vector2(70f, 66.083333f), 0,
                        Microsoft.Xna.Framework.Color.White * (videoPlayerHoverHighlight * intelTransmissionContainerAlpha * (0.9f - videoAlpha)));
                    Image.drawCentered(intelPlayInnerCircleImage, new Vector2(1016.5f, 490), new Vector2(133.83333f, 133.83333f), playCircleAngle2,
                        Microsoft.Xna.Framework.Color.White * (videoPlayerHoverHighlight * intelTransmissionContainerAlpha * (0.9f - videoAlpha)));
                    Image.drawCentered(intelPlayOutterCircleImage, new Vector2(1016.5f, 490), new Vector2(133.83333f, 133.83333f), playCircleAngle,
                        Microsoft.Xna.Framework.Color.White * (videoPlayerHoverHighlight * intelTransmissionContainerAlpha * (0.9f - videoAlpha)));
                }
            }

            if (currentPlanetToDraw != null)
            {
                // The planet drawn under this name gets a fixed tilt, and its clouds are drawn
                // smaller, 220 against 266.6, lower by 20 units and tinted light yellow at 60%.
                if (currentPlanetToDraw == Image.getImageInfo("Onori"))
                {
                    // Size scales with planetAlpha, so the planet grows as it fades in; at alpha
                    // 0.5 it is 133.3 units wide.
                    Image.drawCentered(currentPlanetToDraw, new Vector2(1008.3f, 496.7f), new Vector2(266.6f * planetAlpha, 266.6f * planetAlpha), -.33069396f,
                        Microsoft.Xna.Framework.Color.White * (alpha * planetAlpha));
                    Vector2 magnify = new Vector2(220 * planetAlpha, 220 * planetAlpha);
                    Image.drawCentered(clouds1Image, new Vector2(1008.3f, 516.7f), magnify, clouds1Angle,
                            Microsoft.Xna.Framework.Color.LightYellow * (.6f * alpha * planetAlpha));
                    Image.drawCentered(clouds2Image, new Vector2(1008.3f, 516.7f), magnify, clouds2Angle,
                            Microsoft.Xna.Framework.Color.LightYellow * (.6f * alpha * planetAlpha));
                }
                else
                {
                    Image.drawCentered(currentPlanetToDraw, new Vector2(1008.3f, 496.7f), new Vector2(266.6f * planetAlpha, 266.6f * planetAlpha), 0,
                        Microsoft.Xna.Framework.Color.White * (alpha * planetAlpha));
                    Vector2 magnify = new Vector2(266.6f * planetAlpha, 266.6f * planetAlpha);
                    // The unknown-planet image is drawn without cloud layers.
                    if (currentPlanetToDraw != Image.getImageInfo("UnknownPlanet"))
                    {
                        Image.drawCentered(clouds1Image, new Vector2(1008.3f, 496.7f), magnify, clouds1Angle,
                            Microsoft.Xna.Framework.Color.White * (alpha * planetAlpha));
                        Image.drawCentered(clouds2Image, new Vector2(1008.3f, 496.7f), magnify, clouds2Angle,
                            Microsoft.Xna.Framework.Color.White * (alpha * planetAlpha));
                    }
                }
            }
            // On the mission tab with an unopened message, a dark silhouette of the planet drawn
            // under the name Aleon appears at a quarter opacity, scaled and faded with
            // planetAlpha.
            if (tabs.getSelectedIndex() == 0 && !isSelectedMessageOpened())
            {
                Image.drawCentered(Image.getImageInfo("Aleon"), new Vector2(1008.3f, 496.7f), new Vector2(266.6f * planetAlpha, 266.6f * planetAlpha), 0,
                    Microsoft.Xna.Framework.Color.Black * (.25f * alpha * planetAlpha));
            }

            // Viewport and coordinate bounds are set to the header rectangle so the message list
            // is clipped to it; both are reset to the full screen right after.
            if (useViewport)
            {
                XnaUtility.setViewPort(LEFT_HEADERS_VIEWPORT - xCoordOffset,
                                    RIGHT_HEADERS_VIEWPORT- xCoordOffset,
                                    BOTTOM_HEADERS_VIEWPORT - yCoordOffset,
                                    TOP_HEADERS_VIEWPORT - yCoordOffset);
                XnaUtility.setCoord(LEFT_HEADERS_VIEWPORT - xCoordOffset,
                                    RIGHT_HEADERS_VIEWPORT - xCoordOffset,
                                    BOTTOM_HEADERS_VIEWPORT - yCoordOffset,
                                    TOP_HEADERS_VIEWPORT - yCoordOffset);
            }

            activeTab.shouldDrawAll(useViewport);
            tabs.draw(alpha);

            XnaUtility.setFullViewPort();
            XnaUtility.setCoord(ScreenConstants.LEFT_X - xCoordOffset,
                                ScreenConstants.RIGHT_X - xCoordOffset,
                                ScreenConstants.BOTTOM_Y - yCoordOffset,
                                ScreenConstants.TOP_Y - yCoordOffset);

            // Each tab's unread badge sits above its tab at x 160, 340 and 520, pulsing with
            // newMessageGlow.
            if (unreadMissions > 0)
            {
                IntToTexture.drawCentered((uint)unreadMissions, new Vector2(160, 652), 1.0f, true, 
                    Microsoft.Xna.Framework.Color.Lerp(Microsoft.Xna.Framework.Color.White, Microsoft.Xna.Framework.Color.White, (newMessageGlow - 0.5f) * 2)
                    * alpha * newMessageGlow);
            }
            if (unreadReplys > 0)
            {
                IntToTexture.drawCentered((uint)unreadReplys, new Vector2(340, 652), 1.0f, true,
                    Microsoft.Xna.Framework.Color.Lerp(Microsoft.Xna.Framework.Color.White, Microsoft.Xna.Framework.Color.White, (newMessageGlow - 0.5f) * 2)
                    * alpha * newMessageGlow);
            }
            if (unreadGameInfo > 0)
            {
                IntToTexture.drawCentered((uint)unreadGameInfo, new Vector2(520, 652), 1.0f, true, 
                    Microsoft.Xna.Framework.Color.Lerp(Microsoft.Xna.Framework.Color.White, Microsoft.Xna.Framework.Color.White, (newMessageGlow - 0.5f) * 2)
                    * alpha * newMessageGlow);
            }

            messageString.draw(1.0f, true, textAlpha * alpha);
        }

        /// <summary>
        /// Drawn after the main scene: a black rectangle three screens in size at overlayAlpha,
        /// then all three popups. They are drawn even when hidden, since each shows its blank item
        /// 0 while closed.
        /// </summary>
        public void drawOverlay(float alpha)
        {
            if (overlayAlpha > 0)
            {
                Image.drawCentered("levelSelectBlank",
                                    ScreenConstants.CENTER_OF_SCREEN,
                                    ScreenConstants.FULL_SCREEN * 3,
                                    0.0f,
                                    Microsoft.Xna.Framework.Color.Black * overlayAlpha);
                unreadMessagesWindow.draw(alpha);
                buyGameMenu.draw(alpha);
                levelModeMenu.draw(alpha);
            }
        }



        // calculate the number of unread Messages
        private void checkForUnreadMessages()
        {
            // Counts are reset first, since this runs every frame.
            unreadGameInfo = 0;
            unreadMissions = 0;
            unreadReplys = 0;
            unreadMessages = false;
            // The tab index picks the counter: 0 missions, 1 replies, 2 intel; any later tab would
            // be walked but not counted.
            for (int i = 0; i < tabs.count(); i++)
            {
                for (int j = 0; j < ((InboxTabMenuItem)tabs.getItem(i)).getTab().count(); j++)
                {
                    if (i == 0)
                    {
                        if (!((InboxMenuItem)((InboxTabMenuItem)tabs.getItem(i)).getTab().getItem(j)).getMessage().opened)
                        {
                            unreadMissions++;
                        }
                    }
                    else if (i == 1)
                    {
                        if (!((InboxMenuItem)((InboxTabMenuItem)tabs.getItem(i)).getTab().getItem(j)).getMessage().opened)
                        {
                            unreadReplys++;
                        }
                    }
                    else if (i == 2)
                    {
                        if (!((InboxMenuItem)((InboxTabMenuItem)tabs.getItem(i)).getTab().getItem(j)).getMessage().opened)
                        {
                            unreadGameInfo++;
                        }
                    }
                }
            }
            // Unread missions do not set this flag, so a new mission alone never blocks starting a
            // level.
            if (unreadReplys > 0 || unreadGameInfo > 0)
            {
                unreadMessages = true;
            }

        }

        // iterate the message you are currently looking at
        public void nextItem()
        {
            this.activeTab.moveToNextItem();
        }

        //go back an item
        public void prevItem()
        {
            this.activeTab.moveToPrevItem();
        }

        //sets the item reply/mission index to i
        public void setMenuIndex(int i)
        {
            this.activeTab.setSelection(i);
        }

        //sets the tab index 0= mission, 1 = reply, 2 = gameinfo
        public void setTabSelection(int i)
        {
            // Accepts values from the mission tab's index up to 3. The tab strip snaps to the tab
            // at once, and activeTab follows only for the three known tabs. prevTabIndex is left
            // alone, so the next handleContectSwitching still sees this as a tab change.
            if (i < 4 && i >= (int)MessageTabType.MISSION_MESSAGES)
            {
                tabs.setSelection(i);
                tabs.updateUntilSettled();
                if (i == (int)MessageTabType.MISSION_MESSAGES)
                {
                    activeTab = missionTab;
                }
                else if (i == (int)MessageTabType.REPLY_MESSAGES)
                {
                    activeTab = replyTab;
                }
                else if (i == (int)MessageTabType.GAMEINFO_MESSAGES)
                {
                    activeTab = gameInfoTab;
                }
            }
        }

        // this is the same thing as setTabSelecttion, except it will not
        // set the index if a message is playing
        public void safelySetTabSelection(int i)
        {
            // Applies the same gates as the left and right inputs: no pending replay, the new-game
            // rule, no popup, finished text, no media and no pending credits. Unlike
            // setTabSelection it lets the strip slide and plays the swipe cue only when the tab
            // actually changes.
            if (!replay)
            {
                if (PlayerData.newGame && currentMessage != null && currentMessage.opened == LevelSaveInfo.UNOPENED)
                {
                    return;
                }
                else if (PlayerData.newGame && (currentMessage == null || currentMessage.opened))
                {
                    PlayerData.newGame = false;
                }

                if (!showUnreadMessagesWindow && !showBuyGameWindow && !showLevelModeWindow && !PlayerData.newGame && messageString.isDone() 
                    && MediaPlayer.State != MediaState.Playing && !sendToLastIntelAndAutoPlayCredits)
                {
                    if (tabs.getSelectedIndex() != i)
                    {
                        XACTAudio.playCue("tabSwipe");
                    }
                    tabs.setSelection(i);
                    if (i == (int)MessageTabType.MISSION_MESSAGES)
                    {
                        activeTab = missionTab;
                    }
                    else if (i == (int)MessageTabType.REPLY_MESSAGES)
                    {
                        activeTab = replyTab;
                    }
                    else if (i == (int)MessageTabType.GAMEINFO_MESSAGES)
                    {
                        activeTab = gameInfoTab;
                    }
                }
            }
        }

        //gets the index of the message you are looking at
        public int getSelectedIndex()
        {
            // The message index counts only on the mission tab, where it equals the level index;
            // other tabs give -1.
            if (tabs.getSelectedIndex() == (int)MessageTabType.MISSION_MESSAGES)
            {
                return activeTab.getSelectedIndex();
            }
            return -1;
        }

        public int getSelectedMessageIndex()
        {
            return this.activeTab.getSelectedIndex();
        }

        public int getSelectedTab()
        {
            return tabs.getSelectedIndex();
        }

        /// <summary>
        /// Sets the target tab and writes the last index into that tab's stored index, so
        /// handleContectSwitching restores that message on the tab switch. autoPlay then opens it
        /// on the next input pass. The target tab must not be empty, since the last item is read
        /// directly.
        /// </summary>
        private void moveToLatestReply()
        {
            if (sendToLastIntelAndAutoPlayCredits)
            {
                setTabSelection((int)MessageTabType.GAMEINFO_MESSAGES);
                prevMessageIndex[(int)MessageTabType.GAMEINFO_MESSAGES] = this.gameInfoTab.count() - 1;
                currentMessage = ((InboxMenuItem)this.gameInfoTab.getItem(this.gameInfoTab.count() - 1)).getMessage();
                LevelSelection.autoPlay = true;
                handleContectSwitching();
            }
            else
            {
                setTabSelection((int)MessageTabType.REPLY_MESSAGES);
                prevMessageIndex[(int)MessageTabType.REPLY_MESSAGES] = this.replyTab.count() - 1;
                handleContectSwitching();
                currentMessage = ((InboxMenuItem)this.replyTab.getItem(this.replyTab.count() - 1)).getMessage();
                handleContectSwitching();
                LevelSelection.autoPlay = true;
            }
            moveToMostRecentReply = false;
        }

        public int getReplyInboxCount()
        {
            return this.replyTab.count();
        }

        public int getMissionInboxCount()
        {
            return this.missionTab.count();
        }

        // Loads all the messages
        private void loadMessages()
        {
            // Rebuilds every list from the MessageServer inboxes, so init reflects messages added
            // since the last call.
            tabs = new ScrollMenu();
            tabs.init(1.1f,
                position, 650f, false);

            missionTab = new WindowedScrollMenu();
            missionTab.init(7,
                0.25f,
                position, 31f, true, Microsoft.Xna.Framework.Color.Yellow);
            List<Message> messages = MessageServer.missionMessageInbox;
            for (int i = 0; i < messages.Count; ++i)
            {
                InboxMenuItem menuItem = new InboxMenuItem();

                // A mission item's index is also its level index: it is marked completed when that
                // level's saved medal is anything but NONE, and shows that medal.
                menuItem.init(missionTab, i, messages[i], !(PlayerData.getLevelScoreData(i).medal == MedalType.NONE),
                    PlayerData.getLevelScoreData(i).medal);

                missionTab.addMenuItem(menuItem);
            }

            replyTab = new WindowedScrollMenu();
            replyTab.init(7,
                0.25f,
                position, 31f, true, Microsoft.Xna.Framework.Color.Yellow);
            messages = MessageServer.replyMessageInbox;
            for (int i = 0; i < messages.Count; ++i)
            {
                InboxMenuItem menuItem = new InboxMenuItem();

                menuItem.init(replyTab, i, messages[i], false,
                    MedalType.NONE);

                replyTab.addMenuItem(menuItem);
            }

            gameInfoTab = new WindowedScrollMenu();
            gameInfoTab.init(7,
                0.25f,
                position, 31f, true, Microsoft.Xna.Framework.Color.Yellow);
            messages = MessageServer.gameInfoMessageInbox;
            for (int i = 0; i < messages.Count; ++i)
            {
                InboxMenuItem menuItem = new InboxMenuItem();

                menuItem.init(gameInfoTab, i, messages[i], false,
                    MedalType.NONE);
                // Intel messages have their planet cleared, so selecting one fades the planet out
                // instead of showing one.
                menuItem.getMessage().planet = null;
                gameInfoTab.addMenuItem(menuItem);
            }

            // Tabs are added in enum order, so each tab's index in tabs equals its MessageTabType
            // value, which the rest of the class relies on.
            InboxTabMenuItem tabMenuItem = new InboxTabMenuItem();
            tabMenuItem.init(tabs, (int)MessageTabType.MISSION_MESSAGES, missionTab);
            tabs.addMenuItem(tabMenuItem);

            tabMenuItem = new InboxTabMenuItem();
            tabMenuItem.init(tabs, (int)MessageTabType.REPLY_MESSAGES, replyTab);
            tabs.addMenuItem(tabMenuItem);

            tabMenuItem = new InboxTabMenuItem();
            tabMenuItem.init(tabs, (int)MessageTabType.GAMEINFO_MESSAGES, gameInfoTab);
            tabs.addMenuItem(tabMenuItem);
        }

        // checks to see if you can scroll the list down
        public bool canScrollDown()
        {
            if (tabs.getSelectedIndex() == (int)MessageTabType.MISSION_MESSAGES)
            {
                // Scrolling down is possible while the last visible row is before the last item;
                // an empty list gives false.
                return missionTab.bottomMenuIndex < missionTab.count() - 1;
            }
            else if (tabs.getSelectedIndex() == (int)MessageTabType.REPLY_MESSAGES)
            {
                return replyTab.bottomMenuIndex < replyTab.count() - 1;
            }
            else
            {
                return gameInfoTab.bottomMenuIndex < gameInfoTab.count() - 1;
            }
        }

        // checks to see if you can scroll the list up
        public bool canScrollUp()
        {
            if (tabs.getSelectedIndex() == (int)MessageTabType.MISSION_MESSAGES)
            {
                return missionTab.topMenuIndex > 0;
            }
            else if (tabs.getSelectedIndex() == (int)MessageTabType.REPLY_MESSAGES)
            {
                return replyTab.topMenuIndex > 0;
            }
            else
            {
                return gameInfoTab.topMenuIndex > 0;
            }
        }

        /// <summary>
        /// Loader thread body. The first Set marks it idle, so the first request in
        /// replayCurrentMessage does not block. Each loop waits for a request, restarts playback
        /// with the current path, clears loadingVideo and marks the video for drawing. It then
        /// signals idle again, letting the game thread issue the next request.
        /// </summary>
        public void playTransmissionVideo(object threadContext)
        {
            videoLoadWaitSignal.Set();
            while (true)
            {
                videoLoadStartSignal.WaitOne();
                VideoPlayback.stop();
                VideoPlayback.play(videoToPlay);
                loadingVideo = false;
                drawVideo = true;
                videoLoadTimer = 0;
                videoLoadWaitSignal.Set();
            }
        }

        /// <summary>
        /// Same decision as the select input: an opened mission with no unread replies or intel, no
        /// level mode popup and nothing playing opens the level mode popup, and every other case
        /// goes to signalPlayLevelOrCredits.
        /// </summary>
        public void deployButtonPressed()
        {
            if (!showLevelModeWindow && tabs.getSelectedIndex() == (int)MessageTabType.MISSION_MESSAGES && currentMessage.opened != LevelSaveInfo.UNOPENED
                && !messageIsPlaying() && !unreadMessages)
            {
                showLevelModeWindow = true;
            }
            else
            {
                signalPlayLevelOrCredits();
            }
        }

        /// <summary>
        /// When this function is called, if the given message has never been opened
        /// before, it will play it and open it. If it has been opened, it 
        /// will go on to the next level (if the tab type is mission message) or 
        /// to the credits (if the tab type is game intel (intel #9))
        /// </summary>
        public void signalPlayLevelOrCredits()
        {
            // Nothing happens while tabs slide or the unread or buy popups are open.
            if (!tabs.notSliding())
            {
                return;
            }
            if (showUnreadMessagesWindow)
            {
                return;
            }
            if (showBuyGameWindow)
            {
                return;
            }
            // An unopened message is marked opened both in the save data, indexed by message
            // position, and in the server inbox for its tab. Its text and visuals become current
            // and typing starts with a fresh typing cue. replay makes the next update start the
            // voice and any video, and the save data is written at once.
            if (currentMessage.opened == LevelSaveInfo.UNOPENED)
            {
                if (tabs.getSelectedIndex() == (int)MessageTabType.MISSION_MESSAGES)
                {
                    PlayerData.getLevelScoreData(activeTab.getSelectedIndex()).missionMsgState = LevelSaveInfo.OPENED;
                    LevelSelection.getInstance().missionMessageOpened();
                    MessageServer.missionMessageInbox[activeTab.getSelectedIndex()].opened = LevelSaveInfo.OPENED;
                }
                else if (tabs.getSelectedIndex() == (int)MessageTabType.REPLY_MESSAGES)
                {
                    PlayerData.getLevelScoreData(activeTab.getSelectedIndex()).replyMsgState = LevelSaveInfo.OPENED;
                    MessageServer.replyMessageInbox[activeTab.getSelectedIndex()].opened = LevelSaveInfo.OPENED;
                }
                else if (tabs.getSelectedIndex() == (int)MessageTabType.GAMEINFO_MESSAGES)
                {
                    PlayerData.getLevelScoreData(activeTab.getSelectedIndex()).gameInfoMsgState = LevelSaveInfo.OPENED;
                    MessageServer.gameInfoMessageInbox[activeTab.getSelectedIndex()].opened = LevelSaveInfo.OPENED;
                }
                LevelSelection.autoPlay = false;
                currentMessage.opened = LevelSaveInfo.OPENED;
                changedMessage = false;
                raisePlanetAlpha = true;
                raiseTextAlpha = true;
                nextMessageToOutput = currentMessageToOutput = currentMessage.message;
                messageString.init(currentMessage.message,
                                      messageStartLocation,
                                      50,
                                      16,
                                      true,
                                      Microsoft.Xna.Framework.Color.White);


                characterToDraw = currentMessage.character;
                planetToDraw = currentMessage.planet;

                messageString.play();
                if (typingCue != null)
                {
                    typingCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
                    typingCue = null;
                }
                typingCue = XACTAudio.playAndReturnCue("typing");
                // playSignaled pairs with cancelAudioSignaled so that a later cancel stops this
                // message's music through the media callback.
                replay = true;
                playSignaled++;
                PlayerData.savePlayerData();
                return;
            }
            else if (tabs.getSelectedIndex() == (int)MessageTabType.MISSION_MESSAGES && !unreadMessages)
            {
                // In the demo only the first two levels, indices 0 and 1, can be played; later
                // ones open the buy popup and silence the message.
                if (!SpoidsGame.isDemo || (SpoidsGame.isDemo && activeTab.getSelectedIndex() <= 1))
                {
                    // Unlimited mode is requested only when the level mode popup is open and set
                    // to UNLIMITED.
                    LevelSelection.getInstance().playLevel(showLevelModeWindow ? levelModeMenu.getSelectedItem().getItemValue() == (int)LevelMode.UNLIMITED : false);
                    return;
                }
                else
                {
                    showBuyGameWindow = true;
                    Music.stop();
                    SoundControl.normalizeInGameAudio();
                    messageString.finish();
                    return;
                }
            }
            else if (tabs.getSelectedIndex() == (int)MessageTabType.GAMEINFO_MESSAGES &&
                activeTab.getSelectedIndex() == 8)
            {
                LevelSelection.getInstance().playCredits();
                return;
            }
            // Reached on the mission tab while replies or intel are unread: the unread popup asks
            // the player to read them first.
            if (tabs.getSelectedIndex() == (int)MessageTabType.MISSION_MESSAGES)
            {
                showUnreadMessagesWindow = true;
                Music.stop();
                SoundControl.normalizeInGameAudio();
                messageString.finish();
            }
        }

        /// <summary>
        /// Single-action form of the replay input: with nothing playing it replays an opened
        /// message on the next update; while playing it stops voice, video and typing and counts a
        /// cancel, starting the credits if pending.
        /// </summary>
        public void signalReplayOrStopMessage()
        {
            if (!messageIsPlaying() && tabs.notSliding() && textAlpha >= 1)
            {
                if (!showUnreadMessagesWindow && !showBuyGameWindow && !showLevelModeWindow && currentMessage.opened)
                {
                    messageString.finish();
                    SoundControl.normalizeInGameAudio();
                    replay = true;
                    playSignaled++;
                }
            }
            else if (messageIsPlaying() && textAlpha >= 1)
            {
                VideoPlayback.stop();
                Music.stop();
                SoundControl.normalizeInGameAudio();
                messageString.finish();
                cancelAudioSignaled++;
                if (sendToLastIntelAndAutoPlayCredits)
                {
                    LevelSelection.getInstance().playCredits();
                }
            }
        }
        /// <summary>
        /// Starts the voice for the selected message with in-game audio dimmed and restarts the
        /// typewriter and typing cue from the beginning. It resets the one-second gate used by
        /// handleContectSwitching.
        /// </summary>
        private void replayCurrentMessage()
        {
            Music.stop();
            messageString.play();
            if (typingCue != null)
            {
                typingCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
                typingCue = null;
            }
            typingCue = XACTAudio.playAndReturnCue("typing");
            SoundControl.dimInGameAudio();
            Music.playNoRepeat(((InboxMenuItem)activeTab.getSelectedItem()).getMessage().voice);
            replay = false;
            timeSinceLastTransmission = 0;
            drawVideo = false;
            // For intel messages 0 to 8 the video path is chosen by index. WaitOne blocks the game
            // thread until any earlier load has finished, then Set hands the new path to the
            // loader.
            if (getSelectedTab() == (int)MessageTabType.GAMEINFO_MESSAGES && activeTab.getSelectedIndex() < 9)
            {
                if (activeTab.getSelectedIndex() == 0)
                {
                    videoToPlay = "IntelVideos/IntelVideo1";
                }
                else if (activeTab.getSelectedIndex() == 1)
                {
                    videoToPlay = "IntelVideos/IntelVideo2";
                }
                else if (activeTab.getSelectedIndex() == 2)
                {
                    videoToPlay = "IntelVideos/IntelVideo3";
                }
                else if (activeTab.getSelectedIndex() == 3)
                {
                    videoToPlay = "IntelVideos/IntelVideo4";
                }
                else if (activeTab.getSelectedIndex() == 4)
                {
                    videoToPlay = "IntelVideos/IntelVideo5";
                }
                else if (activeTab.getSelectedIndex() == 5)
                {
                    videoToPlay = "IntelVideos/IntelVideo6";
                }
                else if (activeTab.getSelectedIndex() == 6)
                {
                    videoToPlay = "IntelVideos/IntelVideo7";
                }
                else if (activeTab.getSelectedIndex() == 7)
                {
                    videoToPlay = "IntelVideos/IntelVideo8";
                }
                else if (activeTab.getSelectedIndex() == 8)
                {
                    videoToPlay = "IntelVideos/IntelVideo9";
                }

                loadingVideo = true;
                videoLoadWaitSignal.WaitOne();
                videoLoadStartSignal.Set();
            }
        }

        /// <summary>
        /// Advances the typewriter while it is unfinished. When a step succeeds and the random gap
        /// has passed, a new gap of 50 to 99 ms is drawn (Next(50) gives 0 to 49). Once finished,
        /// the typing cue is stopped and released.
        /// </summary>
        private void updateMessageString(int milliseconds)
        {
            if (!messageString.isDone())
            {
                mStringTimer += milliseconds;
                if (messageString.update(milliseconds))
                {
                    if (mStringTimer < mStringDelay)
                    {
                        return;
                    }
                    mStringDelay = r.Next(50) + 50;
                    mStringTimer = 0;
                }
            }
            else if (typingCue != null)
            {
                typingCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
                typingCue = null;
            }
        }

        public bool messagesNotSliding()
        {
            return tabs.notSliding() && activeTab.notSliding();
        }

        public bool messageIsPlaying()
        {
            // A message counts as playing while its voice track runs or its text is still typing.
            return !Music.isStopped() || !messageString.isDone();
        }

        /// <summary>
        /// Moves every tab to its last message, at least index 0 for an empty tab, and snaps the
        /// lists. The mission tab's stored index is then set to 0, so the next
        /// handleContectSwitching sees the mission selection differ and treats it as a change. With
        /// five missions, for example, the selection is 4 and the stored index 0. The active tab
        /// must have a selected item for the final read.
        /// </summary>
        public void moveAllToLatestMessage()
        {
            prevMessageIndex[(int)MessageTabType.MISSION_MESSAGES] = Math.Max(0, missionTab.count() - 1);
            prevMessageIndex[(int)MessageTabType.REPLY_MESSAGES] = Math.Max(0, replyTab.count() - 1);
            prevMessageIndex[(int)MessageTabType.GAMEINFO_MESSAGES] = Math.Max(0, gameInfoTab.count() - 1);
            this.missionTab.setSelection(prevMessageIndex[(int)MessageTabType.MISSION_MESSAGES]);
            this.replyTab.setSelection(prevMessageIndex[(int)MessageTabType.REPLY_MESSAGES]);
            this.gameInfoTab.setSelection(prevMessageIndex[(int)MessageTabType.GAMEINFO_MESSAGES]);
            this.missionTab.updateUntilSettled();
            this.replyTab.updateUntilSettled();
            this.gameInfoTab.updateUntilSettled();
            prevMessageIndex[(int)MessageTabType.MISSION_MESSAGES] = 0;
            prevMessageIndex[(int)MessageTabType.REPLY_MESSAGES] = Math.Max(0, replyTab.count() - 1);
            prevMessageIndex[(int)MessageTabType.GAMEINFO_MESSAGES] = Math.Max(0, gameInfoTab.count() - 1);

            currentMessage = ((InboxMenuItem)this.activeTab.getSelectedItem()).getMessage();
            handleContectSwitching();
        }
    }
}
