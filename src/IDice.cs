namespace ZalraRia.Inscribe
{
    /// <summary>The caller's source of chance.</summary>
    public interface IDice
    {
        /// <summary>A draw in [0, 1).</summary>
        float Value();
    }
}
