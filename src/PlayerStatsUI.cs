/*
 * Draws the player's health and money panel and animates changes to them. Each update compares
 * Player's values with those last seen. On changes it spawns rising, fading numbers and a red
 * flash, and it steps the shown money and health toward the real values. init seeds the tracked
 * values and digit buffers from Player. The images and digit buffers are static, so all instances
 * share them.
 */
using System; using System.Collections.Generic; using Microsoft.Xna.Framework; using Microsoft.Xna.Framework.Graphics;
namespace Spoids{ // RiseFadeText -> Encapsulates necessary coordinates variables for drawing
	internal struct RiseFadeText{
		public int num;
		public float alpha;
		public Color color;
		public Vector2 loc;
		public RiseFadeText(int num, float alpha, Vector2 loc, Color color){
			this.num = num;
			this.alpha = alpha;
			this.color = color;
			this.loc = loc;
		}
	}
	
	internal class PlayerStatsUI{
		private readonly Vector2 PLAYER_MONEY_LOCATION = new Vector2(1100f, 585);
		public static Vector2 PLAYER_HEALTH_LOCATION = new Vector2(990f, 585);
		
		private List<RiseFadeText> riseFadeText;
		
		// stat tracking variables
		private int oldPlayerHealth, oldPlayerMoney;
		private uint drawnMoney, drawnHealth;
		
		private float redFlashAmount;
		
		// string/char data to write about player stat changes
		private static readonly char[] hpWord = "HP:".ToCharArray();
		private static readonly char[] moneyWord = "$".ToCharArray();
		/// <summary>
		/// The digit buffers are rebuilt only when a shown value changes, so draw reuses them each
		/// frame.
		/// </summary>
		private static char[] moneyText = new char[32], 
				healthText = new char[32];
				
		// visual UI rectangle images
		private static ImageInfo healthContainer, hpContainerSideLEDImage, hpContainerTopLEDImage, hpImage;
		
		
		public PlayerStatsUI(){
			riseFadeText = new List<RiseFadeText>(100);
			
			if(healthContainer == null){
				healthContainer = Image.getImageInfo("healthContainer");
			}
			
			if(hpContainerSideLEDImage == null){
				hpContainerSideLEDImage = Image.getImageInfo("HPContainerSideLED");
			}
			
			if(hpContainerTopLEDImage == null){
				hpContainerTopLEDImage = Image.getImageInfo("HPContainerTopLED");
			}
			
			if(hpImage == null){
				hpImage = Image.getImageInfo("strongestPriority");
			}
		}
		
		public void init(){
			oldPlayerHealth = Player.MAX_HEALTH;
			oldPlayerMoney = Player.getMoney();
			drawnMoney = (uint)Player.getMoney();
			drawnHealth = (uint)Player.MAX_HEALTH;
			riseFadeText.Clear();
			
			redFlashAmount = 0;
			
			StringConstants.getCharArray(drawnHealth, ref healthText);
			StringConstants.getCharArray(drawnMoney, ref moneyText);
		}
		
		private void updateRiseFadeTexts(int milliseconds){
			// RiseFadeText is a struct, so the changed copy must be stored back. Each text loses
			// 0.02 alpha and rises 0.8 per update, so it lasts 50 updates and moves 40 units.
			// Stepping i back after RemoveAt keeps the next entry from being skipped.
			for(int i = 0; i < riseFadeText.Count; i ++){
				RiseFadeText temp = riseFadeText[i];
				temp.alpha -= 0.02f;
				// Positive Y moves the text up the screen, since Y grows upward.
				temp.loc += new Vector2(0f, 0.8f);
				riseFadeText[i] = temp;
				if(temp.alpha <= 0){
					riseFadeText.RemoveAt(i);
					i --;
				}
			}
		}
		
		private void updateHealthVisualChange(int milliseconds){
			/*	The visual change in health drawn is always going towards the value of
			 *	the health variable in Player, this occurs to simulate a health meter 
			 *	that animates in the UI display.  Similar to the way money is animated
			 */	
			if(drawnHealth < Player.getHealth()){
				drawnHealth ++;
			}else if(drawnHealth > Player.getHealth()){
				drawnHealth --;
			}
		}
		
