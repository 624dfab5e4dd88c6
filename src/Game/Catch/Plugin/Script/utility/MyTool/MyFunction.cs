/*
 * Static helpers for planar angles and distances, delayed callbacks, epoch-second timestamps and
 * timing an action.
 */
using System;
using System.Collections;
using UnityEngine;
public class MyFunction
{
	public static float Angle180(Vector3 direction)
	{
		direction.z = 0f;
		// 求出两向量之间的夹角
		Vector3.Angle(direction, Vector3.right); //0,180
		// The result is in -180 to 180, measured from +X, and a y of exactly 0 counts as positive,
		// so (-1, 0) gives 180 and (0, -1) gives -90.
		if (direction.y >= 0)
		{
			return Vector3.Angle(direction, Vector3.right);
		}
		else
		{
			return Vector3.Angle(direction, Vector3.right) * -1;
		}
	}

	public static float Angle360(Vector3 direction)
	{
		direction.z = 0f;
		// 求出两向量之间的夹角
		Vector3.Angle(direction, Vector3.right);
		if (direction.y >= 0)
		{
			return Vector3.Angle(direction, Vector3.right);
		}
		else
		{
			// Maps the lower half onto 180 to 360: (0, -1) gives 360 - 90 = 270.
			return 360 - Vector3.Angle(direction, Vector3.right);
		}
	}

	public static float Distance(Vector3 pos1, Vector3 pos2)
	{
		pos1.z = 0;
		pos2.z = 0;
		return (pos1 - pos2).magnitude;
	}


	/// <summary>
	/// Only works when run with StartCoroutine; action runs once, after DelayTime seconds of scaled
	/// time.
	/// </summary>
	public static IEnumerator DelayDo(Action action, float DelayTime)
	{
		yield return new WaitForSeconds(DelayTime); action();
	}
	public static int ConvertDateTimeInt(System.DateTime time)
	{
		// The code's epoch is converted to local time before subtracting, so a local time gives
		// whole epoch seconds, with fractions dropped by the int cast.
		var timeSpan = time - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
		return (int)timeSpan.TotalSeconds;
	}
	public static void PrintActionTime(Action action)
	{
		System.Diagnostics.Stopwatch sp = new System.Diagnostics.Stopwatch();//实例化Stopwatch对象

		sp.Start();

		action();

		sp.Stop();//停止停表

		TimeSpan timespan = sp.Elapsed;
		double timeSpan = timespan.TotalMilliseconds;//总耗时（毫秒数）
		Debug.Log(timeSpan);//打印总耗时（毫秒数）

	}
}
