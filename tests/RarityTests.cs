/*
 * Checks the rarity ladder and the helpers that work from a rarity id. Ladder lookups, steps and
 * per-kind inscription limits come first, then ItemState's one-field copies. Gem recovery tiers
 * and percentages, legendary source and roll checks, the icon glint, magic-base rules and
 * upgrade-key capture follow. Most checks assert exact values at boundaries, such as a roll equal
 * to the chance failing.
 */
using System.Collections.Generic;
using System.Linq;
using ZalraRia.Inscribe.Items;
using ZalraRia.Inscribe.Rarity;

namespace ZalraRia.Inscribe.Tests;

public class RarityTests
{
  private static readonly RarityLadder Ladder = RarityLadder.Default;

  [Fact]
  public void Ladder_FindsStepsAndLimitsInscriptions()
  {
    var magic = Ladder.Find("magic");
    var item = new ItemState("magic", TestSource.Make("had", 1), null);
    // A magic item that already holds one inscription has no free prefix and one free suffix.
    var limits = InscriptionLimits.For(item, magic, 0);

    Assert.Same(Ladder.Base, Ladder.Of(ItemState.Normal));
    Assert.Null(Ladder.Of(item.WithRarity("mystery")));
    Assert.Equal("rare", Ladder.Next(magic).Id);
    Assert.Null(Ladder.Next(Ladder.Find(RarityTiers.Legendary)));
    // A RarityDef built outside the ladder has no next step, even though its id is "magic".
    Assert.Null(Ladder.Next(new RarityDef("magic", 1, "#000000", true, 2, 2)));
    // PromotionAdds gives how many inscriptions a promotion adds at the current count. Reaching
    // magic from 0 adds 2; reaching rare from 2 adds 1, and from 3 adds nothing.
    Assert.Equal((2, 1, 0), (Ladder.PromotionAdds(0, magic), Ladder.PromotionAdds(2, Ladder.Find("rare")), Ladder.PromotionAdds(3, Ladder.Find("rare"))));
    Assert.Equal((1, 3), (magic.Limit(InscriptionKind.Suffix), Ladder.Find("mw_legendary").Limit(InscriptionKind.Prefix)));
    Assert.Equal((false, true), (limits.Allows(InscriptionKind.Prefix), limits.Allows(InscriptionKind.Suffix)));
    // Count records the suffix just used, so the same limits object then refuses a second one.
    limits.Count(InscriptionKind.Suffix);
    Assert.False(limits.Allows(InscriptionKind.Suffix));
    // An overflow of 1 opens a prefix again, and a null rarity imposes no limit at all.
    Assert.True(InscriptionLimits.For(item, magic, 1).Allows(InscriptionKind.Prefix));
    Assert.True(InscriptionLimits.For(item, null, 0).Allows(InscriptionKind.Prefix));
  }

  [Fact]
  public void ItemState_ChangesOneThingAtATime()
  {
    var item = new ItemState("", TestSource.Make("a", 1), "").WithRarity("rare").Adding(TestSource.Make("b", 1)).Sealed("serpent");

    Assert.Equal(("rare", "a0,b0", true), (item.RarityId, string.Join(",", item.Inscriptions), item.IsSealed));
    // WithInscriptions replaces only the list, keeping the rarity and the seal.
    Assert.Equal(("rare", 0, true), (item.WithInscriptions(new Inscription[0]).RarityId, item.WithInscriptions(new Inscription[0]).Count, item.IsSealed));
    Assert.Null(new ItemState("", null, "").SealedReason);
  }

  [Fact]
  public void GemRecovery_ReturnsByRarity()
  {
    Assert.Equal((0, 2, 4), (GemRecovery.TierOf(null), GemRecovery.TierOf("rare"), GemRecovery.TierOf("bogus")));
    Assert.Equal(75f, GemRecovery.PercentFor("rare", GemRecovery.Defaults));
    // A tier beyond the end of the table uses the table's last entry, and a percent above 100 is
    // capped at 100.
    Assert.Equal(50f, GemRecovery.PercentFor("mw_legendary", new[] { 100f, 50f }));
    Assert.Equal(100f, GemRecovery.PercentFor(null, new[] { 150f }));
    // A roll returns the gem only when roll × 100 is strictly below the percent, so 0.5 against 50
    // fails, and 0 against 0 fails too.
    Assert.Equal((true, true, false, false), (GemRecovery.Returns(100f, 0.99), GemRecovery.Returns(50f, 0.49), GemRecovery.Returns(50f, 0.5), GemRecovery.Returns(0f, 0)));
  }

  [Fact]
  public void Legendary_SourcesRollsAndGlint()
  {
    // Source names match case-sensitively, so "Boss" is refused even with both flags set.
    Assert.Equal((true, false, true, false), (LegendarySources.Allows("boss", true, false), LegendarySources.Allows("raid", true, false),
      LegendarySources.Allows("raid", false, true), LegendarySources.Allows("Boss", true, true)));
    Assert.Equal((true, false, false), (LegendarySources.Rolls(10f, 0.09), LegendarySources.Rolls(10f, 0.1), LegendarySources.Rolls(0f, 0)));
    // The glint needs the flag set and the exact lowercase tier id.
    Assert.Equal((true, false, false), (IconBadges.Glint(true, RarityTiers.Legendary), IconBadges.Glint(false, RarityTiers.Legendary), IconBadges.Glint(true, "MW_LEGENDARY")));
  }

  [Fact]
  public void MagicBase_TakesSingleRollingNonRuneItems()
  {
    Assert.True(MagicBase.Is(1, true, false, false));
    // Only the first call's combination passes; changing any single argument from it makes Is
    // return false.
    Assert.False(MagicBase.Is(2, true, false, false) || MagicBase.Is(1, false, false, false) || MagicBase.Is(1, true, true, false) || MagicBase.Is(1, true, false, true));
    // Only entries whose stack is above 1 and whose flag is true produce a warning.
    Assert.Equal(new[] { "Arrows" }, MagicBase.StackableWarnings(new[] { ("Sword", 1, true), ("Arrows", 100, true), ("Wood", 50, false) }));
  }

  [Fact]
  public void UpgradeData_CapturesOnlyUpgradeKeys()
  {
    // Capture keeps only the two exactly spelled keys and drops differently cased or other names;
    // with none present it returns null.
    var captured = UpgradeData.Capture(new Dictionary<string, string>
    {
      ["ecf_tier"] = "2", ["ValheimEnhancement_Level"] = "3", ["ECF_tier"] = "1", ["ValheimEnhancement_Other"] = "x",
    });

    Assert.Equal(new[] { "ValheimEnhancement_Level", "ecf_tier" }, captured.Keys.OrderBy(k => k, System.StringComparer.Ordinal));
    Assert.Null(UpgradeData.Capture(new Dictionary<string, string> { ["other"] = "x" }));
  }
}
