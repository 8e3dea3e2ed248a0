/*
 * A flying enemy that follows its path while pointing along it. Each update it pulses the width of
 * its body sprite between 3 and its full size, and sends out jet-trail particles behind it every
 * 64 ms of elapsed time. It draws itself as a black offset shadow with the coloured sprite on top.
 * It also keeps a rolling window of its last four positions and move angles. init must run before
 * update, because update removes the first entry of that window and would throw on an empty list.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
namespace Spoids
{
internal class FlyingEnemy3 : Enemy
{
	private float width;

	private bool growing;

	private List<Vector2> oldPositions;

	private List<float> oldAngles;

	/// <summary>
	/// Static, so every instance shares it; each constructor looks it up again and assigns it.
	/// </summary>
	private static ImageInfo bodyImage;

	/// <summary>
	/// Milliseconds gathered since the last trail particle; it is reset in init.
	/// </summary>
	private float trailTimer = 0f;

	public FlyingEnemy3()
	{
		this.oldPositions = new List<Vector2>(10);
		this.oldAngles = new List<float>(10);
		this.enemyImage = Image.getImageInfo("interceptorEye");
		FlyingEnemy3.bodyImage = Image.getImageInfo("interceptorBody");
		this.size = 26f;
		this.halfSize = this.size * 0.5f;
		this.armorTypeFlags = 8;
	}

    public static void loadStaticData()
	{
	}

    /// <summary>
    /// Seeds the history with four copies of the current position and angle, so the remove-then-add
    /// in update keeps exactly four entries.
    /// </summary>
    public void init(int waveNumber, Path path)
	{
		this.init(3f, waveNumber, false, path);
		this.color = Color.White;
		this.speed = 3f;
		this.health = 1015;
		this.cashFromKill = 20;
		this.damageToPlayerHealth = 1;
		this.width = this.size;
		this.growing = false;
		this.width = this.size;
		this.trailTimer = 0f;
		this.pointTowardsPath = true;
		this.flying = true;
		this.invisibleByDefault = false;
		this.oldPositions.Clear();
		this.oldAngles.Clear();
		this.oldPositions.Add(this.position);
		this.oldAngles.Add(this.moveAngle);
		this.oldPositions.Add(this.position);
		this.oldAngles.Add(this.moveAngle);
		this.oldPositions.Add(this.position);
		this.oldAngles.Add(this.moveAngle);
		this.oldPositions.Add(this.position);
		this.oldAngles.Add(this.moveAngle);
	}

    public override void update(int miliseconds)
	{
		this.oldPositions.RemoveAt(0);
		this.oldPositions.Add(this.position);
		this.oldAngles.RemoveAt(0);
		this.oldAngles.Add(this.moveAngle);
		base.update(miliseconds);
		if (this.growing)
		{
			// The width changes by 2.5 times speedPercentage per update. At speedPercentage 1 it
			// grows from 3 to 26 in ten updates: 3 + 2.5*10 = 28, which is clamped to 26.
			this.width = Math.Min(this.width + 2.5f * this.speedPercentage, this.size);
			if (this.width >= this.size)
			{
				this.growing = false;
			}
		}
		else
		{
			this.width = Math.Max(this.width - 2.5f * this.speedPercentage, 3f);
			if (this.width <= 3f)
			{
				this.growing = true;
			}
		}
        // Subtracting 64 instead of zeroing keeps the leftover time: a 70 ms frame emits one
        // particle and carries 6 ms. At most one particle is emitted per update, however long the
        // frame.
        this.trailTimer += (float)miliseconds;
        if (this.trailTimer >= 64f)
        {
            // The offset is 2 units along the heading and is subtracted, so particles spawn just
            // behind the enemy, spread 0.5235988 rad either side of the reverse heading.
            Vector2 offset = new Vector2(this.moveCos * 2f, this.moveSin * 2f);
            ParticleEffectManager.doEffect(ParticleEffectType.JET_TRAIL, new Vector2(this.position.X - offset.X, this.position.Y - offset.Y), this.moveAngle - MathHelper.Pi - 0.5235988f, this.moveAngle - MathHelper.Pi + 0.5235988f);
            this.trailTimer -= 64f;
        }
    }

    private void drawShadow()
	{
	}

	private void drawOneFrame()
	{
	}

    /// <summary>
    /// The shadow pass is drawn first at (+8, -8) in black at half of dieingAlpha, then the tinted
    /// pass at the true position. The body uses width by size, so the pulse squeezes it sideways
    /// only.
    /// </summary>
    public override void draw()
	{
		Color c = Color.Black * (this.dieingAlpha * 0.5f);
		Image.drawCentered(this.enemyImage, new Vector2(this.position.X + 8f, this.position.Y - 8f), new Vector2(this.size, this.size), this.angle - MathHelper.PiOver2, c);
		Image.drawCentered(FlyingEnemy3.bodyImage, new Vector2(this.position.X + 8f, this.position.Y - 8f), new Vector2(this.width, this.size), this.angle - MathHelper.PiOver2, c);
		c = this.color * this.dieingAlpha;
		Image.drawCentered(this.enemyImage, this.position, new Vector2(this.size, this.size), this.angle - MathHelper.PiOver2, c);
		Image.drawCentered(FlyingEnemy3.bodyImage, this.position, new Vector2(this.width, this.size), this.angle - MathHelper.PiOver2, c);
	}
}
}
