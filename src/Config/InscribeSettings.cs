/*
 * Declares every setting once as a static field built through an InscribeSetting factory. Toggle
 * makes a bool, Choice an enum, and Number and Integer a value with a default, minimum and maximum
 * in that order. Each setting also carries its section, display name, scope and description. The
 * General, Runes, Drops and Commands settings use Server scope, while Display and Glow use Player
 * scope. The import tests show settings addressed as "Section.Name", such as "Glow.Max Lights",
 * with out-of-range values clamped. All is a hand-written list, so a new field appears there only
 * if it is added to the list too.
 */
using System.Collections.Generic;

namespace ZalraRia.Inscribe.Config;

/// <summary>Every Inscribe setting, one nested class a section.</summary>
public static class InscribeSettings
{
  /// <summary>
  /// nameof ties each section string to its nested class name, so renaming a class moves every
  /// setting in it to a new section.
  /// </summary>
  public static class General
  {
    public static readonly InscribeSetting<bool> InscriptionEffects = InscribeSetting.Toggle(
      nameof(General), "Inscription Effects", true, SettingScope.Server, "Inscriptions grant their effects.");
  }

  public static class Runes
  {
    public static readonly InscribeSetting<bool> ModifyEquippedItems = InscribeSetting.Toggle(
      nameof(Runes), "Modify Equipped Items", true, SettingScope.Server, "Runes may be used on equipped items.");
    /// <summary>
    /// HoldShift is both the default and the value the import falls back to when it reads an
    /// unknown mode such as "Sometimes". A written "dialog" is read case-insensitively as Dialog.
    /// </summary>
    public static readonly InscribeSetting<ConfirmMode> ConfirmDestructiveRunes = InscribeSetting.Choice(
      nameof(Runes), "Confirm Destructive Runes", ConfirmMode.HoldShift, SettingScope.Server, "How a destructive rune asks before it is used.");
  }

  public static class Drops
  {
    /// <summary>
    /// When an imported config names this setting twice, the first value is kept and the later one
    /// is noted as skipped.
    /// </summary>
    public static readonly InscribeSetting<bool> RuneDrops = InscribeSetting.Toggle(
      nameof(Drops), "Rune Drops", true, SettingScope.Server, "Creatures drop runes.");
    public static readonly InscribeSetting<bool> MagicItemDrops = InscribeSetting.Toggle(
      nameof(Drops), "Magic Item Drops", true, SettingScope.Server, "Creatures drop magic items.");
    public static readonly InscribeSetting<bool> WildbloodStarSynergy = InscribeSetting.Toggle(
      nameof(Drops), "Wildblood Star Synergy", true, SettingScope.Server, "Drops follow the elite creatures' stars.");
  }

  public static class Commands
  {
    public static readonly InscribeSetting<bool> ReadOnlyForEveryone = InscribeSetting.Toggle(
      nameof(Commands), "Read Only For Everyone", true, SettingScope.Server, "Every player may use the read-only commands.");
  }

  public static class Display
  {
    public static readonly InscribeSetting<bool> ColoredItemNames = InscribeSetting.Toggle(
      nameof(Display), "Colored Item Names", true, SettingScope.Player, "Item names take their rarity's color.");
    public static readonly InscribeSetting<bool> TooltipDetail = InscribeSetting.Toggle(
      nameof(Display), "Tooltip Detail", true, SettingScope.Player, "Tooltips show inscription details.");
    public static readonly InscribeSetting<bool> ShowDormant = InscribeSetting.Toggle(
      nameof(Display), "Show Dormant", true, SettingScope.Player, "Tooltips show dormant inscriptions.");
  }

  public static class Glow
  {
    public static readonly InscribeSetting<bool> GroundGlow = InscribeSetting.Toggle(
      nameof(Glow), "Ground Glow", true, SettingScope.Player, "Items on the ground glow in their rarity's color.");
    /// <summary>
    /// The default is 1 within a range of 0 to 2. An unreadable imported value such as "bright"
    /// falls back to this default of 1.
    /// </summary>
    public static readonly InscribeSetting<float> Intensity = InscribeSetting.Number(
      nameof(Glow), "Intensity", 1f, 0f, 2f, SettingScope.Player, "How bright the glow is.");
    public static readonly InscribeSetting<float> Range = InscribeSetting.Number(
      nameof(Glow), "Range", 20f, 0f, 50f, SettingScope.Player, "How far away items glow, in meters.");
    /// <summary>
    /// The default is 8 within a range of 0 to 32. An imported 40 is clamped to 32, and "10.0" is
    /// accepted as 10, but "1.5" falls back to 8.
    /// </summary>
    public static readonly InscribeSetting<int> MaxLights = InscribeSetting.Integer(
      nameof(Glow), "Max Lights", 8, 0, 32, SettingScope.Player, "The most glowing items at once.");
    /// <summary>
    /// The minimum of 0.1 is what an imported 0.01 is clamped to, while NaN falls back to the 0.5
    /// default.
    /// </summary>
    public static readonly InscribeSetting<float> RefreshSeconds = InscribeSetting.Number(
      nameof(Glow), "Refresh Seconds", 0.5f, 0.1f, 5f, SettingScope.Player, "Seconds between glow refreshes.");
    public static readonly InscribeSetting<bool> GlowRunes = InscribeSetting.Toggle(
      nameof(Glow), "Glow Runes", true, SettingScope.Player, "Runes on the ground glow too.");
    public static readonly InscribeSetting<bool> LootBeam = InscribeSetting.Toggle(
      nameof(Glow), "Loot Beam", true, SettingScope.Player, "Loot on the ground casts a beam of light.");
  }

  /// <summary>Every setting, section by section.</summary>
  public static IReadOnlyList<InscribeSetting> All { get; } = new InscribeSetting[]
  {
    General.InscriptionEffects,
    Runes.ModifyEquippedItems, Runes.ConfirmDestructiveRunes,
    Drops.RuneDrops, Drops.MagicItemDrops, Drops.WildbloodStarSynergy,
    Commands.ReadOnlyForEveryone,
    Display.ColoredItemNames, Display.TooltipDetail, Display.ShowDormant,
    Glow.GroundGlow, Glow.Intensity, Glow.Range, Glow.MaxLights, Glow.RefreshSeconds, Glow.GlowRunes, Glow.LootBeam,
  };
}
