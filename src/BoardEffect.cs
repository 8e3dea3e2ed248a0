/*
 * Base class for a timed board effect that holds a list of pooled stages. init binds the board,
 * clears the done flag and calls clean. clean hands every stage back to ObjectPool and empties the
 * list. Subclasses override update and set done, which isDone reports.
 */
using System.Collections.Generic;

namespace Spoids
{
	internal class BoardEffect
	{
		protected Board board;
		protected bool done;
		protected int currentStage;
		protected List<BoardEffectStage> effectStages;
		public BoardEffect()
		{
			this.effectStages = new List<BoardEffectStage>(100);
		}
		public void init(Board b)
		{
			this.done = false;
			this.board = b;
			this.clean();
			this.effectStages.Clear();
			this.currentStage = 0;
		}
		public virtual void update(int milli)
		{
		}
		/// <summary>
		/// Stages taken from the pool must come back here, otherwise the pool loses them.
		/// </summary>
		public virtual void clean()
		{
			foreach(BoardEffectStage curStage in this.effectStages)
			{
				ObjectPool.returnObject(curStage);
			}
			this.effectStages.Clear();
		}
		public bool isDone()
		{
			return this.done;
		}
	}
}
