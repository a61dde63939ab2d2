/*
 * Keeps objects of one type under string keys in a dictionary. The indexer reads through Fetch and
 * writes through Store, and those methods lock on the instance through
 * MethodImplOptions.Synchronized. A missing key is found by catching the lookup's exception; then
 * a supplied default is stored and returned, or AutoCreate decides between storing a new instance
 * and returning default(T). NumberCounter adds a running count kept apart from the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Galnevel.Core
{
    /// <summary>
    /// A string-keyed store. Store and Fetch are synchronized, so reads never run alongside writes.
    /// </summary>
    public class ObjectStorage<T>
    {
        Dictionary<string,T> cache=new Dictionary<string,T>();

        public ObjectStorage(){ }

        private bool _AutoCreate = false;

        public bool AutoCreate
        {
            get { return _AutoCreate; }
            set { _AutoCreate = value; }
        }

        public IEnumerable<T> Items
        {
            get { return this.cache.Values; }
        }


        public T this[string key]
        {
            get { return Fetch(key); }
            set { Store(key,value); }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public ObjectStorage<T> Store(string key, T obj)
        {
            if (cache.ContainsKey(key))
            { cache[key] = obj; } else { cache.Add(key,obj); } 
            return this;
        }

        /// <summary>
        /// The default is stored under the missing key, so later Fetch calls for that key return it
        /// even without a default.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public T Fetch(string key,T defualt)
        {
            try
            {
                return cache[key];
            }
            catch
            {
                this.Store(key, defualt);
                return defualt;
            }
            
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public T Fetch(string key)
        {
            try
            {
                return cache[key];
            }
            catch
            {
                // AutoCreate needs T to have a public parameterless constructor. The new instance
                // is stored, so repeated misses on one key return the same object.
                if (_AutoCreate)
                {
                    T o = Activator.CreateInstance<T>();
                    this.Store(key, o);
                    return o;
                }

                return default(T);
            }
        }
}

    public class NumberCounter:ObjectStorage<Int32>
    {
        private int i=0;

        /// <summary>
        /// Counts calls per instance, so the first call returns 1 and the second returns 2; the
        /// count has nothing to do with the stored values.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public uint Fetch()
        {
            System.Threading.Interlocked.Increment(ref i);
            return (uint)i;
        }
    }
}
