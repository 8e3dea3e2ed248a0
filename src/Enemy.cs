using System; using System.Collections.Generic; using System.Linq; using Microsoft.Xna.Framework; using Microsoft.Xna.Framework.Graphics;
namespace Spoids{
	internal class Enemy{
		public Vector2 position;
		public float size = 18, halfSize = 9, speed;
		protected float angle, moveAngle, moveCos, moveSin;
		protected PathNode nodeToTravelTo;
		protected Path path;
		protected int damageToPlayerHealth = 1;
		protected float dieingAlpha = 1, invisibleFadeAlpha = 1.0f;
		protected ImageInfo enemyImage;
		public int health, shields, maxShields, armorTypeFlags, enemyID;
		protected int cashFromKill;
		protected float rotationSpeed = 0.075f, speedPercentage = 1f;
		protected Color color;
		protected int timeSinceAttacked = 1500, timeLeftForVisibilityAffection = 0;
		protected int waveNumber = 1;
		public float distanceFromEnd;
		protected HealthBar healthBar;
		public bool invisible = false, flying = false, enemyDead = false, reachedEnd = false, invisibleByDefault = false, deathAccountedFor = false;
		protected bool invisibleFadeOut = true, showHealthBar = false, stallDisposal = false, pointTowardsPath = false;
		
		private static int TIME_TO_BEGIN_FADING_HEALTH_BAR = 750;
		private static float INVERSE_TIME_FOR_HEALTH_BAR_TO_FADE = 0.002f;
		private static float SHADOW_OFFSET = 8f;
		private static float PI_OVER_2 = (float)(Math.PI/2);
		
		private static int idCount = 0;
		
		
		public Enemy(){
			healthBar = new HealthBar(Vector2.Zero,0,0);
			enemyID = idCount++;
		}
		
		public Enemy(Path path){
			this.path = path;
			reachedEnd = true;
			showHealthBar = false;
			enemyID = idCount++;
		}
		
		public Enemy(float speed, int waveNumber, bool invisible){
			this.speed = speed;
			this.waveNumber = waveNumber;
			this.invisibleByDefault = invisible;
			reachedEnd = true;
			showHealthBar = false;
			if(invisible){
				invisibleFadeAlpha = 0.2f;
			}
			enemyID = idCount++;
		}
		
		public Enemy(float speed, int waveNumber, bool invisible, Path path){
			this.speed = speed;
			this.waveNumber = waveNumber;
			this.invisibleByDefault = invisible;
			this.path = path;
			reachedEnd = true;
			showHealthBar = false;
			if(invisible){
				invisibleFadeAlpha = 0.2f;
			}
			enemyID = idCount++;
		}
		
		public Enemy(float speed, int waveNumber, int amountToDamagePlayer, bool invisible, Path path){
			this.speed = speed;
			this.waveNumber = waveNumber;
			this.invisibleByDefault = invisible;
			this.path = path;
			this.damageToPlayerHealth = amountToDamagePlayer;
			reachedEnd = true;
			showHealthBar = false;
			if(invisible){
				invisibleFadeAlpha = 0.2f;
			}
			enemyID = idCount++;
		}
		
		public void init(float speed, int waveNumber, bool invisible, Path path){
			this.speed = speed;
			this.waveNumber = waveNumber;
			this.invisibleByDefault = invisible;
			this.path = path;
			reachedEnd = true;
			showHealthBar = false;
			invisibleFadeAlpha = 1.0f;
			if(invisible){
				invisibleFadeAlpha = 0.2f;
			}
			this.dieingAlpha = 1;
			this.stallDisposal = false;
			this.deathAccountedFor = false;
			this.rotationSpeed = 0.075f;
			this.speedPercentage = 1f;
			timeLeftForVisibilityAffection = 0;
			timeSinceAttacked = 1500;
			invisibleFadeOut = true;
			angle = 0;
			enemyDead = false;
			position = path.getStart().center;
		}
		
		public virtual void dispose(){}
		
