/*
 * Drives RunePipeline.Evaluate through a TestSource for inscriptions and FixedDice for rolls. It
 * checks each rune's effect, the order in which gates refuse, the words and zero cost a refusal
 * carries, and the serpent's weighted branches. The confirm decision table and the legacy-rune
 * moves are covered too. The salvage, socket, essence, boss-phase, honing and weighted-pick
 * helpers are checked at exact boundary values.
 */
using System.Collections.Generic;
using System.Linq;
using ZalraRia.Inscribe.Config;
using ZalraRia.Inscribe.Rarity;
using ZalraRia.Inscribe.Runes;

namespace ZalraRia.Inscribe.Tests;

public class RuneTests
{
  private static RuneDef Rune(string id) => RuneCatalog.Default.Find(id);

  /// <summary>
  /// The job passes every gate by default, and the item holds as many "had" inscriptions as asked.
  /// </summary>
  private static RuneJob Job(RuneDef rune, string rarity, int inscriptions = 0) =>
    new(rune, new ItemState(rarity, TestSource.Make("had", inscriptions), null))
    {
      TargetInOwnInventory = true, RuneWithinReach = true, IsMagicBase = true, RuneStack = 1,
    };

  private static RuneResult Use(RuneJob job, TestSource source = null, float dice = 0f) =>
    RunePipeline.Evaluate(job, RarityLadder.Default, source ?? new TestSource(), new FixedDice(dice));

  [Fact]
  public void Runes_PromoteRerollAndStrip()
  {
    var source = new TestSource();
    // Ascension on a normal item makes it magic with two added inscriptions at a cost of 1. It
    // makes a single Add call with count 2 and overflow 0, and the words name the new rarity.
    var promoted = Use(Job(Rune("ascension"), "normal"), source);
    var rerolled = Use(Job(Rune("recasting"), "magic", 2));
    // Cleansing removes the rarity, every inscription and the seal together.
    var stripped = Use(Job(Rune("cleansing"), "rare", 3));

    Assert.Equal(("promoted", "magic", 2, 1), (promoted.Feedback, promoted.State.RarityId, promoted.State.Count, promoted.Cost));
    Assert.Equal(new[] { "magic" }, promoted.Words);
    Assert.Equal((2, 0), Assert.Single(source.AddCalls));
    Assert.Equal(new[] { "fresh0", "fresh1" }, rerolled.State.Inscriptions.Select(i => i.Id));
    Assert.Equal(("stripped", null, 0, false), (stripped.Feedback, stripped.State.RarityId, stripped.State.Count, stripped.State.IsSealed));
  }

  [Fact]
  public void Refusals_ComeInTheirOrder()
  {
    // Each step passes one more gate than the one before it.
    RuneJob Staged(int passed) => new(passed > 4 ? Rune("ascension") : Rune("ascension").WithEnabled(false),
      new ItemState(passed > 7 ? "mw_epic" : "mystery", null, passed > 5 ? null : "serpent", newerFormat: passed < 4))
    {
      TargetInOwnInventory = passed > 0, RuneWithinReach = passed > 1, IsMagicBase = passed > 2,
      IsEquipped = true, ModifyEquippedItems = passed > 6,
    };

    Assert.Equal(
      new[] { "not_own_inventory", "stone_out_of_reach", "not_magic_base", "newer_format", "stone_disabled",
        "sealed", "equipped", "unknown_rarity", "ascension_top" },
      Enumerable.Range(0, 9).Select(i => Use(Staged(i)).Refusal));
  }

