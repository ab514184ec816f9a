/*
 * Keeps rows of an IModel type in memory, in a concurrent dictionary keyed by Id, and offers table
 * and query operations over them. Insert assigns the next Id when a row's Id is zero, Update
 * replaces or adds by Id, and Delete removes by Id. Where, Limit and NewQuery copy rows into a new
 * MemoryTable, so adding or removing rows in the copy doesn't reach the source, though both hold
 * the same row objects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace PowerShellUniversal
{
    public class MemoryTable<T> : ITable<T>, IDisposableQueryable<T> where T : IModel
    {
        /// <summary>
        /// Keyed by each row's Id. Reference-type rows are stored by reference, so changing a
        /// returned row changes the stored one.
        /// </summary>
        public ConcurrentDictionary<long, T> items;

        public MemoryTable(IEnumerable<T> items)
        {
            // ToDictionary throws ArgumentException when two input rows share an Id, so a
            // duplicate is never dropped silently.
            this.items = new ConcurrentDictionary<long, T>(items.ToDictionary(m => m.Id, m => m));
        }

        public MemoryTable(params T[] items)
        {
            this.items = new ConcurrentDictionary<long, T>(items.ToDictionary(m => m.Id, m => m));
        }

        public MemoryTable()
        {
            items = new ConcurrentDictionary<long, T>();
        }

        public int Count()
        {
            return items.Count;
        }

        public void Delete(T item)
        {
            if (item == null)
            {
                return;
            }

            T outValue;

            // An Id that isn't present leaves the table unchanged.
            items.TryRemove(item.Id, out outValue);
        }

        public bool Exists()
        {
            return items.Any();
        }

        public T First()
        {
            return items.Values.First();
        }

        public T FirstOrDefault()
        {
            return items.Values.FirstOrDefault();
        }

        public IEnumerable<T> Get()
        {
            return items.Values;
        }

        public T Get(long id)
        {
            T outItem;

            if (items.ContainsKey(id) && items.TryGetValue(id, out outItem))
            {
                return outItem;
            }

            // Returns default(T), which is null for reference types, when the Id is absent.
            return default(T);
        }

        /// <summary>
        /// An Id of zero means "unassigned"; any other Id is kept as given. Inserts run one at a
        /// time, so two items never get the same new Id.
        /// </summary>
        public T Insert(T item)
        {
            lock (items)
            {
                // If we have an id of zero we need to generate a new id
                if (item.Id == 0)
                {
                    // With keys {1, 5} the new Id is 6, and an empty table gives 1. Gaps left by
                    // deletes are not reused.
                    var id = items.Any() ? items.Keys.Max() + 1 : 1;
                    item.Id = id;
                }

                // If the Id is already taken, TryAdd keeps the stored row and the given item is
                // still returned; use Update to replace a row.
                items.TryAdd(item.Id, item);

                return item;
            }
        }

        public IUaQueryable<T> Limit(int limit)
        {
            // Takes rows in the dictionary's enumeration order, which ConcurrentDictionary does
            // not define, so which rows are kept is not fixed.
            return new MemoryTable<T>(items.Values.Take(limit));
        }

        public IEnumerable<T> Page<K>(Expression<Func<T, K>> orderBy, OrderDirection orderDirection, int skip, int take)
        {
            if (orderDirection == OrderDirection.Ascending)
            {
                // The expression is compiled on every call. Skip 20 and take 10 returns the 21st
                // through 30th rows in that order.
                return items.Values.OrderBy(orderBy.Compile()).Skip(skip).Take(take);
            }
            else
            {
                return items.Values.OrderByDescending(orderBy.Compile()).Skip(skip).Take(take);
            }
        }

        public T[] ToArray()
        {
            return items.Values.ToArray();
        }

        public IEnumerable<T> ToEnumerable()
        {
            return items.Values;
        }

        public List<T> ToList()
        {
            return items.Values.ToList();
        }

        public void Update(T item)
        {
            if (items.ContainsKey(item.Id))
            {
                // Works as an upsert: a known Id is overwritten and an unknown one is added.
                // Insert's Id assignment doesn't run, so an Id of zero is stored under key 0.
                items[item.Id] = item;
            }
            else
            {
                items.TryAdd(item.Id, item);
            }

        }

        public void Flush(T item)
        {
            // Always throws NotSupportedException.
            throw new NotSupportedException();
        }

        public IDisposableQueryable<T> NewQuery()
        {
            // Copies the current rows into a new dictionary, so changing the copy's set of rows
            // leaves this table as it was.
            return new MemoryTable<T>(this.items.Values);
        }

        public IEnumerable<T> Query(Func<IUaQueryable<T>, IEnumerable<T>> query)
        {
            return query(this);
        }

        public IDisposableQueryable<T> Where(Expression<Func<T, bool>> predicate)
        {
            // The filter runs right away and ToList fixes the result, so rows added later don't
            // appear in it.
            return new MemoryTable<T>(items.Values.AsQueryable().Where(predicate).ToList());
        }

        public IDisposableQueryable<T> Include<K>(Expression<Func<T, K>> dbref)
        {
            // Ignores the expression and returns this table itself, not a copy.
            return this;
        }

        /// <summary>
        /// Has no work to do; it lets callers wrap query results in using.
        /// </summary>
        public void Dispose()
        {

        }

        public bool Exists(Expression<Func<T, bool>> predicate)
        {
            var compiledPredicate = predicate.Compile();
            return items.Values.Any(compiledPredicate);
        }

        public void DeleteRange(Func<IQueryable<T>, IEnumerable<T>> query)
        {
            var queryable = this.items.Values.AsQueryable();
            // The local items hides the field. ConcurrentDictionary.Values returns a snapshot, so
            // removing rows inside the loop doesn't disturb the enumeration.
            var items = query(queryable);

            foreach (var item in items)
            {
                Delete(item);
            }
        }
    }
}
