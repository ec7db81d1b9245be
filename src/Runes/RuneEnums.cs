namespace ZalraRia.Inscribe.Runes
{
    /// <summary>What a stone does to an item.</summary>
    public enum RuneVerb
    {
        Promote,
        Add,
        Reroll,
        Hone,
        Strip,
        Corrupt,
    }

    /// <summary>A branch of the serpent's gamble.</summary>
    public enum SerpentOutcome
    {
        SealOnly,
        AddInscription,
        ChaoticReroll,
    }

    /// <summary>The kind of base a gem is socketed into.</summary>
    public enum SocketBase
    {
        None,
        Weapon,
        Staff,
        Armour,
    }

    /// <summary>What a destructive use does before it commits.</summary>
    public enum ConfirmDecision
    {
        Commit,
        AskDialog,
        RefuseConfirmRequired,
    }
}
