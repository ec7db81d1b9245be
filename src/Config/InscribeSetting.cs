/*
 * Defines typed settings that are built only through static factories, each pairing a value type
 * with a normalizing rule. Ints and floats clamp into a checked range, floats turn NaN or infinity
 * into the default, enums turn undefined values into the default, and text uses a caller-supplied
 * function. The abstract base validates and holds the identity fields, while the generic subclass
 * holds the default, safe value, range and rule. It also exposes boxed views so callers can work
 * without knowing T.
 */
using System;
using System.Collections.Generic;

namespace ZalraRia.Inscribe.Config;

/// <summary>
/// One Inscribe setting. Subclasses are the closed set: bool, int, float,
/// string, and Enum.GetNames(typeof(T)) for an enum.
/// </summary>
public abstract class InscribeSetting
{
    /// <summary>
    /// Only this factory passes a safe value, so a Cheat-scope setting made by any other factory
    /// throws in the constructor for lacking one.
    /// </summary>
    public static InscribeSetting<bool> Toggle(string section, string key, bool defaultValue,
        SettingScope scope, string description, bool? safe = null)
        => new(section, key, scope, description, defaultValue, safe, null,
            v => v, choices: null);

    public static InscribeSetting<int> Integer(string section, string key, int defaultValue,
        int min, int max, SettingScope scope, string description)
    {
        // With min 0 and max 10, 15 normalizes to 10 and -3 to 0; a default outside the range
        // makes the constructor throw.
        if (min > max) throw new ArgumentException("Minimum above maximum.", nameof(min));

        return new InscribeSetting<int>(section, key, scope, description, defaultValue, null, (min, max),
            v => Math.Min(max, Math.Max(min, v)), choices: null);
    }

    public static InscribeSetting<float> Number(string section, string key, float defaultValue,
        float min, float max, SettingScope scope, string description)
    {
        // The negated comparison also rejects NaN bounds, because any comparison with NaN is
        // false.
        if (!(min <= max) || float.IsInfinity(min) || float.IsInfinity(max))
            throw new ArgumentException("Expected a finite range.", nameof(min));

        return new InscribeSetting<float>(section, key, scope, description, defaultValue, null, (min, max),
            v => float.IsNaN(v) || float.IsInfinity(v) ? defaultValue : Math.Min(max, Math.Max(min, v)), choices: null);
    }

    public static InscribeSetting<TEnum> Choice<TEnum>(string section, string key, TEnum defaultValue,
        SettingScope scope, string description)
        where TEnum : struct, Enum
    {
        // An undefined value such as (TEnum)99 normalizes to the default; Choices carries the
        // enum's names for callers that list or match them.
        return new InscribeSetting<TEnum>(section, key, scope, description, defaultValue, null, null,
            v => Enum.IsDefined(typeof(TEnum), v) ? v : defaultValue, Enum.GetNames(typeof(TEnum)));
    }

    public static InscribeSetting<string> Text(string section, string key, string defaultValue,
        SettingScope scope, string description, Func<string, string> normalize)
    {
        // The caller's function is the whole rule; the constructor still requires it to leave the
        // default unchanged.
        if (normalize is null) throw new ArgumentNullException(nameof(normalize));

        return new InscribeSetting<string>(section, key, scope, description, defaultValue, null, null,
            normalize, null);
    }

    public abstract Type ValueType { get; }
    public abstract object DefaultValue { get; }

    /// <summary>Null for a setting without a host-safe value.</summary>
    public abstract object? SafeValue { get; }
    public abstract object? Minimum { get; }
    public abstract object? Maximum { get; }

    /// <summary>
    /// Boxed entry point for callers that hold only the base type.
    /// </summary>
    public abstract object NormalizeBoxed(object? value);

