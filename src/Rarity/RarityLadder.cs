using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalraRia.Inscribe.Rarity;

/// <summary>
/// The fixed ladder of rarities, in order, so up is a position rather than a list entry. Callers differ by policy only: which
/// rarities a fresh item may take, whether a promotion skips a step or which affixes it may keep.
/// </summary>
public sealed class RarityLadder
{
  private readonly RarityDef[] rarities;

  public RarityLadder(IEnumerable<RarityDef> rarities, RollingSettings rolling)
  {
    // Sorted by Index, so array position is rung order whatever order the rarities arrive in.
    this.rarities = (rarities ?? throw new ArgumentNullException(nameof(rarities))).OrderBy(r => r.Index).ToArray();
    // Only a rung at index 0 is required, because Base reads position 0.
    if (this.rarities.Length == 0 || this.rarities[0].Index != 0)
      throw new ArgumentException("A ladder starts with its base rarity at index 0.", nameof(rarities));
    // Ids compare ordinally, so ids differing only in case count as distinct.
    if (this.rarities.Select(r => r.Id).Distinct(StringComparer.Ordinal).Count() != this.rarities.Length)
      throw new ArgumentException("Duplicate rarity id.", nameof(rarities));
    Rolling = rolling ?? throw new ArgumentNullException(nameof(rolling));
  }

  public IReadOnlyList<RarityDef> Rarities => rarities;
  public RollingSettings Rolling { get; }
  /// <summary>
  /// Always the index-0 rung the constructor checked for.
  /// </summary>
  public RarityDef Base => rarities[0];

  /// <summary>
  /// A null or unknown id gives null.
  /// </summary>
  public RarityDef Find(string id) => id == null ? null : rarities.FirstOrDefault(r => r.Id == id);
  /// <summary>A state's rarity, defaulting to the ladder's base.</summary>
  public RarityDef Of(ItemState state) => state.RarityId == null ? Base : Find(state.RarityId);
  /// <summary>The rung above, or null at the top or off-ladder.</summary>
  public RarityDef Next(RarityDef rarity)
  {
    // IndexOf compares references, because RarityDef keeps default equality. A def with the same
    // id that was not built into this ladder reads as off-ladder.
    int index = Array.IndexOf(rarities, rarity);
    return index < 0 || index + 1 >= rarities.Length ? null : rarities[index + 1];
  }

  /// <summary>
  /// How many inscriptions a promotion adds: at least the policy's floor, never past the new rarity's ceiling, and nothing when
  /// the item already sits at or past that ceiling.
  /// </summary>
  public int PromotionAdds(int count, RarityDef to)
    => Math.Min(Math.Max(to.MinInscriptions - count, Rolling.PromoteAddsAtLeast),
                Math.Max(to.MaxInscriptions - count, 0));

  /// <summary>The mod's own ladder, data rather than config so another mod can supply its own.</summary>
  public static RarityLadder Default { get; } = new(new[]
  {
    new RarityDef(id: "normal", index: 0, color: "#FFFFFF", glow: false, minInscriptions: 0, maxInscriptions: 0, dropWeight: 0f),
    new RarityDef(id: "magic", index: 1, color: "#1EFF00", glow: true, minInscriptions: 2, maxInscriptions: 2, maxPrefixes: 1, maxSuffixes: 1),
    new RarityDef(id: "rare", index: 2, color: "#0070DD", glow: true, minInscriptions: 3, maxInscriptions: 3, maxPrefixes: 2, maxSuffixes: 2),
    new RarityDef(id: RarityTiers.Epic, index: 3, color: "#A335EE", glow: true, minInscriptions: 4, maxInscriptions: 4, maxPrefixes: 2, maxSuffixes: 2,
                  tierFloor: 4),
    new RarityDef(id: RarityTiers.Legendary, index: 4, color: "#FFB400", glow: true, minInscriptions: 5, maxInscriptions: 5, maxPrefixes: 3, maxSuffixes: 3,
                  dropWeight: 0f, tierFloor: 2, sourceOnly: true),
  }, new RollingSettings(
    allowedClosedFraction: 0.334f,
    promoteAddsAtLeast: 1, countWeights: null));
}
