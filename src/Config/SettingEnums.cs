namespace ZalraRia.Inscribe.Config;

/// <summary>How a destructive rune asks before it commits.</summary>
public enum ConfirmMode
{
  Off,
  HoldShift,
  Dialog,
}

/// <summary>Who a setting belongs to.</summary>
public enum SettingScope
{
  Server,
  Player,
  Cheat,
}
