using System;
using System.Collections.Generic;

namespace ZalraRia.Inscribe.Items;

public static class UpgradeData
{
  /// <summary>A fresh copy of the upgrade keys in range: the crucible's own (ecf_*) and Enhancement Core's.</summary>
  public static Dictionary<string, string> Capture(IReadOnlyDictionary<string, string> source)
  {
    // Stays null until a key matches, so a source with none of these keys returns null rather than
    // an empty dictionary.
    Dictionary<string, string> captured = null;
    foreach (var entry in source)
    {
      // The ecf_ prefix is matched case-sensitively. The other two keys must match exactly.
      if (!entry.Key.StartsWith("ecf_", StringComparison.Ordinal)
          && entry.Key != "ValheimEnhancement_Level" && entry.Key != "ValheimEnhancement_Crafter") continue;
      captured ??= new(StringComparer.Ordinal);
      captured.Add(entry.Key, entry.Value);
    }
    return captured;
  }
}
