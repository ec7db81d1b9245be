using System;
using System.Linq;
using ZalraRia.Inscribe.Rarity;

namespace ZalraRia.Inscribe.Runes
{
    /// <summary>
    /// One use of a stone on an item, and where both sit. First refusal wins, in order: not your
    /// item, stone out of reach, not a magic base, newer format, stone disabled, sealed, then
    /// equipped — then by verb: ascend at the top of the open ladder is <c>ascension_top</c>,
    /// anything else's wrong rarity is <c>wrong_rarity</c>.
    /// Refusals carry a stable id; wording lives in the host.
    /// </summary>
    public sealed class RuneJob
    {
        /// <summary>Creates a rune job.</summary>
        public RuneJob(RuneDef rune, ItemState state)
        {
            // A null rune is accepted here; Evaluate refuses it as stone_disabled.
            Rune = rune;
            State = state ?? throw new ArgumentNullException(nameof(state));
        }

        /// <summary>The stone being used.</summary>
        public RuneDef Rune { get; }

        /// <summary>Current semantic item state.</summary>
        public ItemState State { get; set; }

        /// <summary>Was the target in the player's own visible inventory?</summary>
        public bool TargetInOwnInventory { get; set; }

        /// <summary>Was the stone in the own-inventory/near-chest-or-work-bench aperture?</summary>
        public bool RuneWithinReach { get; set; }

        /// <summary>Is the target a base that takes magic? Other items are refused.</summary>
        public bool IsMagicBase { get; set; }

        /// <summary>Is the target equipped?</summary>
        public bool IsEquipped { get; set; }

        /// <summary>Config permission to change equipped items.</summary>
        public bool ModifyEquippedItems { get; set; } = true;

        /// <summary>How many of this stone the player holds.</summary>
        public int RuneStack { get; set; }
    }

    /// <summary>The outcome of evaluating a rune use; refusals carry no state.</summary>
    public sealed class RuneResult
    {
        private RuneResult(string refusal, string feedback, ItemState state, int cost, string[] words)
        {
            Refusal = refusal;
            Feedback = feedback;
            State = state;
            Cost = cost;
            Words = words;
        }

        /// <summary>Stable refusal id, or <c>null</c> when the use succeeds.</summary>
        public string Refusal { get; }

        /// <summary>True when the use was refused.</summary>
        public bool Refused => Refusal != null;

        /// <summary>Stable success-feedback id, or <c>null</c> on refusal (the host words it).</summary>
        public string Feedback { get; }

        /// <summary>The new state (host consumes the stones and persists); <c>null</c> on refusal.</summary>
        public ItemState State { get; }

        /// <summary>Stones consumed (the rarity's count); 0 on refusal.</summary>
        public int Cost { get; }

        /// <summary>Ids a message should name (e.g. the inscription gained).</summary>
        public System.Collections.Generic.IReadOnlyList<string> Words { get; }

        /// <summary>A refusal carrying the stable id and message-wording arguments.</summary>
        public static RuneResult Refuse(string id, params string[] words) =>
            new(id, null, null, 0, words);

        /// <summary>
        /// Assembles a successful result: the host commits the state, consumes every cost stone,
        /// and announces the feedback id in one operation. Ids only.
        /// </summary>
        public static RuneResult Success(ItemState state, int cost, string feedback, params string[] words) =>
            new(null, feedback, state, cost, words);
    }

    /// <summary>
    /// The pure change pipeline: source in, the ladder's shape asked, inscription picked with
    /// preflight capacity. Refusals need no rng and come before the destructive draw; roll
    /// failures (empty dictionaries, no eligible affix) refuse before any consumption.
    /// </summary>
    public static class RunePipeline
    {
        /// <summary>Evaluates a job against the ladder's shape.</summary>
        public static RuneResult Evaluate(RuneJob job, RarityLadder ladder, IInscriptionSource source, IDice dice)
        {
            if (job == null) throw new ArgumentNullException(nameof(job));
            if (ladder == null) throw new ArgumentNullException(nameof(ladder));
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (dice == null) throw new ArgumentNullException(nameof(dice));

            // The order of these gates is the refusal priority the host relies on; none of them
            // touches the dice or the source.
            if (!job.TargetInOwnInventory) return RuneResult.Refuse("not_own_inventory");
            if (!job.RuneWithinReach) return RuneResult.Refuse("stone_out_of_reach");
            if (!job.IsMagicBase) return RuneResult.Refuse("not_magic_base");
            if (job.State.IsNewerFormat) return RuneResult.Refuse("newer_format");

            RuneDef rune = job.Rune;
            // A null rune words its refusal with an empty id.
            if (rune == null || !rune.Enabled) return RuneResult.Refuse("stone_disabled", rune?.Id ?? "");
            if (job.State.IsSealed) return RuneResult.Refuse("sealed");
            if (job.IsEquipped && !job.ModifyEquippedItems) return RuneResult.Refuse("equipped");

            // Any rarity the ladder cannot resolve is refused before a rune-specific check reads
            // rarity.Id.
            RarityDef rarity = ladder.Of(job.State);
            if (rarity == null) return RuneResult.Refuse("unknown_rarity");

            // A promotion at the top of the open ladder is refused before the rarity check.
            if (rune.Verb == RuneVerb.Promote && AtTop(ladder, rarity))
            {
                // This check comes before AppliesToRarity, so a promotion at the top reports
                // ascension_top and not wrong_rarity.
                return RuneResult.Refuse("ascension_top", rarity.Id);
            }
            if (!rune.AppliesToRarity(rarity.Id)) return RuneResult.Refuse("wrong_rarity", rune.Id, rarity.Id);

            int cost = rune.CostFor(rarity.Id);
            // The cost number is formatted with the invariant culture, so the message argument
            // never changes with the player's locale.
            if (job.RuneStack < cost) return RuneResult.Refuse("not_enough_stones", cost.ToString(System.Globalization.CultureInfo.InvariantCulture), rune.Id);

            return Verb(job, rune, rarity, cost, ladder, source, dice);
        }

