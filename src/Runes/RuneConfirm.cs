using ZalraRia.Inscribe.Config;

namespace ZalraRia.Inscribe.Runes
{
    /// <summary>
    /// The heavyweight stones' "are you sure" path. The cheap family never confirms; shift
    /// commits when it is held.
    /// </summary>
    public static class RuneConfirm
    {
        /// <summary>
        /// The decision for a use: shift skips everything outside a prompt; pad input demotes
        /// hold-to-shift without shift to a prompt; dialog mode always prompts; off skips the rest.
        /// </summary>
        public static ConfirmDecision Decide(bool runeConfirms, ConfirmMode mode, bool shiftHeld,
            bool padInput, bool dialogAvailable)
        {
            // Stones that do not confirm, or mode Off, commit at once and ignore shift and dialog.
            if (!runeConfirms || mode == ConfirmMode.Off) return ConfirmDecision.Commit;
            // On a pad with hold-to-shift and shift not held, the use is promoted to a prompt,
            // because the shift gesture cannot be expected.
            bool prompt = mode == ConfirmMode.Dialog
                || (mode == ConfirmMode.HoldShift && padInput && !shiftHeld);
            // Outside a prompt, holding shift commits.
            if (!prompt && shiftHeld) return ConfirmDecision.Commit;
            if (prompt && dialogAvailable) return ConfirmDecision.AskDialog;
            // With no dialog to show, shift still commits; otherwise the use is refused as needing
            // confirmation.
            return shiftHeld ? ConfirmDecision.Commit : ConfirmDecision.RefuseConfirmRequired;
        }
    }
}
