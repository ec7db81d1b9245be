using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalraRia.Inscribe.Runes
{
    /// <summary>
    /// A weighted branch of the serpent's gamble. The weights are relative; when nothing
    /// weighs, the result is Seal Only.
    /// </summary>
    public readonly struct OutcomeWeight
    {
        /// <summary>Creates a weighted serpent outcome.</summary>
        public OutcomeWeight(SerpentOutcome outcome, float weight)
        {
            // Weight is stored as given; Weighted.Pick treats a negative weight as zero, and when
            // no branch weighs anything the serpent result falls back to Seal Only.
            Outcome = outcome;
            Weight = weight;
        }

        /// <summary>The branch this weight selects.</summary>
        public SerpentOutcome Outcome { get; }

        /// <summary>Its relative chance; not a percentage.</summary>
        public float Weight { get; }
    }

    /// <summary>
    /// One stone. Pure: descriptions, limits and counted recipes are later adapters
    /// over these tables.
    /// </summary>
    public sealed class RuneDef
    {
        /// <summary>
        /// Builds a stone from its semantic identity: which ladder verb it
        /// sells, which rarities it acts on, whether a use asks for confirmation first,
        /// extra chaotic magic attempts, and its per-rarity item count.
        /// </summary>
        public RuneDef(string id, RuneVerb verb, IReadOnlyList<string> appliesTo,
            bool confirm = false, int overflow = 1,
            IReadOnlyList<OutcomeWeight> outcomes = null,
            IReadOnlyDictionary<string, int> cost = null, bool enabled = true,
            int stack = 50, float itemWeight = 0.2f)
        {
            // The id is rejected up front because PrefabOf splits it and indexes the first
            // character of each part; an empty id would yield a bare "ECF_".
            if (string.IsNullOrWhiteSpace(id)) throw new ArgumentException("Expected a rune id.", nameof(id));
            Id = id;
            Prefab = PrefabOf(id);
            Verb = verb;
            // The lists are copied into arrays, so a caller changing its list afterwards does not
            // change the stone.
            AppliesTo = appliesTo?.ToArray() ?? Array.Empty<string>();
            Confirm = confirm;
            // A negative overflow becomes 0, so the serpent's capacity test never drops below the
            // rarity's own maximum.
            Overflow = Math.Max(0, overflow);
            Outcomes = outcomes?.ToArray() ?? Array.Empty<OutcomeWeight>();
            // The cost table is kept by reference, not copied; WithEnabled passes the same table
            // to the copy.
            Cost = cost ?? new Dictionary<string, int>();
            Enabled = enabled;
            Stack = stack;
            ItemWeight = itemWeight;
        }

        /// <summary>The rune id (the item's <c>m_sharedName</c>).</summary>
        public string Id { get; }

        /// <summary>
        /// Derived prefab name: <c>ECF_</c> plus the id in PascalCase
        /// (<c>ascension → ECF_Ascension</c>, <c>biome_essences → ECF_BiomeEssences</c>).
        /// </summary>
        public string Prefab { get; }

        /// <summary>The prefab a rune id is built under — the one derivation, here and back in Core.</summary>
        public static string PrefabOf(string id) =>
            "ECF_" + string.Concat(id.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(part => char.ToUpperInvariant(part[0]) + part.Substring(1)));

        /// <summary>What it does to an item.</summary>
        public RuneVerb Verb { get; }

        /// <summary>The rarity ids it acts on.</summary>
        public IReadOnlyList<string> AppliesTo { get; }

        /// <summary>Whether a use asks "are you sure"? (heavyweight family).</summary>
        public bool Confirm { get; }

        /// <summary>Extra chaotic magic inscription attempts.</summary>
        public int Overflow { get; }

        /// <summary>The serpent gamble's weighted branches.</summary>
        public IReadOnlyList<OutcomeWeight> Outcomes { get; }

        /// <summary>Per-rarity item count; a rarity without one costs a single stone.</summary>
        public IReadOnlyDictionary<string, int> Cost { get; }

        /// <summary>The <c>.ini</c> toggle, default on.</summary>
        public bool Enabled { get; }

        /// <summary>Where loose stones stack together.</summary>
        public int Stack { get; }

        /// <summary>Inventory weight per item.</summary>
        public float ItemWeight { get; }

        /// <summary>Does this stone act on the given rarity?</summary>
        public bool AppliesToRarity(string rarityId) => AppliesTo.Contains(rarityId);

        /// <summary>Items one use costs at this rarity — never below 0.</summary>
        public int CostFor(string rarityId) => Cost.TryGetValue(rarityId, out int count)
            ? Math.Max(count, 0)
            : 1;

        /// <summary>
        /// A copy switched on or off — the <c>.ini</c> toggle flowing into the registrar and the
        /// lookups. Every other field is taken unchanged.
        /// </summary>
        public RuneDef WithEnabled(bool enabled) => new(Id, Verb, AppliesTo, Confirm, Overflow, Outcomes,
            Cost, enabled, Stack, ItemWeight);

        /// <summary>Its id, for diagnostics.</summary>
        public override string ToString() => Id;
    }

    /// <summary>
    /// Retired rune ids: id → successor. A save keeps its stones across a rename; the
    /// migration sweep walks this table and moves every held count onto the successor.
    /// </summary>
    public static class LegacyRunes
    {
        /// <summary>Legacy id → the id it became.</summary>
        public static readonly IReadOnlyDictionary<string, string> Successors =
            new Dictionary<string, string>(System.StringComparer.Ordinal)
            {
                ["awakening"] = "ascension",
                ["tempering"] = "honing",
            };

        /// <summary>Every id this build retired.</summary>
        public static IEnumerable<string> Ids => Successors.Keys;

        /// <summary>Is this id a retired one?</summary>
        public static bool IsLegacy(string id) => id != null && Successors.ContainsKey(id);

        /// <summary>The successor id of a retired rune — null when the id is not legacy.</summary>
        public static string SuccessorOf(string id) =>
            id != null && Successors.TryGetValue(id, out string successor) ? successor : null;

        /// <summary>In prefab space, for the load migration.</summary>
        public static string SuccessorPrefab(string prefab) =>
            prefab != null && PrefabSuccessors.TryGetValue(prefab, out string successor) ? successor : null;

        /// <summary>
        /// Moves every held count of a retired rune onto its successor. Counts add; anything
        /// else in the table is untouched.
        /// </summary>
        /// <returns>How many stones were moved across.</returns>
        public static int MoveCounts(IDictionary<string, int> counts)
        {
            // Each legacy key with a positive count moves to its successor: {awakening: 3,
            // ascension: 2} becomes {awakening: 0, ascension: 5} and returns 3.
            if (counts == null) throw new ArgumentNullException(nameof(counts));
            int moved = 0;
            foreach (var pair in Successors)
            {
                // Missing, zero or negative counts are skipped, so a second sweep moves nothing
                // and returns 0.
                if (!counts.TryGetValue(pair.Key, out int count) || count <= 0) continue;
                counts.TryGetValue(pair.Value, out int existing);
                counts[pair.Value] = existing + count;
                // The legacy entry is zeroed rather than removed, because the dictionary can
                // change safely while Successors is being enumerated.
                counts[pair.Key] = 0;
                moved += count;
            }
            return moved;
        }

        /// <summary>
        /// Built from Successors through the same PrefabOf, so the id and prefab maps cannot drift:
        /// ECF_Awakening maps to ECF_Ascension. It must stay declared after Successors, since
        /// static fields initialise in textual order.
        /// </summary>
        private static readonly Dictionary<string, string> PrefabSuccessors = Successors
            .ToDictionary(p => RuneDef.PrefabOf(p.Key), p => RuneDef.PrefabOf(p.Value),
                System.StringComparer.Ordinal);
    }

    /// <summary>
    /// The rune catalogue. <see cref="Default"/> carries the five runes the catalogue ships —
    /// ascension, recasting, honing, cleansing and the serpent gamble.
    /// </summary>
    public sealed class RuneCatalog
    {
        private readonly RuneDef[] runes;

        /// <summary>Builds a catalogue over the runes; ids must be unique.</summary>
        public RuneCatalog(IEnumerable<RuneDef> runes)
        {
            // The input is enumerated once; a null sequence throws here. Ordinal Distinct means
            // ids differing only in case both count as unique.
            this.runes = runes.ToArray();
            if (this.runes.Select(r => r.Id).Distinct(StringComparer.Ordinal).Count() != this.runes.Length)
            {
                throw new ArgumentException("Duplicate rune id.", nameof(runes));
            }
        }

        /// <summary>Every rune, in definition order.</summary>
        public IReadOnlyList<RuneDef> Runes => runes;

        /// <summary>Looks one up by id.</summary>
        public RuneDef Find(string id) => id == null ? null : runes.FirstOrDefault(r => r.Id == id);

        /// <summary>
        /// Looks one up by its derived prefab name (<c>ECF_Ascension</c>), so the hooks identify
        /// a stone from its own prefab name alone.
        /// </summary>
        public RuneDef ByPrefab(string prefab) =>
            prefab == null ? null : runes.FirstOrDefault(r => r.Prefab == prefab);

        /// <summary>The five runes the catalogue ships.</summary>
        public static RuneCatalog Default { get; } = new RuneCatalog(new[]
        {
            new RuneDef("ascension", RuneVerb.Promote, new[] { "normal", "magic", "rare" }),
            new RuneDef("recasting", RuneVerb.Reroll, new[] { "magic" }),
            new RuneDef("honing", RuneVerb.Hone, new[] { "magic", "rare", "mw_epic", "mw_legendary" }),
            new RuneDef("cleansing", RuneVerb.Strip, new[] { "magic", "rare", "mw_epic", "mw_legendary" }, confirm: true),
            new RuneDef("serpent", RuneVerb.Corrupt, new[] { "magic", "rare", "mw_epic", "mw_legendary" },
                confirm: true, outcomes: new[]
                {
                    new OutcomeWeight(SerpentOutcome.SealOnly, 35),
                    new OutcomeWeight(SerpentOutcome.AddInscription, 35),
                    new OutcomeWeight(SerpentOutcome.ChaoticReroll, 30),
                }),
        });
    }
}
