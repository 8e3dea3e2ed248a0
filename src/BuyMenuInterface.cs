/*
 * Runs the tower buy menu: a scrolling list of tower choices drawn at the selected board tile,
 * plus a stats list in a panel at the right that is moved in step with it. The constructor builds
 * one template of each of the eight tower kinds, and init must then run before any other call,
 * because it creates both menus and fills them with only the towers the level number unlocks. Each
 * frame, handleInput reads next, previous, buy and cancel while active. update fades the menu and
 * each template's range preview in or out. draw shows the range preview, the tile menu with its
 * arrows, and the stats menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spoids
{
    class BuyMenuInterface : MenuInterface
    {
        /// <summary>
        /// Menu drawn at the selected tile; its selected item decides which template is bought and
        /// whose range is previewed.
        /// </summary>
        Menu onBoardTowerSelectionMenu;
        /// <summary>
        /// Moved together with the tile menu in handleInput, so its selected index mirrors that
        /// menu's as long as both hold the same items.
        /// </summary>
        Menu towerStatsMenu;

        /// <summary>
        /// Fade level from 0 to 1, moved by 0.05 per update. draw returns early at 0, and the menus
        /// stop updating once it reaches 0.
        /// </summary>
        float internalAlpha;

        /// <summary>
        /// Ramps between 0 and 1 in steps of 0.06 per update, up while active and down while
        /// inactive.
        /// </summary>
        float zoom;

        /// <summary>
        /// The list passed to init. After a successful buy, its last entry is taken to be the tower
        /// just created.
        /// </summary>
        List<Tower> inGameTowers;
        /// <summary>
        /// Menu templates that are never placed on the board; only their rangeAlpha is animated
        /// here.
        /// </summary>
        List<Tower> availableTurrets;
        /// <summary>
        /// Shared by all instances and loaded the first time a menu is constructed.
        /// </summary>
        static ImageInfo arrowImage;

        //calculate how much the mouse is moved relative to how long menus have been opening and closing
        float relativeMouseYMovementDuringMenus;

        RenderTarget2D descriptionMenuRenderTarget;

        readonly Vector2 buyMenuReferenceLocation = new Vector2(930, 170);

        /// <summary>
        /// Gives the tile the menu follows, and positions the mouse when the menu is activated.
        /// </summary>
        TileSelector selector;

        /// <summary>
        /// Builds the templates with null arguments in a fixed order. The order matters, because
        /// init unlocks entries by index, so the earlier entries here become available at lower
        /// levels.
        /// </summary>
        public BuyMenuInterface()
        {
            if (arrowImage == null)
            {
                arrowImage = Image.getImageInfo("arrowDown");
            }
            
            availableTurrets = new List<Tower>(8);

            descriptionMenuRenderTarget = XnaUtility.getNewRenderTarget();

            PulseLaser pl = new PulseLaser();
            pl.init(null, null, null);
            availableTurrets.Add(pl);

            BurstLauncher bl = new BurstLauncher();
            bl.init(null, null, null);
            availableTurrets.Add(bl);

            EMPGenerator emp = new EMPGenerator();
            emp.init(null, null, null);
            availableTurrets.Add(emp);

            RadarTower radar = new RadarTower();
            radar.init(null, null, null);
            availableTurrets.Add(radar);

            HomingMissileTower hom = new HomingMissileTower();
            hom.init(null, null, null);
            availableTurrets.Add(hom);

            BeamCannon cannon = new BeamCannon();
            cannon.init(null, null, null);
            availableTurrets.Add(cannon);

            VoltBolter volt = new VoltBolter();
            volt.init(null, null, null);
            availableTurrets.Add(volt);

            HeatRay heat = new HeatRay();
            heat.init(null, null, null);
            availableTurrets.Add(heat);
        }

        /// <summary>
        /// Recreates both menus on every call, so items from an earlier init are dropped.
        /// setActive(false) runs before the selector is assigned, which works because setActive
        /// uses the selector only when switching to active.
        /// </summary>
        public void init(TileSelector ts, List<Tower> turrets, int levelNumber)
        {
            setActive(false);

            relativeMouseYMovementDuringMenus = 0;

            internalAlpha = 0;
            zoom = 0;

            selector = ts;
            inGameTowers = turrets;

            onBoardTowerSelectionMenu = new ScrollMenu();
            ((ScrollMenu)onBoardTowerSelectionMenu).init(1.02f, new Vector2(400, 400), 35, true);

            towerStatsMenu = new ScrollMenu();
            ((ScrollMenu)towerStatsMenu).init(1.6f, new Vector2(945, 492), 125 * 2, false);

            // Unlocking by level: level 1 stops before index 3 (three towers), level 2 gives four,
            // and so on up to level 5, which gives seven. Any other level number, such as 6, adds
            // all eight.
            for (int i = 0; i < availableTurrets.Count; ++i)
            {
                if ((levelNumber == 1 && i >= 3) ||
                    (levelNumber == 2 && i >= 4) ||
                    (levelNumber == 3 && i >= 5) || 
                    (levelNumber == 4 && i >= 6) || 
                    (levelNumber == 5 && i >= 7))
                {
                    break; //don't add other turrets if they aren't "unlocked" yet
                }

                // The stats item and the tower item get the same index and template, so the two
                // menus stay aligned one to one.
                TowerStatsMenuItem statsItem = new TowerStatsMenuItem();
                statsItem.init(towerStatsMenu, i, availableTurrets[i]);

                towerStatsMenu.addMenuItem(statsItem);

                TowerMenuItem item = new TowerMenuItem();
                item.init(onBoardTowerSelectionMenu, i, availableTurrets[i]);

                onBoardTowerSelectionMenu.addMenuItem(item);
            }

            //LinkedList doesn't support backwards indexing, so we have to settle the menu to go to the end
            //this is lazy anyways as a settling effect should take place in these situations
            onBoardTowerSelectionMenu.setSelection(onBoardTowerSelectionMenu.count() - 1); //this will reset the locations
            onBoardTowerSelectionMenu.updateUntilSettled();
            onBoardTowerSelectionMenu.setSelection(0); //now go back to the start

        }



        /// <summary>
        /// Does nothing while inactive, so input is read only while the menu is open.
        /// </summary>
        public override void handleInput()
        {
            if (!isActive())
            {
                return;
            }

            // Adds up vertical mouse movement while the menu is open. Any keyed navigation resets
            // it to 0, and so does each update while inactive.
            relativeMouseYMovementDuringMenus += Controller.getController1().getRelativeMouseMovement().Y;

            Controller.getController1().unMoveMouse();//we don't do mouse camera movement in this area.  kind of a filthy hack

            // Only the tile menu's return value decides whether the move sound plays; the stats
            // menu's result is ignored.
            if (Controller.getController1().buttonPressed(ControllerButton.VERTICAL_MENU_NEXT))
            {
                if (onBoardTowerSelectionMenu.moveToNextItem())
                {
                    XACTAudio.playCue("miniMenuMove");
                }
                towerStatsMenu.moveToNextItem();

                relativeMouseYMovementDuringMenus = 0;
            }
            if (Controller.getController1().buttonPressed(ControllerButton.VERTICAL_MENU_PREV))
            {
                if (onBoardTowerSelectionMenu.moveToPrevItem())
                {
                    XACTAudio.playCue("miniMenuMove");
                }
                towerStatsMenu.moveToPrevItem();

                relativeMouseYMovementDuringMenus = 0;
            }

            // createSelectedTurret receives the template. On success, the code relies on the new
            // tower having been appended to the end of inGameTowers.
            if (Controller.getController1().buttonPressed(ControllerButton.BUY))
            {
                Tower t = ((TowerMenuItem)onBoardTowerSelectionMenu.getSelectedItem()).getCorrespondingTurret();

                if (TurretManagement.createSelectedTurret(t)) //if we don't have enough money to purchase or the selected space is an enemy spawn tile
                {
                    // Lets the new tower react to being bought, with the full tower list.
                    inGameTowers[inGameTowers.Count - 1].handleBuyAction(inGameTowers);

                    // Hands control to the placement state and closes this menu.
                    TurretManagement.state = TurretManagementState.MOVEMENT;

                    Player.vibrateFor(200);

                    //deactivate graphics (since in game update() might not deactivate graphics right away)
                    setActive(false);

                    // The four effects each cover a quarter-turn (π to 3π/2, π/2 to π, 0 to π/2,
                    // 3π/2 to 2π), which together make a full ring around the new tower's tile.
                    ParticleEffectManager.doEffect(ParticleEffectType.TOWER_BUILD_EXPLOSION, inGameTowers[inGameTowers.Count - 1].getTile().center, (float)Math.PI * 2f / 2f, (float)Math.PI * 3f / 2f);
                    ParticleEffectManager.doEffect(ParticleEffectType.TOWER_BUILD_EXPLOSION, inGameTowers[inGameTowers.Count - 1].getTile().center, (float)Math.PI * 1f / 2f, (float)Math.PI * 2f / 2f);
                    ParticleEffectManager.doEffect(ParticleEffectType.TOWER_BUILD_EXPLOSION, inGameTowers[inGameTowers.Count - 1].getTile().center, (float)Math.PI * 0f / 2f, (float)Math.PI * 1f / 2f);
                    ParticleEffectManager.doEffect(ParticleEffectType.TOWER_BUILD_EXPLOSION, inGameTowers[inGameTowers.Count - 1].getTile().center, (float)Math.PI * 3f / 2f, (float)Math.PI * 4f / 2f);

                }
                else
                {
                   // A failed buy only plays a sound; the menu stays open.
                   XACTAudio.playCue("menuMoveBad");
                }
            }

            // Cancel closes the menu. update then fades it out over the following frames.
            if (Controller.getController1().buttonPressed(ControllerButton.CANCEL))
            {
                setActive(false);
                XACTAudio.playCue("tabSwipe");
            }
        }

        /// <summary>
        /// Each call moves the fades one fixed step, whatever the milliseconds value. From 0,
        /// internalAlpha reaches 1 after 20 active updates, and the selected range preview reaches
        /// its 0.5 cap after 25.
        /// </summary>
        public override void update(int milliseconds)
        {
            if (!isActive())
            {
                //deactivate graphics
                internalAlpha = Math.Max(0, internalAlpha - 0.05f);

                //make sure all turrets are not drawn
                foreach (Tower t in availableTurrets)
                {
                    // While closed, every template's range preview fades out at 0.02 per update.
                    t.rangeAlpha = Math.Max(0, t.rangeAlpha - 0.02f);
                }

                zoom = Math.Max(0, zoom - 0.06f);

                // Clears the mouse accumulator so stale movement does not carry into the next
                // opening.
                relativeMouseYMovementDuringMenus = 0;
            }
            else
            {
                //activate graphics
                internalAlpha = Math.Min(1, internalAlpha + 0.05f);

                // The menu re-anchors to the selected tile every update, so it follows the
                // selector as it moves.
                onBoardTowerSelectionMenu.setReferenceLocation(selector.selectedTile().center);

                Tower selected = ((TowerMenuItem)onBoardTowerSelectionMenu.getSelectedItem()).getCorrespondingTurret();

                //make sure only selected turret is drawn
                selected.rangeAlpha = Math.Min(0.5f, selected.rangeAlpha + 0.02f);
               
                // Every template except the selected one fades its range, so changing the
                // selection crossfades one preview into the next.
                foreach (Tower t in availableTurrets)
                {
                    if (t != selected) //if this isn't the selected turret
                    {
                        t.rangeAlpha = Math.Max(0, t.rangeAlpha - 0.02f);
                    }
                }

                zoom = Math.Min(1, zoom + 0.06f);
            }

            // Keeps the menus animating while they fade out after closing, and stops once fully
            // transparent.
            if (internalAlpha > 0)
            {
                onBoardTowerSelectionMenu.update(milliseconds);
                towerStatsMenu.update(milliseconds);
            }
        }

        /// <summary>
        /// Clips the range drawing to the board inset by 30 on each side, then restores the full
        /// viewport and screen coordinates before drawing the menu itself.
        /// </summary>
        void drawOnBoardTowerMenuInterface(float externalAlpha)
        {
            XnaUtility.setViewPort(Board.LEFT_EDGE + 30, Board.RIGHT_EDGE - 30, Board.BOTTOM_EDGE + 30, Board.TOP_EDGE - 30);
            XnaUtility.setCoord(Board.LEFT_EDGE + 30, Board.RIGHT_EDGE - 30, Board.BOTTOM_EDGE + 30, Board.TOP_EDGE - 30);
            Tower selected = ((TowerMenuItem)onBoardTowerSelectionMenu.getSelectedItem()).getCorrespondingTurret();
            selected.drawRange();
            XnaUtility.setFullViewPort();
            XnaUtility.setCoord(ScreenConstants.LEFT_X, ScreenConstants.RIGHT_X, ScreenConstants.BOTTOM_Y, ScreenConstants.TOP_Y);

            onBoardTowerSelectionMenu.draw(internalAlpha);

            // An arrow at -30 in y appears while items remain after the selection. It is drawn
            // first as a 70% black shadow shifted by (-1.5, -1.5), then in white.
            if (onBoardTowerSelectionMenu.getSelectedIndex() < onBoardTowerSelectionMenu.menuItems.Count - 1)
            {
                Image.drawCentered(arrowImage, onBoardTowerSelectionMenu.getReferenceLocation() - new Vector2(1.5f, 31.5f), new Vector2(19.5f, 12), 0, Color.Black * 0.7f * internalAlpha);
                Image.drawCentered(arrowImage, onBoardTowerSelectionMenu.getReferenceLocation() - new Vector2(0, 30), new Vector2(19.5f, 12), 0, Color.White * internalAlpha);
            }
            // An arrow rotated by π at +30 in y appears while the selection is past the first
            // item, with the same shadow offset.
            if (onBoardTowerSelectionMenu.getSelectedIndex() > 0)
            {
                Image.drawCentered(arrowImage, onBoardTowerSelectionMenu.getReferenceLocation() + new Vector2(-1.5f, 28.5f), new Vector2(19.5f, 12), MathHelper.Pi, Color.Black * 0.7f * internalAlpha);
                Image.drawCentered(arrowImage, onBoardTowerSelectionMenu.getReferenceLocation() + new Vector2(0.0f, 30f), new Vector2(19.5f, 12), MathHelper.Pi, Color.White * internalAlpha);
            }

        }

        /// <summary>
        /// The panel's opacity is the product of the outer and inner fades, so either one at 0
        /// hides it.
        /// </summary>
        void drawTowerStatsMenuInterface(float externalAlpha)
        {
            towerStatsMenu.draw(externalAlpha * internalAlpha);
        }

        /// <summary>
        /// Skips all drawing when either fade is 0. The stats menu is drawn with the viewport and
        /// coordinates both set to x 905–1202 and y 70–600, so its coordinates map one to one onto
        /// that region, and then the full screen is restored.
        /// </summary>
        public override void draw(float externalAlpha)
        {
            if (internalAlpha <= 0 || externalAlpha <= 0)
            {
                return;
            }

            drawOnBoardTowerMenuInterface(externalAlpha);

            XnaUtility.setViewPort(905, 1202, 70, 600);
            XnaUtility.setCoord(905, 1202, 70, 600);
            drawTowerStatsMenuInterface(externalAlpha);
            XnaUtility.setFullViewPort();
            XnaUtility.setCoord(ScreenConstants.LEFT_X, ScreenConstants.RIGHT_X, ScreenConstants.BOTTOM_Y, ScreenConstants.TOP_Y);

            
            
        }

        /// <summary>
        /// Positions the mouse at the tile only on a change from inactive to active; repeated
        /// setActive(true) calls do not move it again.
        /// </summary>
        public override void setActive(bool stat)
        {
            if (stat && active != stat)
            {
                //position the selector where the spoid is
                selector.setMouseToTileLocation();
            }
            active = stat;
        }
    }
}
