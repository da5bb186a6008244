using System;
using System.Globalization;

namespace Alritix.AOM
{
	/// <summary>
	/// Converts times to and from Unix timestamps and numbers to their short HUD form.
	/// </summary>
	public static class UnitConverter
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Suffixes of the powers of 1000 up to trillions; past them come two letters, aa, ab, ...
		/// </summary>
		private static readonly string[] Units = { string.Empty, "K", "M", "B", "T" };

		#region Time

		/// <summary>
		/// Seconds since 1970-01-01 UTC; a local time (as DateTime.Now) is converted to UTC first.
		/// </summary>
		public static double ConvertToTimestamp(DateTime date)
		{
			return (date.ToUniversalTime() - Epoch).TotalSeconds;
		}

		/// <summary>
		/// The local time of a timestamp made by ConvertToTimestamp, to compare with DateTime.Now.
		/// </summary>
		public static DateTime ConvertToDateTime(double timestamp)
		{
			return Epoch.AddSeconds(timestamp).ToLocalTime();
		}

		/// <summary>
		/// Whole seconds as "mm:ss", minutes not wrapped at the hour: 3600 gives "60:00".
		/// </summary>
		public static string SecondsToMinsAndSeconds(double seconds)
		{
			int total = (int)Math.Max(0, Math.Floor(seconds));
			return (total / 60).ToString("00") + ":" + (total % 60).ToString("00");
		}

		#endregion

		#region Number

		/// <summary>
		/// Below 1000 the whole number ("999"); above, the value in the largest power of 1000 it
		/// reaches, cut (not rounded) to two decimals, with its suffix: 1234 gives "1.23K",
		/// 1234567 gives "1.23M", 1e15 gives "1.00aa".
		/// </summary>
		public static string ConverterDoubleToString(double num)
		{
			if (num < 1000)
			{
				return Math.Floor(num).ToString("0", CultureInfo.InvariantCulture);
			}

			int unit = 0;
			while (num >= 1000)
			{
				num /= 1000;
				unit++;
			}

			// Through decimal, so that 1.15 stays 1.15 and is not cut to 1.14.
			decimal shown = Math.Truncate((decimal)num * 100m) / 100m;
			return shown.ToString("0.00", CultureInfo.InvariantCulture) + UnitName(unit);
		}

		private static string UnitName(int unit)
		{
			if (unit < Units.Length)
			{
				return Units[unit];
			}

			int letters = unit - Units.Length;
			return new string(new char[] { (char)('a' + letters / 26), (char)('a' + letters % 26) });
		}

		#endregion
	}
}
