namespace ZalraRia.Inscribe.Conversion;

/// <summary>Why an entry was not imported as written.</summary>
public enum ImportNoteKind
{
  Skipped,
  Unknown,
  Fallback,
  Clamped,
}

/// <summary>A note on one source entry.</summary>
public sealed class ImportNote
{
  internal ImportNote(ImportNoteKind kind, string source, string reason)
  {
    Kind = kind;
    Source = source;
    Reason = reason;
  }

  public ImportNoteKind Kind { get; }
  public string Source { get; }
  public string Reason { get; }

  /// <summary>"Kind Source: Reason", the line a report prints.</summary>
  public override string ToString() => Kind + " " + Source + ": " + Reason;
}