    private static readonly IReadOnlyList<string> NoChoices = Array.Empty<string>();
    private protected InscribeSetting(
        string section, string key, SettingScope scope, string description, IReadOnlyList<string>? choices)
    {
        // Section and key must be non-blank with no outer whitespace, since Id joins them with a
        // dot and lookups compare those joined ids.
        if (string.IsNullOrWhiteSpace(section) || section.Trim() != section) throw new ArgumentException("Expected a trimmed section name.", nameof(section));
        if (string.IsNullOrWhiteSpace(key) || key.Trim() != key) throw new ArgumentException("Expected a trimmed key.", nameof(key));
        // Rejects integers cast to SettingScope that name no member.
        if (!Enum.IsDefined(typeof(SettingScope), scope)) throw new ArgumentException("Unknown scope.", nameof(scope));
        if (string.IsNullOrWhiteSpace(description)) throw new ArgumentException("Expected a description.", nameof(description));

        Section = section;
        Key = key;
        Scope = scope;
        Description = description;
        Choices = choices ?? NoChoices;
    }

    public string Section { get; }
    public string Key { get; }
    public string Id => Section + "." + Key;
    public SettingScope Scope { get; }
    public string Description { get; }

    /// <summary>The writable values of an enum; empty for the rest.</summary>
    public IReadOnlyList<string> Choices { get; }

    /// <summary>"Section.Key (Scope)".</summary>
    public override string ToString() => Id + " (" + Scope + ")";
}

/// <summary>A setting whose values are T and nothing else.</summary>
public sealed class InscribeSetting<T> : InscribeSetting
{
    /// <summary>
    /// Applied by Normalize and NormalizeBoxed; fixed at construction.
    /// </summary>
    private readonly Func<T, T> normalize;
    /// <summary>
    /// Separates a real cheat safe value from the default copied into Safe for other scopes.
    /// </summary>
    private readonly bool hasSafe;
    private readonly (T Min, T Max)? range;

    internal InscribeSetting(
        string section,
        string key,
        SettingScope scope,
        string description,
        T defaultValue,
        object? safe,
        (T Min, T Max)? range,
        Func<T, T> normalize,
        IReadOnlyList<string>? choices = null)
        : base(section, key, scope, description, choices)
    {
        this.normalize = normalize ?? throw new ArgumentNullException(nameof(normalize));
        this.range = range;
        // The default must be a fixed point of its own rule: an Integer with default 20 and range
        // 0..10 normalizes it to 10, which differs from 20, so this throws.
        if (!EqualityComparer<T>.Default.Equals(normalize(defaultValue), defaultValue))
            throw new ArgumentException(Id + ": the default is outside its own rule.", nameof(defaultValue));
        Default = defaultValue;

        if (scope == SettingScope.Cheat)
        {
            if (safe is null) throw new ArgumentException(Id + ": a cheat needs a safe value.", nameof(safe));
            // A safe value of the wrong type fails the cast here with an invalid cast exception
            // before any comparison.
            if (!EqualityComparer<T>.Default.Equals(defaultValue, (T)safe))
                throw new ArgumentException(Id + ": a cheat must default to its safe value.", nameof(defaultValue));

            Safe = (T)safe;
            hasSafe = true;
        }
        else
        {
            if (safe is not null)
                throw new ArgumentException(Id + ": only cheats have a safe value.", nameof(safe));
            // Safe mirrors Default for non-cheats, but SafeValue still reports null because
            // hasSafe stays false.
            Safe = defaultValue;
        }
    }

    public T Default { get; }
    public T Safe { get; }
    public T Normalize(T value) => normalize(value);

    public override Type ValueType => typeof(T);
    public override object DefaultValue => Default!;
    public override object? SafeValue => hasSafe ? Safe : null;
    /// <summary>
    /// Only Integer and Number supply a range, so Minimum and Maximum are null for toggles, enums
    /// and text.
    /// </summary>
    public override object? Minimum => range.HasValue ? range.Value.Min : null;
    public override object? Maximum => range.HasValue ? range.Value.Max : null;

    /// <summary>
    /// Null or a value of another type returns Default rather than throwing; for example, a boxed
    /// long given to an int setting yields the default.
    /// </summary>
    public override object NormalizeBoxed(object? value) => value is T v ? Normalize(v) : Default;
}
