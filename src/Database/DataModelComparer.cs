/*
 * Turns two caller-supplied functions into an IEqualityComparer, so LINQ calls such as Distinct
 * compare models by chosen fields. The functions must agree: equal models must give equal hashes,
 * or duplicates slip through.
 */
using System;
using System.Collections.Generic;

namespace OblaVik.Database
{
    /// <summary>
    /// Compares models with the given functions, e.g. for Distinct.
    /// </summary>
    public class DataModelComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> equals;
        private readonly Func<T, int> hash;

        public DataModelComparer(Func<T, T, bool> equals, Func<T, int> hash)
        {
            this.equals = equals;
            this.hash = hash;
        }

        public bool Equals(T x, T y)
        {
            return equals(x, y);
        }

        public int GetHashCode(T obj)
        {
            return hash(obj);
        }
    }
}
