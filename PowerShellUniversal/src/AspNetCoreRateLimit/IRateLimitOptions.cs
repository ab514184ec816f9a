/*
 * Contracts for reloadable rate-limit options and for a service that exposes their current value.
 */
namespace AspNetCoreRateLimit
{
    public interface IRateLimitOptions
    {
        void Refresh();
    }

    public interface IRateLimitOptionsService<out T>
    {
        T CurrentValue { get; }
        void Refresh();
    }
}
