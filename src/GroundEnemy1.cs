/*
 * A slow ground enemy drawn as a spinning dot image inside a fixed yellow ring, whose color pulses
 * between dark and white before each base update.
 */
using System; using Microsoft.Xna.Framework;
namespace Spoids{
	internal class GroundEnemy1 : Enemy{
		private static ImageInfo spinnerImage;
		private static Vector2 drawSize;
		
		private float flashAmount = 0.2f;
		private bool flashWhite = true;
		
		public GroundEnemy1() : base(){
			color = Color.White;
			size = 18f;
			halfSize = size*.5f;
			enemyImage = Image.getImageInfo("spinnerDots");
			armorTypeFlags = 1;
		}
		
		public static void loadStaticData(){
			// The null check loads the ring only once. drawSize holds 18 divided by the ring's
			// pixel dimensions and is used to draw both images.
			if(spinnerImage == null){
				spinnerImage = Image.getImageInfo("spinnerRing");
				drawSize = new Vector2(18f/spinnerImage.pixelWidth, 18f/spinnerImage.pixelHeight);
			}
		}
		
		public void init(int waveNumber, Path path){
			init(0.75f,waveNumber,false, path);
			speed = 0.75f;
			health = 510;
			cashFromKill = 5;
			damageToPlayerHealth = 1;
			flashAmount = 0.2f;
			flashWhite = true;
			pointTowardsPath = false;
			// A negative rotation speed spins the dots the other way, and the base rotation wraps
			// the angle back into 0 to 2π when it drops below zero.
			rotationSpeed = -0.135f;
			flying = false;
			invisibleByDefault = false;
		}
		
		//Drawing override to add a spinner
		public override void draw(){
			Color drawColor = color*dieingAlpha;
			Image.drawCenteredPreSized(enemyImage, position, drawSize, false, angle-MathHelper.PiOver2, drawColor);
			Image.drawCenteredPreSized(spinnerImage, position, drawSize, false, 0.0f, new Color(1.0f, 1.0f, 0.0f)*dieingAlpha);
		}
		
		public override void update(int miliseconds){
			
			if(this.flashWhite){
				this.flashAmount += 0.05f;
				if(flashAmount >= 1.5f){
					flashAmount = 1;
					flashWhite = false;
				}
			}else{
				this.flashAmount -= 0.05f;
				if(flashAmount <= 0f){
					flashAmount = 0f;
					flashWhite = true;
				}
			}
			
			// flashAmount rises by 0.05 to 1.5, resets to 1, then falls to 0. At 0.5 the lerp
			// gives white scaled to about 0.75, alpha included.
			color = Color.Lerp(Color.White*flashAmount, Color.White, flashAmount);
			
			base.update(miliseconds);
		}
	}
}
