using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZalraRia.Inscribe.Config;

namespace ZalraRia.Inscribe.Conversion;

/// <summary>One section.key = value line.</summary>
public readonly struct SourceEntry
{
    public SourceEntry(string section, string key, string value)
    {
        Section = section;
        Key = key;
        Value = value;
    }

    public string Section { get; }
    public string Key { get; }
    public string Value { get; }
}

public static class SourceConfig
{
    /// <summary>
    /// Entries in file order. Blank and '#' lines skipped; [Section]
    /// becomes the section of the entries below, an entry before any
    /// section gets the empty section. Whitespace trimmed; a duplicated
    /// key is two entries.
    /// </summary>
    public static IReadOnlyList<SourceEntry> Parse(string text)
    {
        var entries = new List<SourceEntry>();
        var section = "";

        // A null text parses as no entries. Splitting on '\n' alone is enough, because Trim
        // removes a trailing '\r'.
        foreach (var line in (text ?? "").Split('\n'))
        {
            var trimmed = line.Trim();
            if (trimmed.Length == 0 || trimmed[0] == '#') continue;

            // A bracketed line changes the section for every later entry until the next bracketed
            // line. Inner whitespace is trimmed, so "[ A ]" is section "A".
            if (trimmed[0] == '[' && trimmed[^1] == ']')
            {
                section = trimmed.Substring(1, trimmed.Length - 2).Trim();
                continue;
            }

            var equals = trimmed.IndexOf('=');
            // A line without '=', or one starting with '=', is dropped. The value is everything
            // after the first '=', so "a=b=c" gives key "a" and value "b=c".
            if (equals <= 0) continue;

            var key = trimmed.Substring(0, equals).Trim();
            if (key.Length == 0) continue;
            entries.Add(new SourceEntry(section, key, trimmed.Substring(equals + 1).Trim()));
        }

        return entries;
    }
}

/// <summary>A source asset file and the name its copy gets.</summary>
public readonly struct YamlCopy
{
    public YamlCopy(string from, string to)
    {
        From = from;
        To = to;
    }

    public string From { get; }
    public string To { get; }
}

public static class SourceImport
{
    /// <summary>The config file name of a source.</summary>
    public static string FileName(ImportSource source) => source switch
    {
        ImportSource.EliteCrafting => "com.EliteCrafting.cfg",
        _ => throw new ArgumentException("Unknown source.", nameof(source)),
    };

    private const string EcGeneral = "1 - General";
    private const string EcRunes = "2 - Runes";
    private const string EcDrops = "3 - Drops";
    private const string EcCommands = "4 - Commands";
    private const string EcDisplay = "5 - Display (per player)";
    private const string EcGlow = "6 - Ground glow (per player)";
    private const string EcDiagnostics = "7 - Diagnostics";
    private const string EcEcr = "8 - Elite Creatures Reborn";

    /// <summary>
    /// The Inscribe setting a source section.key imports into.
    /// </summary>
    private static readonly Dictionary<string, InscribeSetting> EcMap = new(StringComparer.Ordinal)
    {
        // 1 — General
        [EcGeneral + ".Inscription effects"] = InscribeSettings.General.InscriptionEffects,

        // 2 — Runes
        [EcRunes + ".Modify equipped items"] = InscribeSettings.Runes.ModifyEquippedItems,
        [EcRunes + ".Confirm destructive runes"] = InscribeSettings.Runes.ConfirmDestructiveRunes,

        // 3 — Drops
        [EcDrops + ".Rune drops"] = InscribeSettings.Drops.RuneDrops,
        [EcDrops + ".Magic item drops"] = InscribeSettings.Drops.MagicItemDrops,

        // 4 — Commands
        [EcCommands + ".Read-only commands for everyone"] = InscribeSettings.Commands.ReadOnlyForEveryone,

        // 5 — Display (per player)
        [EcDisplay + ".Colored item names"] = InscribeSettings.Display.ColoredItemNames,
        [EcDisplay + ".Tooltip detail"] = InscribeSettings.Display.TooltipDetail,
        [EcDisplay + ".Show dormant inscriptions"] = InscribeSettings.Display.ShowDormant,

        // 6 — Ground glow (per player)
        [EcGlow + ".Ground glow"] = InscribeSettings.Glow.GroundGlow,
        [EcGlow + ".Glow intensity"] = InscribeSettings.Glow.Intensity,
        [EcGlow + ".Glow range"] = InscribeSettings.Glow.Range,
        [EcGlow + ".Glow max lights"] = InscribeSettings.Glow.MaxLights,
        [EcGlow + ".Glow refresh seconds"] = InscribeSettings.Glow.RefreshSeconds,
        [EcGlow + ".Glow runes"] = InscribeSettings.Glow.GlowRunes,
        [EcGlow + ".Loot beam"] = InscribeSettings.Glow.LootBeam,

        // 8 — Elite Creatures Reborn
        [EcEcr + ".Synergy"] = InscribeSettings.Drops.WildbloodStarSynergy,
    };

