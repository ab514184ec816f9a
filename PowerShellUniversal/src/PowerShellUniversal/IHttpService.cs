/*
 * HTTP helper that GETs a URL as a string or as bytes, POSTs content with a content type and
 * returns a string, and also exposes the HttpClient directly.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    public interface IHttpService
    {
        Task<string> GetStringAsync(string url);

        Task<byte[]> GetDataAsync(string url);

        Task<string> PostAsync(string url, string content, string contentType);

        HttpClient GetClient();
    }
}
