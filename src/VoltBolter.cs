/*
 * A ground-only electricity tower: init sets its price and combat stats, and update refreshes the
 * chain count from the level, turns the rod, and spawns and fades decorative sparks. shoot takes a
 * VoltBolterBullet from ObjectPool, stores it in the shared bullets array and may start a sound.
 * All instances share a static count of playing sounds, capped at two, which each tower decrements
 * under the same lock when its target is lost or stopAudio is called. loadStaticData must run
 * before draw, since the images are static fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;


namespace Spoids
{
	/**********************************************************
	 * VoltBolter is an electricity tower
	 * It gains more chains, instead of shooting faster at
	 * higher levels.  It chains to the next closest enemy.
	 *********************************************************/
	class VoltBolter : Tower
	{
		private static char[] descript = "Electricity emitting tower\nthat chains onto nearby\nground units.".ToCharArray();

		/// <summary>
		/// Refreshed on every update as level + 2, so level 1 gives 3 chains.
		/// </summary>
		private int numChains;
		private float smallRodAngle = MathHelper.PiOver2,
					  rodAngle;
		private float electricCenterSize = 24;
		private bool electricCenterGrowing = true;
		private static Random random = new Random((int)DateTime.Now.Ticks);

		private float electricityCenterAngle;

		private int shots = 0;

		private int timeSinceSurroundingBoltFired;
		private List<SurroundingLightning> surroundingLightning;

		/// <summary>
		/// This is a struct, so list entries are copies: update reads one out, changes it and
		/// writes it back.
		/// </summary>
		private struct SurroundingLightning
		{
			public float surroundingElectricityAngle;
			public float surroundingBoltAlpha;
			public bool flipped;
			public SurroundingLightning(float angle, float alpha, bool f)
			{
				surroundingElectricityAngle = angle;
				surroundingBoltAlpha = alpha;
				flipped = f;
			}
		}

		#region ImageInfos
		static private ImageInfo towerBaseImage,
								 towerTopImage,
								 electricityImage;
		#endregion

		/// <summary>
		/// The spark list is allocated once here and cleared by init.
		/// </summary>
		public VoltBolter()
		{
			surroundingLightning = new List<SurroundingLightning>(10);
			this.name = "Volt Bolter";
			this.description = VoltBolter.descript;

		}
        private Microsoft.Xna.Framework.Audio.Cue soundCue;
		public static void loadStaticData()
		{
			if (towerBaseImage == null)
				towerBaseImage = Image.getImageInfo("voltBolterBase");
			if (towerTopImage == null)
				towerTopImage = Image.getImageInfo("voltBolterTop");
			if (electricityImage == null)
				electricityImage = Image.getImageInfo("voltBolterElectricity");
		}

		public void init(Tile tile, Enemy[] enemies, Bullet[] bullets)
		{
			this.buyPrice = 150;
			this.shotDelay = baseDelay = 75;
			this.damage = baseDamage = 41;
			this.damageIncreasePercentage = 1.25F;
			this.rangeIncreasePercentage = 0.15F;
			this.delayDecreasePercentage = 0.05F;

			this.init(tile, 97.5F, enemies, bullets);

			this.rotationSpeed = .1F;
			this.angle = 0;

			this.timeSinceSurroundingBoltFired = 0;
			this.surroundingLightning.Clear();

			this.lockOnEnemy = Player.defaultElectricTowerLockingPreference;
			this.canAttackFlying = false;
			this.canAttackGround = true;
			this.mustFaceEnemyToShoot = false;

			this.mustHaveTargetToShoot = true;
			this.priority = Player.defaultElectricTowerPriority;

            soundCue = null;

		}



		public override void update(int milliseconds)
		{
			this.numChains = this.level + 2;
			base.update(milliseconds);

			rodAngle += this.rotationSpeed * 0.25F;
			if (this.rodAngle > MathHelper.TwoPi)
				rodAngle -= MathHelper.TwoPi;
				

			int i;

			SurroundingLightning surr;
			// Each spark loses 0.075 alpha per update, about 14 updates from 1 to 0. A spent spark
			// is replaced by the last entry, and i-- makes the loop check that entry next.
			for (i = 0; i < surroundingLightning.Count; i++)
			{
				surr = surroundingLightning[i];
				surr.surroundingBoltAlpha = Math.Max(0, surr.surroundingBoltAlpha - 0.075F);
				surroundingLightning[i] = surr;
				if (surr.surroundingBoltAlpha <= 0)
				{
					surroundingLightning[i] = surroundingLightning[surroundingLightning.Count-1];
					surroundingLightning.RemoveAt(surroundingLightning.Count - 1);
					i--;
				}
			}

			float angleChange;
			bool flipped;
			this.timeSinceSurroundingBoltFired += milliseconds;
			int s;
			// The 100 ms budget is decremented rather than reset, so leftover time carries over,
			// but at most one spark is added per update.
			if (this.timeSinceSurroundingBoltFired > 100)
			{
				this.timeSinceSurroundingBoltFired -= 100;

				// s mixes the frame number and killCamFocus to pick the spark angle as (s & 63) /
				// 63 of a full turn, so 21 gives a third of a turn; its lowest bit chooses
				// flipped.
				s = (int)XnaUtility.frameNumber + (int)killCamFocus.X + (int)killCamFocus.Y;
				angleChange = ((s & 63) / 63F) * MathHelper.TwoPi;
				flipped = (s & 1) != 0;
								this.electricityCenterAngle = (s & 3) * MathHelper.PiOver2;


				surroundingLightning.Add(new SurroundingLightning(angleChange, 1.0F, flipped));
			}

			// Losing the target stops this tower's cue and frees its slot in the shared counter.
			if (this.focus == null)
			{ 
				if (soundCue != null)
				{
					soundCue.Stop(AudioStopOptions.Immediate);
					soundCue = null;
					lock (ThreadLocks.voltBolterSoundLock)
					{
						numSoundsPlaying--;
					}
				}
			}
		}

		public override void handleTurretRotation()
		{
		}

		public void stopAudio()
		{
			if (soundCue != null)
			{
				soundCue.Stop(AudioStopOptions.Immediate);
				soundCue = null;
				lock (ThreadLocks.voltBolterSoundLock)
				{
					numSoundsPlaying--;
				}
			}
		}

		/// <summary>
		/// Shared by all VoltBolters and changed under voltBolterSoundLock; resetSounds sets it
		/// back to zero.
		/// </summary>
		private static int numSoundsPlaying = 0;

		public override void draw()
		{
            Color towerColor = Color.White * towerAlpha;
			Image.drawCentered(towerBaseImage, this.center, new Vector2(27, 27), 0, towerColor);
			Image.drawCentered(towerTopImage, this.center, new Vector2(25.5F, 25.5F), 0, towerColor);

			foreach (SurroundingLightning spot in this.surroundingLightning)
			{
				// rodAngle is added to each spark's own angle so all sparks turn with the rod.
				Image.drawCentered(electricityImage, this.center, new Vector2(30, 30),
					spot.surroundingElectricityAngle + rodAngle,
					Color.White * spot.surroundingBoltAlpha);
			}
		}

		public override void shoot()
		{
			VoltBolterBullet b = (VoltBolterBullet)ObjectPool.getObject(typeof(VoltBolterBullet));
			// focus is read for its position, so this needs a target; init sets
			// mustHaveTargetToShoot to true.
			b.init(this, null, this.focus, enemies, bullets, this.baseTile.center, focus.position,
				this.damage, this.numChains, null, this.shots > 0, null);

			// The increment of PlayingGame.numBullets and the store into bullets both happen under
			// bulletsLock.
			lock (ThreadLocks.bulletsLock)
				bullets[PlayingGame.numBullets++] = b;
			lock (ThreadLocks.voltBolterSoundLock)
			{
				// A cue starts only if this tower has none and fewer than two are playing across
				// all towers.
				if (soundCue == null && numSoundsPlaying < 2)
				{
					soundCue = XACTAudio.playAndReturnCue("voltbolter");
					numSoundsPlaying++;
				}
			}
		}


		public static void handleAudioCuing()
		{

		}
		public static void resetSounds()
		{
			numSoundsPlaying = 0;
		}
	}
}
