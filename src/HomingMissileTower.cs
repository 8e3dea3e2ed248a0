/*
 * Defines an anti-air tower that fires homing missiles from a left and a right launcher in turn,
 * and animates recoil and a muzzle flash for each launcher. loadStaticData fills the images shared
 * by every instance. init sets the stats and targeting flags. After that, shoot, update and draw
 * work together each frame: shoot starts recoil and flash, update advances them and refreshes the
 * cached cosine and sine when the angle changes, and draw offsets the sprites along the aim
 * direction. The shot sound is shared across instances: shoot sets a static flag, handleAudioCuing
 * consumes it, and time accumulated in updateCues throttles it.
 */
using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
	class HomingMissileTower : Tower
	{
		/// <summary>
		/// Maximum distance a launcher slides back; update clamps leftRecoilOffset and
		/// rightRecoilOffset to it.
		/// </summary>
		private const float recoilDistance = 3.0f;
		private const float recoilTime = 120.0f;
		/// <summary>
		/// Cap for the top piece's recoil, equal to recoilDistance / 2.5 (3.0 / 2.5 = 1.2), so the
		/// top moves less than the launchers.
		/// </summary>
		private const float recoilDistanceOverTwoAndHalf = 1.2f;
		private static ImageInfo towerBaseImage;
		private static ImageInfo towerCannonTopImage;
		private static ImageInfo leftLauncherCannonImage;
		private static ImageInfo rightLauncherCannonImage;
		private static ImageInfo muzzleFlashImage;

		/// <summary>
		/// Step applied once per update call, not scaled by elapsed milliseconds. A launcher goes
		/// 0.8, 1.6, 2.4, then is clamped to 3.0, so it reaches full recoil on the fourth update
		/// and returns at the same rate.
		/// </summary>
		private static float recoilSpeed = 0.8f;
		private static int minDelayBetweenShotSounds = 64;
		/// <summary>
		/// Static throttle state shared by every instance: updateCues grows it and handleAudioCuing
		/// resets it to zero when a cue plays.
		/// </summary>
		private static int timeSinceShotSound = 0;
		private static bool towerShot = false;

		private bool leftRecoilingBack;
		private float leftRecoilOffset;
		private bool rightRecoilingBack;
		private float rightRecoilOffset;
		private bool topRecoilingBack;
		private float topRecoilOffset;
		/// <summary>
		/// Cached trig of angle, used by draw to project the recoil offsets; init sets it and
		/// update recomputes it only when the angle changed.
		/// </summary>
		private System.Single cosAngle;
		private System.Single sinAngle;

		private float leftMuzzleFlashAlpha;
		private float rightMuzzleFlashAlpha;

		private static float PI_OVER_TWO = MathHelper.PiOver2;

		/// <summary>
		/// Chooses which launcher fires next. It starts false, so the first shot comes from the
		/// right launcher, and shoot flips it after every shot.
		/// </summary>
		private bool leftTurret;

		private static char[] descript = "Anti-air turret that shoots\nhoming missiles that can\nrelock onto new enemies.".ToCharArray();

		public HomingMissileTower()
		{
			name = "Homing Missile";
			description = descript;
		}

		public static void loadStaticData()
		{
			if (towerBaseImage == null)
			{
				towerBaseImage = Image.getImageInfo("HomingMissileBase");
			}

			if (towerCannonTopImage == null)
			{
				towerCannonTopImage = Image.getImageInfo("homingMissileTop");
			}

			if (leftLauncherCannonImage == null)
			{
				leftLauncherCannonImage = Image.getImageInfo("HomingMissileLeftLauncher");
			}

			if (rightLauncherCannonImage == null)
			{
				rightLauncherCannonImage = Image.getImageInfo("HomingMissileRightLauncher");
			}

			if (muzzleFlashImage == null)
			{
				muzzleFlashImage = Image.getImageInfo("muzzleflash");
			}
		}

		public void init(Tile tile, Enemy[] enemies, Bullet[] bullets)
		{
			buyPrice = 110;
			shotDelay = baseDelay = 100;
			damage = baseDamage = 110;
			damageIncreasePercentage = 1.25f;
			rangeIncreasePercentage = 0.15f;
			delayDecreasePercentage = 0.05f;

			// Tower stats are assigned before this base init call; rotation, recoil, flash and
			// angle state are assigned after it.
			init(tile, 200.0f, enemies, bullets);

			rotationSpeed = 0.075f;
			timeSinceShot = 2500;
			leftMuzzleFlashAlpha = 0.0f;
			rightMuzzleFlashAlpha = 0.0f;
			leftRecoilingBack = false;
			leftRecoilOffset = 0.0f;
			rightRecoilingBack = false;
			rightRecoilOffset = 0.0f;
			// Starts facing π/2 with the trig cache matching, so draw is correct before the first
			// rotation.
			angle = PI_OVER_TWO;
			cosAngle = XnaUtility.cos(angle);
			sinAngle = XnaUtility.sin(angle);

			lockOnEnemy = Player.defaultMissileTurretLockingPreference;

			priority = Player.defaultMissileTurretPriority;

			canAttackFlying = true;
			canAttackGround = false;
			mustFaceEnemyToShoot = true;
			mustHaveTargetToShoot = true;
		}

		public override void update(int milliseconds)
		{
			// Captured before base.update so a rotation made there is detected and the cached
			// cosine and sine are recomputed.
			float lastAngle = angle;

			base.update(milliseconds);

			// Fades 0.16 per update. From 1.0 it is still 0.04 after six updates and -0.12 after
			// seven, when draw stops showing it. It keeps going negative until shoot resets it to
			// 1.0.
			leftMuzzleFlashAlpha -= 0.16f;
			rightMuzzleFlashAlpha -= 0.16f;

			if (lastAngle != angle)
			{
				cosAngle = XnaUtility.cos(angle);
				sinAngle = XnaUtility.sin(angle);
			}

			// While the flag is set, the offset grows toward the cap and the flag clears on
			// reaching it; otherwise the offset eases back to zero at the same speed.
			if (leftRecoilingBack)
			{
				leftRecoilOffset = Math.Min(recoilDistance, leftRecoilOffset + recoilSpeed);

				if (leftRecoilOffset >= recoilDistance)
				{
					leftRecoilingBack = false;
				}
			}
			else
			{
				leftRecoilOffset = Math.Max(0.0f, leftRecoilOffset - recoilSpeed);
			}

			if (rightRecoilingBack)
			{
				rightRecoilOffset = Math.Min(recoilDistance, rightRecoilOffset + recoilSpeed);

				if (rightRecoilOffset >= recoilDistance)
				{
					rightRecoilingBack = false;
				}
			}
			else
			{
				rightRecoilOffset = Math.Max(0.0f, rightRecoilOffset - recoilSpeed);
			}

			if (topRecoilingBack)
			{
				topRecoilOffset = Math.Min(recoilDistanceOverTwoAndHalf, topRecoilOffset + recoilSpeed);

				if (topRecoilOffset >= recoilDistanceOverTwoAndHalf)
				{
					topRecoilingBack = false;
				}
			}
			else
			{
				topRecoilOffset = Math.Max(0.0f, topRecoilOffset - recoilSpeed);
			}
		}

		public override void draw()
		{
			// Offsets are projected along the aim direction and subtracted from center, so pieces
			// slide opposite to where the tower faces. topVel is subtracted from both launchers as
			// well, so they ride back with the top piece.
			Vector2 vel = new Vector2(leftRecoilOffset * cosAngle, leftRecoilOffset * sinAngle);
			Vector2 otherVel = new Vector2(rightRecoilOffset * cosAngle, rightRecoilOffset * sinAngle);
			Vector2 topVel = new Vector2(topRecoilOffset * cosAngle, topRecoilOffset * sinAngle);
			Color towerColor = Color.White * towerAlpha;

			Image.drawCentered(towerBaseImage, center, new Vector2(27.0f, 27.0f), 0.0f, towerColor);
			// Sprites are rotated by angle − π/2, so the starting angle of π/2 draws them with
			// zero rotation.
			Image.drawCentered(leftLauncherCannonImage, new Vector2(center.X - vel.X - topVel.X, center.Y - vel.Y - topVel.Y), new Vector2(28.5f, 28.5f), angle - (float)Math.PI / 2.0f, towerColor);
			Image.drawCentered(rightLauncherCannonImage, new Vector2(center.X - otherVel.X - topVel.X, center.Y - otherVel.Y - topVel.Y), new Vector2(28.5f, 28.5f), angle - (float)Math.PI / 2.0f, towerColor);
			Image.drawCentered(towerCannonTopImage, new Vector2(center.X - topVel.X, center.Y - topVel.Y), new Vector2(28.5f, 28.5f), angle - (float)Math.PI / 2.0f, towerColor);
			// Flash points sit 17 units from center, π/11 to either side of the aim angle.
			Vector2 pos0 = new Vector2(center.X + (float)XnaUtility.cos(angle + Math.PI / 11.0) * 17.0f, center.Y + (float)XnaUtility.sin(angle + Math.PI / 11.0) * 17.0f);
			Vector2 pos1 = new Vector2(center.X + (float)XnaUtility.cos(angle - Math.PI / 11.0) * 17.0f, center.Y + (float)XnaUtility.sin(angle - Math.PI / 11.0) * 17.0f);
			
			if (leftMuzzleFlashAlpha > 0.0f)
			{
				Image.drawCentered(muzzleFlashImage, pos0, new Vector2(20, 20), angle - (float)Math.PI / 2.0f, new Color(1.0f, 1.0f, 1.0f) * leftMuzzleFlashAlpha);
			}

			if (rightMuzzleFlashAlpha > 0.0f)
			{
				Image.drawCentered(muzzleFlashImage, pos1, new Vector2(20, 20), angle - (float)Math.PI / 2.0f, new Color(1.0f, 1.0f, 1.0f) * rightMuzzleFlashAlpha);
			}
		}

		public override void shoot()
		{
			// Only records that some tower fired; handleAudioCuing turns any number of shots into
			// at most one cue.
			towerShot = true;

			if (leftTurret)
			{
				HomingMissileBullet b = (HomingMissileBullet)ObjectPool.getObject(typeof(HomingMissileBullet));
				// The missile spawns 5.5 units from the tile centre, at angle + π/3 for this
				// launcher and angle − π/3 for the other.
				Vector2 pos = new Vector2(baseTile.center.X + (float)XnaUtility.cos(angle + Math.PI / 3.0) * 5.5f, baseTile.center.Y + (float)XnaUtility.sin(angle + Math.PI / 3.0) * 5.5f);
				b.init(this, focus, enemies, bullets, ref pos, damage);

				// The increment and the store happen under bulletsLock together, so the shared
				// count and the slot it names stay paired.
				lock (ThreadLocks.bulletsLock)
				{
					bullets[PlayingGame.numBullets++] = b;
				}

				leftRecoilingBack = true;
				leftMuzzleFlashAlpha = 1.0f;
				// The burst sits 14 units out at a π/8 offset and spreads ±0.5235988 radians
				// around the aim.
				ParticleEffectManager.doEffect(ParticleEffectType.BURST_LAUNCHER_SHOT, new Vector2(baseTile.center.X + (float)XnaUtility.cos(angle + Math.PI / 8.0) * 14.0f, baseTile.center.Y + (float)XnaUtility.sin(angle + Math.PI / 8.0) * 14.0f), angle - 0.5235988f, angle + 0.5235988f);
			}
			else
			{
				HomingMissileBullet b = (HomingMissileBullet)ObjectPool.getObject(typeof(HomingMissileBullet));
				Vector2 pos = new Vector2(baseTile.center.X + (float)XnaUtility.cos(angle - Math.PI / 3.0) * 5.5f, baseTile.center.Y + (float)XnaUtility.sin(angle - Math.PI / 3.0) * 5.5f);
				b.init(this, focus, enemies, bullets, ref pos, damage);

				lock (ThreadLocks.bulletsLock)
				{
					bullets[PlayingGame.numBullets++] = b;
				}

				rightRecoilingBack = true;
				rightMuzzleFlashAlpha = 1.0f;
				ParticleEffectManager.doEffect(ParticleEffectType.BURST_LAUNCHER_SHOT, new Vector2(baseTile.center.X + (float)XnaUtility.cos(angle - Math.PI / 8.0) * 14.0f, baseTile.center.Y + (float)XnaUtility.sin(angle - Math.PI / 8.0) * 14.0f), angle - 0.5235988f, angle + 0.5235988f);
			}

			leftTurret = !leftTurret;
			// The top piece recoils on every shot, whichever launcher fired.
			topRecoilingBack = true;
		}

		public static void handleAudioCuing()
		{
			// Plays at most one cue per call, and only after 64 ms have built up since the last
			// cue. The flag clears either way, so shots made inside the window are dropped, not
			// queued. With 16 ms added per frame, the cue can repeat after four frames.
			if (towerShot && timeSinceShotSound >= minDelayBetweenShotSounds)
			{
				timeSinceShotSound = 0;
				XACTAudio.playCue("homingMissileShoot");
			}
			towerShot = false;
		}

		public static void updateCues(int milliseconds)
		{
			// Accumulates with no cap; only a played cue resets it.
			timeSinceShotSound += milliseconds;
		}
	}
}