  [Theory]
  [InlineData(null, "magic", 1, false, "stone_disabled", "")]
  [InlineData("recasting", "rare", 1, false, "wrong_rarity", "recasting,rare")]
  [InlineData("ascension", "magic", 0, false, "not_enough_stones", "1,ascension")]
  [InlineData("ascension", "magic", 1, true, "no_eligible_affix", "")]
  [InlineData("recasting", "magic", 1, true, "no_eligible_affix", "")]
  public void Uses_AreRefusedWithTheirWords(string? rune, string rarity, int stack, bool empty, string refusal, string words)
  {
    // A null rune is refused as disabled with no words. Words carry rune and rarity for a wrong
    // rarity, and cost and rune for too few stones. An empty source refuses both ascension and
    // recasting with no_eligible_affix.
    var job = Job(rune == null ? null : Rune(rune), rarity);
    job.RuneStack = stack;
    var result = Use(job, new TestSource { Empty = empty });

    // A refusal never returns a state and always costs 0.
    Assert.Equal((refusal, words, (ItemState)null, 0), (result.Refusal, string.Join(",", result.Words), result.State, result.Cost));
  }

  [Fact]
  public void EquippedItems_ChangeWhenTheSettingAllows()
  {
    // ModifyEquippedItems is left unset, so this passes only because the job allows equipped items
    // unless that flag is set to false.
    var job = Job(Rune("cleansing"), "magic");
    job.IsEquipped = true;
    Assert.False(Use(job).Refused);
  }

  [Theory]
  [InlineData("normal", false)]
  [InlineData("rare", false)]
  [InlineData("mw_epic", true)]
  [InlineData("mw_legendary", true)]
  public void AtTop_IsTheLastRungStonesReach(string rarity, bool top)
    => Assert.Equal(top, RunePipeline.AtTop(RarityLadder.Default, RarityLadder.Default.Find(rarity)));

  [Theory]
  [InlineData(0f, 2, false, "corrupt_seal", "had0,had1")]
  [InlineData(0.5f, 2, false, "corrupt_add", "had0,had1,add0")]
  [InlineData(0.5f, 3, false, "corrupt_seal", "had0,had1,had2")]
  [InlineData(0.5f, 2, true, "corrupt_seal", "had0,had1")]
  [InlineData(0.9f, 2, false, "corrupt_chaos", "chaos0,chaos1,chaos2")]
  [InlineData(0.9f, 2, true, "corrupt_seal", "had0,had1")]
  public void Serpent_TakesItsBranchAndAlwaysSeals(float dice, int had, bool empty, string feedback, string ids)
  {
    var source = new TestSource { Empty = empty };
    var result = Use(Job(Rune("serpent"), "magic", had), source, dice);

    Assert.Equal((feedback, ids, "serpent", 1), (result.Feedback, string.Join(",", result.State.Inscriptions), result.State.SealedReason, result.Cost));
    // Every Add call the serpent makes asks for one inscription with an overflow of 1.
    Assert.All(source.AddCalls, call => Assert.Equal((1, 1), call));
  }

  [Fact]
  public void Serpent_WithNothingWeighed_SealsOnly()
  {
    // With the only outcome weighted 0, no branch can be chosen, and even a 0.9 roll just seals.
    var serpent = new RuneDef("serpent", RuneVerb.Corrupt, new[] { "magic" },
      outcomes: new[] { new OutcomeWeight(SerpentOutcome.ChaoticReroll, 0) });
    Assert.Equal("corrupt_seal", Use(Job(serpent, "magic"), dice: 0.9f).Feedback);
  }

  [Theory]
  [InlineData(false, ConfirmMode.Dialog, false, false, true, ConfirmDecision.Commit)]
  [InlineData(true, ConfirmMode.Off, false, false, true, ConfirmDecision.Commit)]
  [InlineData(true, ConfirmMode.HoldShift, true, false, true, ConfirmDecision.Commit)]
  [InlineData(true, ConfirmMode.HoldShift, false, false, true, ConfirmDecision.RefuseConfirmRequired)]
  [InlineData(true, ConfirmMode.HoldShift, false, true, true, ConfirmDecision.AskDialog)]
  [InlineData(true, ConfirmMode.HoldShift, false, true, false, ConfirmDecision.RefuseConfirmRequired)]
  [InlineData(true, ConfirmMode.Dialog, true, false, true, ConfirmDecision.AskDialog)]
  [InlineData(true, ConfirmMode.Dialog, true, false, false, ConfirmDecision.Commit)]
  public void Confirm_DecidesByModeShiftPadAndDialog(bool confirms, ConfirmMode mode, bool shift, bool pad, bool dialog, ConfirmDecision expected)
    => Assert.Equal(expected, RuneConfirm.Decide(confirms, mode, shift, pad, dialog));

