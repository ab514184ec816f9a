/*
 * Exposes a single asynchronous OnEvent callback that takes no arguments and returns no result.
 */
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    public interface IDashboardEditor
    {
        ValueTask OnEvent();
    }
}
