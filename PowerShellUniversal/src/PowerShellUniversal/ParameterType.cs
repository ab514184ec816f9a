/*
 * Kinds of input a parameter accepts, from strings to files and secure strings.
 */
namespace PowerShellUniversal
{
    public enum ParameterType
    {
        String, 
        Integer, 
        Boolean, 
        DateTime,
        Select,
        Credential,
        StringArray,
        File,
        SecureString        
    }
}
