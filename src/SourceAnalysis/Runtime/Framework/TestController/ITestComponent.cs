/*
 * Describes a test or test group: its GameObject, name and owning group, along with timeout,
 * exception, assertion, ignore and platform-exclusion settings; IComparable lets components be
 * sorted.
 */
using System;
using UnityEngine;

namespace UnityTest
{
	public interface ITestComponent : IComparable<ITestComponent>
	{
		void EnableTest(bool enable);
		bool IsTestGroup();

		UnityEngine.GameObject gameObject { get; }
		string Name { get; }

		ITestComponent GetTestGroup();

		bool IsExceptionExpected(string exceptionType);
		bool ShouldSucceedOnException();
		double GetTimeout();
		bool IsIgnored();
		bool ShouldSucceedOnAssertions();
		bool IsExludedOnThisPlatform();
	}
}
