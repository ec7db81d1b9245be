using System;

namespace ZalraRia.Inscribe.Rarity;

/// <summary>
/// What an item may yet take on each side: the rarity's allowance plus the overflow, less what it already carries. One rule for
/// every way gear grows: rolling, adding an affix, moving it to the top.
/// </summary>
public sealed class InscriptionLimits
{
  private readonly int maxPrefixes;
  private readonly int maxSuffixes;
  private int prefixes;
  private int suffixes;

  private InscriptionLimits(int maxPrefixes, int maxSuffixes) { this.maxPrefixes = maxPrefixes; this.maxSuffixes = maxSuffixes; }

  /// <summary>Without a rarity there is no cap to reach.</summary>
  public static InscriptionLimits For(ItemState state, RarityDef rarity, int overflow)
  {
    // A negative overflow reads as none, so it never tightens the rarity's own limits.
    overflow = Math.Max(overflow, 0);
    // With no rarity, the cap is set so high that no real item reaches it. The same counting still
    // runs over the item's inscriptions.
    var limits = rarity == null
      ? new InscriptionLimits(int.MaxValue / 2, int.MaxValue / 2)
      : new InscriptionLimits(rarity.MaxPrefixes + overflow, rarity.MaxSuffixes + overflow);
    foreach (var inscription in state.Inscriptions) limits.Count(inscription.Kind);
    return limits;
  }

  public bool Allows(InscriptionKind kind)
    => kind == InscriptionKind.Prefix ? prefixes < maxPrefixes : suffixes < maxSuffixes;

  /// <summary>
  /// Any kind that is not a prefix counts as a suffix.
  /// </summary>
  public void Count(InscriptionKind kind) { if (kind == InscriptionKind.Prefix) prefixes++; else suffixes++; }
}
