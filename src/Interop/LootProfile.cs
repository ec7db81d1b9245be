/*
 * Turns one JSON object into the rune bonuses a creature prefab's loot may add. Input that is not
 * a JSON object, or has no non-empty string "prefab", returns null with exactly one error. A bad
 * entry inside "runes" is dropped with its own warning, and the rest of the profile is still
 * returned. Both out lists are assigned before any return, so callers always receive lists, empty
 * on success.
 */
using System.Collections.Generic;
using System.Text.Json;
using ZalraRia.Inscribe.Runes;

namespace ZalraRia.Inscribe.Interop;

/// <summary>A creature prefab and the rune bonuses its loot roll may add.</summary>
public sealed class LootProfile
{
  /// <summary>
  /// The constructor is private, so Parse is the only way to build a profile.
  /// </summary>
  private LootProfile(string prefab, IReadOnlyList<LootBonus> bonuses) { Prefab = prefab; Bonuses = bonuses; }

  public string Prefab { get; }
  public IReadOnlyList<LootBonus> Bonuses { get; }

  /// <summary>
  /// {"prefab": "Troll", "runes": [{"rune": "ascension", "chance": 0.1, "amount": 2}]}; null with
  /// errors when unreadable, and an entry it cannot read is left out with a warning.
  /// </summary>
  public static LootProfile Parse(string json, out IReadOnlyList<string> errors, out IReadOnlyList<string> warnings)
  {
    var found = new List<string>();
    var warned = new List<string>();
    errors = found;
    warnings = warned;
    JsonDocument document = null;
    // A null or blank input skips parsing, and a JsonException is swallowed. Either way the
    // document stays null and is reported as "not a JSON object".
    try { if (!string.IsNullOrWhiteSpace(json)) document = JsonDocument.Parse(json); }
    catch (JsonException) { }

    // A using block accepts a null resource and skips disposal, so the null check can sit inside
    // it.
    using (document)
    {
      if (document == null || document.RootElement.ValueKind != JsonValueKind.Object)
      {
        found.Add("SetCreatureLoot: not a JSON object");
        return null;
      }
      var root = document.RootElement;
      if (!root.TryGetProperty("prefab", out var prefab) || prefab.ValueKind != JsonValueKind.String
          || string.IsNullOrEmpty(prefab.GetString()))
      {
        found.Add("SetCreatureLoot: no \"prefab\" name");
        return null;
      }

      var bonuses = new List<LootBonus>();
      // "runes" is optional and a missing list gives no bonuses. A value that is not a list only
      // adds a warning, and the prefab is still returned with no bonuses.
      if (root.TryGetProperty("runes", out var runes))
      {
        if (runes.ValueKind != JsonValueKind.Array)
          warned.Add("SetCreatureLoot: \"runes\" is not a list");
        else
        {
          // The index counts every entry, kept or dropped, so a warning names the entry's position
          // in the original list.
          int index = 0;
          foreach (var entry in runes.EnumerateArray())
          {
            var bonus = Bonus(entry, index++, out var warning);
            if (bonus == null) warned.Add(warning);
            else bonuses.Add(bonus);
          }
        }
      }
      return new LootProfile(prefab.GetString(), bonuses);
    }
  }

  /// <summary>One "runes" entry, or null with the warning that names it.</summary>
  private static LootBonus Bonus(JsonElement entry, int index, out string warning)
  {
    // The warning prefix is built up front, but it means something only when null is returned.
    warning = "SetCreatureLoot: runes[" + index + "] left out: ";
    if (entry.ValueKind != JsonValueKind.Object
        || !entry.TryGetProperty("rune", out var rune) || rune.ValueKind != JsonValueKind.String
        || RuneCatalog.Default.Find(rune.GetString()) == null)
    {
      warning += "no known \"rune\"";
      return null;
    }
    float chance = 0;
    // "chance" must be a JSON number, so the string "1" is rejected. There is no range check, so a
    // chance of -1 is kept.
    if (!entry.TryGetProperty("chance", out var given) || given.ValueKind != JsonValueKind.Number
        || !given.TryGetSingle(out chance))
    {
      warning += "no number \"chance\"";
      return null;
    }
    // A missing amount defaults to 1. A present amount must fit Int32, so 1.5 is rejected while 0
    // is kept.
    int amount = 1;
    if (entry.TryGetProperty("amount", out given)
        && (given.ValueKind != JsonValueKind.Number || !given.TryGetInt32(out amount)))
    {
      warning += "\"amount\" is not a whole number";
      return null;
    }
    return new LootBonus(rune.GetString(), chance, amount);
  }
}