		public virtual void start(){
			// Scales base health by wave: each wave adds 1/3.75 of the base, so base 510 on wave 4
			// becomes (int)(510*1.8) = 918.
			health = (int)(health*(1 + (waveNumber-1)/3.75f));
			shields = 0;
			position = path.getStart().center;
			healthBar.currentHealth = this.health;
			healthBar.maxHealth = this.health;
			healthBar.inverseMaxHealth = 1.0f/this.health;
			healthBar.healthPercentage = 1f;
			healthBar.currentShields = 0;
			healthBar.maxShields = 0;
			healthBar.inverseMaxShields = 0f;
			healthBar.setAlpha(0);
			
			// Enemies spawn on the start node and head for the node after it; moveAngle, moveCos and
			// moveSin must be set here because handleMoving steps along (moveCos, moveSin) before any
			// node is reached.
			nodeToTravelTo = path.nextNode(path.getStart());
			reachedEnd = false;
			distanceFromEnd = path.totalDistance;
			moveAngle = XnaUtility.calcAngle(ref position, ref nodeToTravelTo.center);
			moveCos = XnaUtility.cos(moveAngle);
			moveSin = XnaUtility.sin(moveAngle);
		}
		
		/// <summary>
		/// Shield damage is taken first and only the overflow reaches health, e.g. 30 shields hit
		/// for 50 leaves 20 damage for health. Resets the health bar fade timer on every hit.
		/// </summary>
		public void subtractHealth(int amount){
			if(shields > 0){
				int shieldDamage = shields;
				shields -= amount;
				amount -= shieldDamage;
			}
			if(amount > 0){
				health -= amount;
				if(health <= 0){
					enemyDead = true;
				}
			}
			timeSinceAttacked = 0;
		}
		
		public void affectSpeed(float percent, int time){
			speedPercentage = percent;
		}
		
		/// <summary>
		/// A longer reveal replaces a shorter one that is still running; a shorter one is ignored.
		/// While revealed the enemy draws fully opaque.
		/// </summary>
		public void affectVisibility(int time){
			if(time > timeLeftForVisibilityAffection){
				timeLeftForVisibilityAffection = time;
				invisible = false;
				invisibleFadeAlpha = 1.0f;
				invisibleFadeOut = true;
			}
		}
		
		/// <summary> used to update the rotation of flying enemies towards their next node </summary>
		/// <param name="miliseconds"> number of miliseconds since updated last called </param>
		private void handleNodeFacingRotation(int miliseconds){
			// flyers face the direction they are moving
			if(flying){
				float newAngle = XnaUtility.calcAngle(ref position, ref nodeToTravelTo.center);
				float difference = newAngle-moveAngle;
				// Turns by at most rotationSpeed*speedPercentage per update toward the next node,
				// taking the shorter way round the circle; within one step it snaps straight to
				// the target angle.
				if(Math.Abs(difference) > rotationSpeed * speedPercentage){
					float TWO_PI = (float)(2*Math.PI);
					
					if(newAngle-moveAngle > 0){
						if(newAngle-moveAngle < Math.PI){
							moveAngle += rotationSpeed*speedPercentage;
						}else{
							moveAngle -= rotationSpeed*speedPercentage;
						}
					}else{
						if(newAngle-moveAngle > -Math.PI){
							moveAngle -= rotationSpeed*speedPercentage;
						}else{
							moveAngle += rotationSpeed*speedPercentage;
						}
					}
					
					// Keeps moveAngle within 0..2π after a step so the difference test above stays
					// meaningful.
					if(moveAngle > TWO_PI){
						moveAngle -= TWO_PI;
					}else if(moveAngle < 0){
						moveAngle += TWO_PI;
					}
					moveCos = XnaUtility.cos(moveAngle);
					moveSin = XnaUtility.sin(moveAngle);
				}else if(difference != 0){
					moveAngle = newAngle;
					moveCos = XnaUtility.cos(moveAngle);
					moveSin = XnaUtility.sin(moveAngle);
				}
			}
		}
		
		/// <summary> used to modify the position of this enemy as it goes through the path's nodes </summary>
		/// <param name="miliseconds"> number of miliseconds since updated last called </param>
		private void handleMoving(int miliseconds){
			
			float squaredDistanceLeft = XnaUtility.squaredDistanceBetween(ref position, ref nodeToTravelTo.center);
			float dist = this.speed * this.speedPercentage;
			bool destinationReached = false;
			// Comparing squared distances avoids a square root; if this step would reach or pass
			// the node, the enemy lands exactly on it instead of overshooting.
			if(squaredDistanceLeft <= dist*dist){
				position = nodeToTravelTo.center;
				if(path.isLastNode(nodeToTravelTo)){
					reachedEnd = true;
				}else{
					nodeToTravelTo = path.nextNode(nodeToTravelTo);
				}
				destinationReached = true;
			}else{
				position += new Vector2(dist*moveCos, dist*moveSin);
			}
			
			
			if(!destinationReached){
				if(flying){
					// Flyers curve toward the node, so progress is measured as how much closer
					// they got rather than the full step length.
					distanceFromEnd -= (XnaUtility.sqrtApprox(squaredDistanceLeft) - XnaUtility.distanceBetween(ref position, ref nodeToTravelTo.center));
				}else{
					distanceFromEnd -= dist;
				}
			}else{
				distanceFromEnd -= XnaUtility.sqrtApprox(squaredDistanceLeft);
				// Ground enemies turn instantly at each node; flyers turn gradually in
				// handleNodeFacingRotation instead.
				if(!flying && !reachedEnd){
					moveAngle = XnaUtility.calcAngle(ref position, ref nodeToTravelTo.center);
					moveCos = XnaUtility.cos(moveAngle);
					moveSin = XnaUtility.sin(moveAngle);
				}
			}
		}
		
