/*
 * Supplies random values from one System.Random instance created by the constructor and shared by
 * every method.
 */
#region Using Statements
using System;
#endregion

namespace XELibrary
{
  public class RandomNumberService : IRandomNumberService
  {
    //random
    private Random random;

    public RandomNumberService()
    {
      this.random = new Random();
    }

    #region IRandomNumberService Members

    public bool GetNextRandomBool()
    {
      // Next(2) yields 0 or 1, so each result is equally likely.
      if (GetNextRandomNumber(2) == 1)
        return true;
      return false;
    }

    public int GetNextRandomNumber(int limit, int offset)
    {
      // Next(limit) gives 0 to limit minus 1; for example, limit 6 with offset 1 gives 1 to 6.
      return random.Next(limit) + offset;
    }

    public int GetNextRandomNumber(int limit)
    {
      return random.Next(limit);
    }

    public float GetNextRandomNumber(float limit)
    {
      return GetNextRandomNumber(limit, 0.0f);
    }

    public float GetNextRandomNumber(float limit, float offset)
    {
      // NextDouble is in [0, 1), so limit 10 with offset 5 gives values from 5 up to but not
      // including 15.
      return (float)((random.NextDouble() * limit) + offset);
    }

    #endregion
  }
}
