/*
 * A Variable subtype adding no members; its constructor only runs the base one.
 */
namespace PowerShellUniversal
{
    public class SecretVariable : Variable
    {
        public SecretVariable() : base()
        {
        }
    }
}