		/// <summary> used to change the rotation, if any, of enemies that spin "in-place" </summary>
		/// <param name="miliseconds"> number of miliseconds since updated last called </param>
		private void handleInPlaceRotation(int miliseconds){
			if(pointTowardsPath){
				angle = moveAngle;
			}else{
				angle += rotationSpeed * speedPercentage;
				// The spin angle wraps to stay within 0..2π in both directions.
				if(angle > MathHelper.TwoPi){
					angle -= MathHelper.TwoPi;
				}else if(angle < 0){
					angle += MathHelper.TwoPi;
				}
			}
		}
		
		/// <summary> used to update the changes in visibility to this enemy </summary>
		/// <param name="miliseconds"> number of miliseconds since updated last called </param>
		private void handleVisibilityAffection(int miliseconds){
			if(timeLeftForVisibilityAffection > 0){
				timeLeftForVisibilityAffection -= miliseconds;
				if(timeLeftForVisibilityAffection <= 0){
					timeLeftForVisibilityAffection = 0;
					// When the reveal runs out the enemy goes back to its default visibility.
					invisible = invisibleByDefault;
				}
			}
		}
		
		/// <summary> used to update the alpha of the health bar based on time when attacked </summary>
		/// <param name="miliseconds"> number of miliseconds since updated last called </param>
		private void handleAttackedProperties(int miliseconds){
			timeSinceAttacked += miliseconds;
			if(timeSinceAttacked < TIME_TO_BEGIN_FADING_HEALTH_BAR){
				healthBar.setAlpha(1);
			}else{
				// The bar stays fully visible for 750 ms after a hit, then fades out over 500 ms
				// (1/0.002), so it is gone 1250 ms after the hit.
				healthBar.setAlpha(1 - (timeSinceAttacked-TIME_TO_BEGIN_FADING_HEALTH_BAR) * INVERSE_TIME_FOR_HEALTH_BAR_TO_FADE);
			}
		}
		
		/// <summary> used to update the special affections of this enemy </summary>
		/// <param name="miliseconds"> number of miliseconds since updated last called </param>
		private void handleStatusAffections(int miliseconds){
			this.handleVisibilityAffection(miliseconds);
			this.handleAttackedProperties(miliseconds);
		}
		
		/// <summary> used to update this enemy </summary>
		/// <param name="miliseconds"> number of miliseconds since updated last called </param>
		public virtual void update(int miliseconds){
			// nothing needs updated anymore, exit out
			if(reachedEnd){
				return;
			}
			
			// Dead enemies stop moving and only fade; at 0.085 per update the fade takes about 12
			// updates before readyForDisposal can return true.
			if(health <= 0){
				this.dieingAlpha -= 0.085f;
				return;
			}
			
			// handle invisibility if thats how the enemy works
			if(invisible){
				// Cloaked enemies pulse: fade out to 0.05, slowing down below 0.25, then fade back
				// up to 0.45 and repeat.
				if(invisibleFadeOut){
					if(invisibleFadeAlpha > 0.25f){
						invisibleFadeAlpha -= 0.01f;
					}else{
						invisibleFadeAlpha -= 0.0025f;
					}
					
					if(invisibleFadeAlpha <= 0.05f){
						invisibleFadeOut = false;
						invisibleFadeAlpha = 0.05f;
					}
				}else{
					if(invisibleFadeAlpha < 0.1f){
						invisibleFadeAlpha += 0.0005f;
					}else{
						invisibleFadeAlpha += 0.0025f;
					}
					
					if(invisibleFadeAlpha >= 0.45f){
						invisibleFadeOut = true;
						invisibleFadeAlpha = 0.45f;
					}
				}
			}
			
			// update speed status
			if(speedPercentage < 1){
				// Slows recover toward full speed by 0.0095 per update, so a 50% slow wears off in
				// about 53 updates.
				speedPercentage = Math.Min(1, speedPercentage + 0.0095f);
			}
			
			// start updates about rotation movement, moving, and eventual rotations
			this.handleNodeFacingRotation(miliseconds);
			this.handleMoving(miliseconds);
			this.handleInPlaceRotation(miliseconds);
			
			// update health bar, special statuses
			this.handleStatusAffections(miliseconds);
			healthBar.update(health, shields, this.position);
		}
		
