/*
 * Keeps objects for reuse on a stack, so the object put back last is the first one taken out. The
 * pool starts empty, and callers fill it with PutObjectInPool before taking anything.
 */
using System.Collections.Generic;

namespace XELibrary
{
    /// <summary>
    /// Holds up to MaximumPoolSize objects for reuse. Taking from an empty pool throws
    /// InvalidOperationException.
    /// </summary>
    public class ObjectPool<T> : IObjectPool<T>
    {
        #region Fields
        private Stack<T> pool;
        private int maximumPoolSize;
        #endregion

        #region Constructor
        public ObjectPool(int maximumPoolSize)
        {
            this.maximumPoolSize = maximumPoolSize;
            // The size sets the stack's starting capacity; a negative size makes the Stack
            // constructor throw ArgumentOutOfRangeException.
            this.pool = new Stack<T>(maximumPoolSize);
        }
        #endregion

        #region Interface Methods
        public T TakeObjectFromPool()
        {
            return this.pool.Pop();
        }

        public void PutObjectInPool(T objectToReturn)
        {
            this.pool.Push(objectToReturn);
        }

        public int ObjectsRemaining
        {
            // The number of objects that can be taken before TakeObjectFromPool throws.
            get { return this.pool.Count; }
        }

        public int MaximumPoolSize
        {
            get { return this.maximumPoolSize; }
        }
        #endregion
    }
}