		private void updateMoneyVisualChange(int milliseconds){
			/*	The visual change in money drawn is always going towards the value of
			 *	the money variable in Player, this occurs to simulate a drained wallet visual
			 *	or a filling up.
			 */
			if(oldPlayerHealth != Player.getHealth()){
				riseFadeText.Add(new RiseFadeText(oldPlayerHealth, 1.0f, PLAYER_HEALTH_LOCATION, Color.Red));
				oldPlayerHealth = Player.getHealth();
				redFlashAmount = 1;
				StringConstants.getCharArray((uint)oldPlayerHealth, ref healthText);
			}
			redFlashAmount = Math.Max(0f, redFlashAmount-0.025f);
			
			// On any money gain, the new total floats up in yellow, not the amount gained.
			// oldPlayerMoney is updated at the end, so each gain fires only once.
			if(oldPlayerMoney < Player.getMoney()){
				riseFadeText.Add(new RiseFadeText(Player.getMoney(), 1.0f, PLAYER_MONEY_LOCATION, Color.Yellow));
			}
			
			// The step grows with the gap measured before stepping: 1 up to 100, 3 above 100, 28
			// above 1000 and 78 above 2000. For example, a gap of 1500 closes by 28 per update. No
			// step exceeds the gap, so the shown value never passes the target.
			int moneyDiff = Math.Abs(Player.getMoney()-(int)drawnMoney);
			if(drawnMoney < Player.getMoney()){
				drawnMoney ++;
				if(moneyDiff > 100){
					drawnMoney += 2;
				}
				if(moneyDiff > 1000){
					drawnMoney += 25;
				}
				if(moneyDiff > 2000){
					drawnMoney += 50;
				}
				
				StringConstants.getCharArray(drawnMoney, ref moneyText);
			}else if(drawnMoney > Player.getMoney()){
				drawnMoney --;
				if(moneyDiff > 100){
					drawnMoney -= 2;
				}
				if(moneyDiff > 1000){
					drawnMoney -= 25;
				}
				if(moneyDiff > 2000){
					drawnMoney -= 50;
				}
				StringConstants.getCharArray(drawnMoney, ref moneyText);
			}
			oldPlayerMoney = Player.getMoney();
		}
		
		public void update(int milliseconds){
			updateMoneyVisualChange(milliseconds);
			updateHealthVisualChange(milliseconds);
			updateRiseFadeTexts(milliseconds);
		}
		
		public void draw(float externalAlpha){
			Color baseColor = Color.White * externalAlpha;
			Image.draw(hpContainerSideLEDImage, new Vector2(Board.RIGHT_EDGE + 4, Board.TOP_EDGE-30-5), new Vector2(6, 63.3f), 0, baseColor);
			Image.draw(hpContainerSideLEDImage, new Vector2(Board.RIGHT_EDGE+4+291.3f-4.4f, Board.TOP_EDGE-30-5), new Vector2(6, 63.3f), 0, baseColor);
			Image.drawCentered(hpContainerTopLEDImage, new Vector2(Board.RIGHT_EDGE+5+(291.3f/2), Board.TOP_EDGE-30+1.5f), new Vector2(228.6f, 14.6f), 0, baseColor);
			Image.draw(healthContainer, new Vector2(Board.RIGHT_EDGE + 5, Board.TOP_EDGE-30+5), new Vector2(291.3f, 75f), 0, baseColor);
			Image.draw(hpImage, new Vector2(PLAYER_HEALTH_LOCATION.X-40, PLAYER_HEALTH_LOCATION.Y+4), new Vector2(37.3f, 37.3f), 0, baseColor);
			
			StringToLargeTexture.draw(moneyWord, 0.75f, new Vector2(PLAYER_MONEY_LOCATION.X-32f, PLAYER_MONEY_LOCATION.Y), false, baseColor);
			StringToLargeTexture.draw(moneyText, 0.75f, PLAYER_MONEY_LOCATION, false, baseColor);
			// The green and blue channels drop by redFlashAmount, so the HP text flashes red and
			// fades back to white. externalAlpha scales every piece.
			StringToLargeTexture.draw(healthText, 0.75f, PLAYER_HEALTH_LOCATION, false, new Color(1, 1-redFlashAmount, 1-redFlashAmount)*externalAlpha);
		}
	}
}
