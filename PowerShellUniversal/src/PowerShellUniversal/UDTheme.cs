/*
 * Declares an empty theme class with no members, used as the type of UDDashboard.Theme.
 */
using Newtonsoft.Json;
namespace PowerShellUniversal
{
    public class UDTheme
    {
    
    }
}
