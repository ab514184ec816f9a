/*
 * A named middleware script with an Order value; equality and hashing use only Name, ignoring
 * case, so "Auth" and "auth" count as the same middleware whatever their scripts.
 */
namespace PowerShellUniversal
{
    public class PowerShellMiddleware : IModel
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }

        public string ScriptBlock { get; set; }

        public override bool Equals(object obj)
        {
            return obj is PowerShellMiddleware middleware &&
	            Name.EqualsIgnoreCase(middleware.Name);
        }

        public override int GetHashCode()
        {
            return System.StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }
    }
}
