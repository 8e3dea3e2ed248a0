/*
 * Runs the upgrade, sell and cancel menu for the tower on the tile chosen by a TileSelector.
 * setActive(true) captures that tile's tower, points the two price items at it and advances the
 * menu 100 frames. handleInput then acts on the selection, changing money, the tower list, the
 * tile and TurretManagement.state. update fades internalAlpha by 0.05 per frame and anchors the
 * menu to the tile. draw renders the menu and its scroll arrows, scaled by both alphas.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    /// <summary>
    /// On-board menu opened on a placed tower, offering upgrade, sell and cancel entries next to the
    /// selected tile.
    /// </summary>
    class UpgradeSellMenuInterface : MenuInterface
    {
        Menu onBoardSelectionMenu, towerStatsMenu;

        private readonly Vector2 buyMenuReferenceLocation = new Vector2(930f, 170f);

        /// <summary>
        /// Static and loaded on first construction, then shared by every instance.
        /// </summary>
        private static ImageInfo arrowImage;

        private float internalAlpha;

        /// <summary>
        /// Reset to 0 on each vertical step and on every update while inactive.
        /// </summary>
        private float relativeMouseYMovementDuringMenus;

        TileSelector selector;

        List<Tower> inGameTowers;

        Tower towerBeingEdited;

        public UpgradeSellMenuInterface()
        {
            if (arrowImage == null)
                arrowImage = Image.getImageInfo("arrowDown");
        }

        public void init(TileSelector ts, List<Tower> towers)
        {
            base.init();
            // With false, setActive touches neither selector nor the menu, so it can run before
            // they are assigned.
            setActive(false);

            relativeMouseYMovementDuringMenus = 0f;

            internalAlpha = 0f;

            selector = ts;
            inGameTowers = towers;

            onBoardSelectionMenu = new ScrollMenu();
            towerStatsMenu = new ScrollMenu();

            ((ScrollMenu)onBoardSelectionMenu).init(1.02f, new Vector2(400, 400), 35f, true);

            // Items 0, 1 and 2 are UPGRADE, SELL and CANCEL; setActive depends on the first two
            // being the items that take the tower.
            UpgradeSellMenuItem menuItem = new UpgradeSellMenuItem();
            menuItem.init(onBoardSelectionMenu, 0, UpgradeSellMenuItemType.UPGRADE);
            onBoardSelectionMenu.addMenuItem(menuItem);

            menuItem = new UpgradeSellMenuItem();
            menuItem.init(onBoardSelectionMenu, 1, UpgradeSellMenuItemType.SELL);
            onBoardSelectionMenu.addMenuItem(menuItem);

            menuItem = new UpgradeSellMenuItem();
            menuItem.init(onBoardSelectionMenu, 2, UpgradeSellMenuItemType.CANCEL);
            onBoardSelectionMenu.addMenuItem(menuItem);
        }

        public override void handleInput()
        {
            if (!isActive())
                return;

            // Covers an active menu opened on a tile with no tower, as setActive copies whatever
            // turretOnTile holds.
            if (towerBeingEdited == null)
                return;

            relativeMouseYMovementDuringMenus += Controller.getController1().getRelativeMouseMovement().Y;
            Controller.getController1().unMoveMouse();

            // Both menus step together to keep their selections aligned; the cue plays only when
            // the on-board selection actually moves.
            if (Controller.getController1().buttonPressed(ControllerButton.VERTICAL_MENU_NEXT))
            {
                if (onBoardSelectionMenu.moveToNextItem())
                    XACTAudio.playCue("miniMenuMove");

                towerStatsMenu.moveToNextItem();
                relativeMouseYMovementDuringMenus = 0f;
            }
            if (Controller.getController1().buttonPressed(ControllerButton.VERTICAL_MENU_PREV))
            {
                if (onBoardSelectionMenu.moveToPrevItem())
                    XACTAudio.playCue("miniMenuMove");

                towerStatsMenu.moveToPrevItem();
                relativeMouseYMovementDuringMenus = 0f;
            }
            if (Controller.getController1().buttonPressed(ControllerButton.SELECT) || Controller.getController1().buttonPressed(ControllerButton.MENU_SELECT))
            {
                UpgradeSellMenuItem menuItem = (UpgradeSellMenuItem)(onBoardSelectionMenu.getSelectedItem());

                if (menuItem.getType() == UpgradeSellMenuItemType.UPGRADE)
                {
                    // Requires enough money and a level below 3; otherwise nothing happens and the
                    // menu stays open.
                    if (Player.getMoney() >= towerBeingEdited.getUpgradePrice() && towerBeingEdited.getLevel() < 3)
                    {
                        TurretManagement.state = TurretManagementState.MOVEMENT;
                        setActive(false);
                        Player.subtractMoney(towerBeingEdited.getUpgradePrice());
                        towerBeingEdited.upgradeLevel();
                    }
                }
                else if (menuItem.getType() == UpgradeSellMenuItemType.SELL)
                {
                    // Four explosions, one per quarter arc, surround the tile.
                    ParticleEffectManager.doEffect(ParticleEffectType.TOWER_SELL_EXPLOSION, towerBeingEdited.getTile().center, MathHelper.Pi, MathHelper.Pi + MathHelper.PiOver2);
                    ParticleEffectManager.doEffect(ParticleEffectType.TOWER_SELL_EXPLOSION, towerBeingEdited.getTile().center, MathHelper.PiOver2, MathHelper.Pi);
                    ParticleEffectManager.doEffect(ParticleEffectType.TOWER_SELL_EXPLOSION, towerBeingEdited.getTile().center, 0, MathHelper.PiOver2);
                    ParticleEffectManager.doEffect(ParticleEffectType.TOWER_SELL_EXPLOSION, towerBeingEdited.getTile().center, 2f * MathHelper.Pi - MathHelper.PiOver2, 2f * MathHelper.Pi);

                    Player.addMoneyFromTowerSale(towerBeingEdited.getSellPrice());

                    // These tower types have audio that is stopped before the tower goes back to
                    // the pool.
                    if (towerBeingEdited.GetType() == typeof(VoltBolter))
                        ((VoltBolter)towerBeingEdited).stopAudio();

                    if (towerBeingEdited.GetType() == typeof(HeatRay))
                        ((HeatRay)towerBeingEdited).stopAudio();

                    // The tower leaves the list and the pool first, but towerBeingEdited still
                    // refers to it, and the lines below use it to reach and clear its tile.
                    inGameTowers.Remove(towerBeingEdited);
                    ObjectPool.returnObject(towerBeingEdited);
                    setActive(false);
                    TurretManagement.state = TurretManagementState.MOVEMENT;

                    towerBeingEdited.getTile().state.status = TileState.TileStatus.FREE;
                    towerBeingEdited.getTile().turretOnTile = null;

                    XACTAudio.playCue("menuCancel");
                }
                else
                {
                    setActive(false);
                    TurretManagement.state = TurretManagementState.MOVEMENT;
                }
            }

            // Closes without setting TurretManagement.state, unlike the select paths.
            if (Controller.getController1().buttonPressed(ControllerButton.CANCEL))
            {
                setActive(false);
                XACTAudio.playCue("tabSwipe");
            }
        }

        public override void update(int milliseconds)
        {
            if (!isActive())
            {
                // Fading out resets the mouse accumulator, and the last reference location is
                // kept, so the menu fades where it was.
                internalAlpha = Math.Max(0f, internalAlpha - 0.05f);
                relativeMouseYMovementDuringMenus = 0f;
            }
            else
            {
                internalAlpha = Math.Min(1f, internalAlpha + 0.05f);
                // While active, the menu follows the selected tile's centre.
                onBoardSelectionMenu.setReferenceLocation(selector.selectedTile().center);
            }

            onBoardSelectionMenu.update(milliseconds);
        }

        public override void draw(float externalAlpha)
        {
            if (externalAlpha <= 0f || internalAlpha <= 0f)
                return;

            onBoardSelectionMenu.draw(externalAlpha * internalAlpha);

            Vector2 referenceLocation = onBoardSelectionMenu.getReferenceLocation();

            float sideAmount = 140f;

            // Arrows sit 140 to the right of the menu, or 140 to the left when it is within 300 of
            // Board.RIGHT_EDGE.
            if (referenceLocation.X >= Board.RIGHT_EDGE - 300f)
                sideAmount = -sideAmount;

            // The down arrow shows while a later item exists, and the up arrow, rotated by π,
            // while an earlier one does. Each gets a half-alpha black copy offset by 2 drawn
            // beneath the white one.
            if (onBoardSelectionMenu.getSelectedIndex() < onBoardSelectionMenu.menuItems.Count - 1)
            {
                Image.drawCentered(arrowImage, new Vector2(referenceLocation.X + sideAmount - 2f, referenceLocation.Y - 32f), new Vector2(19.5f, 12f), 0f, Color.Black * (0.5f * internalAlpha * externalAlpha));
                Image.drawCentered(arrowImage, new Vector2(referenceLocation.X + sideAmount, referenceLocation.Y - 30f), new Vector2(19.5f, 12f), 0f, Color.White * (internalAlpha * externalAlpha));
            }
            
            if (onBoardSelectionMenu.getSelectedIndex() > 0)
            {
                Image.drawCentered(arrowImage, new Vector2(referenceLocation.X + sideAmount - 2f, referenceLocation.Y + 28f), new Vector2(19.5f, 12f), MathHelper.Pi, Color.Black * (0.5f * internalAlpha * externalAlpha));
                Image.drawCentered(arrowImage, new Vector2(referenceLocation.X + sideAmount, referenceLocation.Y + 30f), new Vector2(19.5f, 12f), MathHelper.Pi, Color.White * (internalAlpha * externalAlpha));
            }
        }

        public override void setActive(bool active)
        {
            // The mouse is moved to the tile only on an inactive-to-active change, not on repeated
            // activation.
            if (active && this.active != active)
                selector.setMouseToTileLocation();

            if (active)
            {
                // May be null when the tile has no tower; handleInput returns early in that case.
                towerBeingEdited = selector.selectedTile().turretOnTile;

                // The two items that show the tower's prices, upgrade and sell, are pointed at it.
                for (int i = 0; i < 2; i++)
                    ((UpgradeSellMenuItem)onBoardSelectionMenu.getItem(i)).setTowerToShowStatsOn(towerBeingEdited);

                // Every opening starts on UPGRADE.
                onBoardSelectionMenu.setSelection(0);

                // Advances the menu 100 frames of 16 ms, about 1.6 s, so its animation has settled
                // before the first draw.
                for (int i = 0; i < 100; i++)
                    onBoardSelectionMenu.update(16);
            }

            base.setActive(active);
        }
    }
}
