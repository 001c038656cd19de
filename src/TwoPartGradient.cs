/*
 * Piecewise-linear value over time 0 to 1: startVal to midVal before midTime, then midVal to
 * endVal.
 */
using UnityEngine;

public class TwoPartGradient
{
        public float startVal, midVal, endVal, midTime;

        public TwoPartGradient(float start, float mid, float end, float time)
        {
                this.startVal = start;
                this.midVal = mid;
                this.endVal = end;
                this.midTime = time;
        }
        
        public float GetValueAtTime(float time)
        {
                if(time < midTime)
                {
                        return Mathf.Lerp(startVal, midVal, time / midTime);
                }
                else
                {
                        // Example: 0, 1, 0.5 with midTime 0.25 at time 0.5 gives Lerp(1, 0.5,
                        // 1/3), about 0.83.
                        return Mathf.Lerp(midVal, endVal, (time - midTime) / (1 - midTime));
                }
        }
}
