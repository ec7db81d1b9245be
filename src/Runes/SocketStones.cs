using System;
using System.Collections.Generic;
using System.Linq;
using ZalraRia.Inscribe.Rarity;

namespace ZalraRia.Inscribe.Runes
{
    /// <summary>
    /// The pure rules behind socketed gems: what a base is, which stat a gem grants on it, and
    /// how many gems a cutting stone cuts. The host reads prefab data; this layer owns the
    /// decisions.
    /// </summary>
    public static class SocketStones
    {
        /// <summary>The cutting stone's prefab name.</summary>
        public const string ChiselId = "dvergr_chisel";

        /// <summary>The jewel class that takes gems.</summary>
        public const string BackpackClass = "backpack";

        /// <summary>The tool class that takes gems.</summary>
        public const string PickaxeClass = "pickaxe";

        /// <summary>The most a base can carry.</summary>
        public const int MaxSockets = 3;

        /// <summary>The chance a boss drops a gem.</summary>
        public const float BossGemChance = 50;

        /// <summary>A cutting stone is rarer than the gems themselves.</summary>
        public const float BossChiselChance = 25;

        /// <summary>Every gem's prefab name.</summary>
        public static IReadOnlyList<string> GemIds { get; } = new[]
        {
            "gem_surtr", "gem_ymir", "gem_thor", "gem_nidhogg", "gem_hel", "gem_tyr",
            "gem_freyja", "gem_odin", "gem_skadi", "gem_heimdall", "gem_sleipnir",
        };

        /// <summary>The eight boss prefabs a gem may fall from.</summary>
        public static IReadOnlyList<string> Bosses { get; } = new[]
        {
            "Eikthyr", "gd_king",
            "Bonemass", "Dragon",
            "GoblinKing", "SeekerQueen",
            "Fader", "FrozenKing_p3",
        };

        /// <summary>
        /// The stat tuple gives a value key for each socket base; a null entry means that base
        /// gains nothing from the gem.
        /// </summary>
        private static readonly Dictionary<string, (string Weapon, string Staff, string Armour)>
            Stats = new(StringComparer.Ordinal)
            {
                ["gem_surtr"] = ("emberbrand", "primal_fury", "flameward"),
                ["gem_ymir"] = ("rimebrand", "seidr_thrift", "frostward"),
                ["gem_thor"] = ("stormbrand", "thors_chain", "stormward"),
                ["gem_nidhogg"] = ("venombrand", "lingering_wounds", "venomward"),
                ["gem_hel"] = ("spiritbrand", "soul_reaper", "spiritward"),
                ["gem_tyr"] = ("honed_might", "grave_command", "resolute"),
                ["gem_freyja"] = ("blood_drinker", "blood_thrift", "vigor"),
                ["gem_odin"] = ("seidr_siphon", "seidr_flow", "wellspring"),
                ["gem_skadi"] = ("wind_siphon", "grave_vigor", "endurance"),
                ["gem_heimdall"] = ("keen_eye", "swift_casting", "mist_veil"),
                ["gem_sleipnir"] = (null, null, "fleetfoot"),
            };

        /// <summary>Is the id one of the eleven gems?</summary>
        public static bool IsGem(string id) => id != null && Stats.ContainsKey(id);

        /// <summary>Is the id a socket stone (chisel or gem)?</summary>
        public static bool IsSocketStone(string id) => id == ChiselId || IsGem(id);

        /// <summary>What a base of this group and class takes.</summary>
        public static SocketBase BaseOf(string group, string classId) => group switch
        {
            "onehand" or "twohand" or "ranged" => SocketBase.Weapon,
            "magic" => SocketBase.Staff,
            "armour" => SocketBase.Armour,
            "offhand" => classId == "light" ? SocketBase.None : SocketBase.Armour,
            "jewel" => classId == BackpackClass ? SocketBase.Armour : SocketBase.None,
            "tools" => classId == PickaxeClass ? SocketBase.Weapon : SocketBase.None,
            _ => SocketBase.None,
        };

        /// <summary>The value key a gem grants on a base of this width, or <c>null</c> where
        /// the width reads nothing from it (Sleipnir's fleetfoot).</summary>
        public static string StatFor(string gemId, SocketBase socketBase)
        {
            // Unknown gem ids return null and do not throw; a null gemId would throw here.
            if (!Stats.TryGetValue(gemId, out var names)) return null;
            return socketBase switch
            {
                SocketBase.Weapon => names.Weapon,
                SocketBase.Staff => names.Staff,
                SocketBase.Armour => names.Armour,
                _ => null,
            };
        }

        /// <summary>The weights rarity draws its socket count with, index the count 0..3.</summary>
        public static float[] DropWeights(string rarityId) =>
            RarityTiers.SocketWeights(rarityId).ToArray();

        /// <summary>The percent chance a cutting stone cuts out this many gems, for the card.</summary>
        public static double CutChance(string rarityId, int sockets)
        {
            // The cut weights leave out the zero case: for rare {25,11,4} over 40, two sockets
            // give 27.5 percent.
            float[] weights = CutWeights(rarityId);
            return sockets is >= 1 and <= MaxSockets
                ? 100.0 * weights[sockets - 1] / weights.Sum()
                : 0;
        }

        /// <summary>Rolls one use of a cutting stone: how many gems it cuts out.</summary>
        public static int Cut(string rarityId, IDice dice) =>
            1 + Math.Max(0, Weighted.Pick(CutWeights(rarityId), dice));

        /// <summary>A boss kill's rolls: one, plus one per star.</summary>
        public static int BossGemRolls(int stars) => 1 + Math.Max(0, stars);

        // The drop weights without the zero-socket case.
        private static float[] CutWeights(string rarityId) => DropWeights(rarityId).Skip(1).ToArray();
    }
}