    /// <summary>
    /// Entries listed here are noted as skipped with their reason instead of being reported as
    /// unknown.
    /// </summary>
    private static readonly Dictionary<string, string> EcSkips = new(StringComparer.Ordinal)
    {
        [EcGeneral + ".Lock Configuration"] = "Crucible decides who may change settings (C01)",

        // EliteCrafting 0.8+ content, outside Inscribe's 0.7.0 gameplay.
        [EcRunes + ".Runes from salvage"] = "EliteCrafting 0.8+ salvage runes are outside Inscribe's 0.7.0 gameplay",
        [EcRunes + ".Rune Table"] = "EliteCrafting 0.8+ Rune Table is outside Inscribe's 0.7.0 gameplay",
        [EcRunes + ".Gems and sockets"] = "EliteCrafting 0.8+ gems and sockets are outside Inscribe's 0.7.0 gameplay",
    };

    /// <summary>The source tier number of each biome.</summary>
    private static readonly Dictionary<string, int> BiomeTiers =
        new(StringComparer.OrdinalIgnoreCase)
        {
            ["Meadows"] = 1,
            ["BlackForest"] = 2,
            ["Swamp"] = 3,
            ["Mountain"] = 4,
            ["Plains"] = 5,
            ["Mistlands"] = 6,
            ["AshLands"] = 7,
            ["DeepNorth"] = 8,
            ["Ocean"] = 4,
        };

    /// <summary>Null for an unrecognized biome (a newer release, or none).</summary>
    public static int? BiomeTier(string biome)
        => biome != null && BiomeTiers.TryGetValue(biome, out var tier) ? tier : null;

    /// <summary>
    /// The ordered plan for a source file: every entry assigned, skipped
    /// or noted as unknown, each with its reason; the diagnostics lines
    /// become the log override.
    /// </summary>
    public static ImportPlan Plan(ImportSource source, string text)
    {
        // The EliteCrafting source is the only one with a map and skip list.
        if (source != ImportSource.EliteCrafting)
            throw new ArgumentException("Unknown source.", nameof(source));

        var values = new List<ImportValue>();
        var notes = new List<ImportNote>();

        bool? verbose = null, performance = null;

        foreach (var entry in SourceConfig.Parse(text))
        {
            // Map and skip keys are "section.key" with the section text kept exactly as written,
            // matched ordinally and case-sensitively.
            var id = entry.Section + "." + entry.Key;

            // Diagnostics entries never reach the map. A later "Log rolls" line overwrites an
            // earlier one, so the last value wins there, unlike mapped settings.
            if (source == ImportSource.EliteCrafting && entry.Section == EcDiagnostics)
            {
                // EliteCrafting's own diagnostics become Inscribe's log
                // override.
                if (entry.Key == "Log rolls") verbose = Eq(entry.Value, "true");
                else if (entry.Key == "Log effect rebuilds") performance = Eq(entry.Value, "true");
                else notes.Add(new ImportNote(ImportNoteKind.Unknown, id, "not an Inscribe setting"));
                continue;
            }

            // Skips are checked before the map, so an id present in both is skipped.
            if (source == ImportSource.EliteCrafting && EcSkips.TryGetValue(id, out var skip))
            {
                notes.Add(new ImportNote(ImportNoteKind.Skipped, id, skip));
                continue;
            }

            if (!EcMap.TryGetValue(id, out var target))
            {
                notes.Add(new ImportNote(ImportNoteKind.Unknown, id, "not an Inscribe setting"));
                continue;
            }

            Add(target, entry.Value, id, values, notes);
        }

        // Verbose outranks Debug. With both false or absent there is no override.
        string log = verbose == true ? "inscribe=Verbose"
            : performance == true ? "inscribe=Debug"
            : null;
        return new ImportPlan(source, values, notes, log);
    }

