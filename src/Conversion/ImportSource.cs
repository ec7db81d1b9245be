namespace ZalraRia.Inscribe.Conversion;

/// <summary>An older config an import reads.</summary>
public enum ImportSource
{
  EliteCrafting,
}
