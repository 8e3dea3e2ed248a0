/*
 * Runs the heads-up display drawn around the play board during a level, plus the rules that decide
 * when a transmission cue is due. TransmissionTrigger compares a stored threshold against live
 * values read from Player, EvacuationTimer and the PlayingGame singleton. KillText holds the state
 * of one floating score label. InGameUI owns the sub-interfaces and the shared static images, and
 * must have init called before update, handleInput or draw, since those use the selector, enemy
 * array, cameras and voice visuals that init sets. Each update steps fixed-rate fades and pulses,
 * and the static TurretManagement.state is the menu state machine shared with handleInput.
 */
namespace Spoids
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Pairs a cue string with a comparison against one piece of game state; conditionMet re-reads
    /// that state on every call and keeps no result of its own.
    /// </summary>
    public class TransmissionTrigger
    {
        public TriggerType type;
        /// <summary>
        /// Threshold compared against health, stage number or wave number; for TIMER_VAL it is the
        /// stage number that must match exactly.
        /// </summary>
        public int parameter1;
        /// <summary>
        /// Read only by the TIMER_VAL branch, as the upper bound for the current stage timer; the
        /// five-argument constructor leaves it at 0.
        /// </summary>
        public int parameter2;
        public string cue;
        /// <summary>
        /// Chooses which half of conditionMet runs: true selects the numeric comparisons, false
        /// selects the LOSE, PARTIAL_WIN and FULL_WIN flag checks.
        /// </summary>
        public Boolean containsParam;
        public Condition condition;
        public int priority;
        /// <summary>
        /// While true, conditionMet returns false at once; nothing in this class sets it, so
        /// whoever consumes the trigger must set it to stop repeats.
        /// </summary>
        public Boolean triggered;
        /// <summary>
        /// Leaves type, condition, cue and both parameters at their defaults; with containsParam
        /// false only the flag branches of conditionMet can match.
        /// </summary>
        public TransmissionTrigger()
        {
                containsParam = false;
                priority = 0;
                triggered = false;
        }

        public TransmissionTrigger(TriggerType t, int param, string sound, Condition cond, int pri)
        {
                // Only these three types get containsParam from this constructor; TIMER_VAL is
                // absent here, so a TIMER_VAL built with this overload falls into the flag
                // branches of conditionMet and never returns true.
                if(t == TriggerType.HEALTH || t == TriggerType.TIMER_NUM || t == TriggerType.WAVE_NUM)
                {
                        this.containsParam = true;
                }
                else
                {
                        this.containsParam = false;
                }
                this.type = t;
                this.parameter1 = param;
                this.cue = sound;
                this.condition = cond;
                this.priority = pri;
        }

        //This is for timer_val, the player just needs to survive a certain
        //amount of time 
        public TransmissionTrigger(TriggerType t, int param1, int param2, string sound, Condition cond, int pri)
        {
                // Same rule as the other constructor plus TIMER_VAL, the one type that reads
                // parameter2 as well as parameter1.
                if(t == TriggerType.HEALTH || t == TriggerType.TIMER_NUM || t == TriggerType.WAVE_NUM ||
                        t == TriggerType.TIMER_VAL)
                {
                        this.containsParam = true;
                }
                else
                {
                        this.containsParam = false;
                }
                this.type = t;
                this.parameter1 = param1;
                this.parameter2 = param2;
                this.cue = sound;
                this.condition = cond;
                this.priority = pri;
        }

        /// <summary>
        /// Walks type, then condition, and returns true at the first comparison that holds; a
        /// Condition value with no branch, an unhandled type or an already triggered trigger all
        /// reach the final false.
        /// </summary>
        public Boolean conditionMet()
        {
                if(!triggered)
                {
                        if(containsParam)
                        {
                                // Example: a HEALTH trigger with condition LT and parameter1 25
                                // returns true once Player.getHealth() gives 24 or less, and keeps
                                // returning true each call until triggered is set.
                                if(type == TriggerType.HEALTH)
                                {
                                        if(condition == Condition.EQUAL)
                                        {
                                                if(Player.getHealth() == parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                        else if(condition == Condition.GT)
                                        {
                                                if(Player.getHealth() > parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                        else if(condition == Condition.GTEQ)
                                        {
                                                if(Player.getHealth() >= parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                        else if(condition == Condition.LT)
                                        {
                                                if(Player.getHealth() < parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                        else if(condition == Condition.LTEQ)
                                        {
                                                if(Player.getHealth() <= parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                }
                                else if(type == TriggerType.TIMER_NUM)
                                {
                                        // Same five comparisons as the health branch, against the
                                        // stage number reported by EvacuationTimer.
                                        if(condition == Condition.EQUAL)
                                        {
                                                if(EvacuationTimer.getStageNumber() == parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                        else if(condition == Condition.GT)
                                        {
                                                if(EvacuationTimer.getStageNumber() > parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                        else if(condition == Condition.GTEQ)
                                        {
                                                if(EvacuationTimer.getStageNumber() >= parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                        else if(condition == Condition.LT)
                                        {
                                                if(EvacuationTimer.getStageNumber() < parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                        else if(condition == Condition.LTEQ)
                                        {
                                                if(EvacuationTimer.getStageNumber() <= parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                }
                                else if(type == TriggerType.WAVE_NUM)
                                {
                                        // Each comparison fetches the wave number again through
                                        // the PlayingGame singleton, so that instance and its
                                        // waveDispatcher must exist whenever a WAVE_NUM trigger is
                                        // checked.
                                        if(condition == Condition.EQUAL)
                                        {
                                                if(PlayingGame.getInstance().waveDispatcher.getCurrentWaveNumber() == parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                        else if(condition == Condition.GT)
                                        {
                                                if(PlayingGame.getInstance().waveDispatcher.getCurrentWaveNumber() > parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                        else if(condition == Condition.GTEQ)
                                        {
                                                if(PlayingGame.getInstance().waveDispatcher.getCurrentWaveNumber() >= parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                        else if(condition == Condition.LT)
                                        {
                                                if(PlayingGame.getInstance().waveDispatcher.getCurrentWaveNumber() < parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                        else if(condition == Condition.LTEQ)
                                        {
                                                if(PlayingGame.getInstance().waveDispatcher.getCurrentWaveNumber() <= parameter1)
                                                {
                                                        return true;
                                                }
                                        }
                                }
                                else if(type == TriggerType.TIMER_VAL)
                                {
                                        // Both tests must hold: with parameter1 2 and parameter2
                                        // 5000, the trigger is true only during stage 2 and only
                                        // once getCurrentStageTimer() reports 5000 or less.
                                        if(EvacuationTimer.getStageNumber() == parameter1)
                                        {
                                                if(EvacuationTimer.getCurrentStageTimer() <= parameter2)
                                                {
                                                        return true;
                                                }
                                        }
                                }
                        }
                        else if(type == TriggerType.LOSE)
                        {
                                // The three flag types ignore condition and both parameters and
                                // only read a boolean from Player or PlayingGame.
                                if(Player.didLose())
                                {
                                        return true;
                                }
                        }
                        else if(type == TriggerType.PARTIAL_WIN)
                        {
                                if(PlayingGame.getInstance().playLevelPartialCompletionTransmission)
                                {
                                        return true;
                                }
                        }
                        else if(type == TriggerType.FULL_WIN)
                        {
                                if(PlayingGame.getInstance().playLevelFullCompletionTransmission)
                                {
                                        return true;
                                }
                        }
                }
                
                // Reached when triggered is already true or when no branch above matched.
                return false;
        }
    }

    /// <summary>
    /// Floating text displayed on the board that shrinks and fades out,
    /// i.e. "+13"
    /// </summary>
    struct KillText
    {
        public Vector2 loc;
        public string text;
        /// <summary>
        /// Scale factor applied when drawing; it also multiplies the colour, so the label fades as
        /// it shrinks and is dropped once it reaches zero.
        /// </summary>
        public float size;
        /// <summary>
        /// Grows each update, so the shrinking speeds up over the label's life.
        /// </summary>
        public float sizeSpeed;
        /// <summary>
        /// Green channel of the colour; red stays 1 and blue 0, so the label drifts from yellow
        /// toward orange as this falls.
        /// </summary>
        public float green;

        /// <summary>
        /// Starts at full size, full green and zero shrink speed; updateKillText in InGameUI then
        /// changes it on every update.
        /// </summary>
        public KillText(Vector2 loc, string text)
        {
            this.loc = loc;
            this.text = text;
            this.size = 1.0f;
            this.sizeSpeed = 0.0f;
            this.green = 1.0f;
        }
    }

    /// <summary>
    /// Coordinates the in-game HUD: update advances fades, cameras and sub-menus, handleInput steps
    /// the turret menu states, and draw layers every element in a fixed order.
    /// </summary>
    class InGameUI
    {
        private PlayerStatsUI playerStatsUI;
        private WarningOverlaysUI warningOverlaysUI;
        /// <summary>
        /// Public so other code can reach its scanner; this class also reads the scanner's images,
        /// names and onAlpha every update and draw.
        /// </summary>
        public WaveDetailsUI waveDetailsUI;
        private WaveDispatcher waveDispatcher;
        /// <summary>
        /// The same list object handed to init, so labels added by other code appear here and are
        /// updated and removed in place.
        /// </summary>
        private List<KillText> killTexts;

        private Tower selectedTurret;
        private TileSelector selector;
        /// <summary>
        /// Treated as a ring of 1024 slots when health bars are drawn; PlayingGame.enemiesStart and
        /// numEnemies say which slots are live.
        /// </summary>
        private Enemy[] enemies;
        private List<Tower> turrets;
        private List<Tower> availableTurrets;

        private BuyMenuInterface buyMenuInterface;
        private UpgradeSellMenuInterface upgradeSellMenuInterface;
        private TowerPrioritySwitchInterface towerPrioritySwitching;
        private LevelStatsMenuInterface levelStatsMenuInterface;
        private KillCam killcam;
        private WarningCam warningCam;

        private SoundVisuals soundVisuals;

        /// <summary>
        /// Direction of the border glow oscillation; updateBorderAlphas flips it at each end of the
        /// range.
        /// </summary>
        private Boolean borderAlphaIncrease;

        /// <summary>
        /// Blend between the camera feeds and the voice visuals: at 1 the voice display is fully
        /// shown and the cameras are drawn with zero strength.
        /// </summary>
        private float soundVisualsAlpha;

        /// <summary>
        /// Shared brightness factor passed to most HUD pieces so they glow together, kept between
        /// 0.8 and 1.0 by updateBorderAlphas.
        /// </summary>
        private float borderAlpha = 1.0f;
        private float reticleAlpha = 1.0f;
        /// <summary>
        /// Strength of the latched scanner enemy image; the latched next-in-line image is drawn at
        /// 1 minus this value, so the two crossfade.
        /// </summary>
        private float incomingFade = 1.0f;

        private Boolean fadeIncomingImages;
        private float incomingWarningFade;
        private Boolean fadeIncomingWarning;

        /// <summary>
        /// Number of completed flashes in the current burst; after three, updateWarningFlashing
        /// waits before starting another burst.
        /// </summary>
        private int warningFlashCount;
        private int warningFlashDelay;

        /// <summary>
        /// Mix amount from white to red for the warning LEDs and camera border, capped by
        /// WarningOverlaysUI.focusBrightness.
        /// </summary>
        private float ledWarningFlash;
        private Color ledWarningColor;

        private float warningPulseAmount;
        private Boolean increaseWarningPulse;

        private Boolean gameComplete;

        /// <summary>
        /// The scanner images and names are latched here and replaced only once incomingFade
        /// reaches 0, so what is drawn lags the scanner during a crossfade.
        /// </summary>
        private ImageInfo currentScannerEnemyImage;
        private ImageInfo nextScannerEnemyImage;
        private char[] currentScannerEnemyName;
        private char[] nextScannerEnemyName;

        /// <summary>
        /// One ID label per level, read with Player.getLevelPlaying() - 1, so the shown draw code
        /// expects level numbers 1 through 10 to match these ten entries.
        /// </summary>
        private static char[][] characterName =
        {
                "ID:  T. Reinor".ToCharArray(),
                "ID:  Rann".ToCharArray(),
                "ID:  Lukim".ToCharArray(),
                "ID:  Mosper".ToCharArray(),
                "ID: Belsath".ToCharArray(),
                "ID: Riskal".ToCharArray(),
                "ID: Nyrak".ToCharArray(),
                "ID: ?????".ToCharArray(),
                "ID: T. Reinor".ToCharArray(),
                "ID: T. Reinor".ToCharArray(),
        };

        /// <summary>
        /// Builds the sub-interfaces fresh for each instance, while the board images are static and
        /// looked up only while still null, so later instances reuse the first lookup.
        /// </summary>
        public InGameUI()
        {
            this.playerStatsUI = new PlayerStatsUI();
            this.warningOverlaysUI = new WarningOverlaysUI();
            this.waveDetailsUI = new WaveDetailsUI();
            this.buyMenuInterface = new BuyMenuInterface();
            this.upgradeSellMenuInterface = new UpgradeSellMenuInterface();
            this.towerPrioritySwitching = new TowerPrioritySwitchInterface();
            this.levelStatsMenuInterface = new LevelStatsMenuInterface();

            if (boardBorderSideImage == null)
            {
                boardBorderSideImage = Image.getImageInfo("boardBorderSide");
            }
            if (boardBorderBottomImage == null)
            {
                boardBorderBottomImage = Image.getImageInfo("boardBorderBottom");
            }
            if (boardBorderTopImage == null)
            {
                boardBorderTopImage = Image.getImageInfo("boardBorderTop");
            }
            if (bottomInfoMetalImage == null)
            {
                bottomInfoMetalImage = Image.getImageInfo("bottomInfoUIMetal");
            }
            if (largeHologramImage == null)
            {
                largeHologramImage = Image.getImageInfo("largeHologramGlow");
            }
            if (angledLEDImage == null)
            {
                angledLEDImage = Image.getImageInfo("angledLED");
            }
            if (infoHologramLEDImage == null)
            {
                infoHologramLEDImage = Image.getImageInfo("infoHologramLED");
            }
            if (leftScannerLEDImage == null)
            {
                leftScannerLEDImage = Image.getImageInfo("leftScannerLED");
            }
            if (rightScannerLEDImage == null)
            {
                rightScannerLEDImage = Image.getImageInfo("rightScannerLED");
            }
            if (timerGlowImage == null)
            {
                timerGlowImage = Image.getImageInfo("timerGlow");
            }
            if (cameraBorderImage == null)
            {
                cameraBorderImage = Image.getImageInfo("camBorder");
            }
            if (warningImage == null)
            {
                warningImage = Image.getImageInfo("warningWord");
            }
        }

        /// <summary>
        /// Stores the shared references this class reads each update and draw, initialises the
        /// sub-interfaces and cameras, and resets all per-level fade and warning state; it can be
        /// called again to start a new level with the same instance.
        /// </summary>
        public void init(WaveDispatcher dispatcher, TileSelector selector, int levelNumber, Enemy[] e, List<Tower> t, RenderTarget2D boardTarget, List<KillText> killText)
        {
            this.waveDispatcher = dispatcher;
            this.selector = selector;
            this.enemies = e;
            this.turrets = t;
            this.killTexts = killText;
            this.reticleAlpha = 1.0f;

            this.playerStatsUI.init();
            this.warningOverlaysUI.init(this.enemies);
            this.waveDetailsUI.init(dispatcher);

            this.killcam = new KillCam();
            // Both cameras get the same four values, and drawCameras fills a 240 by 168 area at
            // (930, 268), which equals 1170 - 930 by 268 - 100, so the two cameras share one
            // screen slot.
            this.killcam.init(930.0f, 1170.0f, 100.0f, 268.0f, boardTarget);

            this.warningCam = new WarningCam();
            this.warningCam.init(930.0f, 1170.0f, 100.0f, 268.0f, boardTarget, enemies);

            // The voice display uses the same origin, (930, 100), as the camera slot, and draw
            // blends between the two with soundVisualsAlpha.
            this.soundVisuals = new SoundVisuals(Color.DodgerBlue, Color.LightSkyBlue, Color.LightCyan, new Vector2(930.0f, 100.0f), 169.0f, 240.0f, 4.0f);

            buyMenuInterface.init(this.selector, this.turrets, levelNumber);
            upgradeSellMenuInterface.init(this.selector, this.turrets);
            towerPrioritySwitching.init(this.selector);
            levelStatsMenuInterface.init();

            // Starting at 0 means the first update that sees scanner images latches them at once
            // and jumps to full strength, with no fade.
            this.incomingFade = 0.0f;
            this.ledWarningFlash = 0.0f;
            this.fadeIncomingImages = false;
            this.increaseWarningPulse = true;
            this.warningPulseAmount = 0.0f;

            this.currentScannerEnemyImage = null;
            this.nextScannerEnemyImage = null;
            // An empty array fails the Length > 0 guard in updateWarningFlashing, so no warning
            // flash runs before the scanner reports an enemy.
            this.currentScannerEnemyName = StringConstants.emptyCharArray;
            this.nextScannerEnemyName = StringConstants.emptyCharArray;
            this.incomingWarningFade = 0.0f;
            this.fadeIncomingWarning = false;

            this.gameComplete = false;
        }

        /// <summary>
        /// Shared by every InGameUI instance and filled only in the constructor; draw uses them
        /// without null checks.
        /// </summary>
        private static ImageInfo boardBorderSideImage;
        private static ImageInfo boardBorderBottomImage;
        private static ImageInfo boardBorderTopImage;
        private static ImageInfo bottomInfoMetalImage;
        private static ImageInfo largeHologramImage;
        private static ImageInfo angledLEDImage;
        private static ImageInfo infoHologramLEDImage;
        private static ImageInfo leftScannerLEDImage;
        private static ImageInfo rightScannerLEDImage;
        private static ImageInfo timerGlowImage;
        private static ImageInfo cameraBorderImage;
        private static ImageInfo warningImage;

        /// <summary>
        /// Despite the name, this also steps the reticle and LED warning fades; every step is a
        /// fixed amount per call and does not use milliseconds.
        /// </summary>
        private void updateBorderAlphas(int milliseconds)
        {
            if (borderAlphaIncrease)
            {
                this.borderAlpha = Math.Min(1.0f, borderAlpha + 0.005f);
                // The exact float comparison works because Math.Min returns the literal 1.0f once
                // the sum passes it; at 0.005 per update one sweep from 0.8 to 1.0 takes 40
                // updates, so a full cycle is 80.
                if (this.borderAlpha == 1.0f)
                {
                    borderAlphaIncrease = false;
                }
            }
            else
            {
                this.borderAlpha = Math.Max(0.8f, borderAlpha - 0.005f);
                if (this.borderAlpha == 0.8f)
                {
                        borderAlphaIncrease = true;
                }
            }

            if(TurretManagement.state == TurretManagementState.MOVEMENT)
            {
                // At 0.05 per update the reticle fades fully in or out over 20 updates, going up
                // only while turrets are in the MOVEMENT state.
                this.reticleAlpha = Math.Min(1.0f, this.reticleAlpha + 0.05f);
            }
            else
            {
                this.reticleAlpha = Math.Max(0.0f, this.reticleAlpha - 0.05f);
            }

            if (WarningOverlaysUI.warningEnemies.Count > 0)
            {
                // Rises toward focusBrightness while any warning enemy exists and decays to 0
                // otherwise; at 0.035 per update a full swing from 0 to 1 takes about 29 updates.
                ledWarningFlash = Math.Min(WarningOverlaysUI.focusBrightness, ledWarningFlash + 0.035f);
            }
            else
            {
                ledWarningFlash = Math.Max(0.0f, ledWarningFlash - 0.035f);
            }
            ledWarningColor = Color.Lerp(Color.White, Color.Red, ledWarningFlash);
        }

        /// <summary>
        /// Shrinks and reddens every floating label, then removes those whose size has dropped to
        /// zero or below.
        /// </summary>
        private void updateKillText(int milliseconds)
        {
            for (int a = 0; a < this.killTexts.Count; a++)
            {
                KillText k = this.killTexts[a];
                // The speed grows by 0.0025 each update, so after n updates size is 1 - 0.0025 *
                // n(n+1)/2; that reaches zero on update 28 (28 * 29 / 2 = 406 > 400), when green
                // has fallen to about 0.44.
                k.sizeSpeed += 0.0025f;
                k.green -= 0.020f;
                k.size -= k.sizeSpeed;
                // KillText is a struct, so the changed copy must be written back to the list or
                // the changes are lost.
                this.killTexts[a] = k;

                if (this.killTexts[a].size <= 0.0f)
                {
                    // Swap-and-pop removal: the last label fills the slot, and a-- makes the loop
                    // visit that slot again so the moved label is still updated this pass; label
                    // order is not kept.
                    this.killTexts[a] = this.killTexts[this.killTexts.Count - 1];
                    this.killTexts.RemoveAt(this.killTexts.Count - 1);
                    a--;
                }
            }
        }
        
        /// <summary>
        /// Switches both cameras off, then turns on exactly one: the kill camera when a turret sits
        /// under the selector in MOVEMENT state, otherwise the warning camera.
        /// </summary>
        private void updateBoardCameras(int milliseconds)
        {
            this.killcam.setOnState(false);
            this.warningCam.setOnState(false);

            Boolean enableCameras = true;
            if (TurretManagement.state == TurretManagementState.MOVEMENT)
            {
                Tower t = TurretManagement.getTurretOnSelector();
                if (t != null)
                {
                    this.killcam.setOnState(true);
                    this.killcam.setFocus(t);
                    enableCameras = false;
                }
            }

            if (enableCameras)
            {
                this.warningCam.setOnState(true);
            }

            // Both cameras are updated even when off, so each one keeps advancing its own state
            // while hidden.
            this.killcam.update(milliseconds);
            this.warningCam.update(milliseconds);
        }

        private void updateInGameMenus(int milliseconds)
        {
            this.buyMenuInterface.update(milliseconds);
            this.upgradeSellMenuInterface.update(milliseconds);
            this.towerPrioritySwitching.update(milliseconds);
            this.levelStatsMenuInterface.update(milliseconds);
        }

        /// <summary>
        /// Drives incomingWarningFade, which tints the current scanner enemy red and is passed to
        /// waveDetailsUI, in bursts of three flashes separated by a pause.
        /// </summary>
        private void updateWarningFlashing(int milliseconds)
        {
            if (this.currentScannerEnemyName != null && this.currentScannerEnemyName.Length > 0)
            {
                // Only names passing this character test flash; for any other name, including an
                // empty one, the code below fades the warning out and clears the burst counters.
                if (this.currentScannerEnemyName[0] == 'C' ||
                    this.currentScannerEnemyName[0] == 'Z' ||
                    this.currentScannerEnemyName[0] == 'F' ||
                    this.currentScannerEnemyName[5] == 't' ||
                    this.currentScannerEnemyName[0] == 'G')
                {
                    if (this.fadeIncomingWarning)
                    {
                        // At 0.0675 per update each half of a flash takes about 15 updates, and a
                        // flash is counted when the fade reaches its peak.
                        this.incomingWarningFade = Math.Min(1.0f, this.incomingWarningFade + 0.0675f);
                        if (this.incomingWarningFade == 1.0f)
                        {
                            this.fadeIncomingWarning = false;
                            this.warningFlashCount++;
                        }
                    }
                    else
                    {
                        this.incomingWarningFade = Math.Max(0.0f, this.incomingWarningFade - 0.0675f);
                        if (this.incomingWarningFade == 0.0f)
                        {
                            // After the third flash the fade stays at 0 and this branch adds up
                            // real milliseconds; once the total passes 1500 the counters reset,
                            // and the next update sets the fade climbing into a new burst.
                            if (this.warningFlashCount < 3)
                            {
                                this.fadeIncomingWarning = true;
                            }
                            else
                            {
                                this.warningFlashDelay += milliseconds;
                                if (this.warningFlashDelay > 1500)
                                {
                                    this.warningFlashDelay = 0;
                                    this.warningFlashCount = 0;
                                }
                            }
                        }
                    }
                    return;
                }
            }
            // Fades out slightly faster than a flash does and resets the counters, so a new
            // qualifying name always starts a full burst.
            this.incomingWarningFade = Math.Max(0.0f, this.incomingWarningFade - 0.07f);
            this.fadeIncomingWarning = false;
            this.warningFlashCount = 0;
            this.warningFlashDelay = 0;
        }

        /// <summary>
        /// Runs one step of the turret menu state machine held in TurretManagement.state; it
        /// ignores input once the game is complete or while the selector is fully transparent.
        /// </summary>
        public void handleInput()
        {
            if (gameComplete || this.selector.alpha == 0.0f)
            {
                return;
            }

            if (TurretManagement.state == TurretManagementState.MOVEMENT)
            {
                // Kept on by default in MOVEMENT; the BUY branch below turns it off again in the
                // same call.
                this.levelStatsMenuInterface.setActive(true);

                if (this.towerPrioritySwitching.isActive())
                {
                    this.towerPrioritySwitching.handleInput();
                }

                // Buying needs both the button press and a free tile under the selector; a BUY
                // press on any other tile falls through to the priority-menu checks below.
                if (Controller.getController1().buttonPressed(ControllerButton.BUY) &&
                    this.selector.selectedTile().state.status == TileState.TileStatus.FREE)
                {
                    TurretManagement.state = TurretManagementState.BUYING;
                    this.buyMenuInterface.setActive(true);
                    this.towerPrioritySwitching.setActive(false);
                    this.levelStatsMenuInterface.setActive(false);

                    XACTAudio.playCue("tabSwipe");
                }
                else if (Controller.getController1().buttonPressed(ControllerButton.SELL) &&
                    this.selector.selectedTile().state.status == TileState.TileStatus.TURRETBASE)
                {
                    // The SELL button on a turret base opens the combined upgrade/sell menu in the
                    // UPGRADING state, and the stats panel stays visible.
                    TurretManagement.state = TurretManagementState.UPGRADING;
                    this.upgradeSellMenuInterface.setActive(true);
                    this.towerPrioritySwitching.setActive(false);
                    this.levelStatsMenuInterface.setActive(true);

                    XACTAudio.playCue("tabSwipe");
                }
                else if(this.selector.selectedTile().state.status == TileState.TileStatus.TURRETBASE)
                {
                        // Merely hovering a turret base with no button pressed shows the
                        // priority-switching menu, and moving off a base hides it.
                        this.towerPrioritySwitching.setActive(true);
                }
                else if(this.selector.selectedTile().state.status != TileState.TileStatus.TURRETBASE)
                {
                        this.towerPrioritySwitching.setActive(false);
                }
            }
            else if (TurretManagement.state == TurretManagementState.BUYING)
            {
                // The buy menu switches itself off when it closes; this code sees that afterwards
                // and returns to MOVEMENT in the same call.
                this.buyMenuInterface.handleInput();
                if (!this.buyMenuInterface.isActive())
                {
                    TurretManagement.state = TurretManagementState.MOVEMENT;
                    this.levelStatsMenuInterface.setActive(true);
                }
            }
            else if (TurretManagement.state == TurretManagementState.SELLING || TurretManagement.state == TurretManagementState.UPGRADING)
            {
                // SELLING and UPGRADING share one menu and the same path back to MOVEMENT.
                this.upgradeSellMenuInterface.handleInput();
                if (!this.upgradeSellMenuInterface.isActive())
                {
                    this.levelStatsMenuInterface.setActive(true);
                    TurretManagement.state = TurretManagementState.MOVEMENT;
                }
            }
        }

        /// <summary>
        /// Once set, handleInput ignores input and update keeps the buy and upgrade menus closed on
        /// every call.
        /// </summary>
        public void setGameComplete(Boolean isComplete)
        {
            this.gameComplete = isComplete;
        }

        /// <summary>
        /// Steps every HUD part once; the fades and pulses move by fixed amounts per call, while
        /// milliseconds is only passed on to the sub-parts and to the warning-burst pause.
        /// </summary>
        public void update(int milliseconds)
        {
            // Enforced on every update rather than once, so nothing can reopen the purchase menus
            // after completion.
            if (gameComplete)
            {
                buyMenuInterface.setActive(false);
                upgradeSellMenuInterface.setActive(false);
                levelStatsMenuInterface.setActive(true);
            }

            this.updateBorderAlphas(milliseconds);
            this.warningOverlaysUI.update(milliseconds);
            this.updateBoardCameras(milliseconds);
            this.waveDetailsUI.update(milliseconds);
            this.updateInGameMenus(milliseconds);
            this.playerStatsUI.update(milliseconds);
            this.updateKillText(milliseconds);

            this.selector.update(milliseconds);
            this.soundVisuals.update(milliseconds, false);

            // At 0.02 per update the crossfade between cameras and voice display takes 50 updates
            // either way.
            if (this.soundVisuals.isTransmittingVoice(false))
            {
                this.soundVisualsAlpha = Math.Min(1.0f, this.soundVisualsAlpha + 0.02f);
            }
            else
            {
                this.soundVisualsAlpha = Math.Max(0.0f, this.soundVisualsAlpha - 0.02f);
            }


            // Any change in either scanner image starts a fade-out of the latched pair; the new
            // pair is latched only once incomingFade reaches 0, and then jumps straight to 1.
            ImageInfo incomingImage = this.waveDetailsUI.scanner.getIncomingEnemyImage();
            ImageInfo secondIncomingImage = this.waveDetailsUI.scanner.getSecondIncomingEnemyImage();
            if (this.currentScannerEnemyImage != incomingImage || this.nextScannerEnemyImage != secondIncomingImage)
            {
                this.fadeIncomingImages = true;
                // From 1, the fade loses 0.02 per update, so it reaches 0 and latches the new pair
                // after 50 updates; during that time draw fades in the previously latched
                // next-in-line image at 1 minus this value.
                if (this.incomingFade == 0.0f)
                {
                    this.fadeIncomingImages = false;
                    this.currentScannerEnemyImage = incomingImage;
                    this.currentScannerEnemyName = this.waveDetailsUI.scanner.getIncomingEnemy();
                    this.nextScannerEnemyImage = secondIncomingImage;
                    this.nextScannerEnemyName = this.waveDetailsUI.scanner.getSecondIncomingEnemy();
                    this.incomingFade = 1.0f;
                }
            }
            if (this.fadeIncomingImages)
            {
                this.incomingFade = Math.Max(0.0f, this.incomingFade - 0.020f);
            }

            // Triangle wave between 0 and 1 at 0.07 per update, about 15 updates each way; the
            // exact equality tests hold because the Min and Max clamps return the literal limits.
            if (this.increaseWarningPulse)
            {
                this.warningPulseAmount = Math.Min(1.0f, this.warningPulseAmount + 0.07f);
                if (this.warningPulseAmount == 1.0f)
                {
                    this.increaseWarningPulse = false;
                }
            }
            else
            {
                this.warningPulseAmount = Math.Max(0.0f, this.warningPulseAmount - 0.07f);
                if (this.warningPulseAmount == 0.0f)
                {
                    this.increaseWarningPulse = true;
                }
            }

            // Runs last so it sees the scanner name that may have just been latched above.
            this.updateWarningFlashing(milliseconds);
        }

        /// <summary>
        /// Each menu gets the shared border brightness; whether a menu is active is up to that
        /// menu's own draw.
        /// </summary>
        private void drawMenuInterfaces()
        {
            this.buyMenuInterface.draw(this.borderAlpha);
            this.upgradeSellMenuInterface.draw(this.borderAlpha);
            this.levelStatsMenuInterface.draw(this.borderAlpha);
        }

        /// <summary>
        /// Draws inside a viewport inset 30 units from every board edge, with matching coordinates
        /// so board positions map straight into it, then restores the full screen for the draws
        /// that follow.
        /// </summary>
        private void drawBoardOverlays()
        {
            XnaUtility.setViewPort(Board.LEFT_EDGE + 30, Board.RIGHT_EDGE - 30, Board.BOTTOM_EDGE + 30, Board.TOP_EDGE - 30);
            XnaUtility.setCoord(Board.LEFT_EDGE + 30, Board.RIGHT_EDGE - 30, Board.BOTTOM_EDGE + 30, Board.TOP_EDGE - 30);

            PathEffectManager.draw();

            foreach (var turret in turrets)
            {
                turret.drawRange();
            }

            // The enemy slots form a ring: starting at enemiesStart, the & 1023 wraps the index,
            // so 1023 is followed by 0 and at most 1024 slots can be walked.
            int enemyIndex = PlayingGame.enemiesStart;
            for (int i = 0; i < PlayingGame.numEnemies; i++)
            {
                Enemy e = enemies[enemyIndex];
                e.drawHealthBar();

                // Go on to next enemy
                enemyIndex  = (enemyIndex + 1) & 1023;
            }

            foreach (KillText k in this.killTexts)
            {
                // Colour and scale both use size, so a label at half size is also drawn at half
                // strength.
                Font.draw("Fonts/Font16", k.text, k.loc, true, 0.0f, k.size, new Color(1.0f, k.green , 0.0f) * k.size);
            }

            XnaUtility.setFullViewPort();
            XnaUtility.setCoord(ScreenConstants.LEFT_X, ScreenConstants.RIGHT_X, ScreenConstants.BOTTOM_Y, ScreenConstants.TOP_Y);
        }

        /// <summary>
        /// Draws the warning overlays clipped to the inset board, then the latched scanner enemy
        /// and its name in screen space near (170, 634).
        /// </summary>
        private void drawWarningOverlays()
        {
            XnaUtility.setViewPort(Board.LEFT_EDGE + 30, Board.RIGHT_EDGE - 30, Board.BOTTOM_EDGE + 30, Board.TOP_EDGE - 30);
            XnaUtility.setCoord(Board.LEFT_EDGE + 30, Board.RIGHT_EDGE - 30, Board.BOTTOM_EDGE + 30, Board.TOP_EDGE - 30);

            this.warningOverlaysUI.draw();

            XnaUtility.setFullViewPort();
            XnaUtility.setCoord(ScreenConstants.LEFT_X, ScreenConstants.RIGHT_X, ScreenConstants.BOTTOM_Y, ScreenConstants.TOP_Y);


            // Each element is drawn twice: a black copy at 35% strength offset by one unit as a
            // shadow, then the tinted copy; both are scaled by the scanner's onAlpha, borderAlpha
            // and incomingFade.
            if (this.currentScannerEnemyImage != null)
            {
                Vector2 scale = new Vector2(25, 25);
                // The icon size is chosen by testing single characters of the enemy name, 25 by
                // default, with 38 and 20 as the alternatives.
                if (this.currentScannerEnemyName[2] == 'r' || this.currentScannerEnemyName[0] == 'E' || this.currentScannerEnemyName[0] == 'T')
                {
                    scale = new Vector2(38, 38);
                }
                else if(this.currentScannerEnemyName[1] == 'q')
                {
                    scale = new Vector2(20, 20);
                }
                // Clamped to 0 to 1 before it is used as the lerp amount, so the current image
                // shades from white to red as the warning flashes.
                float inFade = Math.Max(0.0f, Math.Min(1.0f, this.incomingWarningFade));
               
                Color backgroundOuter = Color.Black * (0.35f * waveDetailsUI.scanner.onAlpha * borderAlpha * this.incomingFade);
                Color middle = Color.Lerp(Color.White, Color.Red, inFade) * (waveDetailsUI.scanner.onAlpha * borderAlpha * this.incomingFade);
                Image.drawCentered(this.currentScannerEnemyImage, new Vector2(170, 633), scale, 0.0f, backgroundOuter);
                Image.drawCentered(this.currentScannerEnemyImage, new Vector2(169, 634), scale, 0.0f, middle);

                StringToSmallTexture.drawCentered(this.currentScannerEnemyName, 0.9f, false, new Vector2(170.5f, 673.0f), backgroundOuter);
                StringToSmallTexture.drawCentered(this.currentScannerEnemyName, 0.9f, false, new Vector2(169.5f, 674.0f), middle);
            }

            // The next-in-line image is drawn only while a crossfade is running and uses the
            // complementary alpha; it stays white, with no warning tint.
            if (this.incomingFade < 1.0f && this.nextScannerEnemyImage != null)
            {
                Vector2 scale = new Vector2(25, 25);
                if (this.nextScannerEnemyName[2] == 'r' || this.nextScannerEnemyName[0] == 'E' || this.nextScannerEnemyName[0] == 'T')
                {
                    scale = new Vector2(38, 38);
                }
                else if (this.nextScannerEnemyName[1] == 'q')
                {
                    scale = new Vector2(20, 20);
                }

                Color backgroundOuter = Color.Black * (0.35f * waveDetailsUI.scanner.onAlpha * borderAlpha * (1.0f - this.incomingFade) );
                Color middle = Color.White * (waveDetailsUI.scanner.onAlpha * borderAlpha * (1.0f - this.incomingFade));
                Image.drawCentered(this.nextScannerEnemyImage, new Vector2(170, 633), scale, 0.0f, backgroundOuter);
                Image.drawCentered(this.nextScannerEnemyImage, new Vector2(169, 634), scale, 0.0f, middle);

                StringToSmallTexture.drawCentered(this.nextScannerEnemyName, 0.9f, false, new Vector2(170.5f, 673.0f), backgroundOuter);
                StringToSmallTexture.drawCentered(this.nextScannerEnemyName, 0.9f, false, new Vector2(169.5f, 674.0f), middle);
            }
        }

        /// <summary>
        /// Side strips are rotated 90 degrees either way, so their length is the board height minus
        /// 60 and their thickness is 21.3; the 10.65 offset is half that thickness and places each
        /// strip just outside the inset edge.
        /// </summary>
        private void drawBoardBorder()
        {
            Image.drawCentered(boardBorderSideImage, new Vector2(Board.LEFT_EDGE - (10.65f) + 30, (Board.TOP_EDGE - Board.BOTTOM_EDGE) / 2 + Board.BOTTOM_EDGE), new Vector2((Board.TOP_EDGE - Board.BOTTOM_EDGE) - 60, 21.3f), MathHelper.PiOver2, Color.White);
            Image.drawCentered(boardBorderSideImage, new Vector2(Board.RIGHT_EDGE + 10.65f - 30 - 0.5f, (Board.TOP_EDGE - Board.BOTTOM_EDGE) / 2 + Board.BOTTOM_EDGE), new Vector2((Board.TOP_EDGE - Board.BOTTOM_EDGE) - 60, 21.3f), -MathHelper.PiOver2, Color.White);

            Image.draw(boardBorderBottomImage, new Vector2(Board.LEFT_EDGE + 30 - 4, Board.BOTTOM_EDGE + 30 + 1), new Vector2((Board.RIGHT_EDGE - Board.LEFT_EDGE - 60)+8, 27.3f), 0, Color.White);
            Image.draw(boardBorderTopImage, new Vector2(Board.LEFT_EDGE + 30 - 4, Board.TOP_EDGE - 30 + 71.3f), new Vector2(Board.RIGHT_EDGE - Board.LEFT_EDGE - 60 + 4, 71.3f), 0, Color.White);
        }

        private void drawInfoUISection()
        {
            // Metal plate below the info area, drawn at fixed size and full brightness.
            Image.draw(bottomInfoMetalImage, new Vector2(Board.RIGHT_EDGE - 15 + 5.5f, Board.BOTTOM_EDGE + 30 + 15), new Vector2(315.6f, 41.3f), 0, Color.White);
        }

        /// <summary>
        /// Draws the warning-tinted LEDs, the glows that pulse with borderAlpha, and the camera
        /// backgrounds, which fade out as the voice display fades in.
        /// </summary>
        public void drawLightsAndGlows()
        {
            Vector2 ledScale = new Vector2(200.6f, 32.0f);
            Color cameraLedColor = this.ledWarningColor * borderAlpha;
            // The side LEDs below reuse this image at half width, rotated 90 degrees so they run
            // along the board's left and right edges.
            Image.drawCentered(angledLEDImage, new Vector2(Board.CENTER_X, Board.BOTTOM_EDGE + 10), ledScale, 0.0f, cameraLedColor); 
            Image.drawCentered(angledLEDImage, new Vector2(Board.LEFT_EDGE + 30 - ledScale.Y/2 + 1.5f, Board.CENTER_Y - 120.0f), new Vector2(ledScale.X/2, ledScale.Y), -MathHelper.PiOver2, cameraLedColor);
            Image.drawCentered(angledLEDImage, new Vector2(Board.LEFT_EDGE + 30 - ledScale.Y / 2 + 4.5f, Board.CENTER_Y + 85), new Vector2(ledScale.X / 2, ledScale.Y), -MathHelper.PiOver2, cameraLedColor);
            Image.drawCentered(angledLEDImage, new Vector2(Board.RIGHT_EDGE - 30 + (ledScale.Y)/2 - 2.0f, Board.CENTER_Y + 120), new Vector2(ledScale.X / 2, ledScale.Y), MathHelper.PiOver2, cameraLedColor);
            Image.drawCentered(angledLEDImage, new Vector2(Board.RIGHT_EDGE - 30 + (ledScale.Y)/2 - 5.5f, Board.CENTER_Y - 85), new Vector2(ledScale.X / 2, ledScale.Y), MathHelper.PiOver2, cameraLedColor);

            Color infobarGlowColor = Color.White * borderAlpha;
            Image.drawCentered(infoHologramLEDImage, new Vector2(Board.RIGHT_EDGE - 15 + 5.5f + 157.83f, Board.BOTTOM_EDGE + 30 + 12), new Vector2(313.3f, 18.3f), 0, infobarGlowColor);
            Image.drawCentered(infoHologramLEDImage, new Vector2(Board.RIGHT_EDGE - 15 + 5.5f + 157.83f, Board.BOTTOM_EDGE + 30 - 18.5f), new Vector2(250.3f, 14.3f), 0, infobarGlowColor);

            Image.draw(largeHologramImage, new Vector2(Board.RIGHT_EDGE - 7, Board.TOP_EDGE - 90 - 8), new Vector2(310.6f, 466.0f), 0.0f, infobarGlowColor);


            Image.draw(leftScannerLEDImage, new Vector2(Board.LEFT_EDGE + 30 - 5, Board.TOP_EDGE - 30 + 68.75f), new Vector2(7.3f, 63.3f), 0, infobarGlowColor);
            Image.draw(rightScannerLEDImage, new Vector2(Board.RIGHT_EDGE - 30 - 30 - 12, Board.TOP_EDGE + 19), new Vector2(24.0f, 30.0f), 0, infobarGlowColor);

            Image.drawCentered(timerGlowImage, new Vector2(Board.RIGHT_EDGE + 5 + 145.65f, Board.TOP_EDGE - 30 - 10 + 47.5f), new Vector2(215.0f, 95.0f), 0, infobarGlowColor);

            // Backgrounds use the same 1 - soundVisualsAlpha factor as the camera feeds in
            // drawCameras, so background and feed fade together.
            this.warningCam.drawBackground(1.0f * (1.0f - this.soundVisualsAlpha));
            this.killcam.drawBackground(1.0f * (1.0f - this.soundVisualsAlpha));
        }

        /// <summary>
        /// A faint black panel fills the shared camera slot; both cameras are drawn, but
        /// updateBoardCameras keeps only one switched on.
        /// </summary>
        public void drawCameras()
        {
            Image.draw(Image.getImageInfo("blank"), new Vector2(930.0f, 268.0f), new Vector2(240.0f, 168.0f), 0.0f, Color.Black * 0.1f);
            this.warningCam.draw(1.0f * (1.0f - this.soundVisualsAlpha));
            this.killcam.draw(1.0f * (1.0f - this.soundVisualsAlpha));
            // The warning camera overlay is also scaled by focusBrightness, so it dims along with
            // the board warning overlays.
            this.warningCam.drawCameraOverlays(1.0f * (1.0f - this.soundVisualsAlpha) * WarningOverlaysUI.focusBrightness);
            this.killcam.drawCameraOverlays(1.0f * (1.0f - this.soundVisualsAlpha));
        }

        /// <summary>
        /// Calls run in a fixed order with later ones drawn over earlier ones, so the selector and
        /// the priority-switching menu end up on top of the board border and the menus.
        /// </summary>
        public void draw()
        {
            this.drawCameras();

            this.drawBoardOverlays();

            this.playerStatsUI.draw(this.borderAlpha);

            ParticleEffectManager.drawUIEffects();

            this.drawInfoUISection();

            if (this.soundVisualsAlpha > 0.0f)
            {
                this.soundVisuals.draw(this.soundVisualsAlpha);
                // The ID label appears only while the voice display is at least partly visible and
                // fades with it and the border glow.
                StringToSmallTexture.draw(characterName[Player.getLevelPlaying() - 1], false, new Vector2(937.0f, 263.0f), Color.White * (this.soundVisualsAlpha * this.borderAlpha));
            }

            // The camera frame uses ledWarningColor directly, without borderAlpha, so it turns red
            // in full while warning enemies are present.
            Image.drawCentered(cameraBorderImage, new Vector2(1050.0f, 184.0f), new Vector2(260.0f, 188.0f), 0.0f, ledWarningColor);

            this.waveDetailsUI.draw(this.borderAlpha, this.incomingWarningFade);
          
            // Drawn after waveDetailsUI and before the warning overlays and menus, so those appear
            // over the border.
            this.drawBoardBorder();
            this.drawWarningOverlays();
            
            this.drawMenuInterfaces();

            EvacuationTimer.draw(borderAlpha);

            // The selector draws last, followed only by the priority menu that opens when it
            // hovers a turret base.
            this.selector.draw();
            this.towerPrioritySwitching.draw(this.borderAlpha);
        }
    }
}
