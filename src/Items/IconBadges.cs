namespace ZalraRia.Inscribe.Items;

using System;
using ZalraRia.Inscribe.Rarity;

/// <summary>Whether an item's icon carries the legendary glint.</summary>
public static class IconBadges
{
  /// <summary>
  /// A case-sensitive match on the legendary id. A disabled glint always returns false.
  /// </summary>
  public static bool Glint(bool enabled, string rarityId)
    => enabled && string.Equals(rarityId, RarityTiers.Legendary, StringComparison.Ordinal);
}