    /// <summary>One read value, converted to its setting's type.</summary>
    private static void Add(InscribeSetting target, string text,
        string from, List<ImportValue> values, List<ImportNote> notes)
    {
        // The first value for a setting wins.
        if (values.Any(v => v.SettingId == target.Id))
        {
            notes.Add(new ImportNote(ImportNoteKind.Skipped, from,
                "merged into " + target.Id + " (first value kept)"));
            return;
        }

        values.Add(new ImportValue(target.Id, Convert(target, text, from, notes), from));
    }

    /// <summary>
    /// The source text as a value of the target's type; text that cannot
    /// be read falls back to the target's default.
    /// </summary>
    private static object Convert(InscribeSetting target, string text,
        string from, List<ImportNote> notes)
    {
        object Fallback(string why)
        {
            notes.Add(new ImportNote(ImportNoteKind.Fallback, from,
                why + "; Inscribe default " + ImportPlan.Format(target.DefaultValue)));
            return target.DefaultValue;
        }

        // The value is checked against the setting's own normalizer, and a note is added when the
        // result differs. For example, an int setting with range 1–8 given 12 stores 8 with a "12
        // changed to 8" note.
        object Read(object value)
        {
            // The setting's own rule; a changed value is noted.
            var normalized = target.NormalizeBoxed(value);
            if (!Equals(normalized, value))
                notes.Add(new ImportNote(ImportNoteKind.Clamped, from,
                    ImportPlan.Format(value) + " changed to " + ImportPlan.Format(normalized)));
            return normalized;
        }

        switch (target)
        {
            case InscribeSetting<bool>:
                // Matching is case-insensitive and ignores surrounding whitespace, so " TRUE "
                // reads as true. Anything else, including "1", falls back to the default.
                if (Eq(text, "true")) return true;
                if (Eq(text, "false")) return false;
                return Fallback("unreadable \"" + text + "\"");

            case InscribeSetting<float>:
                // NaN and infinity count as unreadable here rather than reaching the normalizer.
                return !float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
                       || float.IsNaN(number) || float.IsInfinity(number)
                    ? Fallback("unreadable \"" + text + "\"")
                    : Read(number);

            case InscribeSetting<int>:
                // "10.0" is 10; "1.5" is unreadable.
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var whole))
                    return Read(whole);
                // The limit 2147483648 is 2^31, so the cast cannot overflow. A whole float near
                // the limit may still round because of float precision.
                return !float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var fraction)
                    || fraction != Math.Floor(fraction)
                    || Math.Abs(fraction) >= 2147483648f
                    ? Fallback("unreadable \"" + text + "\"")
                    : Read((int)fraction);

            case InscribeSetting<string>:
                return Read(text);

            default:
                // An enum, by the target's own value names; names are
                // typed with or without their spaces.
                if (target.ValueType.IsEnum
                    && target.Choices.Any(c => Eq(c, text.Replace(" ", ""))))
                    return Enum.Parse(target.ValueType, text.Replace(" ", ""), ignoreCase: true);

                return Fallback("unknown value \"" + text + "\"");
        }
    }

    private static bool Eq(string? a, string b) => string.Equals(a?.Trim(), b, StringComparison.OrdinalIgnoreCase);

    /// <summary>Source file name → Inscribe short name, ordered.</summary>
    public static IReadOnlyList<YamlCopy> YamlCopies(IEnumerable<string> fileNames)
    {
        var copies = new List<YamlCopy>();
        // Ordinal sorting keeps the copy order stable across machines.
        foreach (var file in fileNames.OrderBy(n => n, StringComparer.Ordinal))
        {
            if (!file.EndsWith(".yml", StringComparison.Ordinal)) continue;

            // A file name that starts with both prefixes would be copied twice, once under each
            // name.
            foreach (var name in new[] { "economy", "inscriptions" })
            {
                var prefix = "EliteCrafting_" + name;
                if (!file.StartsWith(prefix, StringComparison.Ordinal)) continue;

                // The suffix after the prefix is kept. For example,
                // "EliteCrafting_economy.extra.yml" becomes "Inscribe.economy.extra.yml".
                copies.Add(new YamlCopy(file,
                    "Inscribe." + name + file.Substring(prefix.Length)));
            }
        }
        return copies;
    }

    /// <summary>The header line of an imported YAML copy.</summary>
    public static string CopyHeader(string sourceName)
        => "# Imported by Cyribex from " + sourceName + " (EliteCrafting 0.7.0 format 2); the source file is unchanged.";
}
