using Debug = UnityEngine.Debug;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Debugging
{
	/// <summary>
	/// Debug-only helper for measuring heap changes. Each public entry point tags its log with a
	/// one-letter kind: "f" for a function, "d" for a dialog, "s" for a schedule.
	/// </summary>
	public static class MemoryProfiler
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(MemoryProfiler));

		private static float delta;

		private static float used;

		private static float pool;

		public static void LogFunctionDelta(string function, long startHeap)
		{
			EmitLog("f", function, startHeap);
		}

		public static void LogDialogDelta(string dialog, long startHeap)
		{
			EmitLog("d", dialog, startHeap);
		}

		/// <summary>
		/// Only the schedule variant passes its own pressure threshold and warning flag. The other
		/// entry points use the defaults of 0 and false.
		/// </summary>
		public static void LogScheduleDelta(string interval, long startHeap, float pressureThreshold, bool warningOnly)
		{
			EmitLog("s", interval, startHeap, pressureThreshold, warningOnly);
		}

		/// <summary>
		/// Figures in MB: the delta since startHeap, the heap in use and the heap the runtime holds
		/// (as of its last collection). A delta at or above a threshold above 0 is a warning; with
		/// warningOnly nothing else is logged.
		/// </summary>
		private static void EmitLog(string type, string source, long startHeap, float pressureThreshold = 0f, bool warningOnly = false)
		{
			long heap = GetHeapSize();
			delta = (heap - startHeap) / 1048576f;
			used = heap / 1048576f;
			pool = System.GC.GetGCMemoryInfo().TotalCommittedBytes / 1048576f;
			bool pressure = pressureThreshold > 0f && delta >= pressureThreshold;
			if (warningOnly && !pressure)
				return;
			string log = string.Format("[{0}] {1}: delta {2:0.00} MB, used {3:0.00} MB, pool {4:0.00} MB", type, source, delta, used, pool);
			if (pressure)
				Debug.LogWarning("Memory pressure " + log);
			else
				Debug.Log(log);
		}

		public static long GetHeapSize()
		{
			return System.GC.GetTotalMemory(false);
		}
	}
}
