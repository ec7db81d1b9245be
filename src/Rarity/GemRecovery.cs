using System;

namespace ZalraRia.Inscribe.Rarity;

/// <summary>A gem taken from an item, and the chance it comes back.</summary>
public static class GemRecovery
{
  /// <summary>One per rarity, normal through legendary.</summary>
  public static readonly float[] Defaults = { 100f, 90f, 75f, 50f, 25f };

  /// <summary>Where a rarity sits among the ids; an unknown one is read as the highest.</summary>
  public static int TierOf(string rarityId)
  {
    // A null id is tier 0, the full-return row. An unknown non-null id takes the highest tier
    // instead.
    if (rarityId == null) return 0;
    // Positions in Ids line up with Defaults: "rare" is 2, which gives 75.
    int index = Array.IndexOf(RarityTiers.Ids, rarityId);
    return index < 0 ? RarityTiers.Ids.Length - 1 : index;
  }

  /// <summary>One row, at that rarity's tier or the last one alone rather than cutting off past it.</summary>
  public static float PercentFor(string rarityId, float[] percents)
    => Math.Max(0f, Math.Min(100f, percents[Math.Min(TierOf(rarityId), percents.Length - 1)]));

  /// <summary>At 100 the gem goes back; otherwise one chance of not breaking.</summary>
  public static bool Returns(float percent, double unit) => percent >= 100f || percent > 0f && unit * 100d < percent;
}
