using System;

namespace ZalraRia.Inscribe.Rarity;

/// <summary>Which sources may hand out a chance legendary reward.</summary>
public static class LegendarySources
{
  public const string Boss = "boss";
  public const string Raid = "raid";
  /// <summary>The capability a target subscribes to for legendary rewards.</summary>
  public const string Capability = "cyribex.inscribe.legendary_reward";
  /// <summary>The schema this mod reads; a payload a later mod names is one this build does not understand yet.</summary>
  public static readonly Version Version = new(1, 0);

  /// <summary>
  /// Only the exact, case-sensitive "boss" or "raid" can pass, each gated by its own switch. Any
  /// other source is refused.
  /// </summary>
  public static bool Allows(string source, bool bosses, bool raids)
    => string.Equals(source, Boss, StringComparison.Ordinal) ? bosses
    : string.Equals(source, Raid, StringComparison.Ordinal) && raids;

  /// <summary>One roll of the dice on a percentage.</summary>
  public static bool Rolls(float percent, double unit) => percent > 0f && unit * 100d < percent;
}
