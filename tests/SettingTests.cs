/*
 * Tests the setting definitions and the shipped catalogue. Each factory builds a setting whose
 * Normalize, NormalizeBoxed, Choices and SafeValue follow its own kind. Bad definitions must throw
 * when the setting is built, and the catalogue's order, names and ids are pinned.
 */
using System;
using System.Linq;
using ZalraRia.Inscribe.Config;

namespace ZalraRia.Inscribe.Tests;

public class SettingTests
{
  [Fact]
  public void Settings_NormalizeToTheirOwnRule()
  {
    // An Integer setting clamps to its bounds: 0 becomes 1, 9 becomes 8, and 8 stays 8.
    var level = InscribeSetting.Integer("Gem Recovery", "Max Count", 4, 1, 8, SettingScope.Server, "d");
    var rate = InscribeSetting.Number("S", "Rate", 0.5f, 0f, 1f, SettingScope.Player, "d");
    var mode = InscribeSetting.Choice("S", "Mode", ConfirmMode.Off, SettingScope.Server, "d");
    var name = InscribeSetting.Text("S", "Name", "x", SettingScope.Server, "d", v => v.Trim());
    var cheat = InscribeSetting.Toggle("S", "God", false, SettingScope.Cheat, "d", safe: false);

    Assert.Equal((1, 8, 8), (level.Normalize(0), level.Normalize(8), level.Normalize(9)));
    Assert.Equal((1, 8), ((int)level.Minimum, (int)level.Maximum));
    // A NaN falls back to the default, 0.5, rather than being clamped, while 3 clamps down to 1.
    Assert.Equal(new[] { 0.5f, 1f }, new[] { rate.Normalize(float.NaN), rate.Normalize(3f) });
    // An undefined enum value such as 7 falls back to the default, and Choices lists the enum's
    // names in order.
    Assert.Equal(ConfirmMode.Off, mode.Normalize((ConfirmMode)7));
    Assert.Equal(new[] { "Off", "HoldShift", "Dialog" }, mode.Choices);
    Assert.Equal("a", name.Normalize(" a "));
    // A boxed int handed to a float setting yields the default, 0.5, not 1, and null yields the
    // default too.
    Assert.Equal(0.5f, rate.NormalizeBoxed(1));
    Assert.Equal(4, level.NormalizeBoxed(null));
    // Only the Cheat toggle exposes a SafeValue; the Server-scoped Integer gives null and has no
    // choices.
    Assert.Equal(false, cheat.SafeValue);
    Assert.Null(level.SafeValue);
    Assert.Empty(level.Choices);
  }

  [Fact]
  public void BrokenDefinitions_Throw()
  {
    // Rejected definitions include min above max, a NaN bound and a default outside its range.
    Assert.Throws<ArgumentException>(() => InscribeSetting.Integer("S", "K", 1, 2, 1, SettingScope.Server, "d"));
    Assert.Throws<ArgumentException>(() => InscribeSetting.Number("S", "K", 1f, float.NaN, 1f, SettingScope.Server, "d"));
    Assert.Throws<ArgumentException>(() => InscribeSetting.Integer("S", "K", 9, 1, 8, SettingScope.Server, "d"));
    // A Cheat toggle with a true default throws whether safe is left out or given as false.
    Assert.Throws<ArgumentException>(() => InscribeSetting.Toggle("S", "K", true, SettingScope.Cheat, "d"));
    Assert.Throws<ArgumentException>(() => InscribeSetting.Toggle("S", "K", true, SettingScope.Cheat, "d", safe: false));
    // A safe value on a non-Cheat scope is rejected, as is a section name with a leading space.
    Assert.Throws<ArgumentException>(() => InscribeSetting.Toggle("S", "K", true, SettingScope.Server, "d", safe: true));
    Assert.Throws<ArgumentException>(() => InscribeSetting.Toggle(" S", "K", true, SettingScope.Server, "d"));
    // A Text setting must have a normalizer.
    Assert.Throws<ArgumentNullException>(() => InscribeSetting.Text("S", "K", "x", SettingScope.Server, "d", null));
  }

  [Fact]
  public void Catalogue_HoldsTheSeventeenSettingsInOrder()
  {
    // Display strings read Section.Key (Scope), and all seventeen ids are distinct.
    Assert.Equal(17, InscribeSettings.All.Count);
    Assert.Equal("General.Inscription Effects (Server)", InscribeSettings.All[0].ToString());
    Assert.Equal("Glow.Loot Beam (Player)", InscribeSettings.All[^1].ToString());
    Assert.Equal(17, InscribeSettings.All.Select(s => s.Id).Distinct().Count());
    Assert.Equal(ConfirmMode.HoldShift, InscribeSettings.Runes.ConfirmDestructiveRunes.Default);
    Assert.Equal((0, 32), ((int)InscribeSettings.Glow.MaxLights.Minimum, (int)InscribeSettings.Glow.MaxLights.Maximum));
  }
}
