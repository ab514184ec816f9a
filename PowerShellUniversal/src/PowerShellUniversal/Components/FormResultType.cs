/*
 * Lists the result kinds a form can show: none, text, table or chart.
 */
namespace PowerShellUniversal.Components
{
    public enum FormResultType
    {
        None,
        Text,
        Table,
        Chart
        
    }
}
