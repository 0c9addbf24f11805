/*
 * Each getter checks HasKey first, so the default comes back only when the key is absent, and a
 * present key is read with whichever getter is called. Setters write straight to PlayerPrefs, and
 * Save flushes the pending writes.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// PlayerPrefs with defaults, bools (stored as 0/1) and dates (stored as round-trip "o" strings).
/// </summary>
public static class UserPrefs
{
	public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
	public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
	public static void Save() { PlayerPrefs.Save(); }

	public static int getInt(string key, int defaultValue) {
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue;
	}

	public static float getFloat(string key, float defaultValue) {
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : defaultValue;
	}

	public static string getString(string key, string defaultValue) {
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;
	}

	public static bool getBool(string key, bool defaultValue) {
		// Any nonzero int reads as true, so a value written by setInt also works here.
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) != 0 : defaultValue;
	}

	public static DateTime getDate(string key, DateTime defaultValue) {
		DateTime date;
		// A present value that is not in the exact "o" form, such as one written by setString,
		// gives the default instead of throwing; RoundtripKind keeps the stored Kind.
		if (PlayerPrefs.HasKey(key) &&
			DateTime.TryParseExact(PlayerPrefs.GetString(key), "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
			return date;
		return defaultValue;
	}

	public static void setInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	public static void setFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
	public static void setString(string key, string value) { PlayerPrefs.SetString(key, value); }
	public static void setBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

	public static void setDate(string key, DateTime value) {
		PlayerPrefs.SetString(key, value.ToString("o", CultureInfo.InvariantCulture));
	}
}
