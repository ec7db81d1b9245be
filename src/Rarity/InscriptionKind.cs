namespace ZalraRia.Inscribe.Rarity;

/// <summary>The side an inscription stacks on.</summary>
public enum InscriptionKind
{
  Prefix,
  Suffix,
}
