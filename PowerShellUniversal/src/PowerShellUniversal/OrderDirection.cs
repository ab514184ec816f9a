/*
 * Sort direction; Descending is 0, so default(OrderDirection) means descending.
 */
namespace PowerShellUniversal
{
    public enum OrderDirection
    {
        Descending,
        Ascending
    }
}
