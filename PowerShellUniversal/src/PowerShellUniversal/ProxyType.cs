/*
 * Proxy mode choice: Grpc, which is 0 and the default, or Integrated.
 */
namespace PowerShellUniversal
{
    public enum ProxyType
    {
        Grpc, 
        Integrated
    }
}
