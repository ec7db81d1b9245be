/*
 * Wraps an ItemRegistry's claim, level and creature-loot calls in a three-delegate tuple matching
 * ContractType, each call turning any thrown exception into false.
 */
using System;

namespace ZalraRia.Inscribe.Interop;

public static class ItemClassesV1
{
  /// <summary>Builds the provider's three-tuple of registry calls, each guarded.</summary>
  public static Tuple<Func<string, string, bool>, Func<string, int, bool>, Func<string, bool>> Create(ItemRegistry registry)
  {
    // Checked here because inside a guarded call a null registry would only show up as false.
    if (registry == null) throw new ArgumentNullException(nameof(registry));
    return Tuple.Create<Func<string, string, bool>, Func<string, int, bool>, Func<string, bool>>(
      (cls, prefab) => Guard(() => registry.ClaimItem(cls, prefab)),
      (prefab, level) => Guard(() => registry.SetItemLevel(prefab, level)),
      json => Guard(() => registry.SetCreatureLoot(json)));
  }

  /// <summary>A call that throws reads as refused.</summary>
  private static bool Guard(Func<bool> call)
  {
    // A thrown exception reads as false like a refusal, but only Refuse and a failed loot parse
    // write LastErrors.
    try { return call(); } catch (Exception) { return false; }
  }

  public static Type ContractType { get; } = typeof(Tuple<Func<string, string, bool>, Func<string, int, bool>, Func<string, bool>>);
}
