/*
 * Checks how SourceImport.Plan maps an older sectioned config onto Inscribe settings. Each value
 * is read by its setting's type, and then clamped, or replaced by the default when unreadable.
 * Diagnostics lines become a log override, and other lines become notes of kind Skipped, Clamped,
 * Fallback or Unknown. The checks cover the report's exact text, duplicate entries, the raw line
 * parser, and the file-name, YAML-copy and biome-tier helpers.
 */
using System.Linq;
using ZalraRia.Inscribe.Config;
using ZalraRia.Inscribe.Conversion;

namespace ZalraRia.Inscribe.Tests;

public class ImportTests
{
  [Fact]
  public void Plan_ReportsValuesLogOverrideAndEveryNote()
  {
    // One input covers every report path: a kept value, a skipped lock, a clamp, an unreadable
    // value, a log line, and keys both inside and outside known sections.
    const string text = "[1 - General]\nInscription effects = false\nLock Configuration = true\n"
      + "[2 - Runes]\nConfirm destructive runes = Hold Shift\n"
      + "[6 - Ground glow (per player)]\nGlow max lights = 40\nGlow intensity = bright\nGlow range = 12.5\n"
      + "[7 - Diagnostics]\nLog effect rebuilds = true\nExtra = 1\n"
      + "[9 - Other]\nThing = 1\n";

    var plan = SourceImport.Plan(ImportSource.EliteCrafting, text);

    Assert.Equal(ConfirmMode.HoldShift, plan.Values.Single(v => v.SettingId == InscribeSettings.Runes.ConfirmDestructiveRunes.Id).Value);
    // The report starts with the Source line, then lists Set lines in input order showing the
    // value after any clamp or fallback, then the log override, and finally the notes in input
    // order.
    Assert.Equal(string.Join("\n",
      "Source: EliteCrafting",
      "Set General.Inscription Effects = false (from 1 - General.Inscription effects)",
      "Set Runes.Confirm Destructive Runes = HoldShift (from 2 - Runes.Confirm destructive runes)",
      "Set Glow.Max Lights = 32 (from 6 - Ground glow (per player).Glow max lights)",
      "Set Glow.Intensity = 1 (from 6 - Ground glow (per player).Glow intensity)",
      "Set Glow.Range = 12.5 (from 6 - Ground glow (per player).Glow range)",
      "Log override inscribe=Debug",
      "Skipped 1 - General.Lock Configuration: Crucible decides who may change settings (C01)",
      "Clamped 6 - Ground glow (per player).Glow max lights: 40 changed to 32",
      "Fallback 6 - Ground glow (per player).Glow intensity: unreadable \"bright\"; Inscribe default 1",
      "Unknown 7 - Diagnostics.Extra: not an Inscribe setting",
      "Unknown 9 - Other.Thing: not an Inscribe setting"), plan.Report());
  }

  /// <summary>
  /// Any "Log rolls = true" gives Verbose, which outranks the Debug from effect rebuilds. Among
  /// several "Log rolls" lines the last one counts, so true followed by false leaves no override.
  /// </summary>
  [Theory]
  [InlineData("Log rolls = true\nLog effect rebuilds = true", "inscribe=Verbose")]
  [InlineData("Log rolls = true\nLog rolls = false", null)]
  public void LogOverride_VerboseOutranksDebugAndTheLastLogRollsWins(string lines, string? expected)
    => Assert.Equal(expected, SourceImport.Plan(ImportSource.EliteCrafting, "[7 - Diagnostics]\n" + lines).LogOverride);

