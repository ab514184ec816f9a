using System;

namespace PowerShellUniversal
{
    /// <summary>
    /// A query over a store that holds resources until it is disposed.
    /// </summary>
    public interface IDisposableQueryable<T> : IUaQueryable<T>, IDisposable
    {
    }
}