  [Fact]
  public void LegacyRunes_MoveOntoTheirSuccessors()
  {
    var counts = new Dictionary<string, int> { ["awakening"] = 3, ["ascension"] = 2, ["tempering"] = -1 };

    // MoveCounts adds awakening's 3 onto ascension, making 5, and returns how many stones moved. A
    // second call finds nothing left to move, and tempering's negative count is left as it is.
    Assert.Equal(3, LegacyRunes.MoveCounts(counts));
    Assert.Equal(0, LegacyRunes.MoveCounts(counts));
    Assert.Equal((0, 5, -1), (counts["awakening"], counts["ascension"], counts["tempering"]));
    Assert.Equal(("ascension", null), (LegacyRunes.SuccessorOf("awakening"), LegacyRunes.SuccessorOf("ascension")));
    Assert.Equal("ECF_Honing", LegacyRunes.SuccessorPrefab("ECF_Tempering"));
    Assert.True(LegacyRunes.IsLegacy("tempering"));
    Assert.Equal("ECF_BiomeEssences", RuneDef.PrefabOf("biome__essences"));
    Assert.Same(Rune("serpent"), RuneCatalog.Default.ByPrefab("ECF_Serpent"));
  }

  [Fact]
  public void RuneDef_CostsAndToggles()
  {
    // Rarities without an entry cost 1 and a negative cost reads as 0. Disabling the rune keeps
    // its costs and rarities.
    var rune = new RuneDef("x", RuneVerb.Hone, new[] { "rare" }, cost: new Dictionary<string, int> { ["rare"] = 3, ["magic"] = -2 });
    var off = rune.WithEnabled(false);

    Assert.Equal((3, 0, 1), (off.CostFor("rare"), off.CostFor("magic"), off.CostFor("normal")));
    Assert.False(off.Enabled);
    Assert.True(off.AppliesToRarity("rare"));
  }

  [Fact]
  public void Salvage_GivesTheStoneOneTierDown()
  {
    var noAscension = new RuneCatalog(RuneCatalog.Default.Runes.Select(r => r.Id == "ascension" ? r.WithEnabled(false) : r));

    // Salvage gives the stone one tier below the item. The top legendary and normal give none, and
    // so does a rarity whose stone is disabled.
    Assert.Equal("ascension", SalvageRune.RuneFor(RuneCatalog.Default, RarityLadder.Default, "mw_epic"));
    Assert.Null(SalvageRune.RuneFor(RuneCatalog.Default, RarityLadder.Default, "mw_legendary"));
    Assert.Null(SalvageRune.RuneFor(RuneCatalog.Default, RarityLadder.Default, "normal"));
    Assert.Null(SalvageRune.RuneFor(noAscension, RarityLadder.Default, "magic"));
    // The salvage roll succeeds strictly below 0.25.
    Assert.True(SalvageRune.Rolls(new FixedDice(0.24f)));
    Assert.False(SalvageRune.Rolls(new FixedDice(0.25f)));
  }

