namespace ZalraRia.Inscribe.Rarity;

using System.Collections.Generic;
using System.Linq;

/// <summary>The classes a magic base rolls its affixes from: a stackable can't carry them, a rune isn't for rolling, and a supplier may veto.</summary>
public static class MagicBase
{
  /// <summary>
  /// Every condition must hold. Any stack above one, a rune, a class that doesn't roll, or a
  /// supplier veto means the item is not a magic base.
  /// </summary>
  public static bool Is(int maxStack, bool classRolls, bool isRune, bool vetoed)
    => maxStack == 1 && classRolls && !isRune && !vetoed;

  /// <summary>The labels a warning names, in the order given.</summary>
  public static IReadOnlyList<string> StackableWarnings(IEnumerable<(string label, int maxStack, bool providesAffixes)> items)
    => items.Where(i => i.maxStack > 1 && i.providesAffixes).Select(i => i.label).ToList();
}
