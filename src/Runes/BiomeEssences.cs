using System.Collections.Generic;

namespace ZalraRia.Inscribe.Runes
{
    /// <summary>
    /// A biome essence: boss fuel for a region's stones, and a resource of its own region.
    /// An essence is <em>not</em> a stone — it joins no stacking family, so two essences never
    /// net against each other.
    /// </summary>
    public sealed class BiomeEssence
    {
        /// <summary>Builds an essence.</summary>
        public BiomeEssence(string id, string biome, string iconItem, float r, float g, float b,
            params string[] inscriptions)
        {
            // The inscriptions array is kept as given, not copied, so whoever built it still
            // shares it.
            Id = id;
            Biome = biome;
            IconItem = iconItem;
            // Components are stored as given; nothing here clamps them to 0..1.
            Color = (r, g, b);
            Inscriptions = inscriptions;
        }

        /// <summary>The essence id (also names its prefab and its text key).</summary>
        public string Id { get; }

        /// <summary>The region whose own stones the essence feeds.</summary>
        public string Biome { get; }

        /// <summary>The vanilla icon item.</summary>
        public string IconItem { get; }

        /// <summary>Name tint, as the essence descriptions give them.</summary>
        public (float R, float G, float B) Color { get; }

        /// <summary>What the essence's roll awards, in weight order.</summary>
        public IReadOnlyList<string> Inscriptions { get; }

        /// <summary>The item's text key.</summary>
        public string TextKey => "essence_" + Id;
    }

    /// <summary>
    /// The catalogue of biome essences, in display order. Order is load-bearing: it is where an
    /// offering lands in the magic tables — and <see cref="OriginalIds"/> plus the order of
    /// <see cref="All"/> is exactly the pre-biome tables, which existing rolls keep.
    /// </summary>
    public static class BiomeEssences
    {
        /// <summary>The five originals, in their original order (the netting tie-break).</summary>
        public static readonly string[] OriginalIds =
        {
            "beast", "stone", "elemental", "spirit", "grave"
        };

        /// <summary>Every essence, in display order.</summary>
        public static readonly BiomeEssence[] All =
        {
            new("mist", "Mistlands", "Carapace", 0.56f, 0.78f, 0.86f,
                "mistbane", "huginns_eye", "windstep", "ravens_glide", "spring_heeled", "light_leap",
                "soft_landing", "mountain_goat", "marshstrider", "fleetfoot", "fleet", "stride",
                "momentum", "evaders_fury", "nimble", "elusive", "ghostwalk", "shadowmeld", "soft_tread"),
            new("ash", "Ashlands", "CharredBone", 1.00f, 0.55f, 0.32f,
                "battle_rush", "blood_up", "lone_blade", "steel_rhythm", "godslayer", "unshaken",
                "skirmisher", "easy_draw", "thrifty_quiver", "throwing_grip", "returning", "bifrost_step"),
            new("frost", "DeepNorth", "FrostCore", 0.82f, 0.93f, 1.00f,
                "hearthbound", "hearthlight", "hearthglow", "oilskin", "sealegs", "hearty_appetite",
                "well_fed", "deep_rest", "gourmand", "long_brew", "potent_brew", "bottomless_flask",
                "brewers_haste", "swift_draught", "steady_breath", "hardy", "hale", "warding",
                "purifying", "strong_swimmer"),
        };

        /// <summary>
        /// How many roll tables an item offers: the five originals, then every essence in display
        /// order when essences are enabled. Disabling them is exactly the pre-biome ladder,
        /// tables and all.
        /// </summary>
        public static int Offered(bool biomeEssences) => OriginalCount + (biomeEssences ? All.Length : 0);

        /// <summary>Is the roll table at this index open for a given item?</summary>
        public static bool IsOffered(int index, bool biomeEssences) =>
            index >= 0 && index < Offered(biomeEssences);

        /// <summary>Size of the original family — the tables that never close.</summary>
        public const int OriginalCount = 5;
    }
}
