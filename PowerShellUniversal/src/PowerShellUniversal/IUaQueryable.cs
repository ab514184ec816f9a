/*
 * Query surface over T: Where and Include return further disposable queries to chain, while Count,
 * Exists, First, FirstOrDefault, the To methods and Page produce results.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace PowerShellUniversal
{
    public interface IUaQueryable<T>
    {
        int Count();
        bool Exists();
        /// <summary>
        /// The predicate is an expression tree rather than a delegate, so the implementing store
        /// can inspect or translate it.
        /// </summary>
        bool Exists(Expression<Func<T, bool>> predicate);
        T First();
        T FirstOrDefault();
        T[] ToArray();
        IEnumerable<T> ToEnumerable();
        List<T> ToList();
        IDisposableQueryable<T> Where(Expression<Func<T, bool>> predicate);
        IDisposableQueryable<T> Include<K>(Expression<Func<T, K>> dbref);
        IEnumerable<T> Page<K>(Expression<Func<T, K>> orderBy, OrderDirection orderDirection, int skip, int take);
    }
}
