using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// The pause menu over a mission, pushed by PlayingGame when PAUSE or PAUSE2 is pressed. It is
    /// see-through, so the mission is drawn beneath it, and it does not update its prior state, so
    /// the mission stands still while it shows. Its type is not PlayingGame, so GameManager shows
    /// the mouse for its items. Whoever pushes it calls reset() first.
    /// </summary>
    class PauseMenu : GameState
    {
        /// <summary>
        /// The item indices PauseMenuItem and DynamicPauseMenuItem label; 2 and 3 are the Sound
        /// and Music bars, which act on their own.
        /// </summary>
        private const int RESUME = 0, RESTART = 1, ABORT = 4;

        private static PauseMenu instance;
        private Menu menu;

        public static PauseMenu getInstance()
        {
            if (instance == null)
                instance = new PauseMenu();
            return instance;
        }

        private PauseMenu()
        {
            seeThrough = true;
            menu = new Menu();
        }

        /// <summary>
        /// Builds the items afresh, so the bars show the current volumes and Resume is selected,
        /// and pauses the mission's sounds and its transmission.
        /// </summary>
        public override void reset()
        {
            menu.init(false, RESUME, new Vector2(640, 480), 60f, true);
            PauseMenuItem resume = new PauseMenuItem();
            resume.init(menu, RESUME);
            menu.addMenuItem(resume);
            for (int i = RESTART; i <= ABORT; i++)
            {
                DynamicPauseMenuItem item = new DynamicPauseMenuItem();
                item.init(menu, i);
                menu.addMenuItem(item);
            }
            XACTAudio.pauseAll();
        }

        /// <summary>
        /// Up and down move through the items, left and right change the selected bar. Select
        /// chooses the selected item, a click the item under the mouse, and PAUSE or PAUSE2 Resume.
        /// </summary>
        public override void update(int milliseconds)
        {
            Controller controller = Controller.getController1();
            menu.update(milliseconds);
            if (controller.buttonPressed(ControllerButton.VERTICAL_MENU_NEXT))
                menu.moveToNextItem();
            else if (controller.buttonPressed(ControllerButton.VERTICAL_MENU_PREV))
                menu.moveToPrevItem();
            else if (controller.buttonPressed(ControllerButton.HORIZONTAL_MENU_NEXT))
                menu.getSelectedItem().increaseItemValue();
            else if (controller.buttonPressed(ControllerButton.HORIZONTAL_MENU_PREV))
                menu.getSelectedItem().decreaseItemValue();

            int chosen = -1;
            if (controller.buttonPressed(ControllerButton.PAUSE) || controller.buttonPressed(ControllerButton.PAUSE2))
                chosen = RESUME;
            else if (controller.buttonPressed(ControllerButton.SELECT))
                chosen = menu.getSelectedIndex();
            else if (controller.buttonPressed(ControllerButton.MENU_SELECT))
                for (int i = 0; i < menu.count(); i++)
                    if (menu.getItem(i).mouseHoveringOver)
                    {
                        menu.setSelection(i);
                        chosen = i;
                    }
            choose(chosen);
        }

        /// <summary>
        /// Resume goes back to the mission, Restart builds it again from its beginning, and Abort
        /// returns to the level selection. Other indices do nothing.
        /// </summary>
        private void choose(int index)
        {
            if (index != RESUME && index != RESTART && index != ABORT)
                return;

            // Settling with Resume selected contracts a changed bar, which saves the settings.
            menu.setSelection(RESUME);
            menu.updateUntilSettled();
            gameStates.Remove(this);
            if (index == RESUME)
            {
                XACTAudio.unPauseAll();
                return;
            }

            // The paused sounds and transmission end with the run, and a transmission may have
            // left the in-game sounds dimmed.
            XACTAudio.stopAllActivity();
            SoundControl.normalizeInGameAudio();
            if (index == RESTART)
            {
                PlayingGame.getInstance().reset();
            }
            else
            {
                gameStates.Remove(PlayingGame.getInstance());
                LevelSelection.getInstance().reset();
                gameStates.Add(LevelSelection.getInstance());
            }
        }

        public override void draw(int milliseconds)
        {
            Image.drawCentered("blank", ScreenConstants.CENTER_OF_SCREEN, ScreenConstants.FULL_SCREEN, 0f, Color.Black * 0.6f);
            menu.draw(1f);
        }
    }
}
