/*
 * Read-only outcome of a unit test: state, message, names, success, duration and stack trace.
 */
using UnityTest;

public interface ITestResult
{
    TestResultState ResultState { get; }
    string Message { get; }
    bool Executed { get; }
    string Name { get; }
    string FullName { get; }
    bool IsSuccess { get; }
    double Duration { get; }
    string StackTrace { get; }
}
