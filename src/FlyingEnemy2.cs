/*
 * A flying enemy, invisible by default, drawn as an eye under wings whose width pulses, with
 * particles trailing behind it. loadStaticData must run before any draw because the wing image is
 * static, init resets the base state and sets this enemy's stats, and update animates the wings
 * and trail after the base movement.
 */
using System; using System.Collections.Generic; using System.Linq; using Microsoft.Xna.Framework;
namespace Spoids{
	
	internal class FlyingEnemy2 : Enemy{
		//flag for control over the wing swinging animation
		private bool growing;
		private static ImageInfo bodyImage;
		private float width, trailTimer;
		
		private const int BASE_HEALTH = 125;
		
		public FlyingEnemy2() : base(){
			enemyImage = Image.getImageInfo("jetEye");
			size = 27f;
			halfSize = size*.5f;
			color = Color.White;
			armorTypeFlags = 8;
		}
		
		public static void loadStaticData(){
			bodyImage = Image.getImageInfo("jetWings");
		}
		
		public void init(int waveNumber, Path path){
			init(2.25f,waveNumber,false, path);
			speed = 2.15f;
			health = 1000;
			cashFromKill = 15;
			damageToPlayerHealth = 1;
			pointTowardsPath = true;
			flying = true;
			invisibleByDefault = true;
			invisible = true;
			growing = false;
			width = size;
			trailTimer = 0;
		}
		
		public override void update(int miliseconds){
			base.update(miliseconds);
			//This determines whether the wing image is growing or shrinking
			if(growing){
				width = Math.Min(width + 2.5f*this.speedPercentage, size);
				if(width >= size){
					growing = false;
				}
			}else{
				width = Math.Max(width - 2.5f*this.speedPercentage, 3f);
				if(width <= 3f){
					growing = true;
				}	
			}
			//Control over the trail
			trailTimer += miliseconds;
			// Subtracting 64 rather than zeroing keeps the leftover time. Each puff starts 2 units
			// behind the enemy and spreads within a 60-degree cone pointing opposite moveAngle.
			if(trailTimer >= 64f){
				Vector2 offSet = new Vector2(moveCos * 2f, moveSin*2f);
				ParticleEffectManager.doEffect(ParticleEffectType.INTERCEPTOR_TRAIL, new Vector2(position.X - offSet.X, position.Y - offSet.Y), moveAngle - (float)Math.PI - (float)Math.PI / 6f, moveAngle - (float)Math.PI + (float)Math.PI / 6f);
				trailTimer -= 64f;
			}
		}
		//draw override, this enemy has a drop shadow
		public override void draw(){
			Color drawColor = invisible ? Color.GhostWhite*(invisibleFadeAlpha*this.dieingAlpha) : this.color*dieingAlpha;
			base.draw();
			
			
			Image.drawCentered(bodyImage, new Vector2(position.X+8f, position.Y-8f), new Vector2(width, size), this.angle-MathHelper.PiOver2, Color.Black * (0.5f*dieingAlpha*(invisible ? invisibleFadeAlpha : 1)));
			Image.drawCentered(bodyImage, position, new Vector2(width, size), this.angle-MathHelper.PiOver2, drawColor);
		}
	}
}
