#region Using Statements

#endregion

namespace XELibrary
{
  /// <summary>
  /// A fixed-size pool used to reuse objects instead of allocating new ones.
  /// </summary>
  public interface IObjectPool<T>
  {
    /// <summary>Takes an object from the pool.</summary>
    T TakeObjectFromPool();

    /// <summary>Returns the specified object to this pool.</summary>
    void PutObjectInPool(T objectToReturn);

    /// <summary>Gets the number of objects remaining in this pool.</summary>
    int ObjectsRemaining { get; }

    /// <summary>Gets the maximum size of this pool.</summary>
    int MaximumPoolSize { get; }
  }
}
