// The caller's part: import an older config, then use one ascension stone on a normal item.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalraRia.Inscribe;
using ZalraRia.Inscribe.Conversion;
using ZalraRia.Inscribe.Localization;
using ZalraRia.Inscribe.Rarity;
using ZalraRia.Inscribe.Runes;

// With no argument or a path that does not exist, the program prints usage and ends with exit code
// 1; any later path ends with 0.
if (args.Length < 1 || !File.Exists(args[0]))
{
  Console.WriteLine("usage: dotnet run --project example -- FILE (an older config, such as example/com.EliteCrafting.cfg)");
  return 1;
}

// The whole file is read as text and only the plan's report is printed; nothing here applies the
// planned values.
Console.WriteLine(SourceImport.Plan(ImportSource.EliteCrafting, File.ReadAllText(args[0])).Report());
Console.WriteLine();

// One Random feeds both the affix roller and the dice, so a single seed drives both the affix
// order and every rune roll.
var random = new Random();
// Each gate flag is set so that the pipeline's early refusals pass, and a stack of 1 covers the
// single stone an ascension from normal costs.
var job = new RuneJob(RuneCatalog.Default.Find("ascension"), ItemState.Normal)
{
  TargetInOwnInventory = true, RuneWithinReach = true, IsMagicBase = true, RuneStack = 1,
};
var result = RunePipeline.Evaluate(job, RarityLadder.Default, new AffixRoller(random), new RandomDice(random));
// Refusal is null on success, so the ?? prints the feedback instead.
Console.WriteLine("Rune: " + (result.Refusal ?? result.Feedback));
// A refused result carries no state, so the state is read only inside this check.
if (!result.Refused)
{
  Console.WriteLine("Rarity: " + result.State.RarityId);
  Console.WriteLine("Inscriptions: " + string.Join(", ", result.State.Inscriptions.Select(i => i.Kind + " " + i.Id)));
}
return 0;

/// <summary>The caller's dice, over System.Random.</summary>
sealed class RandomDice(Random random) : IDice
{
  public float Value() => random.NextSingle();
}

/// <summary>The caller's affix roller: cyribex ids in random order, each side while the limits allow it.</summary>
sealed class AffixRoller(Random random) : IInscriptionSource
{
  /// <summary>
  /// Add works out the limits for the item and its rarity, then walks its unused affix ids in
  /// shuffled order. Each id takes a prefix while one is free and a suffix after that. It stops at
  /// count, or as soon as neither kind is allowed, and returns null rather than an empty list when
  /// nothing was added.
  /// </summary>
  public IReadOnlyList<Inscription> Add(ItemState state, RarityDef rarity, int count, int overflow)
  {
    var limits = InscriptionLimits.For(state, rarity, overflow);
    var added = new List<Inscription>();
    foreach (var id in InscribeTextKeys.CyribexAffixes.Except(state.Inscriptions.Select(i => i.Id)).OrderBy(_ => random.Next()))
    {
      if (added.Count == count) break;
      var kind = limits.Allows(InscriptionKind.Prefix) ? InscriptionKind.Prefix : InscriptionKind.Suffix;
      if (!limits.Allows(kind)) break;
      limits.Count(kind);
      // Next(1, 11) gives a whole number from 1 to 10.
      added.Add(new Inscription(id, kind, 1, random.Next(1, 11)));
    }
    return added.Count == 0 ? null : added;
  }

  /// <summary>
  /// The inscriptions are cleared first, so both the limits and the unused-id filter start from
  /// nothing.
  /// </summary>
  public IReadOnlyList<Inscription> Fresh(ItemState state, RarityDef rarity)
    => Add(state.WithInscriptions(Array.Empty<Inscription>()), rarity, rarity.MaxInscriptions, 0);

  public IReadOnlyList<Inscription> Chaotic(ItemState state, RarityDef rarity) => Fresh(state, rarity);
}
