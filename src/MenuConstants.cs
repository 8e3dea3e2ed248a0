/*
 * Holds static lookup tables for menus: per-tower-type image and size data, and image names for
 * each targeting priority index. init fills both tables and must run once, at a point where images
 * can already be looked up by name, since each entry calls Image.getImageInfo. A second call
 * throws, because Dictionary.Add rejects duplicate keys.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// Bundles what a menu needs to show one tower type: a word image with its size and vertical
    /// offset, the title as characters, and a description image with its draw size.
    /// </summary>
    struct TowerTextureInfo
    {
        public ImageInfo menuTexture;
        public Vector2 menuTextureSize;
        public float menuTextureOffsetY;
        public char[] titleCharArray;
        public Vector2 titleTextureSize;
        public ImageInfo descriptionTexture;
        public Vector2 descriptionTextureSize;

        /// <summary>
        /// Image names are resolved to ImageInfo at construction, so the struct keeps the looked-up
        /// images rather than the names. titleText must be non-null, as ToCharArray is called on
        /// it.
        /// </summary>
        public TowerTextureInfo(string menuText, Vector2 menuTextSize, float menuOffset, string titleText,
            Vector2 titleTextSize, string descText, Vector2 descTextSize)
        {
            this.menuTexture = Image.getImageInfo(menuText);
            this.menuTextureSize = menuTextSize;
            this.menuTextureOffsetY = menuOffset;
            this.titleCharArray = titleText.ToCharArray();
            this.titleTextureSize = titleTextSize;
            this.descriptionTexture = Image.getImageInfo(descText);
            this.descriptionTextureSize = descTextSize;
        }
    }

    class MenuConstants
    {
        /// <summary>
        /// Keyed by the tower's exact Type, so a lookup with a subclass of a listed type finds no
        /// entry. The capacity of 10 covers the eight types added in init.
        /// </summary>
        public static Dictionary<Type, TowerTextureInfo> towerTextureInfo = new Dictionary<Type, TowerTextureInfo>(10);
        /// <summary>
        /// Maps a priority index from 0 to 5 to the name of its image. The order matches the
        /// TurretPriority values PooledPriorityMenu gives its items at indexes 0 to 5.
        /// </summary>
        public static Dictionary<int, string> priotityTextures = new Dictionary<int, string>(10);

        public static void init()
        {
            // The description is drawn at its texture size divided by 1.5, so a 300 by 150 texture
            // is drawn at 200 by 100. The image is looked up here for its size and again inside
            // the constructor.
            towerTextureInfo.Add(typeof(BurstLauncher), new TowerTextureInfo(
                "burstLauncherWord", new Vector2(158F, 27.3F), 0,
                "Burst Launcher", new Vector2(197.3F, 31.3F),
                "burstLauncherDescription",
                Image.getImageInfo("burstLauncherDescription").textureSize / 1.5F));

            towerTextureInfo.Add(typeof(EMPGenerator), new TowerTextureInfo(
                "empGeneratorWord", new Vector2(162F, 26.6F), 0,
                "EMP Generator", new Vector2(202F, 30.6F),
                "empGeneratorDescription",
                Image.getImageInfo("empGeneratorDescription").textureSize / 1.5F));

            // Homing Missile and Heat Ray are the only entries with a nonzero vertical offset,
            // 5.3, and their word images are taller than the rest.
            towerTextureInfo.Add(typeof(HomingMissileTower), new TowerTextureInfo(
                "homingMissileWord", new Vector2(152F, 32.6F), 5.3F,
                "Homing Missile", new Vector2(190F, 38F),
                "homingMissileDescription",
                Image.getImageInfo("homingMissileDescription").textureSize / 1.5F));

            towerTextureInfo.Add(typeof(PulseLaser), new TowerTextureInfo(
                "pulseLaserWord", new Vector2(121.3F, 27.3F), 0,
                "Pulse Laser", new Vector2(151.3F, 31.3F),
                "pulseLaserDescription",
                Image.getImageInfo("pulseLaserDescription").textureSize / 1.5F));

            towerTextureInfo.Add(typeof(RadarTower), new TowerTextureInfo(
                "radarTowerWord", new Vector2(132F, 27.3F), 0,
                "Radar Tower", new Vector2(165.3F, 31.3F),
                "radarTowerDescription",
                Image.getImageInfo("radarTowerDescription").textureSize / 1.5F));

            towerTextureInfo.Add(typeof(BeamCannon), new TowerTextureInfo(
                "beamCannonWord", new Vector2(140.6F, 26.6F), 0,
                "Beam Cannon", new Vector2(175.3F, 30.6F),
                "beamCannonDescription",
                Image.getImageInfo("beamCannonDescription").textureSize / 1.5F));

            towerTextureInfo.Add(typeof(VoltBolter), new TowerTextureInfo(
                "voltBolterWord", new Vector2(111.3F, 27.3F), 0,
                "Volt Bolter", new Vector2(135.3F, 31.3F),
                "voltBolterDescription",
                Image.getImageInfo("voltBolterDescription").textureSize / 1.5F));

            towerTextureInfo.Add(typeof(HeatRay), new TowerTextureInfo(
                "heatRayWord", new Vector2(97.3F, 31.3F), 5.3F,
                "Heat Ray", new Vector2(121.3F, 37.3F),
                "heatRayDescription",
                Image.getImageInfo("heatRayDescription").textureSize / 1.5F));

                priotityTextures.Add(0, "closestToEntrancePriority");
                priotityTextures.Add(1, "closestToExitPriority");
                priotityTextures.Add(2, "closestToTowerPriority");
                priotityTextures.Add(3, "fastestPriority");
                priotityTextures.Add(4, "strongestPriority");
                priotityTextures.Add(5, "weakestPriority");
        }
    }
}
