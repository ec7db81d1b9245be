namespace ZalraRia.Inscribe.Runes
{
    /// <summary>
    /// The pure gates: the honing claim's eligibility. The host supplies the counts and
    /// persisted sets.
    /// </summary>
    public static class TargetedRules
    {
        /// <summary>
        /// Honing is eligible when the inscription exists with a positive weight, the minimum
        /// item level is reached and at least one hone inscription
        /// (<c>shown - closed &gt; 0</c>) remains.
        /// </summary>
        public static bool CanHone(bool exists, float weight, int unlockLevel, int shown, int itemLevel, int closed) =>
            exists && weight > 0 && unlockLevel <= itemLevel && shown > closed;

    }
}
