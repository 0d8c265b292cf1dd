using UnityEngine;

namespace Zenmetor.VideoAds.Internal
{
    /// <summary>
    /// This class exposes an event which occurs at growing intervals: the first triggering
    /// happens on the first update, then the interval starts at 200 updates and gradually
    /// approaches 5000 updates.
    /// </summary>
    public class PeriodicTrigger : MonoBehaviour
    {
        const ulong _maxUpdates = 5000;
        const ulong _minUpdates = 200;

        ulong _updatesCount = 0; // updates occurred since the last triggering
        ulong _nextUpdateToGo = 0; // updates remaining before the next trigger
        ulong _currentStep = 0; // counts every triggering to calculate the interval to the next one.
        bool _triggering = false;

        /// <summary>
        /// Occurs on every triggering.
        /// </summary>
        public event System.Action triggerAction;

        /// <summary>
        /// Triggers this on this update.
        /// </summary>
        /// <returns><c>true</c>, if on this update was triggered, <c>false</c> otherwise.</returns>
        bool TriggerOnThisUpdate()
        {
            // After StartTriggering, _nextUpdateToGo is 0, so the first update always fires. The
            // counter restarts at 0, so each later trigger falls on exactly the interval-th
            // update.
            _updatesCount++;
            if (_updatesCount >= _nextUpdateToGo)
            {
                _currentStep++;
                _updatesCount = 0;
                // Interval = 200 + 4800 * (1 - 1/step). Step 1 gives 200, step 2 gives 2600, step
                // 3 gives 3200, and step 10 gives 4520. It approaches 5000 without reaching it.
                // The math is in float and the cast truncates.
                _nextUpdateToGo = _minUpdates + (ulong)((_maxUpdates - _minUpdates) * (1f - (1f / _currentStep)));
                return true;
            }

            return false;
        }

        void Update()
        {
            if (_triggering && TriggerOnThisUpdate())
            {
                if (triggerAction != null)
                {
                    triggerAction();
                }
            }
        }

        /// <summary>
        /// Start triggering.
        /// </summary>
        public void StartTriggering()
        {
            // Restarting resets the schedule, so the next update fires immediately.
            _updatesCount = 0;
            _currentStep = 0;
            _nextUpdateToGo = 0;
            _triggering = true;
        }

        /// <summary>
        /// Stop triggering.
        /// </summary>
        public void StopTriggering()
        {
            _triggering = false;
        }

        class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("Package.VideoAds.PeriodicTrigger");
            }
        }
    };
}
