using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PowerShellUniversal;

namespace StandInServer
{
    /// <summary>
    /// The server's IDatabase over the stand-in's resource store: every table is the store's table
    /// of that model type.
    /// </summary>
    public class MemoryDatabase : DispatchProxy
    {
        private ResourceStore _store;

        public static IDatabase Create(ResourceStore store)
        {
            var database = Create<IDatabase, MemoryDatabase>();
            ((MemoryDatabase)(object)database)._store = store;
            return database;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (targetMethod.IsGenericMethod)
            {
                var method = typeof(MemoryDatabase).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                    .First(m => m.Name == targetMethod.Name && m.GetParameters().Length == args.Length);
                return method.MakeGenericMethod(targetMethod.GetGenericArguments()).Invoke(this, args);
            }

            if (targetMethod.Name.StartsWith("get_") && targetMethod.ReturnType.IsGenericType && targetMethod.ReturnType.GetGenericTypeDefinition() == typeof(ITable<>))
            {
                return typeof(ResourceStore).GetMethod(nameof(ResourceStore.GetTable)).MakeGenericMethod(targetMethod.ReturnType.GetGenericArguments()).Invoke(_store, null);
            }

            if (targetMethod.Name == "get_Logging")
            {
                return _store.Logging;
            }

            throw new NotSupportedException($"The stand-in database does not serve {targetMethod.Name}.");
        }

        private void Insert<T>(T item) where T : IModel => _store.GetTable<T>().Insert(item);

        private void Delete<T>(T item) where T : IModel => _store.GetTable<T>().Delete(item);

        private void Update<T>(T item) where T : IModel => _store.GetTable<T>().Update(item);

        private IEnumerable<T> Get<T>() where T : IModel => _store.GetTable<T>().Get().ToList();

        private T Get<T>(long id) where T : IModel => _store.GetTable<T>().Get(id);
    }
}
