/*
 * Runs a level's three-stage objective countdown as shared static state and draws its HUD readout
 * and on-screen banners. loadTimerNames must run before init, because init looks up stage names by
 * level. After that, each update counts down the active stage and moves to the next stage when the
 * count hits zero. It also drives the fade and flash values and eases the displayed time; draw
 * renders from those values. An update told not to run the timers starts the failure banner once.
 * In unlimited mode no countdown runs, and the kill count is tracked against the saved best score
 * instead.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spoids
{
    //Keeps track of the stages for the timer
    class EvacuationTimer
    {
        /// <summary>
        /// Stage being timed, 1 to 3; init sets it to 1 and update moves it to 2 and then 3 as each
        /// countdown reaches zero.
        /// </summary>
        private static int currentStage = 3;
        /// <summary>
        /// Milliseconds left on each stage's countdown; only the current stage's value is
        /// decreased.
        /// </summary>
        private static int stage1;
        private static int stage2;
        private static int stage3;
        /// <summary>
        /// Value shown on the clock. update eases it toward the current stage's remaining time
        /// rather than copying it, so a stage change or added time counts visibly instead of
        /// jumping.
        /// </summary>
        private static int drawInt;

        /// <summary>
        /// Set when the third stage runs out or through setDone; it stops the countdown and blocks
        /// further time on stage three.
        /// </summary>
        private static bool done = false;

        //Flashing stuff
        private static int flashCount;
        /// <summary>
        /// Strength of the yellow tint on the clock readout, 1 when a pulse starts and fading to 0;
        /// flashCount counts the pulses, starting from -1.
        /// </summary>
        private static float flashAmount;
        private static bool flashIncrease;

        //Text drawing stuff
        private static int levelIndex;

        /// <summary>
        /// Player health captured by setDone; init resets it to -1, so a negative value means the
        /// level has not finished.
        /// </summary>
        public static int playerHealthAtFinish;

        /// <summary>
        /// Drives the objective banner's scale and opacity; values above 1 keep the banner fully
        /// shown while they decay (see update).
        /// </summary>
        private static float completeAlpha;
        private static bool increaseCompleteAlpha;

        /// <summary>
        /// Same rise, hold and fade scheme as completeAlpha, used for the failure banner.
        /// </summary>
        private static float failAlpha;
        private static bool increaseFailAlpha;
        /// <summary>
        /// Oscillates between 0 and 1 to pulse the failure text red; it keeps running whether or
        /// not the banner is visible.
        /// </summary>
        private static float redFlashAmount;
        private static bool increaseRedFlash;

        private static bool unlimitedMode;

        /// <summary>
        /// Banner and label texts are kept as char arrays because the text drawing calls in draw
        /// take char arrays.
        /// </summary>
        private static char[] completeString = "Complete!".ToCharArray();
        private static char[] currentObjectiveString = "Critical Objective:".ToCharArray();
        private static char[] abortingObjectiveString = "Aborting Objective:".ToCharArray();
        private static char[] unlimitedCompleteString = "The Spoids Have Overrun!".ToCharArray();
        private static char[] allObjectivesCompletedString = "All Objectives Completed!".ToCharArray();
        private static char[] noTimerString = "--:--".ToCharArray();
        private static char[] unlimtedWavesText = "Most Destroyed".ToCharArray();

        //Max score value, but formatted to have leading zeroes
        private static uint highestScore;
        /// <summary>
        /// Filled by StringConstants.getCharArray each time highestScore changes.
        /// </summary>
        private static char[] maxBestScoreText = new char[10];

        /// <summary>
        /// HUD anchor for the timer name; the clock and the stage-change particles sit about 30
        /// units above it.
        /// </summary>
        private static Vector2 loc = new Vector2(Board.RIGHT_EDGE + 5f + 145.65f, Board.TOP_EDGE + 30f + 9f);

        /// <summary>
        /// Indexed as [level][stage - 1]; every level has three entries, and the same name may
        /// repeat across stages.
        /// </summary>
        private static char[][][] timerNames = new char[10][][];
        //Load the level timer names into char arrays, one set of three per level
        public static void loadTimerNames()
        {
            timerNames[0] = new char[3][];
            timerNames[0][0] = "Basic Training".ToCharArray();
            timerNames[0][1] = "Security Reboot".ToCharArray();
            timerNames[0][2] = "Mainframe Lockdown".ToCharArray();

            timerNames[1] = new char[3][];
            timerNames[1][0] = "Poltorian Evacuation".ToCharArray();
            timerNames[1][1] = "Additional Evacuation".ToCharArray();
            timerNames[1][2] = "Final Evacuation".ToCharArray();

            timerNames[2] = new char[3][];
            timerNames[2][0] = "Engine Repairs".ToCharArray();
            timerNames[2][1] = "Shield Repairs".ToCharArray();
            timerNames[2][2] = "Powering Cannons".ToCharArray();

            timerNames[3] = new char[3][];
            timerNames[3][0] = "Core Extraction".ToCharArray();
            timerNames[3][1] = "Additional Extraction".ToCharArray();
            timerNames[3][2] = "Final Extraction".ToCharArray();

            timerNames[4] = new char[3][];
            timerNames[4][0] = "N. Station Defense".ToCharArray();
            timerNames[4][1] = "W. Station Defense".ToCharArray();
            timerNames[4][2] = "E. Station Defense".ToCharArray();

            timerNames[5] = new char[3][];
            timerNames[5][0] = "Recover Research".ToCharArray();
            timerNames[5][1] = "Additional Recovery".ToCharArray();
            timerNames[5][2] = "Final Recovery".ToCharArray();

            timerNames[6] = new char[3][];
            timerNames[6][0] = "First Emitter".ToCharArray();
            timerNames[6][1] = "Second Emitter".ToCharArray();
            timerNames[6][2] = "Final Emitter".ToCharArray();

            timerNames[7] = new char[3][];
            timerNames[7][0] = "Final Stand".ToCharArray();
            timerNames[7][1] = "Final Stand".ToCharArray();
            timerNames[7][2] = "Final Stand".ToCharArray();

            timerNames[8] = new char[3][];
            timerNames[8][0] = "Initial Evacuation".ToCharArray();
            timerNames[8][1] = "Second Evacuation".ToCharArray();
            timerNames[8][2] = "Third Evacuation".ToCharArray();

            timerNames[9] = new char[3][];
            timerNames[9][0] = "Initial Evacuation".ToCharArray();
            timerNames[9][1] = "Second Evacuation".ToCharArray();
            timerNames[9][2] = "Third Evacuation".ToCharArray();
        }

        //Start the timer at a given level, fresh
        public static void init(int level, bool unlimitedMode, int s1, int s2, int s3)
        {
            // Every field a previous level may have changed is reset here, including the fail and
            // banner state, so the same static timer can run level after level.
            levelIndex = level;
            stage1 = s1;
            stage2 = s2;
            stage3 = s3;
            currentStage = 1;
            done = false;
            drawInt = stage1;
            EvacuationTimer.unlimitedMode = unlimitedMode;
            lostFlashStarted = false;
            increaseFailAlpha = false;
            failAlpha = 0f;
            completeAlpha = 0f;
            increaseCompleteAlpha = true;
            playerHealthAtFinish = -1;
            // Stage 1 maps to index 0 of the level's names.
            currentTimerName = getTimerName(currentStage - 1);

            // In unlimited mode the label shows the kill title, and the saved best score is loaded
            // so the running kill count can be compared with it.
            if (unlimitedMode)
            {
                currentTimerName = unlimtedWavesText;
                highestScore = PlayerData.getLevelScoreData(levelIndex).highscore;
                StringConstants.getCharArray(highestScore, ref maxBestScoreText);
            }

            // Starts the clock's pulse sequence; during stage 1 the pulses play no particles.
            flash();
        }

        //Flash the timer to show its complete
        public static void flash()
        {
            // Starting at -1 with amount 0 makes the next update count pulse 0 and set the tint to
            // full at once. That gives eight pulses (counts 0 to 7), each fading over about 23
            // updates at 0.045 per update.
            flashCount = -1;
            flashAmount = 0f;
            flashIncrease = false;
        }

        /// <summary>
        /// Makes the failure cue play once per level; init clears it.
        /// </summary>
        private static bool lostFlashStarted = false;
        //Currently timing, update the timers by the time in milliseconds passed
        public static void update(bool updateTimers, int milliseconds)
        {
            // When timing is halted while stages remain past stage 1, or at any halt in unlimited
            // mode, the failure banner and cue start, but only once.
            if (!updateTimers)
            {
                //Start only once
                if (!done && currentStage > 1 || unlimitedMode)
                {
                    if (!lostFlashStarted)
                    {
                        lostFlashStarted = true;

                        increaseFailAlpha = true;
                        XACTAudio.playCue("objectiveFailed");
                    }
                }
            }

            if (updateTimers)
            {
                if (unlimitedMode)
                {
                    // The digits are rebuilt only when the kill count passes the stored best.
                    if (Player.getNumKills() > highestScore)
                    {
                        highestScore = (uint)Player.getNumKills();
                        StringConstants.getCharArray(highestScore, ref maxBestScoreText);
                    }
                }
                else if (!done)
                {
                    // Only the current stage's countdown is reduced, and any overshoot below zero
                    // is not carried into the next stage.
                    if (currentStage == 1)
                    {
                        stage1 -= milliseconds;
                        if (stage1 <= 0)
                        {
                            // Advancing the stage also changes the value drawInt eases toward, so
                            // the clock counts up from near zero to the new stage's time.
                            currentStage = 2;
                            currentTimerName = getTimerName(currentStage - 1);

                            if (unlimitedMode)
                            {
                                currentTimerName = unlimtedWavesText;
                            }

                            // The pulse, the banner fade-in and the cue mark the finished stage;
                            // draw uses currentStage - 2 to name it.
                            flash();
                            increaseCompleteAlpha = true;
                            XACTAudio.playCue("objectiveComplete");
                        }
                    }
                    else if (currentStage == 2)
                    {
                        stage2 -= milliseconds;
                        if (stage2 <= 0)
                        {
                            currentStage = 3;
                            currentTimerName = getTimerName(currentStage - 1);

                            if (unlimitedMode)
                            {
                                currentTimerName = unlimtedWavesText;
                            }

                            flash();

                            increaseCompleteAlpha = true;
                            XACTAudio.playCue("objectiveComplete");
                        }
                    }
                    else
                    {
                        // Stage three is the last stage; when it runs out, the level is marked
                        // done and the player's health is recorded.
                        stage3 -= milliseconds;
                        if (stage3 <= 0)
                        {
                            setDone();
                            flash();

                            increaseCompleteAlpha = true;
                            XACTAudio.playCue("objectiveComplete");
                        }
                    }
                }
            }

            if (increaseCompleteAlpha)
            {
                // Rises by 0.035 per update and reaches 1 after 29 updates.
                completeAlpha = Math.Min(1f, completeAlpha + 0.035f);
                if (completeAlpha == 1f)
                {
                    increaseCompleteAlpha = false;
                    // Jumping to 5.5 holds the banner. draw clamps its scale to 1, so it stays
                    // fully shown while the value decays back to 1 (about 129 updates), then
                    // shrinks away over about 29 more.
                    completeAlpha = 5.5f;
                }
            }
            else
            {
                completeAlpha = Math.Max(0f, completeAlpha - 0.035f);
            }

            if (increaseFailAlpha)
            {
                failAlpha = Math.Min(1f, failAlpha + 0.035f);
                if (failAlpha == 1f)
                {
                    increaseFailAlpha = false;
                    // Holds the fail banner longer than the complete banner: from 8 it takes 200
                    // updates to fall back to 1.
                    failAlpha = 8f;
                }
            }
            else
            {
                failAlpha = Math.Max(0f, failAlpha - 0.035f);
            }

            // Rises faster (0.045) than it falls (0.035) and reverses direction at each end.
            if (increaseRedFlash)
            {
                redFlashAmount = Math.Min(1f, redFlashAmount + 0.045f);
                if (redFlashAmount == 1f)
                {
                    increaseRedFlash = false;
                }
            }
            else
            {
                redFlashAmount = Math.Max(0f, redFlashAmount - 0.035f);
                if (redFlashAmount == 0f)
                {
                    increaseRedFlash = true;
                }
            }

            //Also update draw int, smooth out the timer for drawing
            int difference = Math.Abs(getCurrentStageTimer() - drawInt);
            // The step grows with the gap: 1, plus 20 above 100 ms, plus 250 above 1000 ms, plus
            // 500 above 2000 ms. A 5000 ms gap closes by 771 per update and a 50 ms gap by 1. Each
            // step is smaller than the gap that selects it, so the value never overshoots.
            if (drawInt < getCurrentStageTimer())
            {
                drawInt += 1;
                if (difference > 100)
                {
                    drawInt += 20;
                }
                if (difference > 1000)
                {
                    drawInt += 250;
                }
                if (difference > 2000)
                {
                    drawInt += 500;
                }
            }
            else if (drawInt > getCurrentStageTimer())
            {
                drawInt -= 1;
                if (difference > 100)
                {
                    drawInt -= 20;
                }
                if (difference > 1000)
                {
                    drawInt -= 250;
                }
                if (difference > 2000)
                {
                    drawInt -= 500;
                }
            }

            //Handle the bizzare flashing crap
            if (flashCount < 8)
            {
                if (!flashIncrease)
                {
                    flashAmount = Math.Max(0f, flashAmount - 0.045f);
                    if (flashAmount == 0f)
                    {
                        flashIncrease = false;
                        ++flashCount;

                        // While pulses remain, the tint restarts at full. Once flashCount reaches
                        // 8 the whole block is skipped until flash is called again.
                        if (flashCount < 8)
                        {
                            flashAmount = 1f;

                            //Play some pretty particles on the change, if we need some
                            if (currentStage != 1)
                            {
                                // Each pulse after stage 1 also plays particles at the clock
                                // position above loc.
                                ParticleEffectManager.doUIEffect(ParticleEffectType.TIMER_COMPLETE, loc - new Vector2(0, 30f), 0f, MathHelper.TwoPi);
                            }
                        }
                    }
                }
                else
                {
                    flashAmount = Math.Min(1f, flashAmount + 0.09f);
                    if (flashAmount == 1f)
                    {
                        flashIncrease = false;
                    }
                }
            }
        }

        //Retrieve the timings
        public static int getStageTimer(int stageNum)
        {
            // Any stage number other than 1 or 2 falls through to stage 3.
            if (stageNum == 1)
            {
                return stage1;
            }
            else if (stageNum == 2)
            {
                return stage2;
            }
            else
            {
                return stage3;
            }
        }
        public static int getCurrentStageTimer()
        {
            return getStageTimer(currentStage);
        }

        //Add time to the current stage's timer if you want
        public static void addTime(int t)
        {
            // Time added during stage 1 or 2 always applies; stage 3 accepts it only before done
            // is set.
            if (currentStage == 1)
            {
                stage1 += t;
            }
            else if (currentStage == 2)
            {
                stage2 += t;
            }
            else
            {
                if (!done)
                {
                    stage3 += t;
                }
            }
        }

        /// <summary>
        /// Records the player's health at the moment of the call, even when done is set to false.
        /// </summary>
        public static void setDone(bool done)
        {
            EvacuationTimer.done = done;
            playerHealthAtFinish = Player.getHealth();
        }

        public static Boolean isDone()
        {
            return done;
        }

        public static int getStageNumber()
        {
            return currentStage;
        }

        //Name of the timer, depends on the stage
        private static char[] currentTimerName;
        public static char[] getTimerName()
        {
            return currentTimerName;
        }

        /// <summary>
        /// index is zero-based (stage - 1), and levelIndex must be one of the ten levels filled by
        /// loadTimerNames.
        /// </summary>
        public static char[] getTimerName(int index)
        {
            return timerNames[levelIndex][index];
        }

        //Array needed for the string to texture conversions
        private static char[] largeTimerString = new char[5];
        private static char[] smallTimerString = new char[4];
        //Used by the timeLabel  
        public static void draw(float alpha)
        {
            // Only the minutes and seconds parts are used. For example, 125000 ms gives 2 minutes
            // 5 seconds and builds " 2:05", and 754000 ms builds "12:34".
            TimeSpan t = TimeSpan.FromMilliseconds(drawInt);
            int minutes = t.Minutes;
            int seconds = t.Seconds;

            //Construct the timer string
            if (minutes / 10 > 0)
            {
                //Tens digit, then the ones are left
                largeTimerString[0] = (char)((minutes / 10) + '0');
                minutes %= 10;
            }
            else
            {
                //No leading zero, use a blank
                largeTimerString[0] = ' ';
            }
            // minutes is a single digit here either way: the ones digit after the modulo, or the
            // whole value when it is below ten.
            largeTimerString[1] = (char)(minutes + '0');
            largeTimerString[2] = ':';
            //Some wacky integer math to get the tens digit for the seconds
            //Always a tens digit for the seconds, even when it is zero
            int seconds10 = seconds / 10;
            largeTimerString[3] = (char)(seconds10 + '0');
            // Subtracting the tens times ten leaves the ones digit, so 47 seconds gives 4 and 7.
            largeTimerString[4] = (char)((seconds - (seconds10 * 10)) + '0');

            //Construct the smaller length timer string
            smallTimerString[0] = largeTimerString[1];
            // The short form drops the leading blank slot, so a clock under ten minutes is drawn
            // as four characters and stays centred.
            smallTimerString[1] = largeTimerString[2];
            smallTimerString[2] = largeTimerString[3];
            smallTimerString[3] = largeTimerString[4];

            // Lowering blue by flashAmount tints the readout yellow during a pulse; the result is
            // scaled by the caller's alpha.
            Color fadeColor = new Color(1f, 1f, 1f-flashAmount) * alpha;

            //Only use the small params when needed
            StringToSmallTexture.drawCentered(getTimerName(), 1f, false, loc, fadeColor);

            // Unlimited mode shows the best kill count at 0.75 scale in place of the clock.
            if (unlimitedMode)
            {
                StringToLargeTexture.drawCentered(maxBestScoreText, .75f, new Vector2(loc.X, loc.Y - 30 + 1), false, fadeColor);
            }
            else if (levelIndex == 7)
            {
                //Final stand level
                StringToLargeTexture.drawCentered(noTimerString, 1f, new Vector2(loc.X, loc.Y - 30 + 6), false, fadeColor);
            }
            else if (largeTimerString[0] == ' ')
            {
                StringToLargeTexture.drawCentered(smallTimerString, 1f, new Vector2(loc.X, loc.Y - 30 + 6), false, fadeColor);
            }
            else
            {
                StringToLargeTexture.drawCentered(largeTimerString, 1f, new Vector2(loc.X, loc.Y - 30 + 6), false, fadeColor);
            }

            //Draw the scrolling window "X complete! Commencing Y timer!
            if (completeAlpha > 0f && !unlimitedMode)
            {
                // a is completeAlpha clamped to 0..1 and sets both text scale and slide offset. At
                // a = 0 the text sits 600 units right of and 300 below its resting point at x 484,
                // and it arrives as a reaches 1. Each line is drawn twice: a black copy 3 units up
                // and left at 85% strength as a shadow, then the white text.
                float a = Math.Max(0f, Math.Min(1f, completeAlpha));

                // Finishing stage three shows a single summary line instead of a stage name.
                if (done)
                {
                   StringToLargeTexture.drawCentered(allObjectivesCompletedString, a, new Vector2(484f - 3 + ((1f - a) * 600), ScreenConstants.CENTER_Y - 3 + ((1f - a) * 300)), false, Color.Black * (.85f* completeAlpha * alpha));
                   StringToLargeTexture.drawCentered(allObjectivesCompletedString, a, new Vector2(484f - 0 + ((1f - a) * 600), ScreenConstants.CENTER_Y + 0 + ((1f - a) * 300)), false, Color.White * (completeAlpha * alpha));
                }
                else if (currentStage > 1)
                {
                    //Draw old timer, current has started
                    int spot;
                    if (done)
                    {
                        spot = currentStage - 1;
                    }
                    else
                    {
                        // currentStage has already advanced, so the finished stage's name is two
                        // below it in zero-based terms.
                        spot = currentStage - 2;
                    }

                    StringToLargeTexture.drawCentered(timerNames[levelIndex][spot], a, new Vector2(484f - 3 + ((1f - a) * 600), ScreenConstants.CENTER_Y + 50 - 3 + ((1f - a) * 300)), false, Color.Black * (.85f*completeAlpha * alpha));
                    StringToLargeTexture.drawCentered(timerNames[levelIndex][spot], a, new Vector2(484f - 0 + ((1f - a) * 600), ScreenConstants.CENTER_Y + 50 - 0 + ((1f - a) * 300)), false, Color.White * (completeAlpha * alpha));
                    StringToLargeTexture.drawCentered(completeString, a, new Vector2(484f - 3 + ((1f - a) * 600), ScreenConstants.CENTER_Y - 3 + ((1f - a) * 300)), false, Color.Black * (.85f*completeAlpha * alpha));
                    StringToLargeTexture.drawCentered(completeString, a, new Vector2(484f - 0 + ((1f - a) * 600), ScreenConstants.CENTER_Y + 0 + ((1f - a) * 300)), false, Color.White * (completeAlpha * alpha));
                }
                else
                {
                    //Only game start
                    int spot = 0;

                    // Before any stage ends, the banner introduces the first objective with its
                    // label beneath it.
                    StringToLargeTexture.drawCentered(timerNames[levelIndex][spot], a, new Vector2(484f - 3 + ((1f - a) * 600), ScreenConstants.CENTER_Y - 3 + ((1f - a) * 300)), false, Color.Black * (.85f*completeAlpha * alpha));
                    StringToLargeTexture.drawCentered(timerNames[levelIndex][spot], a, new Vector2(484f - 0 + ((1f - a) * 600), ScreenConstants.CENTER_Y + 0 + ((1f - a) * 300)), false, Color.White * (completeAlpha * alpha));

                    StringToLargeTexture.drawCentered(currentObjectiveString, a, new Vector2(484f - 3 + ((1f - a) * 600), ScreenConstants.CENTER_Y + 50 - 3 + ((1f - a) * 300)), false, Color.Black * (.85f*completeAlpha * alpha));
                    StringToLargeTexture.drawCentered(currentObjectiveString, a, new Vector2(484f - 0 + ((1f - a) * 600), ScreenConstants.CENTER_Y + 50 - 0 + ((1f - a) * 300)), false, Color.White * (completeAlpha * alpha));
                }
            }

            // In unlimited mode this block runs every frame, but with failAlpha at 0 the text has
            // zero scale and zero colour.
            if (failAlpha > 0f || unlimitedMode)
            {
                float a = Math.Max(0f, Math.Min(1f, failAlpha));
                //Find the right current stage
                int spot = currentStage - 1;

                // Outside unlimited mode, the stage in progress when timing stopped is shown as
                // aborted, and its text pulses red through redFlashAmount.
                if (!unlimitedMode)
                {
                    StringToLargeTexture.drawCentered(timerNames[levelIndex][spot], a, new Vector2(484f - 3 + ((1f - a) * 600), ScreenConstants.CENTER_Y - 3 + ((1f - a) * 300)), false, Color.Black * (.85f * failAlpha * alpha));
                    StringToLargeTexture.drawCentered(timerNames[levelIndex][spot], a, new Vector2(484f - 0 + ((1f - a) * 600), ScreenConstants.CENTER_Y + 0 + ((1f - a) * 300)), false, new Color(1f, 1f - redFlashAmount, 1f - redFlashAmount) * (failAlpha*alpha));

                    StringToLargeTexture.drawCentered(abortingObjectiveString, a, new Vector2(484f - 3 + ((1f - a) * 600), ScreenConstants.CENTER_Y + 50 - 3 + ((1f - a) * 300)), false, Color.Black * (.85f*failAlpha * alpha));
                    StringToLargeTexture.drawCentered(abortingObjectiveString, a, new Vector2(484f - 0 + ((1f - a) * 600), ScreenConstants.CENTER_Y + 50 - 0 + ((1f - a) * 300)), false, new Color(1f, 1f - redFlashAmount, 1f - redFlashAmount) * (failAlpha*alpha));
                }
                else
                {
                    StringToLargeTexture.drawCentered(unlimitedCompleteString, a, new Vector2(484f - 3 + ((1f - a) * 600), ScreenConstants.CENTER_Y + 50 - 3 + ((1f - a) * 300)), false, Color.Black * (.85f * failAlpha * alpha));
                    StringToLargeTexture.drawCentered(unlimitedCompleteString, a, new Vector2(484f - 0 + ((1f - a) * 600), ScreenConstants.CENTER_Y + 50 - 0 + ((1f - a) * 300)), false, new Color(1f, 1f - redFlashAmount, 1f - redFlashAmount) * (failAlpha * alpha));
                }
            }
        }

        /// <summary>
        /// Called by update when stage three expires; unlike the bool overload, it can only set
        /// done to true.
        /// </summary>
        public static void setDone()
        {
            done = true;
            playerHealthAtFinish = Player.getHealth();
        }
    }
}
