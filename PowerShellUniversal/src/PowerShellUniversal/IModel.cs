/*
 * Base contract for storable models: a settable long Id.
 */
namespace PowerShellUniversal
{
    public interface IModel
    {
        long Id { get; set; }
    }
}
