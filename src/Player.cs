/*
 * Keeps player state in static fields: money, health, kill and score counters, level and wave
 * numbers, a controller vibration timer and default targeting for each turret type. reset restores
 * the per-game values but leaves the level number, name and turret defaults unchanged. update must
 * run each frame so that timed vibration stops. The score changes only through calculateScore or
 * addScore.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class Player
    {
        public static int MAX_HEALTH = 20;
        /// <summary>
        /// Money is 150 until reset runs, which sets 350 for each new game.
        /// </summary>
        static int money = 150;
        static int health = MAX_HEALTH;


        static int moneyGainedFromSales = 0;
        static int enemiesKilled = 0;
        static int score = 0;
        static int currentLevelPlaying = 1;
        static int lastWaveReached = 0;

        static int timeUntilStopVibrating = 0;
        static bool isVibrating = false;

        static char[] name = new char[] { 'N', 'o', 't', ' ', 'S', 'e', 't' };
        static bool lost = false;

        public static bool guestProfile = false;

        public static PlayerState inGameState = PlayerState.MOVING;

        public static TurretPriority defaultMachineGunPriority = TurretPriority.CLOSEST_TO_TURRET;
        public static bool defaultMachineGunLockingPreference = true;
        public static TurretPriority defaultElectricTowerPriority = TurretPriority.CLOSEST_TO_TURRET;
        public static bool defaultElectricTowerLockingPreference = true;
        public static TurretPriority defaultMissileTurretPriority = TurretPriority.WEAKEST;
        public static bool defaultMissileTurretLockingPreference = false;
        public static TurretPriority defaultLaserTurretPriority = TurretPriority.CLOSEST_TO_EXIT;
        public static bool defaultLaserTurretLockingPreference = false;
        public static TurretPriority defaultFireballTowerPriority = TurretPriority.CLOSEST_TO_EXIT;
        public static bool defaultFireballTowerLockingPreference = true;
        public static TurretPriority defaultHeatRayTowerPriority = TurretPriority.STRONGEST;
        public static bool defaultHeatRayTowerLockingPreference = true;


        public static void getGamerTag()
        {
            // Replaces the name with an empty array, so getName returns no characters after this
            // call.
            name = "".ToCharArray();
            guestProfile = false;
        }

        public static void getGamerPicture()
        {
            gamerPic = Image.getImageInfo("blank");
        }

        public static void reset()
        {
            money = 350;
            health = MAX_HEALTH;
            inGameState = PlayerState.MOVING;
            lost = false;
            score = 0;
            moneyGainedFromSales = 0;
            enemiesKilled = 0;
            lastWaveReached = 0;
            timeUntilStopVibrating = 0;
            
            //stop vibrations
            isVibrating = !(Controller.getController1().setVibrationLevels(0f, 0f));
        }

        public static void vibrateFor(int milliseconds)
        {
            // While vibration is disabled in GameSettings, the timer is left untouched and the
            // motors stay off.
            if (!GameSettings.vibration) { return; }

            // A longer request extends the timer and a shorter one never cuts it; the motors are
            // switched on only when not already running, so repeat calls just extend the time.
            timeUntilStopVibrating = Math.Max(milliseconds, timeUntilStopVibrating);

            if (!isVibrating && timeUntilStopVibrating > 0)
            {
                isVibrating = true;
                Controller.getController1().setVibrationLevels(0.4f, 0.4f);
            }
        }

        public static void stopVibrations()
        {
            if (isVibrating)
            {
                isVibrating = !(Controller.getController1().setVibrationLevels(0f, 0f));
                timeUntilStopVibrating = 0;
            }
        }

        public static void update(int milliseconds)
        {
            // Counts down without going below zero; for example, 300 ms left and a 16 ms frame
            // leave 284, and the frame that reaches zero turns the motors off.
            timeUntilStopVibrating = Math.Max(0, timeUntilStopVibrating - milliseconds);
            if (isVibrating && timeUntilStopVibrating <= 0)
            {
                // If setVibrationLevels returns false, isVibrating stays true, so the stop is
                // retried on the next update.
                isVibrating = !(Controller.getController1().setVibrationLevels(0f, 0f));
            }
        }

        public static void setLevelPlaying(int num)
        {
            currentLevelPlaying = num;
        }

        public static int getLevelPlaying()
        {
            return currentLevelPlaying;
        }

        public static int getMoney()
        {
            return money;
        }

        public static int getHealth()
        {
            return health;
        }

        public static int getScore()
        {
            return score;
        }

        public static char[] getName()
        {
            return name;
        }

        static ImageInfo gamerPic;
        public static ImageInfo getPicture()
        {
            // The picture is loaded on first request.
            if (gamerPic == null)
            {
                getGamerPicture();
            }

            return gamerPic;
        }

        public static bool didLose()
        {
            return lost;
        }

        public static void setLost(bool l)
        {
            lost = l;
        }

        public static void setLastWaveReached(int wave)
        {
            lastWaveReached = wave;
        }

        public static int getLastWaveReached()
        {
            return lastWaveReached;
        }

        public static void killedEnemy()
        {
            enemiesKilled++;
        }

        public static void addMoney(int amount)
        {
            money += amount;
        }

        public static void addMoneyFromTowerSale(int amount)
        {
            addMoney(amount);
            // Sale income is tracked separately so that calculateScore can leave it out.
            moneyGainedFromSales += amount;
        }

        public static void subtractMoney(int amount)
        {
            // Clamped at zero, so spending more than is held leaves 0.
            money = Math.Max(0, money - amount);
        }

        public static void removeHealth(int amount)
        {
            health = Math.Max(0, health - amount);
        }

        public static void calculateScore()
        {
            if (enemiesKilled == 0)
            {
                score = 0;
                return;
            }
            // Sale income is subtracted from money, floored at zero; for example, 400 money with
            // 100 from sales and 30 kills gives (300 + 330) * 7 = 4410.
            score = (Math.Max(0, money - moneyGainedFromSales) + enemiesKilled * 11) * 7;
        }

        public static int getNumKills()
        {
            return enemiesKilled;
        }

        public static void addScore(int score)
        {
            // The parameter hides the field, so the field is named through the class.
            Player.score += score;
        }

        public static void setMoney(int m)
        {
            money = m;
        }
    }
}
