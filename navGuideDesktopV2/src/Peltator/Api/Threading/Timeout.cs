namespace Peltator.Api.Threading
{
	using System;
	using System.Threading;

	/// <summary>
	/// Provides a utility class to execute delegate methods with configurable, maintainable timeout.
	/// </summary>
	public class Timeout
	{
		/// <summary>
		/// Infinite timeout constant.
		/// </summary>
		public const int Infinite = -1;

		/// <summary>
		/// Method to execute a delegate-type function and ensures timeout for this execution.
		/// </summary>
		/// <param name="action">Function to execute.</param>
		/// <param name="timeoutMilliseconds">Timeout in milliseconds to do all actions. Minimum allowed is 10.</param>
		/// <param name="waitMilliseconds">Time in milliseconds to wait between attempts. Minimum allowed is 10.</param>
		/// <param name="maxAttempts">Maximum attempts to do function. Maximum allowed is limited only by maximum Int32 value. You may use the Infinite constant to reset this value.</param>
		public static void Start(Func<bool> action, int timeoutMilliseconds, int waitMilliseconds, int maxAttempts)
		{
			// Any other zero or negative attempt count does nothing at all, so the action is never
			// run.
			if (maxAttempts == Infinite || maxAttempts >= 1)
			{
				// Both values are clamped to at least 10 ms, so a 0 or negative timeout still
				// allows one short run.
				waitMilliseconds = waitMilliseconds < 10 ? 10 : waitMilliseconds;
				timeoutMilliseconds = timeoutMilliseconds < 10 ? 10 : timeoutMilliseconds;

				TimeSpan startTime = new TimeSpan(DateTime.Now.Ticks);

				int elapsedMilliseconds = 0;
				int remainingTime = timeoutMilliseconds - elapsedMilliseconds;

				int attempt = 0;
				// Each attempt runs on a fresh thread bounded by the remaining time; a run that
				// has not finished by then counts as a failure even if it later returns true.
				while (!RunFuncInNewThread(action, remainingTime))
				{
					attempt++;

					// The attempt count is checked before the timeout, so with maxAttempts 1 the
					// loop ends after the first failure with no wait.
					if (maxAttempts != Infinite && attempt >= maxAttempts)
						break;

					if (TimeoutExceeded(startTime, timeoutMilliseconds, out elapsedMilliseconds, out remainingTime))
						break;

					// The pause never overshoots the deadline: with 100 ms left and a 500 ms wait,
					// only 100 ms is slept.
					waitMilliseconds = waitMilliseconds > remainingTime ? remainingTime : waitMilliseconds;
					// Joining the current thread on itself simply blocks for the given time.
					System.Threading.Thread.CurrentThread.Join(waitMilliseconds);

					// Checked again after the pause so no new attempt starts once the deadline has
					// passed.
					if (TimeoutExceeded(startTime, timeoutMilliseconds, out elapsedMilliseconds, out remainingTime))
						break;
				}
			}
		}

		/// <summary>
		/// Elapsed is clamped to 0..Int32.MaxValue so a clock moved backwards or a very long run
		/// cannot overflow the int cast.
		/// </summary>
		private static bool TimeoutExceeded(TimeSpan start, int timeoutMilliseconds, out int elapsed, out int remainingTime)
		{
			double dElapsed;
			TimeSpan duration = new TimeSpan(DateTime.Now.Ticks);
			duration = duration.Subtract(start);
			dElapsed = duration.TotalMilliseconds;

			// Check whether elapsed time range is valid
			dElapsed = dElapsed < 0 ? 0 : dElapsed;
			dElapsed = dElapsed > Int32.MaxValue ? Int32.MaxValue : dElapsed;

			elapsed = (int)dElapsed;

			remainingTime = timeoutMilliseconds - elapsed;
			// Remaining time never drops below 1 ms, so a later wait or join is never zero or
			// negative.
			remainingTime = remainingTime < 1 ? 1 : remainingTime;

			// Exactly reaching the timeout does not count as exceeded; only going past it does.
			if (elapsed > timeoutMilliseconds)
			{
				return true;
			}
			else
				return false;
		}

		private static bool RunFuncInNewThread(Func<bool> action, int millisecondsTimeout)
		{
			bool result = false;
			millisecondsTimeout = millisecondsTimeout < 1 ? 1 : millisecondsTimeout;

			// The thread is a background thread and is never aborted, so an action that
			// outlives its join keeps running but does not keep the process alive.
			Thread thread = new Thread(delegate ()
			{
				result = action();
			});

			thread.Name = "Timeout::Run Method";
			thread.IsBackground = true;
			thread.Start();

			// Join is evaluated first, so result is only trusted when the thread finished in time.
			return thread.Join(millisecondsTimeout) && result;
		}
	}
}
