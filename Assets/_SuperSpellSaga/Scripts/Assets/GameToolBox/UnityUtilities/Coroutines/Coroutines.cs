/*
 * Coroutine builders that call a function once per frame over a duration. Duration passes elapsed
 * and total time, Progress turns these into a 0-to-1 ratio, and Lerp feeds that ratio to an
 * interpolation function.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.GameToolBox.UnityUtilities.Coroutines
{
	public static class Coroutines
	{
		/// <summary>
		/// The last call always passes the exact duration. Example: for duration 0.1 with 0.04 s
		/// frames the calls are 0, 0.04, 0.08 and then 0.1. A duration of zero or less gives only
		/// that final call.
		/// </summary>
		public static IEnumerator Duration(float duration, Action<float, float> updateFunction)
		{
			// The same WaitForEndOfFrame instance is reused for every frame.
			WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
			float time = 0f;
			while (time < duration)
			{
				updateFunction(time, duration);
				time += Time.deltaTime;
				yield return endOfFrame;
			}
			updateFunction(duration, duration);
		}

        public static IEnumerator Progress(float duration, Action<float> progressFunction)
		{
			var durationFunction = new Action<float, float>( (currentDuration, totalDuration) =>
			{
				// A zero duration reaches this only through the final call, which counts as complete.
				float progress = totalDuration == 0f ? 1f : currentDuration / totalDuration;
				progressFunction(progress);
			});

			return Duration(duration, durationFunction);
		}

		/// <summary>
		/// The lerp and apply functions are captured now but run only as the enumerator is stepped,
		/// usually by StartCoroutine.
		/// </summary>
		public static IEnumerator Lerp<T>(T startValue, T endValue, float duration, Func<T, T, float, T> lerpFunction, Action<T> applyFunction)
		{
			var progressFunction = new Action<float>( progress =>
			{
				var currentValue = lerpFunction(startValue, endValue, progress);
				applyFunction(currentValue);
			});

			return Progress(duration, progressFunction);
		}

		public static IEnumerator LerpColor(Color startValue, Color endValue, float duration, Action<Color> applyFunction)
		{
			return Lerp(startValue, endValue, duration, Color.Lerp, applyFunction);
		}

        public static IEnumerator LerpNumber(float startValue, float endValue, float duration, Action<float> applyFunction)
        {
            return Lerp(startValue, endValue, duration, Mathf.Lerp, applyFunction);
        }

        public static IEnumerator LerpVector2(Vector2 startValue, Vector2 endValue, float duration, Action<Vector2> applyFunction)
        {
            return Lerp(startValue, endValue, duration, Vector2.Lerp, applyFunction);
        }

        public static IEnumerator LerpVector3(Vector3 startValue, Vector3 endValue, float duration, Action<Vector3> applyFunction)
        {
            return Lerp(startValue, endValue, duration, Vector3.Lerp, applyFunction);
        }

        public static IEnumerator LerpQuaternion(Quaternion startValue, Quaternion endValue, float duration, Action<Quaternion> applyFunction)
        {
            return Lerp(startValue, endValue, duration, Quaternion.Lerp, applyFunction);
        }
    }
}