        private static RuneResult Verb(RuneJob job, RuneDef rune, RarityDef rarity, int cost,
            RarityLadder ladder, IInscriptionSource source, IDice dice)
        {
            ItemState state = job.State;
            switch (rune.Verb)
            {
                case RuneVerb.Promote:
                {
                    RarityDef next = ladder.Next(rarity);
                    // This repeats the top test, because AtTop returns false for a base rarity
                    // even when no next rarity is open.
                    if (next == null || next.SourceOnly)
                    {
                        return RuneResult.Refuse("ascension_top", rarity.Id);
                    }
                    ItemState target = state.WithRarity(next.Id);
                    int adds = ladder.PromotionAdds(state.Count, next);
                    // A promotion that adds nothing skips the source altogether; a null from the
                    // source refuses, and an empty array still succeeds.
                    var added = adds != 0 ? source.Add(target, next, adds, 0) : Array.Empty<Inscription>();
                    if (added == null)
                    {
                        return RuneResult.Refuse("no_eligible_affix");
                    }
                    return RuneResult.Success(target.Adding(added), cost, "promoted", next.Id);
                }
                case RuneVerb.Add:
                {
                    if (state.Count >= rarity.MaxInscriptions)
                    {
                        return RuneResult.Refuse("affixes_full");
                    }
                    var added = source.Add(state, rarity, 1, 0);
                    if (added == null)
                    {
                        return RuneResult.Refuse("no_eligible_affix");
                    }
                    // added[0] assumes a non-null result carries at least one inscription.
                    return RuneResult.Success(state.Adding(added), cost, "affix_added", added[0].Id);
                }
                case RuneVerb.Reroll:
                {
                    if (rarity.IsBase)
                    {
                        // A base rarity has nothing to reroll.
                        return RuneResult.Refuse("wrong_rarity", rune.Id, rarity.Id);
                    }
                    var picked = source.Fresh(state, rarity);
                    if (picked == null)
                    {
                        return RuneResult.Refuse("no_eligible_affix");
                    }
                    return RuneResult.Success(state.WithInscriptions(picked), cost, "rerolled");
                }
                case RuneVerb.Strip:
                {
                    // Stripping drops rarity, inscriptions and seal together; the newer-format
                    // flag is kept, though Evaluate has already refused newer-format items.
                    return RuneResult.Success(new ItemState(null, null, null, state.IsNewerFormat), cost, "stripped");
                }
                case RuneVerb.Corrupt:
                    return Corrupt(state, rune, rarity, cost, source, dice);
            }
            // Only a verb without a branch here, such as Hone, reaches this, and it is refused as
            // disabled.
            return RuneResult.Refuse("stone_disabled", rune.Id);
        }

        /// <summary>The ascension ladder's top: the last rarity stones promote toward.</summary>
        public static bool AtTop(RarityLadder ladder, RarityDef rarity)
        {
            // A base rarity is never the top, so a promotion from it goes on to the rarity check.
            if (rarity.IsBase) return false;
            RarityDef next = ladder.Next(rarity);
            return next == null || next.SourceOnly;
        }

        private static RuneResult Corrupt(ItemState state, RuneDef rune, RarityDef rarity, int cost,
            IInscriptionSource source, IDice dice)
        {
            int index = Weighted.Pick(rune.Outcomes.Select(o => o.Weight).ToList(), dice);
            // Weights that sum to nothing seal only.
            SerpentOutcome outcome = index < 0 ? SerpentOutcome.SealOnly : rune.Outcomes[index].Outcome;

            // Overflow lifts the cap: a max of 3 with overflow 1 still accepts a fourth
            // inscription. A base rarity never gains one from this branch.
            if (outcome == SerpentOutcome.AddInscription
                && !rarity.IsBase
                && state.Count < rarity.MaxInscriptions + rune.Overflow)
            {
                var added = source.Add(state, rarity, 1, rune.Overflow);
                if (added != null)
                {
                    return RuneResult.Success(state.Adding(added).Sealed("serpent"), cost, "corrupt_add", added[0].Id);
                }
            }
            // A failed add does not fall through to a chaotic reroll; it drops to the plain seal
            // below.
            if (outcome == SerpentOutcome.ChaoticReroll)
            {
                var chaotic = source.Chaotic(state, rarity);
                if (chaotic != null && chaotic.Count > 0)
                {
                    return RuneResult.Success(state.WithInscriptions(chaotic).Sealed("serpent"), cost, "corrupt_chaos");
                }
            }
            // Every serpent use ends sealed, whatever the branch, so its stones are always spent.
            return RuneResult.Success(state.Sealed("serpent"), cost, "corrupt_seal");
        }
    }
}
