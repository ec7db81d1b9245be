using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZalraRia.Inscribe;
using ZalraRia.Inscribe.Config;
using ZalraRia.Inscribe.Rarity;
using ZalraRia.Inscribe.Runes;

namespace ZalraRia.Inscribe.Localization;

/// <summary>A key and how many Format placeholders its every translation carries; /Audit reads this.</summary>
public readonly struct TextKey
{
  /// <summary>
  /// Arguments counts the Format placeholders, e.g. 2 for a line filled with two values. A default
  /// TextKey has a null Key and 0.
  /// </summary>
  public TextKey(string key, int arguments) { Key = key; Arguments = arguments; }

  public string Key { get; }
  public int Arguments { get; }

  public override string ToString() => Key;
}

/// <summary>
/// Every translation key the mod reads, listed where its sources are enumerable so a key nothing reads is found by /Audit. The
/// ones built from ids the catalogues own (essences, settings) append theirs to this list rather than retyping them.
/// </summary>
public static class InscribeTextKeys
{
  /// <summary>
  /// These values are the translation keys themselves. Renaming one changes the key every
  /// translation must carry.
  /// </summary>
  public const string OffNoCrucible = "off_no_crucible";
  public const string OffNoInscribe = "off_no_inscribe";
  /// <summary>
  /// Fixed gives this key two placeholders, so every translation of it must carry exactly two.
  /// </summary>
  public const string ImportDone = "import_done";
  public const string ImportSyncIncomplete = "import_sync_incomplete";
  public const string ImportRecoveryIncomplete = "import_recovery_incomplete";
  public const string CheatItemCommands = "cheat_item_commands";
  public const string StackableGear = "stackable_gear";
  public const string EnhancementConverted = "enhancement_converted";
  public const string ScrollsConverted = "scrolls_converted";
  /// <summary>
  /// The constant's name and its key differ. Translations use the string value.
  /// </summary>
  public const string ConversionNoRoom = "enhancement_convert_no_room";
  public const string ConversionDropped = "enhancement_convert_dropped";
  /// <summary>
  /// Ids are appended untouched: "magic" gives rarity_magic.
  /// </summary>
  public static string RarityName(string rarityId) => "rarity_" + rarityId;
  public static string RuneName(string runeId) => "rune_" + runeId;
  /// <summary>
  /// Differs from RuneName only by the _desc suffix. All lists both keys for every catalogue rune
  /// and every legacy id.
  /// </summary>
  public static string RuneDescription(string runeId) => "rune_" + runeId + "_desc";
  /// <summary>
  /// The ids come from RuneMessages, each with its own placeholder count.
  /// </summary>
  public static string RuneMessage(string id) => "rune_msg_" + id;
  /// <summary>
  /// All lists tiers 1 to 4, from scroll_tier1 through scroll_tier4.
  /// </summary>
  public static string ScrollName(int tier) => "scroll_tier" + tier;
  public static string ScrollDescription(int tier) => "scroll_tier" + tier + "_desc";
  /// <summary>
  /// The name, line and short keys share the affix_ stem. In All the line and short keys carry one
  /// placeholder and the name none.
  /// </summary>
  public static string AffixName(string id) => "affix_" + id;
  /// <summary>The line an inscription adds, formatted with its rolled value as the first argument.</summary>
  public static string AffixLine(string id) => "affix_" + id + "_line";
  /// <summary>The short name a recast's side reads under; the long name stays the reward screen's line.</summary>
  public static string AffixShort(string id) => "affix_" + id + "_short";
  /// <summary>A setting's key or section as it appears in its translation key: lowercase, every run of other characters one underscore.</summary>
  public static string SettingSlug(string text) => Regex.Replace(text.ToLowerInvariant(), "[^a-z0-9]+", "_").Trim('_');

  /// <summary>Every key a setting's name and help read, built from its section and key; /Audit reads these with the rest.</summary>
  private static string[] BuildSettingTexts()
  {
    // SettingTexts reads this, and it must stay above All in the file: static initializers run in
    // textual order, and All reads SettingTexts. A list keeps declaration order.
    var keys = new List<string>();
    foreach (var setting in InscribeSettings.All)
    {
      // SettingSlug lowercases, turns each run of other characters into one underscore and trims
      // the ends. Section "Gem Recovery" gives cfg_gem_recovery.
      string prefix = "cfg_" + SettingSlug(setting.Section);
      // Each section's heading is added once, at its first setting, even when its settings are not
      // adjacent.
      if (!keys.Contains(prefix + "_heading")) keys.Add(prefix + "_heading");
      // A slug never holds two underscores in a row, so the double underscore always marks where
      // section ends and key begins. Key "Max Count" gives cfg_gem_recovery__max_count_name.
      keys.Add(prefix + "__" + SettingSlug(setting.Key) + "_name");
      keys.Add(prefix + "__" + SettingSlug(setting.Key) + "_help");
    }
    return keys.ToArray();
  }

