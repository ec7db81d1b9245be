namespace ZalraRia.Inscribe
{
    /// <summary>
    /// Test dice: answers each <see cref="Value"/> from a fixed sequence,
    /// repeating its last value once exhausted so a forced selection stays deterministic
    /// however many draws the roll makes. Supports nothing beyond the dice contract.
    /// </summary>
    public sealed class FixedDice : IDice
    {
        private readonly float[] values;
        private int next;

        /// <summary>Creates it over the given answers, repeating the last once spent.</summary>
        public FixedDice(params float[] values)
        {
            // A null or empty sequence falls back to a single zero, so Value never indexes an
            // empty array and every draw then picks the first weighted entry.
            this.values = values == null || values.Length == 0
                ? new[] { 0f }
                : values;
        }

        /// <summary>Next in sequence, then the last value forever.</summary>
        public float Value()
        {
            // Past the end the index clamps to the last answer; next keeps counting but is only
            // ever compared, so the clamp holds on every later call.
            float value = values[next < values.Length ? next : values.Length - 1];
            next++;
            return value;
        }
    }
}
