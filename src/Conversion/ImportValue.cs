namespace ZalraRia.Inscribe.Conversion;

/// <summary>One setting's imported value and the entry it came from.</summary>
public sealed class ImportValue
{
  internal ImportValue(string settingId, object value, string source)
  {
    SettingId = settingId;
    Value = value;
    Source = source;
  }

  public string SettingId { get; }
  public object Value { get; }
  public string Source { get; }
}
