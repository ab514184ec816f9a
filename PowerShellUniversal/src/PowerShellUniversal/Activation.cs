/*
 * Record keyed by a long Id, as IModel tables require.
 */
namespace PowerShellUniversal
{
    public class Activation : IModel
    {
        public long Id { get; set; }
        public string ActivationLicense { get; set; }
        public string License { get; set; }
    }
}
