/*
 * Static clock read through a delegate; SetTimeGetter must run before time is read, or the call on
 * the unset delegate throws.
 */
namespace Talkative
{
	using Core;

	public static class Time
	{
		private static Core.Func<float> timeGetter;
		public static float time { get { return timeGetter(); } }

		public static void SetTimeGetter(Core.Func<float> currentTimeGetter)
		{
			timeGetter = currentTimeGetter;
		}
	}
}
