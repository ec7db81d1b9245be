using System.Collections.Generic;

namespace ZalraRia.Inscribe.Runes
{
    /// <summary>
    /// Boss phases that leave the boss alive: a phase shift must not yield fuel. The essence
    /// lands when the boss finally dies.
    /// </summary>
    public static class BossPhases
    {
        /// <summary>The shipped non-final phases: the Deep North lord's first two.</summary>
        public static IReadOnlyCollection<string> EarlierPhases => Earlier;

        /// <summary>Is this boss's fuel still pending a later phase?</summary>
        public static bool IsEarlierPhase(string prefab) =>
            prefab != null && Earlier.Contains(prefab);

        /// <summary>
        /// Ordinal comparison: prefab names match by exact case, so "frozenking" is not an earlier
        /// phase.
        /// </summary>
        private static readonly HashSet<string> Earlier = new(System.StringComparer.Ordinal)
        {
            "FrozenKing",    // the Deep North lord, first phase
            "FrozenKing_p2", // ...second phase
        };
    }
}
