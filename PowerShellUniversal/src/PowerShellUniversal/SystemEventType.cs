/*
 * Kind of change a system event reports: create, delete or modify.
 */
namespace PowerShellUniversal
{
    public enum SystemEventType
    {
        Create, 
        Delete, 
        Modify
    }
}
