/*
 * Keeps static shared references to the tile selector, the enemy and bullet arrays and the tower
 * list, and init must set them before any other method runs. While the state is MOVEMENT,
 * handleInput moves the selector each call. createSelectedTurret takes a pooled tower of the same
 * concrete type as a template tower, places it on the selected tile, charges the player and adds
 * it to the shared list. getTurretOnSelector then finds a tower through the tile status that
 * createSelectedTurret sets.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class TurretManagement
    {
        static TileSelector selector;
        static Enemy[] enemies;
        static List<Tower> turrets;
        static Bullet[] bullets;

        /// <summary>
        /// Gates input handling: handleInput only acts in MOVEMENT, which init sets as the starting
        /// state.
        /// </summary>
        public static TurretManagementState state;

        public static int availableTurretIndex;
        /// <summary>
        /// Set true after each successful purchase and cleared only by init in this class.
        /// </summary>
        public static bool newTurretBought;

        public static void init(TileSelector s, Enemy[] e, List<Tower> t, Bullet[] b)
        {
            selector = s;
            enemies = e;
            turrets = t;
            bullets = b;

            state = TurretManagementState.MOVEMENT;

            availableTurretIndex = 0;
            newTurretBought = false;
        }

        //- selector with keyboard and joystick controls
        static void handleMovementInput()
        {
            // Mouse and joystick control run before the button steps, so a button step is applied
            // on top of any pointer or stick movement in the same call.
            selector.mouseControl();
            selector.joystickControl();

            //selector left/right/up/down control
            //mouse, keyboard 'a'/'d'/'w'/'s', joystick use dpad 
            if (Controller.getController1().buttonPressed(ControllerButton.SELECTOR_LEFT))
                selector.left();
            // Each direction is tested on its own, so two buttons pressed together both move the
            // selector in one call.
            if (Controller.getController1().buttonPressed(ControllerButton.SELECTOR_RIGHT))
                selector.right();
            if (Controller.getController1().buttonPressed(ControllerButton.SELECTOR_DOWN))
                selector.down();
            if (Controller.getController1().buttonPressed(ControllerButton.SELECTOR_UP))
                selector.up();
        }

        public static void handleInput()
        {
            if (state == TurretManagementState.MOVEMENT)
                handleMovementInput();
        }

        public static bool createSelectedTurret(Tower t )
        {
            // Affordability is checked against the template's price, and debug builds skip the
            // check, so a purchase then always proceeds.
            if (t.getBuyPrice() > Player.getMoney() && !XnaUtility.isDebug())
                return false;

            Tower newTower = null;

            // Matching uses the exact runtime type, so a subclass of a listed tower type matches
            // none of the branches.
            Type typeOfTurret = t.GetType();

            if (typeOfTurret == typeof(PulseLaser))
            {
                // Every branch follows the same pattern: take an instance from the object pool,
                // then init it with the selected tile and the shared enemy and bullet arrays.
                PulseLaser pl = ((PulseLaser)ObjectPool.getObject(typeof(PulseLaser)));
                pl.init(selector.selectedTile(), enemies, bullets);
                newTower = pl;
            }
            else if (typeOfTurret == typeof(BurstLauncher))
            {
                BurstLauncher bl = ((BurstLauncher)ObjectPool.getObject(typeof(BurstLauncher)));
                bl.init(selector.selectedTile(), enemies, bullets);
                newTower = bl;
            }
            else if (typeOfTurret == typeof(EMPGenerator))
            {
                EMPGenerator emp = ((EMPGenerator)ObjectPool.getObject(typeof(EMPGenerator)));
                emp.init(selector.selectedTile(), enemies, bullets);
                newTower = emp;
            }
            else if (typeOfTurret == typeof(RadarTower))
            {
                RadarTower radar = ((RadarTower)ObjectPool.getObject(typeof(RadarTower)));
                radar.init(selector.selectedTile(), enemies, bullets);
                newTower = radar;
            }
            else if (typeOfTurret == typeof(HomingMissileTower))
            {
                HomingMissileTower homingMissileTower = ((HomingMissileTower)ObjectPool.getObject(typeof(HomingMissileTower)));
                homingMissileTower.init(selector.selectedTile(), enemies, bullets);
                newTower = homingMissileTower;
            }
            else if (typeOfTurret == typeof(VoltBolter))
            {
                VoltBolter voltBolter = ((VoltBolter)ObjectPool.getObject(typeof(VoltBolter)));
                voltBolter.init(selector.selectedTile(), enemies, bullets);
                newTower = voltBolter;
            }
            else if (typeOfTurret == typeof(BeamCannon))
            {
                BeamCannon beamCannon = ((BeamCannon)ObjectPool.getObject(typeof(BeamCannon)));
                beamCannon.init(selector.selectedTile(), enemies, bullets);
                newTower = beamCannon;
            }
            else if (typeOfTurret == typeof(HeatRay))
            {
                HeatRay heatRay= ((HeatRay)ObjectPool.getObject(typeof(HeatRay)));
                heatRay.init(selector.selectedTile(), enemies, bullets);
                newTower = heatRay;
            }

            // Marking the tile TURRETBASE is what lets getTurretOnSelector find this tower later.
            selector.selectedTile().state.status = TileState.TileStatus.TURRETBASE;
            selector.selectedTile().turretOnTile = newTower;

            // The amount charged is the new tower's own buy price, not the template's.
            Player.subtractMoney(newTower.getBuyPrice());

            turrets.Add(newTower);

            newTurretBought = true;

            return true;
        }

        /// <summary>
        /// Cycles the targeting priority: CLOSEST_TO_ENTRANCE, CLOSEST_TO_TURRET, CLOSEST_TO_EXIT,
        /// FASTEST, STRONGEST, WEAKEST, then back to CLOSEST_TO_ENTRANCE. WEAKEST and any other
        /// value fall through to CLOSEST_TO_ENTRANCE.
        /// </summary>
        static TurretPriority getNextPriority(TurretPriority tp)
        {
            if (tp == TurretPriority.CLOSEST_TO_ENTRANCE)
                return TurretPriority.CLOSEST_TO_TURRET;
            if (tp == TurretPriority.CLOSEST_TO_TURRET)
                return TurretPriority.CLOSEST_TO_EXIT;
            if (tp == TurretPriority.CLOSEST_TO_EXIT)
                return TurretPriority.FASTEST;
            if (tp == TurretPriority.FASTEST)
                return TurretPriority.STRONGEST;
            if (tp == TurretPriority.STRONGEST)
                return TurretPriority.WEAKEST;
            return TurretPriority.CLOSEST_TO_ENTRANCE;
        }

        // gets the turret based on the selector tile's position
        public static Tower getTurretOnSelector()
        {
            // The status check skips the list scan for tiles without a turret base.
            if(selector.selectedTile().state.status == TileState.TileStatus.TURRETBASE)
            {
                // Linear scan compares each tower's tile with the selected tile using == and
                // returns the first match.
                for(int i = 0; i < turrets.Count; i++)
                {
                    if (turrets[i].getTile() == selector.selectedTile())
                        return turrets[i];
                }
            }
            // Null when the tile has no turret base or no listed tower stands on it.
            return null;
        }
    }

}
