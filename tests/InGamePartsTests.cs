/*
 * Tests pieces of the playing screen on their own, without the started game: the priority wheel, a
 * scanner entry, the warning-enemy choice and a heat-ray bullet. Some objects are made with
 * RuntimeHelpers.GetUninitializedObject, which skips constructors, so only the fields a test sets
 * hold values.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Xunit;

namespace Spoids.Tests
{
    public class InGamePartsTests
    {
        static void assertNear(Vector2 expected, Vector2 actual)
        {
            // Positions come from float sine and cosine, so they are compared within 0.01.
            Assert.True(Vector2.Distance(expected, actual) < 0.01f, expected + " != " + actual);
        }

        [Fact]
        public void PriorityWheelWrapsTurnsAndSettles()
        {
            CircleMenu menu = new CircleMenu();
            // As the expected points use them: centre (400,400), selected slot at pi/2, pi/3
            // between items and radius 35, so six items fill the circle.
            menu.init(0.45f, new Vector2(400, 400), MathHelper.PiOver2, MathHelper.Pi / 3, 35);
            for (int i = 0; i < 6; i++)
            {
                MenuItem item = new MenuItem();
                item.init(menu, i);
                menu.addMenuItem(item);
            }

            Assert.True(menu.moveToPrevItem());
            Assert.Equal(5, menu.getSelectedIndex());
            // The wheel has not turned yet: the new selection still sits one slot off the top.
            assertNear(new Vector2(400 + 35 * (float)Math.Cos(Math.PI / 6), 400 + 35 * (float)Math.Sin(Math.PI / 6)), menu.getSelectedItemLocation());

            // Settled, item 5 sits on the pi/2 slot at (400,435), and item 0 is one step further
            // round at pi/2 + pi/3 = 5pi/6.
            menu.updateUntilSettled();
            assertNear(new Vector2(400, 435), menu.getSelectedItemLocation());
            assertNear(new Vector2(400 + 35 * (float)Math.Cos(5 * Math.PI / 6), 400 + 35 * (float)Math.Sin(5 * Math.PI / 6)), menu.getSelectedItemLocation(0));

            Assert.True(menu.moveToNextItem());
            Assert.Equal(0, menu.getSelectedIndex());
            // Moving the wheel's angle to pi puts the selected item at 400 + 35·cos pi = 365 on x.
            menu.setMenuAngle(MathHelper.Pi);
            menu.updateUntilSettled();
            assertNear(new Vector2(365, 400), menu.getSelectedItemLocation());
        }

        [Fact]
        public void ScannerEntryReachesEntranceBarAtReleaseAndComesRoundInUnlimitedMode()
        {
            // No constructor runs; maxWave is the only field set.
            WaveDispatcher waveD = (WaveDispatcher)RuntimeHelpers.GetUninitializedObject(typeof(WaveDispatcher));
            waveD.maxWave = 5;
            ScannerEnemy entry = new ScannerEnemy();
            entry.init(10000, typeof(LittleEnemy), 2, waveD);
            // Updates of 0 ms pass no time, so this checks where an entry 10 s from release is
            // placed.
            for (int j = 0; j < 100; j++)
                entry.update(0, EnemyScanner.NORMAL_ZOOM, 20000, waveD);
            Assert.True(entry.xPos > EnemyScanner.ENTRANCE_BAR_X + 90);

            // About 10 s in 16 ms steps brings the entry to its release, within 3 units of the
            // bar.
            for (int t = 0; t < 10000; t += 16)
                entry.update(16, EnemyScanner.NORMAL_ZOOM, 20000, waveD);
            Assert.InRange(entry.xPos, EnemyScanner.ENTRANCE_BAR_X - 3, EnemyScanner.ENTRANCE_BAR_X + 3);

            // Reused 30 s ahead; the test expects wave 2 to become 7 with maxWave 5.
            entry.reuseEnemy(30000, entry.waveNum);
            Assert.Equal(7, entry.waveNum);
            for (int j = 0; j < 100; j++)
                entry.update(0, EnemyScanner.NORMAL_ZOOM, 20000, waveD);
            // 30 s ahead at a third of the strip per 20 s wave gap.
            Assert.InRange(entry.xPos, 545f, 550f);
            Assert.Equal(0f, entry.alpha);
        }

        [Fact]
        public void WarningEnemiesAreTheLiveOnesNearTheExitAcrossTheRingsWrap()
        {
            // Indexes wrap with & 1023, so the four enemies sit at slots 1022, 1023, 0 and 1 with
            // distances 100, 900, 50 and 400.
            Enemy[] enemies = new Enemy[1024];
            float[] distances = { 100, 900, 50, 400 };
            for (int i = 0; i < 4; i++)
            {
                enemies[(1022 + i) & 1023] = new Enemy();
                enemies[(1022 + i) & 1023].distanceFromEnd = distances[i];
            }
            // With slot 0 dead, the test expects the picks in ring order: 1022 and 1, leaving out
            // 1023 at 900.
            enemies[0].enemyDead = true;
            PlayingGame.enemiesStart = 1022;
            PlayingGame.numEnemies = 4;

            WarningOverlaysUI ui = new WarningOverlaysUI();
            ui.init(enemies);
            ui.update(16);
            Assert.Equal(new[] { enemies[1022], enemies[1] }, WarningOverlaysUI.warningEnemies);
            ui.update(200);
            Assert.InRange(WarningOverlaysUI.focusBrightness, 0.01f, 0.99f);

            // An empty ring clears the list and sets focusBrightness back to 1.
            PlayingGame.enemiesStart = PlayingGame.numEnemies = 0;
            ui.update(16);
            Assert.Empty(WarningOverlaysUI.warningEnemies);
            Assert.Equal(1f, WarningOverlaysUI.focusBrightness);
        }

        [Fact]
        public void HeatRayBulletHitsOnceThenIsReadyForDisposal()
        {
            // The tower's constructor looks up images; the bullet only reads its centre and angle.
            HeatRay tower = (HeatRay)RuntimeHelpers.GetUninitializedObject(typeof(HeatRay));
            tower.center = new Vector2(100, 100);
            Enemy target = new Enemy();
            target.health = 10;
            target.position = new Vector2(150, 100);
            HeatRayBullet bullet = new HeatRayBullet();
            // The target is 50 units right of the tower's centre; the first update must take 4 of
            // its 10 health, and later updates none.
            bullet.init(tower, target, new Enemy[1024], new Bullet[10], new Vector2(113, 100), target.position, 4, 1, 0.5f);

            bullet.update(16);
            Assert.Equal(6, target.health);
            Assert.False(bullet.readyForDisposal());
            bullet.update(16);
            bullet.update(16);
            Assert.Equal(6, target.health);
            Assert.True(bullet.readyForDisposal());
        }
    }
}
