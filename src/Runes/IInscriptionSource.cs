using System.Collections.Generic;
using ZalraRia.Inscribe.Rarity;

namespace ZalraRia.Inscribe.Runes
{
    /// <summary>The caller's affix roller; the library holds none.</summary>
    public interface IInscriptionSource
    {
        /// <summary>
        /// <paramref name="count"/> new inscriptions the item may take at that rarity, the overflow
        /// lifting its cap; null when none is eligible.
        /// </summary>
        IReadOnlyList<Inscription> Add(ItemState state, RarityDef rarity, int count, int overflow);

        /// <summary>A whole new set for a reroll, or null.</summary>
        IReadOnlyList<Inscription> Fresh(ItemState state, RarityDef rarity);

        /// <summary>The serpent's chaotic set, or null or empty.</summary>
        IReadOnlyList<Inscription> Chaotic(ItemState state, RarityDef rarity);
    }
}
