using System;
using System.Linq;

namespace ZalraRia.Inscribe.Rarity;

/// <summary>A rarity on the ladder. Every limit comes from here, never from those rarities' wording.</summary>
public sealed class RarityDef
{
  public RarityDef(string id, int index, string color, bool glow,
                   int minInscriptions, int maxInscriptions,
                   int? maxPrefixes = null, int? maxSuffixes = null,
                   float dropWeight = 1f, int tierFloor = 0, bool sourceOnly = false)
  {
    // Rejects a blank id and an inverted range such as min 3, max 2.
    if (string.IsNullOrWhiteSpace(id)) throw new ArgumentException("Expected a rarity id.", nameof(id));
    if (minInscriptions < 0 || maxInscriptions < minInscriptions)
      throw new ArgumentException(id + ": expected 0 <= min <= max.", nameof(minInscriptions));

    Id = id;
    Index = index;
    Color = color;
    // The index-0 rung never glows, whatever glow is passed.
    Glow = index != 0 && glow;
    MinInscriptions = minInscriptions;
    MaxInscriptions = maxInscriptions;
    // An unset side cap falls back to the total, so one side alone may reach it. A max of 2 with
    // no side caps allows 2 prefixes.
    MaxPrefixes = maxPrefixes ?? maxInscriptions;
    MaxSuffixes = maxSuffixes ?? maxInscriptions;
    // A negative drop weight and a negative tier floor both clamp to zero.
    DropWeight = Math.Max(0f, dropWeight);
    TierFloor = Math.Max(0, tierFloor);
    SourceOnly = sourceOnly;
  }

  /// <summary>The least enhancement tier an item must carry before a drop assigns this rarity; 0 admits every item.</summary>
  public int TierFloor { get; }
  /// <summary>Assigned at a named source only - a boss, a raid, a scripted reward - never by chance at a drop.</summary>
  public bool SourceOnly { get; }

  public string Id { get; }
  public int Index { get; }
  public string Color { get; }
  public bool Glow { get; }
  public int MinInscriptions { get; }
  public int MaxInscriptions { get; }
  public int MaxPrefixes { get; }
  public int MaxSuffixes { get; }
  public float DropWeight { get; }

  public bool IsBase => Index == 0;

  public int Limit(InscriptionKind kind) => kind == InscriptionKind.Prefix ? MaxPrefixes : MaxSuffixes;

  public override string ToString() => Id;
}
