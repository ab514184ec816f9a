/*
 * Serialization mode: None, the default, or UDIcon.
 */
namespace PowerShellUniversal
{
    public enum SerializationType
    {
        None, 
        UDIcon
    }
}
