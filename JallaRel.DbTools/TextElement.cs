using System;
using System.Drawing;
using System.Globalization;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The font and colours of one kind of text in the editor (keyword, comment, breakpoint...).
	/// A value type: a copy is edited and then stored back into the list that holds it.
	/// </summary>
	public struct TextElement
	{
		/// <summary>
		/// The flags the Fonts and Colors page tests in EnabledControls.
		/// </summary>
		public sealed class EnabledControlsFlags
		{
			private EnabledControlsFlags()
			{
			}

			public const TextElementControls ForeColor = TextElementControls.Foreground;
			public const TextElementControls BackColor = TextElementControls.Background;
			public const TextElementControls Font = TextElementControls.FontStyle;
		}

		/// <summary>
		/// The editor font: Courier New where it is installed, otherwise the system's fixed-pitch
		/// font.
		/// </summary>
		public static readonly string DefaultFontName = GetDefaultFontName();
		public const float DefaultFontSize = 10f;

		private FontStyle fontStyle;
		private Color foreColor;
		private Color backColor;
		private string displayName;
		private string fontName;
		private float fontSize;
		private bool marker;
		private bool bordered;
		private TextElementControls enabledControls;

		public TextElement(FontStyle fontStyle, Color foreColor, Color backColor, string displayName)
			: this(fontStyle, foreColor, backColor, displayName, false, false)
		{
		}

		/// <param name="marker">True for an element that marks whole lines or ranges
		/// (breakpoints, current statement) rather than a kind of token.</param>
		/// <param name="bordered">True when the element is drawn with a frame around the text.</param>
		public TextElement(FontStyle fontStyle, Color foreColor, Color backColor, string displayName,
			bool marker, bool bordered)
		{
			this.fontStyle = fontStyle;
			this.foreColor = foreColor;
			this.backColor = backColor;
			this.displayName = displayName;
			this.fontName = DefaultFontName;
			this.fontSize = DefaultFontSize;
			this.marker = marker;
			this.bordered = bordered;
			this.enabledControls = TextElementControls.Foreground | TextElementControls.Background |
				TextElementControls.FontStyle;
		}

		public FontStyle ItemFontStyle
		{
			get { return fontStyle; }
			set { fontStyle = value; }
		}

		public Color ForeColor
		{
			get { return foreColor; }
			set { foreColor = value; }
		}

		public Color BackColor
		{
			get { return backColor; }
			set { backColor = value; }
		}

		public string DisplayName
		{
			get { return displayName; }
		}

		public string FontName
		{
			get { return fontName; }
			set { fontName = value; }
		}

		public float FontSize
		{
			get { return fontSize; }
			set { fontSize = value; }
		}

		public bool Marker
		{
			get { return marker; }
		}

		public bool Bordered
		{
			get { return bordered; }
		}

		public TextElementControls EnabledControls
		{
			get { return enabledControls; }
			set { enabledControls = value; }
		}

		/// <summary>
		/// The element as stored in the registry: "font name;size;style;fore colour;back colour".
		/// Setting it takes whatever parts parse and keeps the rest.
		/// </summary>
		public string SerializationString
		{
			get
			{
				return string.Join(";", new string[] {
					fontName,
					fontSize.ToString(CultureInfo.InvariantCulture),
					((int)fontStyle).ToString(CultureInfo.InvariantCulture),
					ColorDataConvertor.ColorToString(foreColor),
					ColorDataConvertor.ColorToString(backColor) });
			}
			set
			{
				if (value == null)
					return;
				string[] parts = value.Split(';');
				if (parts.Length > 0 && parts[0].Length > 0)
					fontName = parts[0];
				float size;
				if (parts.Length > 1 && float.TryParse(parts[1], NumberStyles.Float,
					CultureInfo.InvariantCulture, out size) && size > 0)
					fontSize = size;
				int style;
				if (parts.Length > 2 && int.TryParse(parts[2], NumberStyles.Integer,
					CultureInfo.InvariantCulture, out style))
					fontStyle = (FontStyle)style;
				try
				{
					if (parts.Length > 3)
						foreColor = ColorDataConvertor.ColorFromString(parts[3]);
					if (parts.Length > 4)
						backColor = ColorDataConvertor.ColorFromString(parts[4]);
				}
				catch (FormatException)
				{
					// A colour that does not parse keeps its current value.
				}
			}
		}

		private static string GetDefaultFontName()
		{
			foreach (FontFamily family in FontFamily.Families)
			{
				if (string.Compare(family.Name, "Courier New", true) == 0)
					return family.Name;
			}
			return FontFamily.GenericMonospace.Name;
		}

		public override string ToString()
		{
			return displayName;
		}
	}
}
