/*
 * Stands in for the affix roller in tests, handing out predictable inscriptions. Add also records
 * the count and overflow of each call.
 */
using System.Collections.Generic;
using System.Linq;
using ZalraRia.Inscribe.Rarity;
using ZalraRia.Inscribe.Runes;

namespace ZalraRia.Inscribe.Tests;

/// <summary>The smallest affix roller: numbered inscriptions, or none when Empty.</summary>
internal sealed class TestSource : IInscriptionSource
{
  /// <summary>
  /// When set, Add and Fresh return null, but Chaotic returns an empty array, so both results can
  /// be tested.
  /// </summary>
  public bool Empty { get; init; }
  public List<(int Count, int Overflow)> AddCalls { get; } = new();

  public IReadOnlyList<Inscription> Add(ItemState state, RarityDef rarity, int count, int overflow)
  {
    AddCalls.Add((count, overflow));
    return Empty ? null : Make("add", count);
  }

  public IReadOnlyList<Inscription> Fresh(ItemState state, RarityDef rarity) => Empty ? null : Make("fresh", 2);

  public IReadOnlyList<Inscription> Chaotic(ItemState state, RarityDef rarity) => Empty ? new Inscription[0] : Make("chaos", 3);

  /// <summary>
  /// Names run stem plus index, and kinds alternate: Make("add", 3) gives add0 Prefix, add1 Suffix,
  /// add2 Prefix.
  /// </summary>
  public static Inscription[] Make(string stem, int count) => Enumerable.Range(0, count)
    .Select(i => new Inscription(stem + i, i % 2 == 0 ? InscriptionKind.Prefix : InscriptionKind.Suffix, 1, 1f))
    .ToArray();
}
