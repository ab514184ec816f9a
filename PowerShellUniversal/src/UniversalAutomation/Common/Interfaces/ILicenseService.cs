/*
 * The Feature enum names the licensable product areas; ILicenseService answers licensing questions
 * per feature or overall, and adds, lists and removes licenses, the latter by id.
 */
using System.Collections.Generic;
using PowerShellUniversal;
using System.Threading.Tasks;

namespace UniversalAutomation.Common.Interfaces
{
    public enum Feature
    {
        Api,
        Automation,
        Dashboard
    }

    public interface ILicenseService
    {
        bool IsLicensedFeature(Feature feature);
        bool IsLicensed();
        bool IsDeveloperLicense();
        void Remove(long id);
        Task<License> Add(License license);
        Task<IEnumerable<License>> Get();
        string GetDeveloperLicense(long id);
        string UniversalDashboard { get; }
        string UniversalAutomation { get; }
       
    }
}
