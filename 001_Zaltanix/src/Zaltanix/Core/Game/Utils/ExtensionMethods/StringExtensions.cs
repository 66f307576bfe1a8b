using System;
using UnityEngine;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
	public static class StringExtensions
	{
		/// <summary>
		/// The value of the enum T that the text names, in any letter case. No text gives defaultValue; a text that
		/// names no value of T is logged as an error and gives defaultValue.
		/// </summary>
		public static T ToEnum<T>(this string value, T defaultValue) where T : struct
		{
			if (string.IsNullOrEmpty(value))
			{
				return defaultValue;
			}
			T result;
			if (Enum.TryParse(value.Trim(), true, out result) && Enum.IsDefined(typeof(T), result))
			{
				return result;
			}
			Debug.LogError("\"" + value + "\" is not a value of " + typeof(T).Name + "; " + defaultValue + " is taken");
			return defaultValue;
		}
	}
}
