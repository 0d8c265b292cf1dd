/*
 * Receives test run notifications: the run's start with its platform and planned tests, each
 * test's start and finish, the final results, and the tests left unrun after an interruption.
 */
using System.Collections.Generic;

namespace UnityTest.IntegrationTestRunner
{
	public interface ITestRunnerCallback
	{
		void RunStarted (string platform, List<TestResult> testsToRun);
		void RunFinished (List<TestResult> testResults);
		void TestStarted (TestResult test);
		void TestFinished (TestResult test);
		void TestRunInterrupted (List<TestResult> testsNotRun);
	}
}
