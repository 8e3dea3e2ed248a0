/*
 * A pause-menu entry that widens when it is the selected item and narrows otherwise. For the Sound
 * and Music entries, it shows a volume bar and a percentage once it is fully wide. The menu calls
 * update each frame, and the current selection picks extend or contract. extend fades the bar in
 * only after the width snaps to 400. contract first fades the bar out and only then shrinks back
 * to 195. Volume edits from keys or mouse go through setVol straight into GameSettings and
 * XACTAudio, while GameSettings.save runs only when a contraction with pending edits reaches the
 * minimum width.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Spoids
{
    class DynamicPauseMenuItem : MenuItem
    {
        private static char[] soundArray = "Sound".ToCharArray();
        private static char[] musicArray = "Music".ToCharArray();
        private static char[] restartArray = "Restart".ToCharArray();
        private static char[] abortArray = "Abort".ToCharArray();

        private const string image = "levelSelectionBox";

        /// <summary>
        /// Menu indices this item recognises, compared against menuIndex throughout; Sound and
        /// Music widen whenever selected, Restart and Abort only while the public grow flag is set.
        /// </summary>
        private const int RESTART = 1, SOUND = 2, MUSIC = 3, ABORT = 4;

        private float minSize;
        private float extendedSize;
        private float currentSize;

        private LoadBar bar;
        /// <summary>
        /// Kept within 0..1 by the clamps in increaseItemValue and decreaseItemValue and by the
        /// mouse mapping; entries other than Sound and Music start at 0.
        /// </summary>
        private float volume;

        private float barAlpha;

        /// <summary>
        /// Set by every volume edit and cleared once contract saves, so a run of adjustments writes
        /// the settings a single time.
        /// </summary>
        private bool changesMade;

        public bool grow;

        public override void init(Menu m, int index)
        {
            base.init(m, index);

            minSize = 195f;
            extendedSize = 400f;

            currentSize = minSize;

            dynamic = true;
            
            width = minSize;
            height = 45f;

            barAlpha = 0f;
            changesMade = false;

            grow = false;

            // Sound and Music start from the stored volume so the bar and number match the current
            // settings.
            if (menuIndex == SOUND)
                volume = GameSettings.soundVolume;
            else if (menuIndex == MUSIC)
                volume = GameSettings.musicVolume;
            else
                volume = 0f;

            bar = new LoadBar(Vector2.Zero, 1f, new Vector2(190f, 35f), 20, true);

            // Filled to the starting volume at once so the first fade-in already shows the right
            // level.
            bar.update(1f, volume);
        }

        public override void update(int milliseconds)
        {
            base.update(milliseconds);

            // The bar is refreshed from volume only at full width, the only width at which extend
            // raises barAlpha.
            if(currentSize == extendedSize)
                bar.update(1f, volume);

            if (parentMenu.getSelectedIndex() == menuIndex)
            {
                if (menuIndex == SOUND || menuIndex == MUSIC)
                    extend();
                else if (menuIndex == RESTART || menuIndex == ABORT)
                    if (grow)
                        extend();
                    else
                        contract();
                else
                    contract();
            }
            else
                contract();

        }

        public override bool isMouseHoveringOver(Vector2 drawLocation, Vector2 mouseLocation)
        {
            // The hover area is a fixed span 135 wide centred on the draw location and height tall
            // above it; it ignores the current width, so the bar area to the right is not part of
            // it.
            if (mouseLocation.X >= drawLocation.X - 67.5f && mouseLocation.X <= drawLocation.X + 67.5f
                && mouseLocation.Y >= drawLocation.Y - height && mouseLocation.Y <= drawLocation.Y)
                return true;

            return false;
        }

        public override void handleMouseInput(Vector2 drawLocation, Vector2 mouseLocation)
        {
            // Clicks count only between X+85 and X+320. Anything left of X+128.85 sets the volume
            // to zero, and the rest is matched against 20 cells 9.6 wide.
            if (Controller.getController1().buttonPressing(ControllerButton.MENU_SELECT) &&
                mouseLocation.X >= drawLocation.X + 75f + 10f && mouseLocation.X <= drawLocation.X + 125f + 195f &&
                mouseLocation.Y >= drawLocation.Y - height && mouseLocation.Y <= drawLocation.Y)
            {
                if (mouseLocation.X < drawLocation.X + 75f + 53.85f)
                {
                    volume = 0f;
                    changesMade = true;
                    setVol();
                }
                else
                    for (int i = 0; i < 20; i++)
                        if (mouseLocation.X >= drawLocation.X + 125f + 9.6f * (i + 0.5f)
                            && mouseLocation.X <= drawLocation.X + 125f + 9.6f * (i + 1.5f))
                        {
                            volume = 0.05f * (i + 1);
                            changesMade = true;
                            setVol();
                            break;
                        }
            }
        }

        public override void draw(Vector2 pos, Color c)
        {
            char[] tempArray = null;
            if (menuIndex == SOUND)
                tempArray = soundArray;
            else if (menuIndex == MUSIC)
                tempArray = musicArray;
            else if (menuIndex == RESTART)
                tempArray = restartArray;
            else if (menuIndex == ABORT)
                tempArray = abortArray;

            StringToLargeTexture.drawCentered(tempArray, 0.9f, new Vector2(pos.X, pos.Y), false, c * 1f);
            
            // Drawing the same label twice more with colour scaled by hoverVisibilityAmount
            // brightens it by overdraw as hovering increases.
            if (hoverVisibilityAmount > 0f)
            {
                Color c2 = c * hoverVisibilityAmount;

                StringToLargeTexture.drawCentered(tempArray, 0.9f, new Vector2(pos.X, pos.Y), false, c2);
                StringToLargeTexture.drawCentered(tempArray, 0.9f, new Vector2(pos.X, pos.Y), false, c2);
            }

            if (menuIndex == SOUND || menuIndex == MUSIC)
                if (barAlpha > 0f)
                {
                    // Shows volume × 100 rounded, so 0.35 displays as 35. The bar is repositioned
                    // each draw because pos comes from the menu layout.
                    IntToTexture.draw((uint)Math.Round(volume * 100f), new Vector2(pos.X + 85f, pos.Y - 5f), 1f, false, c * barAlpha);
                    bar.position = new Vector2(pos.X + 125f, pos.Y);
                    bar.draw(c * barAlpha);
                }
        }

        /// <summary>
        /// Moves toward 400 in shrinking steps: +30 below 350, +10 below 375, +5 below 390, then a
        /// snap to 400. From 195 that is six steps of 30 to 375, three of 5 to 390, then the snap.
        /// barAlpha rises by 0.075 per call only after the snap.
        /// </summary>
        private void extend()
        {
            if (currentSize < extendedSize - 50f)
                currentSize += 30f;
            else if (currentSize < extendedSize - 25f)
                currentSize += 10f;
            else if (currentSize < extendedSize - 10f)
                currentSize += 5f;
            else
            {
                currentSize = extendedSize;

                if(barAlpha < 1f)
                    barAlpha +=0.075f;
            }

            width = currentSize;
        }

        /// <summary>
        /// Shrinks only once barAlpha has fallen to zero at 0.15 per call, so the bar never shows
        /// on a narrowing box. From 400, the first step of -200 lands on 200, and the next call
        /// falls to the last branch and sets 195.
        /// </summary>
        private void contract()
        {
            if (barAlpha <= 0f)
            {
                if (currentSize > minSize + 50f)
                    currentSize -= 200f;
                else if (currentSize > minSize + 25f)
                    currentSize -= 100f;
                else if (currentSize > minSize + 10f)
                    currentSize -= 50f;
                else
                {
                    // Saving here, at the minimum width, defers the file write until the item has
                    // fully closed.
                    if (changesMade)
                    {
                        commitChange();
                        changesMade = false;
                    }

                    currentSize = minSize;
                }

                width = currentSize = Math.Max(minSize, currentSize);
            }
            else
                barAlpha -= 0.15f;
        }

        /// <summary>
        /// Steps by 0.05, clamped to 1, and applies it to audio at once; decreaseItemValue mirrors
        /// this down to 0.
        /// </summary>
        public override void increaseItemValue()
        {
            volume = Math.Min(1f, volume + 0.05f);
            changesMade = true;
            setVol();
        }

        public override void decreaseItemValue()
        {
            volume = Math.Max(0f, volume - 0.05f);
            changesMade = true;
            setVol();
        }

        /// <summary>
        /// Only Sound and Music write settings and audio; for other indices the edit stays in the
        /// local volume.
        /// </summary>
        private void setVol()
        {
            if (menuIndex == MUSIC)
            {
                GameSettings.musicVolume = volume;
                XACTAudio.setMusicVolume(volume);
            }
            else if (menuIndex == SOUND)
            {
                GameSettings.soundVolume = volume;
                XACTAudio.setSoundVolume(volume);
            }
        }

        private void commitChange()
        {
            GameSettings.save();
        }
    }
}
