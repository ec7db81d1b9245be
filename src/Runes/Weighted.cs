using System;
using System.Collections.Generic;

namespace ZalraRia.Inscribe.Runes
{
    /// <summary>Weighted selection over relative weights.</summary>
    public static class Weighted
    {
        /// <summary>
        /// Picks an index by weight; negative weights count as zero. Returns -1 when nothing
        /// weighs, and the last weighted index should the draw run past the end.
        /// </summary>
        public static int Pick(IReadOnlyList<float> weights, IDice dice)
        {
            // The sum is a double over the clamped weights, so floats cannot overflow it and
            // negatives add nothing.
            double total = 0;
            for (int i = 0; i < weights.Count; i++)
            {
                total += Math.Max(weights[i], 0f);
            }
            // A negative total cannot occur, so only an empty or all-zero list returns -1.
            if (total <= 0) return -1;

            // Dice in [0,1) scale onto the total: weights {35,35,30} with 0.5 give 50, which falls
            // past 35 into index 1.
            double roll = dice.Value() * total;
            int last = -1;
            for (int i = 0; i < weights.Count; i++)
            {
                float weight = Math.Max(weights[i], 0f);
                if (weight <= 0) continue;
                // last remembers the final positive weight, so a roll equal to the total (dice of
                // 1.0 or float rounding) still returns a real index rather than running off the
                // end.
                last = i;
                if (roll < weight) return i;
                roll -= weight;
            }
            return last;
        }
    }
}
