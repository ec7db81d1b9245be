using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZalraRia.Inscribe.Conversion;

/// <summary>The values and notes one source file imports as.</summary>
public sealed class ImportPlan
{
    internal ImportPlan(ImportSource source, IReadOnlyList<ImportValue> values,
        IReadOnlyList<ImportNote> notes, string logOverride)
    {
        Source = source;
        Values = values;
        Notes = notes;
        LogOverride = logOverride;
    }

    public ImportSource Source { get; }
    public IReadOnlyList<ImportValue> Values { get; }
    public IReadOnlyList<ImportNote> Notes { get; }

    /// <summary>Null when the source asks for no log level.</summary>
    public string LogOverride { get; }

    /// <summary>One line per value, the log override and each note.</summary>
    public string Report() => string.Join("\n",
        new[] { "Source: " + Source }
            .Concat(Values.Select(v => "Set " + v.SettingId + " = " + Format(v.Value) + " (from " + v.Source + ")"))
            .Concat(LogOverride == null ? Array.Empty<string>() : new[] { "Log override " + LogOverride })
            .Concat(Notes.Select(n => n.ToString())));

    /// <summary>
    /// Floats print with "R" in the invariant culture so the report shows the exact value, and a
    /// bool prints as lowercase "true" or "false". Any other value goes through Convert with the
    /// invariant culture, and a null becomes the empty string.
    /// </summary>
    internal static string Format(object value) => value switch
    {
        float number => number.ToString("R", CultureInfo.InvariantCulture),
        bool flag => flag ? "true" : "false",
        _ => System.Convert.ToString(value, CultureInfo.InvariantCulture) ?? "",
    };
}
