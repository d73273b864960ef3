namespace TAP.Infrastructure.Util
{
    /// <summary>
    /// Loads something ahead of its first use; the host runs every registered source at start.
    /// </summary>
    public interface IWarmupSource
    {
        void Warmup();
    }
}