  /// <summary>
  /// Booleans are trimmed and read case-insensitively, but "1" is not a boolean and falls back to
  /// true. A whole-valued float fits an int setting, while 1.5 falls back to 8. NaN falls back to
  /// 0.5, and 0.01 is clamped up to 0.1.
  /// </summary>
  [Theory]
  [InlineData("[2 - Runes]\nModify equipped items =  FALSE ", false, null)]
  [InlineData("[2 - Runes]\nModify equipped items = 1", true, ImportNoteKind.Fallback)]
  [InlineData("[2 - Runes]\nConfirm destructive runes = dialog", ConfirmMode.Dialog, null)]
  [InlineData("[2 - Runes]\nConfirm destructive runes = Sometimes", ConfirmMode.HoldShift, ImportNoteKind.Fallback)]
  [InlineData("[6 - Ground glow (per player)]\nGlow max lights = 10.0", 10, null)]
  [InlineData("[6 - Ground glow (per player)]\nGlow max lights = 1.5", 8, ImportNoteKind.Fallback)]
  [InlineData("[6 - Ground glow (per player)]\nGlow refresh seconds = NaN", 0.5f, ImportNoteKind.Fallback)]
  [InlineData("[6 - Ground glow (per player)]\nGlow refresh seconds = 0.01", 0.1f, ImportNoteKind.Clamped)]
  public void Values_AreReadByTheirSettingsTypeAndRule(string text, object expected, ImportNoteKind? note)
  {
    var plan = SourceImport.Plan(ImportSource.EliteCrafting, text);

    // Every case, fallbacks included, still yields exactly one value.
    Assert.Equal(expected, Assert.Single(plan.Values).Value);
    Assert.Equal(note, plan.Notes.SingleOrDefault()?.Kind);
  }

  [Fact]
  public void ALaterEntryForTheSameSetting_IsSkippedAndTheFirstKept()
  {
    // The second "Rune drops" line is dropped with a note. The Commands line maps to a different
    // setting, so both false values survive.
    var plan = SourceImport.Plan(ImportSource.EliteCrafting,
      "[3 - Drops]\nRune drops = false\nRune drops = true\n[4 - Commands]\nRead-only commands for everyone = false");

    Assert.Equal(new object[] { false, false }, plan.Values.Select(v => v.Value));
    Assert.Equal("Skipped 3 - Drops.Rune drops: merged into Drops.Rune Drops (first value kept)", Assert.Single(plan.Notes).ToString());
  }

  [Fact]
  public void SourceConfig_ReadsSectionsAndKeysAsWritten()
  {
    // Keys before any section get an empty section, and a header's spaces are trimmed. Comments,
    // blank lines, lines without '=' and empty keys are ignored. A value splits at the first '='
    // only, repeated keys are all kept, and a section with no keys yields nothing.
    var entries = SourceConfig.Parse("top = 1\r\n# note\n\n[ A ]\nno equals\n= x\nk = b=c\nk=d\n[B]\n");

    Assert.Equal(new[] { (".top", "1"), ("A.k", "b=c"), ("A.k", "d") },
      entries.Select(e => (e.Section + "." + e.Key, e.Value)));
    Assert.Empty(SourceConfig.Parse(null));
  }

  [Fact]
  public void FileNamesCopiesAndBiomeTiers()
  {
    Assert.Equal("com.EliteCrafting.cfg", SourceImport.FileName(ImportSource.EliteCrafting));
    // Only .yml files carrying the source's prefix are copied, renamed to Inscribe names, and
    // returned ordered by source name.
    Assert.Equal(new[] { ("EliteCrafting_economy.extra.yml", "Inscribe.economy.extra.yml"), ("EliteCrafting_inscriptions.yml", "Inscribe.inscriptions.yml") },
      SourceImport.YamlCopies(new[] { "EliteCrafting_inscriptions.yml", "EliteCrafting_economy.extra.yml", "EliteCrafting_economy.txt", "other.yml" })
        .Select(c => (c.From, c.To)));
    Assert.StartsWith("# Imported by Cyribex from a.yml ", SourceImport.CopyHeader("a.yml"));
    // Biome names are looked up in lower case, so "Moon" gives no tier.
    Assert.Equal(4, SourceImport.BiomeTier("ocean"));
    Assert.Null(SourceImport.BiomeTier("Moon"));
  }
}
