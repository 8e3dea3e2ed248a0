/*
 * Drives an enemy scanner strip: a row of icons, one per Wave entry, that move toward the left end
 * while a slider sweeps from left to right and lights up the icons it passes. The constructor
 * turns each Wave from the WaveDispatcher into a ScannerEnemy with a scheduled release time. Each
 * update then moves those icons, keeps them spaced, fades them, and drops or recycles those that
 * leave the strip. draw renders the result scaled by onAlpha, and the getters report the first or
 * second icon past the entrance bar as a name or an image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
	class EnemyScanner
	{
		/// <summary>
		/// Icon and bar images are static and loaded on first construction, so every scanner shares
		/// them.
		/// </summary>
		private static ImageInfo radarEntranceBarImage;
		private static ImageInfo radarSliderImage;

		/// <summary>
		/// The slider starts at 125, left of LEFT_X, so its first sweep begins before the wrap
		/// point; sliderAlpha is its current opacity.
		/// </summary>
		private float sliderXPos = 125,
					 sliderAlpha = 0f;

		/// <summary>
		/// Master fade-in multiplier applied to everything drawn; update raises it by 0.01 per
		/// call, so it reaches 1 after 100 calls from 0.
		/// </summary>
		public float onAlpha;
		/// <summary>
		/// The entrance bar first fades from 1 down to 0.5, then startBarSwitch flips it between
		/// rising to 0.85 and falling to 0.5, giving a steady pulse.
		/// </summary>
		private float radarStartBarAlpha = 1f;
		private bool startBarSwitch = true;

		public const float NORMAL_ZOOM = 3f;

		/// <summary>
		/// Length of one recycle cycle handed to reuseEnemy in unlimited mode; its final value is
		/// set at the end of the constructor.
		/// </summary>
		private int totalWaveDelay = 0;

		public WaveDispatcher waveD;

		/// <summary>
		/// LEFT_X and RIGHT_X bound the slider sweep; icons are dropped or recycled once they pass
		/// 100 pixels left of LEFT_X.
		/// </summary>
		public const float LEFT_X = 160f;
		public const float RIGHT_X = 835f;
		public const float TOP_Y = 666f;
		public const float BOTTOM_Y = 622f;
		/// <summary>
		/// Icons right of this x count as incoming for the getters below, and the entrance bar is
		/// drawn here.
		/// </summary>
		public const float ENTRANCE_BAR_X = 260f;
		public const float CENTER_X = 497.5f;
		public const float CENTER_Y = 644f;

		private static char[] waveText = "Wave :".ToCharArray();
		/// <summary>
		/// Returned by the name getters when no icon qualifies.
		/// </summary>
		private static char[] emptyString = new char[0];
		private static char[] bootingString = "Booting - Prepare Defense".ToCharArray();

		#region Images for Enemy Icons on the EnemyScanner
		static private ImageInfo sqwakImage,
                                 spinnerImage,
								 rockerImage,
								 zoomerImage,
								 faderImage,
								 bruiserImage,
								 enforcerImage,
								 transporterImage,
								 cruiserImage,
								 interceptorImage,
								 jetImage,
								 carrierImage;               
                           
		#endregion

        #region Array for conversion from an enemy string to an enemy type
        /// <summary>
        /// Index i here must match index i in enemyNameCharArray, stringToEnemyType and
        /// getEnemyImage, and draw picks icon sizes by indices 0, 9, 10 and 11; reordering one
        /// without the others mismatches names, images and sizes.
        /// </summary>
        static System.Type[] enemyTypes = new Type[]{ typeof(LittleEnemy),
                                                      typeof(GroundEnemy1),
                                                      typeof(GroundEnemy2),
                                                      typeof(GroundEnemy3),
                                                      typeof(InvisibleEnemy),
                                                      typeof(GroundEnemy4),
                                                      typeof(FlyingEnemy1),
                                                      typeof(FlyingEnemy2),
                                                      typeof(FlyingEnemy3),
                                                      typeof(BossEnemy1),
                                                      typeof(GroundCarrier),
                                                      typeof(FlyingCarrierBoss)};


        /// <summary>
        /// Display names parallel to enemyTypes, handed directly to callers as shared arrays rather
        /// than copies.
        /// </summary>
        static char[][] enemyNameCharArray = new char[][]{"Squawks".ToCharArray(),
                                                      "Spinners".ToCharArray(),
                                                      "Rockers".ToCharArray(),
                                                      "Zoomers".ToCharArray(),
                                                      "Faders".ToCharArray(),
                                                      "Bruisers".ToCharArray(),
                                                      "Cruisers".ToCharArray(),
                                                      "Ghosts".ToCharArray(),
                                                      "Rockets".ToCharArray(),
                                                      "Enforcer".ToCharArray(),
                                                      "Transporter".ToCharArray(),
                                                      "Carrier".ToCharArray()};
        #endregion


        /// <summary>
        /// For the icons it processes, updateScannerEnemies pushes each entry to the right of the
        /// entry before it, so list order follows x order.
        /// </summary>
        private List<ScannerEnemy> scannerEnemies;
        /// <summary>
        /// Scans in list order for the first icon right of ENTRANCE_BAR_X and maps its type to a
        /// name through the parallel arrays; with no such icon, or a type missing from enemyTypes,
        /// nothing matches and emptyString is returned.
        /// </summary>
        public char[] getIncomingEnemy()
        {
            System.Type enemyType = null;
            for (int i = 0; i < scannerEnemies.Count; i++)
            {
                if (scannerEnemies[i].xPos > EnemyScanner.ENTRANCE_BAR_X)
                {
                    enemyType = scannerEnemies[i].type;
                    break;
                }
            }
            if (scannerEnemies.Count > 0)
                for (int i = 0; i < EnemyScanner.enemyTypes.Length; i++)
                {
                    if (enemyTypes[i] == enemyType)
                        return enemyNameCharArray[i];
                }
            return emptyString;
        }

        /// <summary>
        /// Same lookup as getIncomingEnemy but counting matches and taking the second one; with
        /// fewer than two icons past the bar it returns emptyString.
        /// </summary>
        public char[] getSecondIncomingEnemy()
        {
            System.Type enemyType = null;
            int numFound = 0;
            for (int i = 0; i < scannerEnemies.Count; i++)
            {
                if (scannerEnemies[i].xPos > EnemyScanner.ENTRANCE_BAR_X)
                {
                    numFound++;
                    if (numFound == 2)
                    {
                        enemyType = scannerEnemies[i].type;
                        break;
                    }
                }
            }
            if (scannerEnemies.Count > 0)
                for (int i = 0; i < EnemyScanner.enemyTypes.Length; i++)
                {
                    if (enemyTypes[i] == enemyType)
                        return enemyNameCharArray[i];
                }
            return emptyString;
        }

		/// <summary>
		/// Maps a wave's enemy-type string to an entry of enemyTypes, with "BossEnemy2" selecting
		/// index 11. Any other string gives null, which then matches no image and no name; a null
		/// string throws on the first Equals call.
		/// </summary>
		private System.Type stringToEnemyType(string s)
		{
			if (s.Equals("LittleEnemy"))
				return enemyTypes[0];
			if (s.Equals("GroundEnemy1"))
				return enemyTypes[1];
			if (s.Equals("GroundEnemy2"))
				return enemyTypes[2];
			if (s.Equals("GroundEnemy3"))
				return enemyTypes[3];
			if (s.Equals("InvisibleEnemy"))
				return enemyTypes[4];
			if (s.Equals("GroundEnemy4"))
				return enemyTypes[5];
			if (s.Equals("FlyingEnemy1"))
				return enemyTypes[6];
			if (s.Equals("FlyingEnemy2"))
				return enemyTypes[7];
			if (s.Equals("FlyingEnemy3"))
				return enemyTypes[8];
			if (s.Equals("BossEnemy1"))
				return enemyTypes[9];
			if (s.Equals("GroundCarrier"))
				return enemyTypes[10];
            if (s.Equals("BossEnemy2"))
                return enemyTypes[11];
			return null;
		}


		#region Scanner Initialization
		/// <summary>
		/// Loads the shared images, then builds one ScannerEnemy per Wave in list order and
		/// computes totalWaveDelay.
		/// </summary>
		public EnemyScanner(WaveDispatcher waveDis)
		{
			waveD = waveDis;
			onAlpha = 0;

			if(radarEntranceBarImage == null)
				radarEntranceBarImage = Image.getImageInfo("radarEntranceBar");
			if(radarSliderImage == null)
				radarSliderImage = Image.getImageInfo("radarSlider");

			if (sqwakImage == null)
				sqwakImage = Image.getImageInfo("sqwakScanner");
			if (spinnerImage == null)
				spinnerImage = Image.getImageInfo("spinnerScanner");
			if (rockerImage == null)
				rockerImage = Image.getImageInfo("rockerScanner");
			if (zoomerImage == null)
				zoomerImage = Image.getImageInfo("zoomerScanner");
			if (bruiserImage == null)
				bruiserImage = Image.getImageInfo("bruiserScanner");
			if (faderImage == null)
				faderImage = Image.getImageInfo("faderScanner");
			if (enforcerImage == null)
				enforcerImage = Image.getImageInfo("enforcerScanner");
			if (transporterImage == null)
				transporterImage = Image.getImageInfo("haulerScanner");
			if (cruiserImage == null)
				cruiserImage = Image.getImageInfo("cruiserScanner");
			if (interceptorImage == null)
				interceptorImage = Image.getImageInfo("interceptorScanner");
			if (jetImage == null)
				jetImage = Image.getImageInfo("jetScanner");
			if (carrierImage == null)
				carrierImage = Image.getImageInfo("carrierScanner");


			scannerEnemies = new List<ScannerEnemy>(250);
			int timeBetweenThemAndPreviousWaveStartTime = 0;
			// Level 1 outside the tutorial and unlimited mode starts the running offset at 15000,
			// delaying every release time by that much.
			int firstWaveDelay = (Player.getLevelPlaying() == 1 &&
				!PlayingGame.getInstance().tutorialStarted &&
				!PlayingGame.getInstance().unlimitedMode) ? 15000 : 0;
			timeBetweenThemAndPreviousWaveStartTime = firstWaveDelay;
			List<Wave> allWaves = waveD.waveInformationList();

			for (int i = 0; i < waveD.waveInformationList().Count; i++)
			{
				Wave w = allWaves[i];
				// When the wave number rises, the previous wave's release span is added to the
				// running offset, so later waves start after earlier ones finish releasing.
				// Example: a previous wave of 5 enemies released 400 apart adds (5 - 1) * 400 =
				// 1600; entries sharing a wave number add nothing.
				if (i > 0)
				{
					Wave prev = allWaves[i - 1];
					if (prev.waveNumber < w.waveNumber)
						timeBetweenThemAndPreviousWaveStartTime += (prev.numberOfEnemies - 1) * prev.enemyReleaseTime;
				}
				ScannerEnemy newScannerEnemy = new ScannerEnemy();

				// Release time is the wave's own delay, plus waveNumber times the level's
				// timeBetweenWaves, plus the offset. For example, timeBeforeRelease 500,
				// waveNumber 2, timeBetweenWaves 3000 and offset 1600 give 500 + 6000 + 1600 =
				// 8100.
				newScannerEnemy.init(w.timeBeforeRelease + w.waveNumber * waveD.level.timeBetweenWaves + timeBetweenThemAndPreviousWaveStartTime, 
					stringToEnemyType(w.enemyType), w.waveNumber, waveD);

				// Overwritten on each pass, so after the loop it holds the last wave's delay plus
				// its own release span.
				totalWaveDelay = w.timeBeforeRelease + w.waveNumber * waveD.level.timeBetweenWaves + (w.numberOfEnemies - 1) * w.enemyReleaseTime;

				//simulate 100 frames forward, so that they start off the screen.
				for (int j = 0; j < 100; j++)
				{
					newScannerEnemy.update(0, NORMAL_ZOOM, waveD.level.timeBetweenWaves, waveD);
				}

				scannerEnemies.Add(newScannerEnemy);

			}
			// Adds the accumulated release spans minus the level-1 head start, so the recycle
			// cycle leaves out the 15000 first-wave delay.
			totalWaveDelay += timeBetweenThemAndPreviousWaveStartTime - firstWaveDelay;

			// Eight chars hold the converted wave number; -1 makes draw convert on its first call
			// unless the dispatcher also reports -1.
			currentWaveText = new char[8];
			currentWaveNumber = -1;
		}
		#endregion

		#region Scanner Updating
		/// <summary>
		/// Bars are updated first so the slider position used for the highlight check in
		/// updateScannerEnemies is this call's.
		/// </summary>
		public void update(int milli)
		{
			updateScannerBars();
			updateScannerEnemies(milli);
			onAlpha = Math.Min(1, onAlpha + 0.01f);
		}
		#endregion

		#region Scanner Drawing

		public char[] currentWaveText;
		public int currentWaveNumber;
		/// <summary>
		/// externalAlpha and onAlpha scale every colour, so the scanner stays invisible until
		/// onAlpha rises.
		/// </summary>
		public void draw(float externalAlpha)
		{
			Color col;
			if (PlayingGame.getInstance().unlimitedMode)
			{
				col = Color.White * (externalAlpha * onAlpha * 0.375f);
				StringToSmallTexture.draw(waveText, false,
					new Vector2(440.5f, 657f),
					col);

				// The wave number is converted to text only when it changes, reusing the
				// currentWaveText buffer.
				if (waveD.getCurrentWaveNumber() != currentWaveNumber)
				{
					this.currentWaveNumber = waveD.getCurrentWaveNumber();
					StringConstants.getCharArray((uint)this.currentWaveNumber, ref currentWaveText);
				}

				StringToSmallTexture.draw(currentWaveText,1, false, new Vector2(515.5f, 656f), col);
			}

			ImageInfo image;
			foreach (ScannerEnemy e in scannerEnemies)
			{
				// Icons more than four waves ahead of the current wave are not drawn.
				if (e.waveNum > waveD.getCurrentWaveNumber() + 3f + 1)
					continue;

				image = this.getEnemyImage(e.type);
				if (image != null)
				{
					// Each icon is drawn twice: a black shadow one pixel right and one pixel up
					// (643 against CENTER_Y 644), then the white icon. Indices 9, 10 and 11 are 36
					// pixels, index 0 is 15, and all others are 22.
					Image.drawCentered(getEnemyImage(e.type),
						new Vector2(e.xPos + 1,
									643),
						e.type == enemyTypes[11]/*CARRIER BOSS*/ || e.type == enemyTypes[10]/*GROUND CARRIER*/ || e.type == enemyTypes[9]/*ENFORCER*/
						? new Vector2(36, 36) : (e.type == enemyTypes[0] ? new Vector2(15, 15) : new Vector2(22, 22)),
						0f,
					Color.Black * (e.alpha * onAlpha)
					);

					Image.drawCentered(getEnemyImage(e.type),
						new Vector2(e.xPos,
									CENTER_Y),
						e.type == enemyTypes[11]/*CARRIER BOSS*/ || e.type == enemyTypes[10]/*GROUND CARRIER*/ || e.type == enemyTypes[9]/*ENFORCER*/
						? new Vector2(36, 36) : (e.type == enemyTypes[0] ? new Vector2(15, 15) : new Vector2(22, 22)),
						0f,
					new Color(1f, 1f, 1f) * (e.alpha * onAlpha)
					);
				}
			}

			Image.draw(radarEntranceBarImage,
				new Vector2(ENTRANCE_BAR_X, TOP_Y),
				new Vector2(30, 45),
				0,
				new Color(.7f, 1, 1) * (radarStartBarAlpha * onAlpha));

			
			Image.draw(radarSliderImage,
				new Vector2(sliderXPos, TOP_Y),
				new Vector2(23, 45),
				0,
				new Color(.8f, 1, 0.8f) * ( sliderAlpha * onAlpha));

			// The boot message fades out as onAlpha rises and reaches zero once onAlpha hits 1.
			if (radarStartBarAlpha > 0f)
			{
				if (onAlpha < 1f)
				{
					StringToLargeTexture.drawCentered(bootingString, 0.7f, new Vector2(EnemyScanner.CENTER_X + 30, EnemyScanner.CENTER_Y + 15),
						false, Color.White * (radarStartBarAlpha * (1f - onAlpha) * externalAlpha));
				}
			}
		}
		#endregion

		#region Scanner Bars (start bar and slider move)
		/// <summary>
		/// The slider moves 5 pixels per call and wraps from RIGHT_X back to LEFT_X at zero
		/// opacity.
		/// </summary>
		private void updateScannerBars()
		{
			sliderXPos += 5f;
			if (sliderXPos >= RIGHT_X)
			{
				sliderXPos = LEFT_X;

				sliderAlpha = 0f;
			}

			// Opacity drops by 0.05 per call over the last 100 pixels and rises to 0.85 while the
			// slider is at or left of the entrance bar; the steps from 160 to 260 are enough to
			// reach 0.85.
			if (sliderXPos >= RIGHT_X - 100 && sliderAlpha > 0f)
			{
				sliderAlpha -= 0.05f;
			}
			else if (sliderXPos <= ENTRANCE_BAR_X && sliderAlpha < 0.85f)
			{
				sliderAlpha += 0.05f;
			}

			if (radarStartBarAlpha > 0 && startBarSwitch)
			{
				radarStartBarAlpha -= 0.01f;
				if (radarStartBarAlpha <= 0.5f)
					startBarSwitch = !startBarSwitch;
			}
			else if (!startBarSwitch)
			{
				radarStartBarAlpha += 0.01f;
				if (radarStartBarAlpha >= 0.85f)
					startBarSwitch = !startBarSwitch;
			}
		}
		#endregion

		#region Scanner Enemies moving (and 'death' and resurrection if in unlimited mode)
		private void updateScannerEnemies(int milli)
		{
			ScannerEnemy e;
			ScannerEnemy eneLeader;
			for (int i = 0; i < scannerEnemies.Count; i++)
			{
				e = scannerEnemies[i];
				// The first entry acts as its own leader, and the i > 0 test below keeps it from
				// being moved.
				eneLeader = scannerEnemies[(i > 0 ? i - 1 : i)];

				// Every icon is updated, but those five or more waves ahead skip spacing, fading
				// and removal.
				e.update(milli, NORMAL_ZOOM, waveD.level.timeBetweenWaves, waveD);
				if (e.waveNum >= waveD.getCurrentWaveNumber() + 3f + 2)
					continue;

				// An icon level with or left of its leader is pushed 30 pixels to its right, or 45
				// for bosses and carriers. If it lags by more than 61 pixels it is removed and
				// returned to ObjectPool instead. With the leader at 400, an icon at 390 moves to
				// 430 and one at 330 is removed.
				if (eneLeader.xPos >= e.xPos && i > 0)
				{
					if (eneLeader.xPos - e.xPos > 61)
					{
						ObjectPool.returnObject(e);
						scannerEnemies.RemoveAt(i);
						// i-- compensates for RemoveAt so the entry that shifted into index i is
						// not skipped.
						i--;
						continue;
					}
					e.xPos = eneLeader.xPos + ((e.type == typeof(BossEnemy1) ||
												e.type == typeof(GroundCarrier) ||
												e.type == typeof(FlyingCarrierBoss) ? 45f : 30));
				}

				// Icons left of 270 fade in by 0.009 per call, while those right of it dim toward
				// 0.45.
				if (e.xPos < ENTRANCE_BAR_X + 10)
				{
					if (e.alpha < 1f)
						e.alpha += 0.009f;
				}
				else if (e.alpha > 0.45f)
					e.alpha -= 0.015f;

				// Once the slider is past 290, it sets icons within 20 pixels of it to 1.25, and
				// the dimming above lowers them back over later calls.
				if (sliderXPos > ENTRANCE_BAR_X + 30)//if the slider has passed by the entrance bar
					if (sliderXPos > e.xPos - 20 && sliderXPos < e.xPos + 20) //and I'm right behind it
						e.alpha = 1.25f;

				if (e.xPos < LEFT_X - 100)//I'm gone
				{
					if (PlayingGame.getInstance().unlimitedMode == false)//but in unlimited mode
					{
						ObjectPool.returnObject(e);
						scannerEnemies.RemoveAt(i);
						i--;
						continue;
					}
					else //I just reuse the enemy and place it in the back of the list
					{
						// In unlimited mode the icon is rescheduled with totalWaveDelay and moved
						// to the end of the list; the loop reaches it again at the end of this
						// pass and updates it once more.
						e.reuseEnemy(totalWaveDelay, e.waveNum);
						scannerEnemies.RemoveAt(i);
						scannerEnemies.Add(e);
						i--;
					}
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Works like getIncomingEnemy but returns the icon image, or null when no icon is past the
		/// bar.
		/// </summary>
		public ImageInfo getIncomingEnemyImage()
        {
            System.Type enemyType = null;
            for (int i = 0; i < scannerEnemies.Count; i++)
            {
                if (scannerEnemies[i].xPos > EnemyScanner.ENTRANCE_BAR_X)
                {
                    enemyType = scannerEnemies[i].type;
                    break;
                }
            }
            return getEnemyImage(enemyType);
        }

        public ImageInfo getSecondIncomingEnemyImage()
        {
            System.Type enemyType = null;
            int numFound = 0;
            for (int i = 0; i < scannerEnemies.Count; i++)
            {
                if (scannerEnemies[i].xPos > EnemyScanner.ENTRANCE_BAR_X)
                {
                    numFound++;
                    if (numFound == 2)
                    {
                        enemyType = scannerEnemies[i].type;
                        break;
                    }
                }
            }
            return getEnemyImage(enemyType);
        }

		/// <summary>
		/// Linear lookup over enemyTypes; null or an unlisted type returns null, and draw skips
		/// such icons.
		/// </summary>
		public ImageInfo getEnemyImage(System.Type t)
		{
            if (t == enemyTypes[0])
                return sqwakImage;
            if (t == enemyTypes[1])
                return spinnerImage;
            if (t == enemyTypes[2])
                return rockerImage;
            if (t == enemyTypes[3])
                return zoomerImage;
            if (t == enemyTypes[4])
                return faderImage;
            if (t == enemyTypes[5])
                return bruiserImage;
            if (t == enemyTypes[6])
                return cruiserImage;
            if (t == enemyTypes[7])
                return jetImage;
            if (t == enemyTypes[8])
                return interceptorImage;
            if (t == enemyTypes[9])
                return enforcerImage;
            if (t == enemyTypes[10])
                return transporterImage;
            if (t == enemyTypes[11])
                return carrierImage;
            return null;
		}
	}
}
