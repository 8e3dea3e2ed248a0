/*
 * Loading is split between the calling thread and a background thread. The background thread loads
 * the static data for each tower, bullet and enemy class, fills and sets up the object pool, and
 * loads the message audio and intel videos. It then waits for the player data, so isDone only
 * turns true once the save data is processed. isDone reads the thread that start creates, so start
 * must run before anything polls isDone.
 */
using System;
using System.Threading;

namespace Spoids
{
    /// <summary>
    /// Start-up loading. loadInitialResources loads what the intro draws, and start loads the rest
    /// on a background thread while the intro shows; isDone tells when that is finished.
    /// </summary>
    static class PreLoad
    {
        /// <summary>
        /// Set only by start; isDone reads its IsAlive.
        /// </summary>
        static Thread loadThread;

        /// <summary>
        /// Sprite sheets first, since nearly every constructor looks up images.
        /// </summary>
        public static void loadInitialResources()
        {
            SpriteSheetLoader.loadSheetsAndData();
            StringToSmallTexture.init();
            StringToLargeTexture.init();
            IntToTexture.init();
            StringConstants.init();
            MenuConstants.init();
            StorageErrorNotifications.init();
            HealthBar.loadStaticData();
            MedalVisuals.init();
            EvacuationTimer.loadTimerNames();
            XACTAudio.init();
            // The volumes are applied after XACTAudio.init, taking the values held in
            // GameSettings.
            XACTAudio.setSoundVolume(GameSettings.soundVolume);
            XACTAudio.setMusicVolume(GameSettings.musicVolume);
        }

        public static void start()
        {
            loadThread = new Thread(loadRemainingResources);
            // A background thread does not keep the process running if the game exits while
            // loading is still going on.
            loadThread.IsBackground = true;
            loadThread.Start();
        }

        public static bool isDone()
        {
            // The thread stops being alive only when loadRemainingResources returns, which is
            // after its wait for the player data.
            return !loadThread.IsAlive;
        }

        static void loadRemainingResources()
        {
            BeamCannon.loadStaticData();
            BeamCannonBullet.loadStaticData();
            BurstLauncher.loadStaticData();
            BurstLauncherBullet.loadStaticData();
            EMPGenerator.loadStaticData();
            EMPGeneratorBullet.loadStaticData();
            ExplosionBullet.loadStaticData();
            HeatRay.loadStaticData();
            HeatRayBullet.loadStaticData();
            HomingMissileTower.loadStaticData();
            HomingMissileBullet.loadStaticData();
            PulseLaser.loadStaticData();
            PulseLaserBullet.loadStaticData();
            RadarTower.loadStaticData();
            RadarTowerBullet.loadStaticData();
            VoltBolter.loadStaticData();
            VoltBolterBullet.loadStaticData();
            LittleEnemy.loadStaticData();
            GroundEnemy1.loadStaticData();
            GroundEnemy2.loadStaticData();
            GroundEnemy3.loadStaticData();
            GroundEnemy4.loadStaticData();
            InvisibleEnemy.loadStaticData();
            FlyingEnemy1.loadStaticData();
            FlyingEnemy2.loadStaticData();
            FlyingEnemy3.loadStaticData();
            BossEnemy1.loadStaticData();
            GroundCarrier.loadStaticData();
            FlyingCarrierBoss.loadStaticData();

            // Particle must hold 2500: ObjectPool.getNumParticlesUsed counts against that size.
            ObjectPool.initPreLoad();
            ObjectPool.addObjectsToPool(typeof(Particle), 2500);
            ObjectPool.addObjectsToPool(typeof(ParticleEffect), 200);
            ObjectPool.init();
            ParticleEffectManager.init();

            // Songs load before any sound plays, so each one gets a fresh player source.
            for (int i = 1; i <= 9; i++)
            {
                // Mission and reply messages exist for levels 1 to 8, while intel messages and
                // videos go up to 9, so the last pass (i = 9) loads only Level9IntelMessage and
                // IntelVideo9.
                if (i <= 8)
                {
                    Music.load("XACT/VisualizedSound/MissionMessages/Level" + i + "MissionMessage");
                    Music.load("XACT/VisualizedSound/ReplyMessages/Level" + i + "ReplyMessage");
                }
                Music.load("XACT/VisualizedSound/IntelMessages/Level" + i + "IntelMessage");
                VideoPlayback.load("IntelVideos/IntelVideo" + i);
            }
            TransmissionTriggerSystem.init();
            MessageServer.loadMessagesTextData();
            PlayerData.loadPlayerData();
            // Polls every millisecond and keeps the thread alive until the player data is
            // processed, so isDone also waits for the save data.
            while (!PlayerData.isDataProcessingComplete())
                Thread.Sleep(1);
        }
    }
}
