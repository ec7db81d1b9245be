namespace ZalraRia.Inscribe.Rarity;

/// <summary>The rarity ids and how the sockets of each rarity are weighted.</summary>
public static class RarityTiers
{
  /// <summary>
  /// The ladder, Ids, IconBadges and the socket switch all match against these constants.
  /// </summary>
  public const string Epic = "mw_epic";
  public const string Legendary = "mw_legendary";

  /// <summary>The rarity ids, lowest to highest.</summary>
  public static readonly string[] Ids = { "normal", "magic", "rare", Epic, Legendary };

  /// <summary>
  /// Each row holds four socket tiers summing to 100. "normal", "magic" and any unknown id all take
  /// this row. The arrays are shared across calls.
  /// </summary>
  private static readonly float[] UncommonSockets = { 80f, 15f, 4f, 1f };
  private static readonly float[] RareSockets = { 60f, 25f, 11f, 4f };
  private static readonly float[] EpicSockets = { 35f, 35f, 22f, 8f };
  /// <summary>
  /// Legendary never lands in the first tier.
  /// </summary>
  private static readonly float[] LegendarySockets = { 0f, 40f, 40f, 20f };

  /// <summary>Percent per socket tier for a rarity; an unknown id reads as uncommon rather than failing.</summary>
  public static float[] SocketWeights(string rarityId) => rarityId switch
  {
    "rare" => RareSockets,
    Epic => EpicSockets,
    Legendary => LegendarySockets,
    _ => UncommonSockets,
  };
}
