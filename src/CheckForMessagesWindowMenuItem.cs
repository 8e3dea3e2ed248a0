/*
 * Animates and draws a message-check panel that moves through three text states chosen by
 * displayTextIndex. State 2 shows the checking text with a bouncing load bar, 1 shows a download
 * bar filling to 100 percent, and 0 shows that nothing arrived. init must run before each use to
 * reset all state. update advances the phase from elapsed milliseconds, and isDone turns true one
 * second after the last phase ends. draw only reads the state that update has set.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Spoids
{
    class CheckForMessagesWindowMenuItem : MenuItem
    {
        /// <summary>
        /// Direction of the glow pulse: true raises glowAlpha toward 1, false lowers it toward 0.8.
        /// </summary>
        private bool raiseGlow;
        private float glowAlpha = 1.0F;
        private int displayTextIndex;
        private static char[][] displayMessages = { "No New Messages".ToCharArray(),
                                                    "Downloading".ToCharArray(),
                                                    "Checking for Messages".ToCharArray()
                                                  };

        private static char[][] numMessagesStrings = { "New Messages: 0".ToCharArray(),
                                                       "New Messages: 1".ToCharArray(),
                                                       "New Messages: 2".ToCharArray(),
                                                       "New Messages: 3".ToCharArray()
                                                     };

        private float barX;
        private float barWidth;
        private bool switchDirection;
        private float barMoveSpeed;

        private int numberOfNewMessages;
        private int numMessagesStringIndex;

        private int percentage;

        /// <summary>
        /// Milliseconds since the last reset. The 750 ms message counter, the 100 ms download start
        /// and the one-second hold all share it, and each sets it back to 0.
        /// </summary>
        private int timer;
        private int barBounces;
        private bool done;
        private bool holdFor1Second;

        public CheckForMessagesWindowMenuItem()
        {

        }

        public override void update(int milliseconds)
        {
            base.update(milliseconds);
            timer += milliseconds;

            if (holdFor1Second)
            {
                if (timer >= 1000)
                {
                    done = true;
                }
            }

            if (raiseGlow)
            {
                // The pulse steps 0.005 per update call, not per millisecond, so its speed follows
                // the frame rate; going from 1 down to 0.8 takes about 40 calls.
                glowAlpha = Math.Min(1, glowAlpha + 0.005F);
                if (glowAlpha == 1)
                {
                    raiseGlow = false;
                }
            }
            else
            {
                glowAlpha = Math.Max(0.8F, glowAlpha - 0.005F);
                if (glowAlpha == 0.8F)
                {
                    raiseGlow = true;
                }
            }

            if (displayTextIndex == 2)
            {
                // Every 750 ms the shown count rises by one until it equals numberOfNewMessages,
                // and the cue plays only on the first step up from 0. draw uses this count as an
                // index into numMessagesStrings, which holds texts for 0 to 3.
                if (timer >= 750)
                {
                    if (numMessagesStringIndex < numberOfNewMessages)
                    {
                        if (numMessagesStringIndex == 0)
                        {
                            XACTAudio.playCue("newMessage");
                        }
                        numMessagesStringIndex++;
                    }
                    timer = 0;
                }

                // The bar moves 2.75 per update between CENTER_X - 73.5 and CENTER_X + 73.5.
                // Starting from the center, the first leg to the right edge takes 27 updates (73.5
                // / 2.75, rounded up).
                if (switchDirection == false)
                {
                    if (barX < ScreenConstants.CENTER_X + 73.5F)
                    {
                        barX += barMoveSpeed;
                        if (barX >= ScreenConstants.CENTER_X + 73.5F)
                        {
                            switchDirection = true;
                        }
                    }
                }
                else
                {
                    if (barX > ScreenConstants.CENTER_X - 73.5F)
                    {
                        barX -= barMoveSpeed;
                        if (barX <= ScreenConstants.CENTER_X - 73.5F)
                        {
                            barBounces++;
                            switchDirection = false;
                            // A bounce is counted only at the left edge, so the scan ends on the
                            // bar's second arrival there.
                            if (barBounces == 2)
                            {
                                // With no messages, the panel shows the no-messages text and waits
                                // one second before done. With any messages, it moves to the
                                // download phase. In both cases the bar restarts at the center
                                // with zero width.
                                if (numberOfNewMessages == 0)
                                {
                                    displayTextIndex = 0;
                                    holdFor1Second = true;
                                    timer = 0;
                                }
                                else if (numberOfNewMessages > 0)
                                {
                                    displayTextIndex = 1;
                                }
                                barX = ScreenConstants.CENTER_X;
                                timer = 0;
                                barWidth = 0;
                            }
                        }
                    }
                }
            }
            else if (displayTextIndex == 1)
            {
                // timer is not reset when percentage rises. Once the first 100 ms have passed,
                // percentage climbs by one on every update call until it reaches 100, which starts
                // the one-second hold.
                if (timer >= 100 && percentage < 100)
                {
                    percentage++;
                    if (percentage == 100)
                    {
                        holdFor1Second = true;
                        timer = 0;
                    }
                }

                if (barWidth <= ScreenConstants.CENTER_X + 73.5F)
                {
                    // Width scales with percentage: at 50 percent it is 206.6 * 0.5 = 103.3.
                    barWidth = 206.6F * (percentage / 100.0F);
                }
            }
        }

        public void init(Menu m, int index, int numMesgs)
        {
            base.init(m, index);
            // Resets every field that update changes, so a reused item starts again in the
            // checking phase, with a 62.6-wide bar at the center and a count of zero.
            glowAlpha = 1;
            raiseGlow = false;
            displayTextIndex = 2;

            barX = ScreenConstants.CENTER_X;
            barWidth = 62.6F;
            switchDirection = false;
            barMoveSpeed = 2.75F;
            numberOfNewMessages = numMesgs;
            numMessagesStringIndex = 0;
            percentage = 0;
            barBounces = 0;
            done = false;
            holdFor1Second = false;
        }

        public bool isDone()
        {
            return done;
        }

        public override void draw(Vector2 pos, Color c)
        {
            if (c.A == 0)
            {
                return;
            }

            // The two LED strips sit at mirrored offsets, with the first rotated by Pi, and both
            // pulse with glowAlpha.
            Image.drawCentered("levelSelectMessageContainerLED", new Vector2(pos.X + 29, pos.Y + 101), new Vector2(210.6F, 31.5F), MathHelper.Pi, c * glowAlpha);
            Image.drawCentered("levelSelectMessageContainerLED", new Vector2(pos.X - 29, pos.Y - 101), new Vector2(210.6F, 31.5F), 0, c * glowAlpha);

            Image.drawCentered("levelSelectUnreadMessagesContainer", pos, new Vector2(384.6F, 215.3F), c);

            for (int a = 0; a < 5; a++)
            {
                Image.drawCentered("levelSelectCircleLED", new Vector2(pos.X + 130 + a * 4.5F, pos.Y + 97), new Vector2(3, 3), 0, c * glowAlpha);
                Image.drawCentered("levelSelectCircleLED", new Vector2(pos.X - 130 - a * 4.5F, pos.Y - 97), new Vector2(3, 3), 0, c * glowAlpha);
            }

            StringToLargeTexture.drawCentered(displayMessages[displayTextIndex], 0.8F, new Vector2(pos.X, pos.Y + 70), true, c);
            Image.drawCentered("loadBarContainer", new Vector2(pos.X, pos.Y - 40), new Vector2(191.3F, 9.3F), c);

            if (displayTextIndex == 2)
            {
                Image.draw("loadBarLED", new Vector2(barX - barWidth / 2, pos.Y - 24.7F), new Vector2(barWidth, 30.6F), c);
            }
            else if (displayTextIndex == 1)
            {
                // The last two vectors stay centered on 0.5: the start is 0.5 - p / 200 and the
                // width is p / 100. At 50 percent they are (0.25, 0) and (0.5, 1).
                Image.draw("loadBarFullLED", new Vector2(barX - barWidth / 2, pos.Y - 27), new Vector2(barWidth, 26), new Vector2(0.5F - percentage / 100.0F / 2, 0f), new Vector2(percentage / 100.0F, 1f), 0F, c);
                StringToSmallTexture.drawCentered(StringConstants.percentageToCharArray[percentage], 1, false, new Vector2(pos.X, pos.Y - 51), c);
            }

            StringToSmallTexture.drawCentered(numMessagesStrings[numMessagesStringIndex], 1, false, new Vector2(pos.X, pos.Y + 25), c);
        }
    }
}
