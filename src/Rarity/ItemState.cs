using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalraRia.Inscribe.Rarity
{
    /// <summary>
    /// One inscription an item carries — the pure value the host persists. The host maps each to
    /// its minted aspect on the live item; <see cref="Kind"/> is its stacking pool, and
    /// <see cref="Grade"/> is where on its ladder the inscription sits.
    /// </summary>
    public sealed class Inscription
    {
        /// <summary>Creates an inscription valued for its bearer's skill.</summary>
        public Inscription(string id, InscriptionKind kind, int grade, float value, bool dormant = false)
        {
            // Grade and value are stored unvalidated.
            if (string.IsNullOrWhiteSpace(id)) throw new ArgumentException("Expected an inscription id.", nameof(id));
            Id = id;
            Kind = kind;
            Grade = grade;
            Value = value;
            Dormant = dormant;
        }

        /// <summary>The inscription id — also the display-name stem.</summary>
        public string Id { get; }

        /// <summary>Its stacking pool.</summary>
        public InscriptionKind Kind { get; }

        /// <summary>Where it sits on its family's ladder.</summary>
        public int Grade { get; }

        /// <summary>The roll valued for its bearer's skill. Definitions consume this
        /// value verbatim.</summary>
        public float Value { get; }

        /// <summary>
        /// Rolled under a skill the bearer lacks: stored and shown faded, granting nothing,
        /// and dropped the moment the bearer learns the skill.
        /// </summary>
        public bool Dormant { get; }

        /// <summary>Its id, for diagnostics.</summary>
        public override string ToString() => Id;
    }

    /// <summary>
    /// An item's tracked activator state. The host projects visuals from this; activator runes,
    /// affix rolling and the save shape all read and write it.
    /// </summary>
    public sealed class ItemState
    {
        /// <summary>Creates an item state; inscriptions given in ladder order.</summary>
        public ItemState(string rarityId, IReadOnlyList<Inscription> inscriptions, string sealedReason,
            bool newerFormat = false)
        {
            // An empty string becomes null, so "" and null both read as normal and as unsealed.
            RarityId = string.IsNullOrEmpty(rarityId) ? null : rarityId;
            // Inscriptions are copied, so a later change to the caller's list does not reach the
            // state.
            Inscriptions = inscriptions?.ToArray() ?? Array.Empty<Inscription>();
            SealedReason = string.IsNullOrEmpty(sealedReason) ? null : sealedReason;
            IsNewerFormat = newerFormat;
        }

        /// <summary>Plain item, no activators.</summary>
        public static ItemState Normal { get; } = new(null, null, null);

        /// <summary>Rarity activator id; null reads as normal.</summary>
        public string RarityId { get; }

        /// <summary>Inscriptions in ladder order.</summary>
        public IReadOnlyList<Inscription> Inscriptions { get; }

        /// <summary>Serpent seal (<c>"serpent"</c>) or null.</summary>
        public string SealedReason { get; }

        /// <summary>Carries an activator state from a newer schema version:
        /// the item is inert for mutation and display, and keeps its bytes verbatim.</summary>
        public bool IsNewerFormat { get; }

        /// <summary>True when the serpent sealed it.</summary>
        public bool IsSealed => SealedReason != null;

        /// <summary>Number of inscriptions.</summary>
        public int Count => Inscriptions.Count;

        /// <summary>Same contents under another rarity.</summary>
        public ItemState WithRarity(string rarityId) => new(rarityId, Inscriptions, SealedReason, IsNewerFormat);
        /// <summary>Same rarity under other inscription contents.</summary>
        public ItemState WithInscriptions(IEnumerable<Inscription> inscriptions) =>
            new(RarityId, inscriptions.ToArray(), SealedReason, IsNewerFormat);

        /// <summary>Same state with the given inscriptions appended in candidate order.</summary>
        public ItemState Adding(IEnumerable<Inscription> added) => WithInscriptions(Inscriptions.Concat(added));

        /// <summary>Same state with the given serpent seal reason.</summary>
        public ItemState Sealed(string reason) => new(RarityId, Inscriptions, reason, IsNewerFormat);
    }
}
