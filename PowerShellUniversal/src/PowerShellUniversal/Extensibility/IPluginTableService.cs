/*
 * Registers typed model tables and hands them back as a Type-to-object dictionary.
 */
using System;
using System.Collections.Generic;

namespace PowerShellUniversal.Extensibility
{
    public interface IPluginTableService
    {
        Dictionary<Type, object> GetTables();
        void AddTable<T>(ITable<T> table) where T : IModel;
    }

}