  [Fact]
  public void Sockets_BasesStatsAndCuts()
  {
    Assert.Equal(new[] { SocketBase.Weapon, SocketBase.Staff, SocketBase.None, SocketBase.Armour, SocketBase.Weapon, SocketBase.None },
      new[] { SocketStones.BaseOf("ranged", "bow"), SocketStones.BaseOf("magic", "staff_blood"), SocketStones.BaseOf("offhand", "light"),
        SocketStones.BaseOf("jewel", "backpack"), SocketStones.BaseOf("tools", "pickaxe"), SocketStones.BaseOf("tools", "fishing") });
    Assert.Equal("thors_chain", SocketStones.StatFor("gem_thor", SocketBase.Staff));
    Assert.Null(SocketStones.StatFor("gem_sleipnir", SocketBase.Weapon));
    Assert.Null(SocketStones.StatFor("gem_thor", SocketBase.None));
    Assert.True(SocketStones.IsSocketStone(SocketStones.ChiselId) && SocketStones.IsGem("gem_odin") && !SocketStones.IsGem(SocketStones.ChiselId));
    // Writing into a returned array does not change the next call's result.
    SocketStones.DropWeights("rare")[0] = 0;
    Assert.Equal(new float[] { 60, 25, 11, 4 }, SocketStones.DropWeights("rare"));
    Assert.Equal(new float[] { 35, 35, 22, 8 }, SocketStones.DropWeights(RarityTiers.Epic));
    // The cut chance for rare is 27.5 with 2 and 0 with 4. For magic, a roll of 0 cuts 1 and a
    // roll of 0.99 cuts 3.
    Assert.Equal((27.5, 0.0), (SocketStones.CutChance("rare", 2), SocketStones.CutChance("rare", 4)));
    Assert.Equal((1, 3), (SocketStones.Cut("magic", new FixedDice(0f)), SocketStones.Cut("magic", new FixedDice(0.99f))));
    // A negative input still gives one boss gem roll.
    Assert.Equal((3, 1), (SocketStones.BossGemRolls(2), SocketStones.BossGemRolls(-1)));
    Assert.Equal(new float[] { 0, 40, 40, 20 }, RarityTiers.SocketWeights("mw_legendary"));
    // An unknown rarity gets the same fallback socket weights.
    Assert.Equal(new float[] { 80, 15, 4, 1 }, RarityTiers.SocketWeights("unknown"));
  }

  [Fact]
  public void Essences_PhasesAndHoning()
  {
    Assert.Equal((5, 8), (BiomeEssences.Offered(false), BiomeEssences.Offered(true)));
    // Without the flag, indices 0 to 4 are offered, so 5 is not; with it, 7 is. A negative index
    // is never offered.
    Assert.Equal((false, true, false), (BiomeEssences.IsOffered(5, false), BiomeEssences.IsOffered(7, true), BiomeEssences.IsOffered(-1, true)));
    Assert.Equal("essence_frost", BiomeEssences.All[2].TextKey);
    Assert.Equal((true, false, false), (BossPhases.IsEarlierPhase("FrozenKing_p2"), BossPhases.IsEarlierPhase("FrozenKing_p3"), BossPhases.IsEarlierPhase("frozenking")));
    // The first call passes; setting the second argument to 0, the third to 4 or the sixth to 2
    // each refuses honing.
    Assert.True(TargetedRules.CanHone(true, 1f, 3, 2, 3, 1));
    Assert.False(TargetedRules.CanHone(true, 0f, 3, 2, 3, 1));
    Assert.False(TargetedRules.CanHone(true, 1f, 4, 2, 3, 1));
    Assert.False(TargetedRules.CanHone(true, 1f, 3, 2, 3, 2));
  }

  [Fact]
  public void Weighted_PicksByWeightWithFixedDice()
  {
    // Weighted.Pick scales the roll by the total weight and walks the running sums. With weights
    // 35, 35, 30, a roll of 0.5 gives 50, which lands in index 1, while 0.1 gives 10, which lands
    // in index 0.
    var dice = new FixedDice(0.5f, 0.1f);
    Assert.Equal(1, Weighted.Pick(new float[] { 35, 35, 30 }, dice));
    Assert.Equal(0, Weighted.Pick(new float[] { 35, 35, 30 }, dice));
    Assert.Equal(0, Weighted.Pick(new float[] { 35, 35, 30 }, dice));
    // Weights at or below zero are never picked, even by a roll of 1 at the top end. With no
    // positive weight, Pick returns -1.
    Assert.Equal(2, Weighted.Pick(new float[] { -5, 0, 2 }, new FixedDice()));
    Assert.Equal(1, Weighted.Pick(new float[] { 1, 1, 0 }, new FixedDice(1f)));
    Assert.Equal(-1, Weighted.Pick(new float[] { 0, -1 }, dice));
  }
}
