/*
 * A slow ground enemy whose centre sprite flashes quickly to bright and then fades slowly. Its
 * spin direction reverses each time more than changeTime ms of frame time have built up.
 * loadStaticData must run before draw, since draw relies on the static body image and scale set
 * there.
 */
using Microsoft.Xna.Framework;
namespace Spoids
{
internal class GroundEnemy2 : Enemy
{
	private int prevChangeTime;

    private int time;

    private static ImageInfo rockerImage;

    private static Vector2 drawSize;

    private float flashAmount = 0.2f;

    private bool flashWhite = true;

    private int changeTime = 500;

    public GroundEnemy2()
	{
		this.color = Color.White;
		this.size = 20f;
		this.halfSize = this.size * 0.5f;
		this.enemyImage = Image.getImageInfo("rockerCenter");
		this.armorTypeFlags = 2;
	}

    public static void loadStaticData()
	{
		if (GroundEnemy2.rockerImage == null)
		{
			GroundEnemy2.rockerImage = Image.getImageInfo("rockerBody");
			// Scale factors that make the sprite 20 by 20 units, whatever its pixel size.
			GroundEnemy2.drawSize = new Vector2(20f / (float)GroundEnemy2.rockerImage.pixelWidth, 20f / (float)GroundEnemy2.rockerImage.pixelHeight);
		}
	}

    public void init(int waveNumber, Path path)
	{
		this.init(0.75f, waveNumber, false, path);
		this.speed = 0.75f;
		this.health = 690;
		this.cashFromKill = 5;
		this.damageToPlayerHealth = 1;
		this.pointTowardsPath = false;
		this.rotationSpeed = -0.125f;
		this.flashAmount = 0.2f;
		this.flashWhite = true;
		this.changeTime = 500;
		this.prevChangeTime = 0;
        this.time = 0;
        this.flying = false;
        this.invisibleByDefault = false;
    }

    public override void update(int miliseconds)
	{
		// Brightness climbs 0.5 per update until it reaches at least 1.5, e.g. 0.2, 0.7, 1.2, 1.7.
		// It is then pinned to 1 and falls 0.02 per update, so the fade to 0 takes fifty updates.
		if (this.flashWhite)
		{
			this.flashAmount += 0.5f;
			if (this.flashAmount >= 1.5f)
			{
				this.flashAmount = 1f;
				this.flashWhite = false;
			}
		}
		else
		{
			this.flashAmount -= 0.02f;
			if (this.flashAmount <= 0f)
			{
				this.flashAmount = 0f;
				this.flashWhite = true;
			}
		}
        this.color = new Color(this.flashAmount, this.flashAmount, this.flashAmount);
        // prevChangeTime 0 works as an unset marker, so the first update seeds it with that
        // frame's length rather than the total time. With 16 ms frames, prev is 16 and the first
        // flip comes at time 528, the first total over 516.
        if (this.prevChangeTime == 0)
        {
            this.prevChangeTime = miliseconds;
        }
        this.time += miliseconds;
        if (this.time - this.prevChangeTime > this.changeTime)
        {
            // Negating the speed makes the enemy rock back and forth instead of spinning one way.
            this.rotationSpeed *= -1f;
            this.prevChangeTime = this.time;
        }
        base.update(miliseconds);
	}

    public override void draw()
	{
		// The body is always white; only the centre piece takes the flashing colour.
		Image.drawCenteredPreSized(GroundEnemy2.rockerImage, this.position, GroundEnemy2.drawSize, false, this.angle - MathHelper.PiOver2, Color.White * this.dieingAlpha);
		Image.drawCenteredPreSized(this.enemyImage, this.position, GroundEnemy2.drawSize, false, this.angle - MathHelper.PiOver2, this.color * this.dieingAlpha);
    }
}
}
