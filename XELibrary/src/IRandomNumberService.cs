/*
 * Contract for random bools, ints and floats bounded by a limit, optionally shifted by an offset.
 */
#region Using Statements
#endregion

namespace XELibrary
{
  public interface IRandomNumberService
  {
    bool GetNextRandomBool();

    int GetNextRandomNumber(int limit);
    int GetNextRandomNumber(int limit, int offset);

    float GetNextRandomNumber(float limit);
    float GetNextRandomNumber(float limit, float offset);
  }
}
