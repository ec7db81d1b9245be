/*
 * Drives the versioned item-class contract: ItemClassesV1.Create binds a tuple of three delegates
 * to an ItemRegistry. Item1 assigns a class to a prefab, Item2 sets a prefab's level, and Item3
 * sets creature loot from JSON through LootProfile.Parse. Each call returns true or false, and the
 * registry keeps the errors and warnings of the latest call only. The text-key catalog is checked
 * for uniqueness, argument counts and slug rules.
 */
using System;
using System.Linq;
using ZalraRia.Inscribe.Interop;
using ZalraRia.Inscribe.Localization;

namespace ZalraRia.Inscribe.Tests;

public class InteropTests
{
  [Fact]
  public void AnotherMod_ClaimsLevelsAndSetsLoot()
  {
    var registry = new ItemRegistry();
    int changes = 0;
    // Changed fires once per accepted call, so the three calls below count 3.
    registry.Changed += () => changes++;
    var calls = ItemClassesV1.Create(registry);

    Assert.True(calls.Item1("sword_1h", "SwordIron"));
    Assert.True(calls.Item2("SwordIron", 3));
    Assert.True(calls.Item3("{\"prefab\": \"Troll\", \"runes\": [{\"rune\": \"ascension\", \"chance\": 0.1, \"amount\": 2}, {\"rune\": \"serpent\", \"chance\": 1}]}"));

    Assert.Equal(("sword_1h", 3, 3), (registry.ClassOf("SwordIron"), registry.LevelOf("SwordIron"), changes));
    // The serpent entry gives no amount, so it takes the default of 1.
    Assert.Equal(new[] { ("ascension", 0.1f, 2), ("serpent", 1f, 1) }, registry.Loot["Troll"].Bonuses.Select(b => (b.Rune, b.Chance, b.Amount)));
    Assert.Empty(registry.LastWarnings);
    Assert.Equal(ItemClassesV1.ContractType, calls.GetType());
    Assert.Contains(DecorationV1.Capability, CapabilityIds.All);
  }

  [Fact]
  public void Registry_RefusesBadCallsWithAnError()
  {
    // The registry is built to allow only the "bow" class, so a "sword_1h" assignment is refused.
    var registry = new ItemRegistry(new[] { "bow" });
    var calls = ItemClassesV1.Create(registry);

    Assert.False(calls.Item1("sword_1h", "SwordIron"));
    Assert.Single(registry.LastErrors);
    Assert.False(calls.Item2("Bow", ItemRegistry.MaxLevel + 1));
    // This accepted call clears the error from the refused call before it, because only the latest
    // call's errors are kept.
    Assert.True(calls.Item2("Bow", ItemRegistry.MaxLevel));
    Assert.Empty(registry.LastErrors);
    // Levels were set for "Bow", so looking up "bow" finds nothing and gives 0; prefab lookups are
    // case-sensitive.
    Assert.Equal((0, null), (registry.LevelOf("bow"), registry.ClassOf(null)));
    Assert.Throws<ArgumentNullException>(() => ItemClassesV1.Create(null));
  }

  [Theory]
  [InlineData(null, "not a JSON object")]
  [InlineData("  ", "not a JSON object")]
  [InlineData("{\"prefab\": ", "not a JSON object")]
  [InlineData("[\"Troll\"]", "not a JSON object")]
  [InlineData("{\"runes\": []}", "no \"prefab\" name")]
  [InlineData("{\"prefab\": \"\"}", "no \"prefab\" name")]
  [InlineData("{\"prefab\": 3}", "no \"prefab\" name")]
  public void Loot_ThatCannotBeRead_IsRefusedWithAnError(string? json, string error)
  {
    var registry = new ItemRegistry();

    // Item3 returns false exactly when Parse returns null, and no loot entry is stored.
    Assert.False(ItemClassesV1.Create(registry).Item3(json));
    Assert.EndsWith(error, Assert.Single(registry.LastErrors));
    Assert.Empty(registry.Loot);
  }

  [Fact]
  public void Loot_EntriesThatCannotBeRead_AreLeftOutWithWarnings()
  {
    var registry = new ItemRegistry();
    var setLoot = ItemClassesV1.Create(registry).Item3;

    // Four entries fail for a different reason each. The fifth, with chance -1 and amount 0, is
    // kept because the parser checks neither range.
    Assert.True(setLoot("{\"prefab\": \"Troll\", \"runes\": [{\"rune\": \"nope\", \"chance\": 1}, {\"rune\": \"honing\"},"
      + " {\"rune\": \"honing\", \"chance\": \"1\"}, {\"rune\": \"honing\", \"chance\": 1, \"amount\": 1.5}, {\"rune\": \"honing\", \"chance\": -1, \"amount\": 0}]}"));

    Assert.Equal(new[] { "runes[0] left out: no known \"rune\"", "runes[1] left out: no number \"chance\"", "runes[2] left out: no number \"chance\"",
      "runes[3] left out: \"amount\" is not a whole number" }, registry.LastWarnings.Select(w => w.Substring(w.IndexOf("runes["))));
    Assert.Equal(("honing", -1f, 0), registry.Loot["Troll"].Bonuses.Select(b => (b.Rune, b.Chance, b.Amount)).Single());
    // A "runes" value that is not a list still succeeds with one warning, and it replaces the
    // earlier profile with one that has no bonuses.
    Assert.True(setLoot("{\"prefab\": \"Troll\", \"runes\": 5}"));
    Assert.Single(registry.LastWarnings);
    Assert.Empty(registry.Loot["Troll"].Bonuses);
    // Trailing text makes the whole document unreadable, so the call fails and clears the
    // warnings. The profile stored by the previous call stays.
    Assert.False(setLoot("{\"prefab\": \"Troll\", \"runes\": 5}x"));
    Assert.Empty(registry.LastWarnings);
    Assert.Empty(registry.Loot["Troll"].Bonuses);
  }

  [Fact]
  public void TextKeys_ListEveryKeyOnce()
  {
    var all = InscribeTextKeys.All;

    Assert.Equal(all.Count, all.Select(k => k.Key).Distinct().Count());
    // Arguments is the number of values the key's text takes: one for an affix line and two for
    // this rune message.
    Assert.Equal(1, all.Single(k => k.Key == InscribeTextKeys.AffixLine("hale")).Arguments);
    Assert.Equal(2, all.Single(k => k.Key == InscribeTextKeys.RuneMessage("wrong_rarity")).Arguments);
    Assert.Contains(all, k => k.Key == InscribeTextKeys.RarityName("mw_epic"));
    Assert.Contains(all, k => k.Key == InscribeTextKeys.RuneDescription("awakening"));
    Assert.Contains(all, k => k.Key == "essence_mist");
    Assert.Contains(all, k => k.Key == "cfg_glow__max_lights_name");
    Assert.Equal(6, all.Count(k => k.Key.EndsWith("_heading")));
    // A slug is trimmed, lowercased, has spaces turned into underscores and punctuation dropped;
    // the settings key above joins section and name with a double underscore.
    Assert.Equal("gem_recovery", InscribeTextKeys.SettingSlug(" Gem Recovery! "));
  }
}
