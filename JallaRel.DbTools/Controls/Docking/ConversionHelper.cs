/*
 * Converts sizes and points to and from "a,b" text with the invariant culture, so saved layouts
 * read back the same under any regional settings.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// Writes sizes and points as "a,b" in invariant digits and reads them back.
	/// </summary>
	public sealed class ConversionHelper
	{
		/// <summary>
		/// The class has only static members and cannot be instantiated.
		/// </summary>
		private ConversionHelper()
		{
		}

		public static string SizeToString(Size size)
		{
			return PairToString(size.Width, size.Height);
		}

		public static Size StringToSize(string text)
		{
			int[] pair = StringToPair(text);
			return new Size(pair[0], pair[1]);
		}

		public static string PointToString(Point point)
		{
			return PairToString(point.X, point.Y);
		}

		public static Point StringToPoint(string text)
		{
			int[] pair = StringToPair(text);
			return new Point(pair[0], pair[1]);
		}

		private static string PairToString(int a, int b)
		{
			return a.ToString(CultureInfo.InvariantCulture) + "," + b.ToString(CultureInfo.InvariantCulture);
		}

		// A missing or malformed value reads as 0,0.
		private static int[] StringToPair(string text)
		{
			int[] pair = new int[2];
			if (text == null)
				return pair;
			string[] parts = text.Split(',');
			// Only the first two parts are read, and each is parsed on its own. "12, 34" gives
			// 12,34 and "5" gives 5,0. "x,7" gives 0,7 because a failed TryParse writes 0, and
			// "1,2,3" ignores the 3.
			for (int i = 0; i < parts.Length && i < 2; i++)
			{
				int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out pair[i]);
			}
			return pair;
		}
	}
}
