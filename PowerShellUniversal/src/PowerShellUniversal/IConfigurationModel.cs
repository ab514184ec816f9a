/*
 * Extends IModel with a settable ReadOnly flag for configuration models.
 */
namespace PowerShellUniversal
{
    public interface IConfigurationModel : IModel
    {
        bool ReadOnly { get; set; }
    }
}