		/// <summary> used to draw this enemy to the screen </summary>
		public virtual void draw(){
			if(this.flying){
				Image.drawCentered(this.enemyImage, new Vector2(position.X+SHADOW_OFFSET, position.Y-SHADOW_OFFSET), new Vector2(this.size, this.size), angle-PI_OVER_2, Color.Black * (dieingAlpha*0.5f*(invisible ? invisibleFadeAlpha : 1)));
			}
			
			// Cloaked enemies are drawn as a faint grey whose brightness follows the pulse alpha,
			// not in their own colour.
			Color drawColor = invisible ? new Color(invisibleFadeAlpha+0.275f, invisibleFadeAlpha+0.275f, invisibleFadeAlpha+0.275f)*(invisibleFadeAlpha*this.dieingAlpha) : this.color*dieingAlpha;
			
			// draw enemy
			Image.drawCentered(this.enemyImage, position, new Vector2(this.size, this.size), this.angle-PI_OVER_2, drawColor);
		}
		
		public void drawHealthBar(){
			if(!this.enemyDead){
				healthBar.draw();
			}
		}
		
		public void setPosition(Vector2 newPos){
			// Adjusts the remaining distance by how much closer or farther the new position is
			// from the current target node, keeping distanceFromEnd usable for ordering enemies.
			float distLeft = XnaUtility.distanceBetween(ref position, ref nodeToTravelTo.center);
			float diffDistLeft = XnaUtility.distanceBetween(ref newPos, ref nodeToTravelTo.center);
			this.distanceFromEnd -= distLeft-diffDistLeft;
			this.position = newPos;
		}
		
		public void changeEnemyPath(Vector2 newPosition, PathNode node, float distanceToEnd, float movingAngle){
			this.position = newPosition;
			this.nodeToTravelTo = node;
			this.distanceFromEnd = distanceToEnd;
			this.moveAngle = movingAngle;
			this.moveCos = XnaUtility.cos(movingAngle);
			this.moveSin = XnaUtility.sin(movingAngle);
		}
		
		// inline location functions
		
		public Vector2 center(){
			return this.position;
		}
		
		// inline ints
		
		public int getHealth(){
			return health;
		}
		
		// inline bools
		
		public bool isInvisible(){
			return this.invisible;
		}
		
		public bool isInvisibleByDefault(){
			return this.invisibleByDefault;
		}
		
		public bool isFlying(){
			return this.flying;
		}
		
		public Path getPath(){
			return this.path;
		}
		
		public void setAmountToDamagePlayer(int amount){
			damageToPlayerHealth = amount;
		}
		
		public int getDamageToPlayerHealth(){
			return this.damageToPlayerHealth;
		}
		
		public float getCurrentSpeed(){
			return this.speed * this.speedPercentage;
		}
		
		public float getDefaultSpeed(){
			return this.speed;
		}
		
		public bool hasReachedEnd(){
			return this.reachedEnd;
		}
		
		public bool isDead(){
			return this.enemyDead;
		}
		
		/// <summary>
		/// used to determine when the enemy can be effecitvely removed after certain death criteria have been met
		/// </summary>
		/// <returns>
		/// true if this enemy is ready for the game engine to remove it at the next convenient opportunity
		/// </returns>
		public bool readyForDisposal(){
			// Waits for the death fade to finish, and for stallDisposal to be cleared, before the
			// enemy may be removed.
			return enemyDead && dieingAlpha <= 0 && !stallDisposal;
		}
		
		public float distanceLeft(){
			return distanceFromEnd;
		}
		
		public float getSize(){
			return size;
		}
		
		public PathNode getNodeTravelingTo(){
			return this.nodeToTravelTo;
		}
		
		public float getMovingAngle(){
			return this.moveAngle;
		}
		
		public int getCashForKilling(){
			return this.cashFromKill;
		}
		
		public bool haveAccountedForDeath(){
			return this.deathAccountedFor;
		}
		
		public void setDeathAccountedFor(){
			this.deathAccountedFor = true;
		}
					
	}
}
