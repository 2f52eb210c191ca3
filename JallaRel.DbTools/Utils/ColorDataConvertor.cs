/*
 * Converts between Color and the text form used to store it, for property grids and settings.
 * Names are used whenever the colour has one. Unnamed colours are written as eight hex digits of
 * ARGB and read back through a hex parse, with a plain decimal integer still accepted. Empty text
 * and Color.Empty map to each other.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Converts a colour to and from its stored text: the name of a known or system colour
	/// ("LightYellow", "ControlText"), otherwise the ARGB value as "#AARRGGBB".
	/// </summary>
	public class ColorDataConvertor : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			return ColorFromString(text);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
			object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is Color)
				return ColorToString((Color)value);
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public static string ColorToString(Color color)
		{
			// An empty colour becomes the empty string, which ColorFromString turns back into
			// Color.Empty.
			if (color.IsEmpty)
				return string.Empty;
			if (color.IsNamedColor)
				return color.Name;
			// For example, FromArgb(255, 255, 0, 0) has no name and becomes "#FFFF0000".
			return "#" + color.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
		}

		public static Color ColorFromString(string text)
		{
			text = text.Trim();
			if (text.Length == 0)
				return Color.Empty;
			if (text[0] == '#')
				return Color.FromArgb(int.Parse(text.Substring(1), NumberStyles.HexNumber,
					CultureInfo.InvariantCulture));

			// An unknown name gives a colour that is not a known colour, which falls through to
			// the number check.
			Color color = Color.FromName(text);
			if (color.IsKnownColor)
				return color;

			// Older values may hold the plain ARGB number.
			int argb;
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out argb))
				return Color.FromArgb(argb);
			// Text that is neither empty, '#' hex, a known name nor a decimal integer is rejected.
			throw new FormatException("Invalid colour: " + text);
		}
	}
}
