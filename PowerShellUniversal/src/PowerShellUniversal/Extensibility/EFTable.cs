/*
 * Gives plugin code a table of T stored through Entity Framework, where the DbContext is resolved
 * from a new dependency-injection scope on every call, so no context outlives the call that made
 * it. Writes go through Use, which creates a scope, resolves the context, runs the action and
 * disposes the scope. Reads go through Read, which opens an EFQuery with NewQuery, lets the lambda
 * materialize a result, then disposes the query and its scope. Where, Include and NewQuery hand
 * the open EFQuery to the caller, who owns its scope until disposing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace PowerShellUniversal.Extensibility
{
    /// <summary>
    /// A plugin's table of T in its own database, through a DbContext of the given type that the
    /// service provider creates. Each call works in a scope of its own; a query keeps its scope
    /// until it is disposed.
    /// </summary>
    public class EFTable<T> : ITable<T> where T : class, IModel
    {
        private readonly Type _dbContextType;
        private readonly IServiceProvider _serviceProvider;

        public EFTable(Type dbContextType, IServiceProvider serviceProvider)
        {
            _dbContextType = dbContextType;
            _serviceProvider = serviceProvider;
        }

        public IEnumerable<T> Get() => Read(m => m.ToList());

        /// <summary>
        /// Find looks the key up in the new context; because that context starts empty, this always
        /// goes to the database, and it returns null when no row has the id.
        /// </summary>
        public T Get(long id) => Use(context => context.Set<T>().Find(id));

        /// <summary>
        /// SaveChanges fills in any key the store generates on the same instance, so the item
        /// returned is the one passed in, now with its key.
        /// </summary>
        public T Insert(T item) => Use(context =>
        {
            context.Add(item);
            context.SaveChanges();
            return item;
        });

        /// <summary>
        /// Remove on a fresh context attaches the detached item as Deleted, so only its key needs
        /// to match a row; the lambda returns SaveChanges' count only so Use can infer TResult, and
        /// the void method discards it.
        /// </summary>
        public void Delete(T item) => Use(context =>
        {
            context.Remove(item);
            return context.SaveChanges();
        });

        public void DeleteRange(Func<IQueryable<T>, IEnumerable<T>> query) => Use(context =>
        {
            // The query runs against this same context, and ToList loads the matches so they are
            // tracked here before RemoveRange marks them; for example, q => q.Where(x => x.Id <
            // 10) deletes every row with an id below ten in one SaveChanges.
            context.RemoveRange(query(context.Set<T>()).ToList());
            return context.SaveChanges();
        });

        public void Update(T item) => Use(context =>
        {
            // Update attaches the detached item and marks it so its columns are written, which is
            // why items read through other calls can be saved here.
            context.Update(item);
            return context.SaveChanges();
        });

        /// <summary>
        /// Saves the item's changes, as Update does.
        /// </summary>
        public void Flush(T item) => Update(item);

        /// <summary>
        /// The scope is not disposed here; the EFQuery takes it over and disposes it in Dispose, so
        /// a caller who never disposes the query keeps the context alive.
        /// </summary>
        public IDisposableQueryable<T> NewQuery()
        {
            var scope = _serviceProvider.CreateScope();
            return new EFQuery(GetContext(scope).Set<T>(), scope);
        }

        /// <summary>
        /// ToList runs inside Read so the rows load before the scope closes; a lazy result would be
        /// enumerated after its context was disposed.
        /// </summary>
        public IEnumerable<T> Query(Func<IUaQueryable<T>, IEnumerable<T>> query) => Read(m => query(m).ToList());

        public int Count() => Read(m => m.Count());

        public bool Exists() => Read(m => m.Exists());

        public bool Exists(Expression<Func<T, bool>> predicate) => Read(m => m.Exists(predicate));

        public T First() => Read(m => m.First());

        public T FirstOrDefault() => Read(m => m.FirstOrDefault());

        /// <summary>
        /// Loads every row through Get and then copies it into an array, so ToArray, ToEnumerable
        /// and ToList all read the whole table.
        /// </summary>
        public T[] ToArray() => Get().ToArray();

        public IEnumerable<T> ToEnumerable() => Get();

        public List<T> ToList() => Get().ToList();

        /// <summary>
        /// The returned query keeps its scope open; the caller must dispose it.
        /// </summary>
        public IDisposableQueryable<T> Where(Expression<Func<T, bool>> predicate) => NewQuery().Where(predicate);

        public IDisposableQueryable<T> Include<K>(Expression<Func<T, K>> dbref) => NewQuery().Include(dbref);

        public IEnumerable<T> Page<K>(Expression<Func<T, K>> orderBy, OrderDirection orderDirection, int skip, int take)
        {
            return Read(m => m.Page(orderBy, orderDirection, skip, take));
        }

        /// <summary>
        /// GetRequiredService throws if the type is not registered, and the cast throws if what it
        /// resolves is not a DbContext.
        /// </summary>
        private DbContext GetContext(IServiceScope scope) => (DbContext)scope.ServiceProvider.GetRequiredService(_dbContextType);

        private TResult Read<TResult>(Func<IUaQueryable<T>, TResult> read)
        {
            using var queryable = NewQuery();
            return read(queryable);
        }

        private TResult Use<TResult>(Func<DbContext, TResult> action)
        {
            using var scope = _serviceProvider.CreateScope();
            return action(GetContext(scope));
        }

        /// <summary>
        /// A query over the table that runs in the database when it is read.
        /// </summary>
        private sealed class EFQuery : IDisposableQueryable<T>
        {
            /// <summary>
            /// A query that only runs when a method such as Count or ToList reads it; Where and
            /// Include wrap a narrowed copy of it.
            /// </summary>
            private readonly IQueryable<T> _query;
            /// <summary>
            /// Shared by every query built from this one by Where or Include, so disposing any of
            /// them closes the context for all the others.
            /// </summary>
            private readonly IServiceScope _scope;

            public EFQuery(IQueryable<T> query, IServiceScope scope)
            {
                _query = query;
                _scope = scope;
            }

            public int Count() => _query.Count();

            public bool Exists() => _query.Any();

            public bool Exists(Expression<Func<T, bool>> predicate) => _query.Any(predicate);

            public T First() => _query.First();

            public T FirstOrDefault() => _query.FirstOrDefault();

            public T[] ToArray() => _query.ToArray();

            /// <summary>
            /// ToList loads the rows now, so the result can still be enumerated after the query is
            /// disposed.
            /// </summary>
            public IEnumerable<T> ToEnumerable() => _query.ToList();

            public List<T> ToList() => _query.ToList();

            public IDisposableQueryable<T> Where(Expression<Func<T, bool>> predicate) => new EFQuery(_query.Where(predicate), _scope);

            public IDisposableQueryable<T> Include<K>(Expression<Func<T, K>> dbref) => new EFQuery(_query.Include(dbref), _scope);

            public IEnumerable<T> Page<K>(Expression<Func<T, K>> orderBy, OrderDirection orderDirection, int skip, int take)
            {
                // Skip and Take apply after the ordering; with skip 20 and take 10, the result is
                // rows 21 to 30 in that order.
                var ordered = orderDirection == OrderDirection.Ascending ? _query.OrderBy(orderBy) : _query.OrderByDescending(orderBy);
                return ordered.Skip(skip).Take(take).ToList();
            }

            public void Dispose() => _scope.Dispose();
        }
    }
}
