// Stand-in for Time: the host's stepped clock (no wall clock).
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			// Not capped here, while Unity limits deltaTime to maximumDeltaTime.
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