  /// <summary>Keys read where no catalogue enumerates them, each with the placeholders its translations carry.</summary>
  internal static readonly TextKey[] Fixed =
  {
    new(OffNoCrucible, 0), new(OffNoInscribe, 0), new(ImportDone, 2), new(ImportSyncIncomplete, 0), new(ImportRecoveryIncomplete, 0),
    new(CheatItemCommands, 0), new(StackableGear, 2),
    new("recast_focus_label", 0), new("recast_focus_any", 0), new("recast_focus_offense", 0), new("recast_focus_defense", 0),
    new("recast_focus_utility", 0), new("recast_focus_help", 0),
    new("recast_side_prefix", 0), new("recast_side_suffix", 0), new("recast_side_help", 0),
    new("step_aside_rarity", 1), new("step_aside_enhancement", 1), new(EnhancementConverted, 4), new(ScrollsConverted, 2), new(ConversionNoRoom, 0), new(ConversionDropped, 0), new("step_aside_all", 0),
    new("confirm_title", 1), new("confirm_body", 2),
    new("tooltip_sealed", 0), new("tooltip_dormant", 0), new("tooltip_item_level", 1), new("tooltip_quality", 1), new("tooltip_inscriptions", 1), new("tooltip_sockets", 2),
    new("gem_salvage_lost", 1), new("gem_replace_chance", 1),
    new("pick_inscription_title", 1), new("pick_inscription_body", 2),
  };

  /// <summary>Every rune result message, each with the placeholders its translations carry.</summary>
  internal static readonly (string id, int arguments)[] RuneMessages =
  {
    ("not_own_inventory", 0), ("stone_out_of_reach", 0), ("not_magic_base", 0), ("newer_format", 0), ("stone_disabled", 1),
    ("sealed", 0), ("equipped", 0), ("unknown_rarity", 0), ("wrong_rarity", 2), ("not_enough_stones", 2),
    ("no_eligible_affix", 0), ("affixes_full", 0), ("confirm_required", 1), ("affix_at_top", 0), ("affix_is_flag", 0),
    ("gem_swap_kept", 4), ("gem_swap_lost", 4), ("honed", 2), ("ascension_top", 1), ("promoted", 2),
    ("affix_added", 2), ("rerolled", 1), ("stripped", 1), ("corrupt_seal", 1), ("corrupt_add", 2), ("corrupt_chaos", 1),
  };

  /// <summary>The cyribex wards the accessories catalogue fills in.</summary>
  public static readonly string[] CyribexAffixes =
  {
    "unshaken", "steady_breath", "hardy", "elusive", "warding", "hale", "fleet", "hearthglow", "purifying", "gleaner", "seafarer",
  };

  /// <summary>Setting names and helps, read off the schema: a setting added there shows up here without touching this file.</summary>
  public static readonly string[] SettingTexts = BuildSettingTexts();

  /// <summary>Every key the mod reads, in catalogue order; /Audit requires each in every translation and nothing past them.</summary>
  public static IReadOnlyList<TextKey> All { get; } = Fixed
    .Concat(RarityLadder.Default.Rarities.Select(r => new TextKey(RarityName(r.Id), 0)))
    .Concat(RuneCatalog.Default.Runes.SelectMany(r => new[] { new TextKey(RuneName(r.Id), 0), new TextKey(RuneDescription(r.Id), 0) }))
    .Concat(LegacyRunes.Ids.SelectMany(id => new[] { new TextKey(RuneName(id), 0), new TextKey(RuneDescription(id), 0) }))
    .Concat(RuneMessages.Select(m => new TextKey(RuneMessage(m.id), m.arguments)))
    .Concat(Enumerable.Range(1, 4).SelectMany(t => new[] { new TextKey(ScrollName(t), 0), new TextKey(ScrollDescription(t), 0) }))
    .Concat(SettingTexts.Select(k => new TextKey(k, 0)))
    .Concat(BiomeEssences.OriginalIds.Select(id => new TextKey("essence_" + id, 0)))
    .Concat(BiomeEssences.All.Select(e => new TextKey(e.TextKey, 0)))
    .Concat(CyribexAffixes.SelectMany(a => new[] { new TextKey(AffixName(a), 0), new TextKey(AffixLine(a), 1), new TextKey(AffixShort(a), 1) }))
    .ToArray();
}
