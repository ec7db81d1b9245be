/*
 * Keeps, per prefab string, its claimed item class, its item level and its creature loot parsed
 * from JSON. Each setter either accepts, clearing LastErrors and raising Changed, or refuses,
 * recording why and returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalraRia.Inscribe.Interop;

/// <summary>
/// The crucible's inventory; prefab strings, never prefab references, so another mod registers a creature without this
/// assembly naming it.
/// </summary>
public sealed class ItemRegistry
{
  /// <summary>
  /// Accepted levels run from 1 to 8 inclusive; a 0 from LevelOf means no level is set.
  /// </summary>
  public const int MaxLevel = 8;

  /// <summary>The class ids accepted when none are given.</summary>
  public static IReadOnlyList<string> DefaultClassIds { get; } = new[]
  {
    "unused", "throwable", "tankard", "practice", "cosmetic", "helmet", "chest", "legs", "cape", "trinket",
    "utility", "buckler", "tower", "shield", "light", "tool", "fishing", "pickaxe", "crossbow", "bow",
    "staff_elemental", "staff_blood", "knife", "spear", "atgeir", "fist", "greatsword", "sword_1h",
    "dual_axe", "battleaxe", "axe_1h", "sledge", "mace_1h", "backpack",
  };

  /// <summary>
  /// Ordinal, so "Helmet" is refused where "helmet" is accepted.
  /// </summary>
  private readonly HashSet<string> classIds;
  private readonly Dictionary<string, string> claims = new(StringComparer.Ordinal);
  private readonly Dictionary<string, int> levels = new(StringComparer.Ordinal);
  private readonly Dictionary<string, LootProfile> loot = new(StringComparer.Ordinal);

  /// <summary>
  /// Null falls back to DefaultClassIds; the ids are copied into a set, so the caller's collection
  /// can change afterward.
  /// </summary>
  public ItemRegistry(IEnumerable<string> classIds = null) => this.classIds = new(classIds ?? DefaultClassIds, StringComparer.Ordinal);

  /// <summary>
  /// Only SetCreatureLoot writes LastWarnings, on success and failure alike; claims and levels
  /// leave it as it was.
  /// </summary>
  public IReadOnlyList<string> LastWarnings { get; private set; } = Array.Empty<string>();
  public IReadOnlyList<string> LastErrors { get; private set; } = Array.Empty<string>();
  public IReadOnlyDictionary<string, LootProfile> Loot => loot;
  public event Action Changed;

  public string ClassOf(string prefab) => prefab != null && claims.TryGetValue(prefab, out var c) ? c : null;
  public int LevelOf(string prefab) => prefab != null && levels.TryGetValue(prefab, out var l) ? l : 0;

  public bool ClaimItem(string classId, string prefab)
  {
    if (string.IsNullOrEmpty(classId) || string.IsNullOrEmpty(prefab) || !classIds.Contains(classId))
      return Refuse("ClaimItems: unknown class '" + classId + "' or no prefab");
    // A repeat claim silently moves the prefab to the new class.
    claims[prefab] = classId;
    return Accept();
  }

  public bool SetItemLevel(string prefab, int level)
  {
    if (string.IsNullOrEmpty(prefab) || level < 1 || level > MaxLevel)
      return Refuse("SetItemLevel: '" + prefab + "' " + level + " refused (a prefab name and a level from 1 to " + MaxLevel + ")");
    levels[prefab] = level;
    return Accept();
  }

  public bool SetCreatureLoot(string json)
  {
    var profile = LootProfile.Parse(json, out var errors, out var warnings);
    LastWarnings = warnings;
    if (profile == null) { LastErrors = errors; return false; }
    // Keyed by the profile's own Prefab, so a second profile for that creature replaces the first.
    loot[profile.Prefab] = profile;
    return Accept();
  }

  private bool Refuse(string error) { LastErrors = new[] { error }; return false; }
  /// <summary>
  /// LastErrors is cleared before Changed fires, so a handler sees no stale error.
  /// </summary>
  private bool Accept() { LastErrors = Array.Empty<string>(); Changed?.Invoke(); return true; }
}
