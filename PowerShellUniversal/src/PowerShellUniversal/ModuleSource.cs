/*
 * Where a module comes from: Local, Gallery or CalroroGallery.
 */
namespace PowerShellUniversal
{
    public enum ModuleSource
    {
        Local,
        Gallery, 
        CalroroGallery
    }
}
