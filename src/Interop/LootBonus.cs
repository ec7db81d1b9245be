namespace ZalraRia.Inscribe.Interop;

/// <summary>A rune a loot roll may add, with its chance and amount.</summary>
public sealed class LootBonus
{
  /// <summary>
  /// Only this assembly builds bonuses. Values are kept exactly as given.
  /// </summary>
  internal LootBonus(string rune, float chance, int amount) { Rune = rune; Chance = chance; Amount = amount; }
  public string Rune { get; }
  public float Chance { get; }
  public int Amount { get; }
}
