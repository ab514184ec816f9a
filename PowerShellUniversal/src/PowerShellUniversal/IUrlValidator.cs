/*
 * Validate overloads exist per model type; overloads bind by compile-time type, so a Page held in
 * an object variable goes to Validate(object).
 */
namespace PowerShellUniversal
{
    public interface IUrlValidator
    {
        void Validate(object value);
        void Validate(Endpoint endpoint);
        void Validate(Dashboard dashboard);
        void Validate(PublishedFolder publishedFolder);
        void Validate(Page page);
    }
}
