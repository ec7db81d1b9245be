/*
 * Defines dotted capability names and a separate 1.0 schema version; All gathers six names, one of
 * them taken from LegendarySources.
 */
using System;
using System.Collections.Generic;
using ZalraRia.Inscribe.Rarity;

namespace ZalraRia.Inscribe.Interop;

/// <summary>Capability contracts use dotted names and a separate schema version.</summary>
public static class CapabilityIds
{
  public const string ItemClasses = "cyribex.items.classes";
  /// <summary>
  /// Same string as DecorationV1.Capability; the two must stay equal.
  /// </summary>
  public const string Decoration = "cyribex.items.decoration";
  public static readonly Version Version1 = new(1, 0);

  public static IReadOnlyList<string> All { get; } =
    new[] { ItemClasses, Decoration, "cyribex.items.sockets", "cyribex.crafting.salvage_rune", "cyribex.crafting.salvage_gems", LegendarySources.Capability };
}
