using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small helpers: time splitting, rounding, invariant-culture string forms of vectors, rotations
/// and time spans (free of ';' and '|', which callers use as separators).
/// </summary>
public static class Utils
{
	public enum TouchState
	{
		none,
		touchBegin,
		touchMove,
		touchEnd
	}


	/// <summary>
	/// E.g. 75.43 s gives 1, 15, 43.
	/// </summary>
	public static void GetSplitedTime(float time, out int minutes, out int seconds, out int hundreds)
	{
		int total	= Mathf.FloorToInt(time * 100f + 0.001f);
		minutes		= total / 6000;
		seconds		= (total / 100) % 60;
		hundreds	= total % 100;
	}

	public static Color SetAlpha(this Color color, float alpha)
	{
		color.a = alpha;
		return color;
	}

	public static float RoundFloat(float value, int decimals)
	{
		return (float)Math.Round(value, decimals);
	}


	public static string Vector3ToString(Vector3 v, int decimals)
	{
		return JoinFloats(decimals, v.x, v.y, v.z);
	}

	public static string QuaternionToString(Quaternion q, int decimals)
	{
		return JoinFloats(decimals, q.x, q.y, q.z, q.w);
	}

	public static Vector3 StringToVector3(string s)
	{
		float[] f = SplitFloats(s);
		return new Vector3(f[0], f[1], f[2]);
	}

	public static Quaternion StringToQuaternion(string s)
	{
		float[] f = SplitFloats(s);
		return new Quaternion(f[0], f[1], f[2], f[3]);
	}

	static string JoinFloats(int decimals, params float[] values)
	{
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
			parts[i] = values[i].ToString("F" + decimals, CultureInfo.InvariantCulture);
		return string.Join(",", parts);
	}

	static float[] SplitFloats(string s)
	{
		string[] parts = s.Split(',');
		float[] values = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		return values;
	}


	/// <summary>
	/// Invariant "c" form, e.g. "1.02:30:00" for one day, two and a half hours.
	/// </summary>
	public static string EncodeTimeSpan(TimeSpan timeSpan)
	{
		return timeSpan.ToString("c", CultureInfo.InvariantCulture);
	}

	public static bool DecodeTimeSpan(string encoded, out TimeSpan timeSpan)
	{
		return TimeSpan.TryParse(encoded, CultureInfo.InvariantCulture, out timeSpan);
	}

	public static string EncodeTimeSpanList(List<TimeSpan> list, char separator)
	{
		string[] parts = new string[list.Count];
		for (int i = 0; i < list.Count; i++)
			parts[i] = EncodeTimeSpan(list[i]);
		return string.Join(separator.ToString(), parts);
	}

	/// <summary>
	/// An empty string decodes to an empty list; null or any bad entry fails.
	/// </summary>
	public static bool DecodeTimeSpanList(string encoded, out List<TimeSpan> list, char separator)
	{
		list = null;
		if (encoded == null)
			return false;

		List<TimeSpan> result = new List<TimeSpan>();
		if (encoded.Length > 0)
		{
			foreach (string part in encoded.Split(separator))
			{
				TimeSpan timeSpan;
				if (!DecodeTimeSpan(part, out timeSpan))
					return false;
				result.Add(timeSpan);
			}
		}
		list = result;
		return true;
	}
}
