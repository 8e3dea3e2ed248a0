/*
 * Draws the in-game panel that lists up to three objectives with animated checkmarks, plus a kill
 * counter inside a spinning circle. update advances the fade, flash, checkmark and spin state once
 * per call, reading stage progress from EvacuationTimer and kills from Player. draw only renders
 * that state. The panel's opacity is internalAlpha, which moves toward 1 or 0 by 0.05 per update
 * depending on isActive, multiplied by the caller's externalAlpha. From level 8 on, only the first
 * objective is shown and the layout shifts. Unlimited mode replaces the list with one fixed row.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class LevelStatsMenuInterface : MenuInterface
    {
        private float internalAlpha;
        private static ImageInfo uiStatsCircleImage;
        private static ImageInfo blankImage;
        private float angle;

        private static char[] spoidsDestroyedText = "Spoids Destroyed".ToCharArray();

        private static char[] objectivesText = "Objectives".ToCharArray();
        private static char[] checkmarkBoxText = "[   ]".ToCharArray();
        private static char[] surviveText = "Destroy Spoids".ToCharArray();
        /// <summary>
        /// Checkmark images indexed by objective number.
        /// </summary>
        private static ImageInfo[] checkMarkImages = new ImageInfo[4];
        private static char[][] numbersText = { "1.".ToCharArray(), "2.".ToCharArray(), "3.".ToCharArray() };
        /// <summary>
        /// Animation progress for each objective, from 0 to 1, where 1 means the checkmark has
        /// landed.
        /// </summary>
        private float[] checkMarkAlphas;

        /// <summary>
        /// Pulse opacity for the objective in progress, bouncing between 0.25 and 1.
        /// </summary>
        private float currentObjectiveFlash = 1.0f;
        private bool increaseObjectiveFlash = false;

        /// <summary>
        /// Static digit buffer shared across instances, rewritten only when the kill count changes.
        /// </summary>
        private static char[] outputText = new char[10];
        private int oldKills;

        public LevelStatsMenuInterface()
        {
            internalAlpha = 0;

            active = true;

            // The images are static, so they load on the first construction and are shared by
            // every instance afterwards.
            if (uiStatsCircleImage == null)
            {
                uiStatsCircleImage = Image.getImageInfo("uiStatsCircle");
            }

            if (blankImage == null)
            {
                blankImage = Image.getImageInfo("blank");
            }

            if (checkMarkImages[0] == null)
            {
                checkMarkImages[0] = Image.getImageInfo("bronzeCheckmark");
                checkMarkImages[1] = Image.getImageInfo("silverCheckmark");
                checkMarkImages[2] = Image.getImageInfo("goldCheckmark");
                checkMarkImages[3] = Image.getImageInfo("platinumCheckmark");
            }

            checkMarkAlphas = new float[3];
            checkMarkAlphas[0] = 0.0f;
            checkMarkAlphas[1] = 0.0f;
            checkMarkAlphas[2] = 0.0f;

            // Starts the counter text at zero to match oldKills.
            StringConstants.getCharArray(0, ref outputText);

            oldKills = 0;
        }

        public override void update(int milliseconds)
        {
            if (isActive())
            {
                internalAlpha = Math.Min(1.0f, internalAlpha + 0.05f);
            }
            else
            {
                internalAlpha = Math.Max(0.0f, internalAlpha - 0.05f);
            }

            // A full pulse takes 60 updates: 30 steps of 0.025 down from 1 to 0.25, then 30 back
            // up.
            if (increaseObjectiveFlash)
            {
                currentObjectiveFlash = Math.Min(1.0f, currentObjectiveFlash + 0.025f);
                if (currentObjectiveFlash >= 1.0f)
                {
                    increaseObjectiveFlash = false;
                }
            }
            else
            {
                currentObjectiveFlash = Math.Max(0.25f, currentObjectiveFlash - 0.025f);
                if (currentObjectiveFlash <= 0.25f)
                {
                    increaseObjectiveFlash = true;
                }
            }


            for (int i = 0; i < 3; i++)
            {
                // Unlimited mode has no staged objectives, so no checkmark animates.
                if (PlayingGame.getInstance().unlimitedMode)
                    break;
                // Objective i counts as done once the stage number reaches i + 2 or the timer has
                // finished, so at stage 2 only objective 0 is checked.
                bool isChecked = EvacuationTimer.isDone() || (EvacuationTimer.getStageNumber() >= i + 2);

                if (isChecked)
                {
                    bool originalIsNotChecked = checkMarkAlphas[i] < 1.0f;
                    checkMarkAlphas[i] = Math.Min(1.0f, checkMarkAlphas[i] + 0.03f);
                    // Math.Min clamps to exactly 1.0, so this equality holds. Together with
                    // originalIsNotChecked it fires the burst only on the update where the alpha
                    // arrives, 34 updates after checking starts.
                    if (checkMarkAlphas[i] == 1.0f)
                    {
                        if (originalIsNotChecked)
                        {
                        // From level 8 on, the positions shift by 34, matching the 474 versus 440
                        // row starts in draw, and only the first objective gets a burst.
                        int loweredStart = Player.getLevelPlaying() < 8 ? 0 : 34;
                            if (i == 0)
                            {
                                ParticleEffectManager.doUIEffect(ParticleEffectType.OBJECTIVE_1_COMPLETE,
                                    new Vector2(1167, 463 - loweredStart), 0, MathHelper.TwoPi);
                            }
                            else if (i == 1 && Player.getLevelPlaying() < 8)
                            {
                                ParticleEffectManager.doUIEffect(ParticleEffectType.OBJECTIVE_2_COMPLETE,
                                    new Vector2(1167, 427 - loweredStart), 0, MathHelper.TwoPi);
                            }
                            else if(i == 2 && Player.getLevelPlaying() < 8)
                            {
                                ParticleEffectManager.doUIEffect(ParticleEffectType.OBJECTIVE_3_COMPLETE,
                                    new Vector2(1167, 391 - loweredStart), 0, MathHelper.TwoPi);
                            }
                        }
                    }
                }
            }

            // Rebuilding the digits only on change avoids regenerating the text every update.
            if (oldKills != Player.getNumKills())
            {
                oldKills = Player.getNumKills();
                StringConstants.getCharArray((uint)oldKills, ref outputText);
            }

            // The spin speeds up with kills: 500 kills gives 0.05 + 0.05 = 0.1 radians per update.
            // Subtracting 2π keeps angle bounded.
            angle += 0.05f + (oldKills * 0.0001f);
            if (angle > (float)(2.0f * Math.PI))
                angle -= (float)(2.0f * Math.PI);
        }

        public override void draw(float externalAlpha)
        {
            // Nothing is visible when either opacity is zero, so all text and image calls are
            // skipped.
            if (externalAlpha <= 0.0f || internalAlpha <= 0.0f)
            {
                return;
            }
            
            StringToLargeTexture.drawCentered(objectivesText, 1.0f, new Vector2(1052, 525), false, Color.White * (internalAlpha * externalAlpha));

            for (int i = 0; i < 3; i++)
            {
                // The objective in progress flashes, ones not yet reached (stage at most i) dim to
                // 0.2, and finished ones draw at full opacity. At stage 2, rows 0, 1 and 2 are
                // full, flashing and dimmed.
                bool shouldFlash = (!EvacuationTimer.isDone()) && (EvacuationTimer.getStageNumber() == i + 1);
                float alphaMultiplier = shouldFlash ? currentObjectiveFlash : (EvacuationTimer.getStageNumber() <= i ? 0.2f : 1.0f);
                // Unlimited mode draws a single fixed objective row at the 440 start, with an
                // empty box and no checkmark.
                if (PlayingGame.getInstance().unlimitedMode)
                {
                    if (i == 0)
                    {
                        float loweredStart = 440;
                        StringToSmallTexture.draw(numbersText[0], 1f, false, new Vector2(919, loweredStart - i * 36), Color.White * (internalAlpha * externalAlpha * alphaMultiplier));
                        StringToSmallTexture.draw(surviveText, 1f, false, new Vector2(942, loweredStart - i * 36), Color.White * (internalAlpha * externalAlpha * alphaMultiplier));
                        StringToSmallTexture.draw(checkmarkBoxText, 1, false, new Vector2(1146, loweredStart - i * 36), Color.White * (internalAlpha * externalAlpha * alphaMultiplier));
                    }
                    continue;
                }
                // From level 8 on, only row 0 is drawn. Each row sits 36 units from the one before
                // it.
                if (i == 0 || (i > 0 && Player.getLevelPlaying() < 8))
                {
                    float loweredStart = Player.getLevelPlaying() < 8 ? 474 : 440;
                    StringToSmallTexture.draw(numbersText[i], 1f, false, new Vector2(919, loweredStart - i * 36), Color.White * (internalAlpha * externalAlpha * alphaMultiplier));
                    StringToSmallTexture.draw(EvacuationTimer.getTimerName(i), 1f, false, new Vector2(942, loweredStart - i * 36), Color.White * (internalAlpha * externalAlpha * alphaMultiplier));
                    StringToSmallTexture.draw(checkmarkBoxText, 1, false, new Vector2(1146, loweredStart - i * 36), Color.White * (internalAlpha * externalAlpha * alphaMultiplier));

                    if (checkMarkAlphas[i] > 0.0f)
                    {
                        // A landed mark draws at 28.5 units. While animating, its size is 28.5
                        // divided by progress, so it shrinks in from 950 at 0.03. Its opacity is
                        // progress times 2.5, which is full by 0.4.
                        if (checkMarkAlphas[i] >= 1.0f)
                        {
                            Image.drawCentered(checkMarkImages[i],
                            new Vector2(1169.25f, loweredStart - i * 36 - 14.25f),
                            new Vector2(28.5f, 28.5f),
                            0, Color.White * (internalAlpha * externalAlpha * alphaMultiplier * Math.Min(1.0f, checkMarkAlphas[i] * 2.5f)));
                        }
                        else
                        {
                            Image.drawCentered(checkMarkImages[i],
                                new Vector2(1169.25f, loweredStart - i * 36 - 14.25f),
                                new Vector2(28.5f, 28.5f) / checkMarkAlphas[i],
                            0, Color.White * (internalAlpha * externalAlpha * alphaMultiplier * Math.Min(1.0f, checkMarkAlphas[i] * 2.5f)));
                        }
                    }
                }
            }


            // The kill block shifts by 15 units on levels from 8 on.
            StringToSmallTexture.draw(spoidsDestroyedText, 1, false, new Vector2(1001, 338 + (Player.getLevelPlaying() < 8 ? 0 : 15)), Color.White * (internalAlpha * externalAlpha));

            Image.drawCentered(uiStatsCircleImage, new Vector2(960, 324 + (Player.getLevelPlaying() < 8 ? 0 : 15)), new Vector2(65, 65), angle, Color.White * (internalAlpha * externalAlpha));

            // this method is better for a manual center than worrying about how many characters there are in the string for a more traditional center
            float centerWidthScale = 0.565f;
            // Longer counts get smaller scales: four digits use 0.49, five or more use 0.35.
            if (oldKills > 9999)
                centerWidthScale = 0.35f;
            else if (oldKills > 999)
                centerWidthScale = 0.49f;
            StringToLargeTexture.drawCentered(outputText, centerWidthScale, new Vector2(960, 335 + (Player.getLevelPlaying() < 8 ? 0 : 15)), false, Color.White * (internalAlpha * externalAlpha));

            float pixelWidth = 3.25f;
            float pixelBorderWidth = 0.75f;
            float playerKills = Player.getNumKills();

            // Four squares sit in a row above and below the circle center, at x offsets -6, -2, 2
            // and 6 from a 3.25 size plus a 0.75 gap. Square i lights white once kills exceed
            // 10^(i+1), so 11 kills lights the first square and 101 kills lights the second.
            for (int i = 0; i < 4; i++)
            {
                Image.drawCentered(blankImage, new Vector2(960, 324 + (Player.getLevelPlaying() < 8 ? 0 : 15)) + new Vector2(-1.5f * pixelWidth - 1.5f * pixelBorderWidth + i * (pixelWidth + pixelBorderWidth), 15), new Vector2(pixelWidth, pixelWidth), 0, (playerKills > Math.Pow(10, i + 1) ? Color.White : new Color(.04f, .2f, .353f)) * (externalAlpha * internalAlpha));
                Image.drawCentered(blankImage, new Vector2(960, 324 + (Player.getLevelPlaying() < 8 ? 0 : 15)) + new Vector2(-1.5f * pixelWidth - 1.5f * pixelBorderWidth + i * (pixelWidth + pixelBorderWidth), -15), new Vector2(pixelWidth, pixelWidth), 0, (playerKills > Math.Pow(10, i + 1) ? Color.White : new Color(.04f, .2f, .353f)) * (externalAlpha * internalAlpha));
            }
        }
    }
}
