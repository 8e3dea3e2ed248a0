/*
 * Holds the alpha settings of one numbered stage of a board fade and reports when its current
 * alpha has crossed a trigger value. init must run before pastTrigger, because it sets the
 * direction flags and resets currentAlpha to the start value. Nothing in this class changes
 * currentAlpha except init.
 */
using Microsoft.Xna.Framework;

namespace Spoids
{
    class BoardEffectStage
    {
	public int		    stageNum;
        public float            startAlpha;
        public float            midAlpha;
        public float            endAlpha;
        public float            triggerAlpha;
        public bool             increasingAlpha;
        public float            currentAlpha;
        public bool             triggeredNextStage;

        private bool            beforeTrigger;
        
        public BoardEffectStage()
        {
        }

        public void init(int sn, float sa, float ma, float ea, float ta)
        {
            this.stageNum        = sn;
            this.startAlpha      = sa;
            this.midAlpha        = ma;
            this.endAlpha        = ea;
            this.triggerAlpha    = ta;

            // Equal start and mid values count as decreasing.
            if (this.startAlpha < this.midAlpha)
                this.increasingAlpha = true;
            else
                this.increasingAlpha = false;

            // The side of the trigger that the stage starts on picks the test in pastTrigger. For
            // example, start 0 with trigger 0.5 tests currentAlpha >= 0.5, while start 1 with
            // trigger 0.5 tests <= 0.5.
            this.beforeTrigger = this.startAlpha < this.triggerAlpha;
            this.currentAlpha = this.startAlpha;
            this.triggeredNextStage = false;
        }

        public bool pastTrigger()
        {
            if (this.beforeTrigger)
                return this.currentAlpha >= this.triggerAlpha;
            else
                return this.currentAlpha <= this.triggerAlpha;
        }
    }
}
