/*
 * A path effect that hands all its work to one pooled running effect covering every draw point,
 * from 0 to dP.Count, with its final flag set to true. It copies that effect's done state and
 * passes its master alpha down. clean returns the effect to the pool, and init must come before
 * update or draw.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
namespace Spoids
{
internal class PathSingleShotEffect : PathEffect
{
	private PathRunningEffect singleShot = null;

	public void init(List<DrawPoint> dP, Color c)
	{
		 base.init(dP, c);
		this.singleShot = (PathRunningEffect)ObjectPool.getObject(typeof(PathRunningEffect));
		this.singleShot.init(dP, c, 0, dP.Count, true);
	}

 	public override void clean()
	{
		if (this.singleShot != null)
		{
			ObjectPool.returnObject(this.singleShot);
		}
	}

    public override void update(int milli)
	{
		// done is read before the inner update, so it shows the state from the previous update.
		this.done = this.singleShot.isDone();
		this.singleShot.setMasterAlpha(this.masterAlpha);
		this.singleShot.update(milli);
	}

    public override void draw()
	{
		this.singleShot.draw();
	}
}
}
