/*
 * Contract for a service that records a game exception it is given.
 */
#region Using Statements
using System;
#endregion

namespace XELibrary
{
  public interface IGameExceptionLoggingService
  {
    void LogException(Exception exceptionToLog);
  }
}
