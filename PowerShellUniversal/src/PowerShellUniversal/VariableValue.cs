/*
 * Plain model pairing a name with a string value under a numeric Id; the constructor does nothing.
 */
namespace PowerShellUniversal
{
    public class VariableValue : IModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        
        public VariableValue()
        {
            
        }
    }
}
