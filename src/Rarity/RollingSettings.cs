using System;
using System.Collections.Generic;

namespace ZalraRia.Inscribe.Rarity;

/// <summary>The policy every roll, promotion, and reroll takes by default; a caller states a difference once and owns it.</summary>
public sealed class RollingSettings
{
  public RollingSettings(float allowedClosedFraction = 0.334f,
                         int promoteAddsAtLeast = 1,
                         IReadOnlyDictionary<string, IReadOnlyDictionary<int, float>> countWeights = null)
  {
    AllowedClosedFraction = allowedClosedFraction;
    // A negative floor clamps to zero. The closed fraction is kept exactly as given.
    PromoteAddsAtLeast = Math.Max(0, promoteAddsAtLeast);
    // Null becomes an empty map, so every rarity falls back to the even split.
    CountWeights = countWeights ?? new Dictionary<string, IReadOnlyDictionary<int, float>>();
  }

  /// <summary>The policy's default: roll this fraction of prefix and suffix attempts closed.</summary>
  public float AllowedClosedFraction { get; }
  /// <summary>A promotion adds at least this many, less whatever its top cannot merge.</summary>
  public int PromoteAddsAtLeast { get; }
  /// <summary>Per rarity, how many inscriptions a roll carries; anything unlisted splits what is left evenly across its range.</summary>
  public IReadOnlyDictionary<string, IReadOnlyDictionary<int, float>> CountWeights { get; }
}
