using System.Linq;
using ZalraRia.Inscribe.Rarity;

namespace ZalraRia.Inscribe.Runes
{
    /// <summary>
    /// Salvaging rarer-than-base gear: the one roll, for one stone tier down.
    /// </summary>
    public static class SalvageRune
    {
        /// <summary>The salvage chance from the revised balance.</summary>
        public const float Chance = 0.25f;

        /// <summary>The promoting stone for the rarity one tier below the item's, where the ladder has one.</summary>
        public static string RuneFor(RuneCatalog runes, RarityLadder ladder, string rarityId)
        {
            // Index 0, or no rarity below, means there is no stone to give back.
            RarityDef rarity = ladder.Find(rarityId);
            if (rarity == null || rarity.Index == 0) return null;
            // This takes the nearest lower index, assuming the Rarities list runs in ascending
            // index order.
            RarityDef below = ladder.Rarities.LastOrDefault(r => r.Index < rarity.Index);
            if (below == null) return null;
            // The first enabled promoting stone in catalogue order that acts on the lower tier
            // wins.
            return runes.Runes.FirstOrDefault(r =>
                r.Enabled
                && r.Verb == RuneVerb.Promote
                && r.AppliesToRarity(below.Id))?.Id;
        }

        /// <summary>Whether this salvage yields a stone.</summary>
        public static bool Rolls(IDice dice) => dice.Value() < Chance;
    }
}
