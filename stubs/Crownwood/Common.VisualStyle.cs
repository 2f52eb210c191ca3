// Stand-in for Crownwood DotNetMagic (Common): the visual style enumeration, and its twin
// Crownwood.DotNetMagic.Docking.VisualStyle, which converts to and from it implicitly.
using System;

namespace Crownwood.DotNetMagic.Common
{
	/// <summary>Drawing style of the tab controls, tabbed groups and docking windows.</summary>
	public enum VisualStyle
	{
		Plain,
		IDE,
		IDE2005,
		Office2003,
		Office2007
	}
}

namespace Crownwood.DotNetMagic.Docking
{
	/// <summary>
	/// The visual style as the docking namespace names it. It is the same set of values as
	/// Crownwood.DotNetMagic.Common.VisualStyle and converts to and from it implicitly.
	/// </summary>
	public partial struct VisualStyle : IEquatable<VisualStyle>
	{
		readonly Crownwood.DotNetMagic.Common.VisualStyle value;

		public VisualStyle(Crownwood.DotNetMagic.Common.VisualStyle value) { this.value = value; }

		public static readonly VisualStyle Plain = new VisualStyle(Crownwood.DotNetMagic.Common.VisualStyle.Plain);
		public static readonly VisualStyle IDE = new VisualStyle(Crownwood.DotNetMagic.Common.VisualStyle.IDE);
		public static readonly VisualStyle IDE2005 = new VisualStyle(Crownwood.DotNetMagic.Common.VisualStyle.IDE2005);
		public static readonly VisualStyle Office2003 = new VisualStyle(Crownwood.DotNetMagic.Common.VisualStyle.Office2003);
		public static readonly VisualStyle Office2007 = new VisualStyle(Crownwood.DotNetMagic.Common.VisualStyle.Office2007);

		public static implicit operator Crownwood.DotNetMagic.Common.VisualStyle(VisualStyle style) { return style.value; }
		public static implicit operator VisualStyle(Crownwood.DotNetMagic.Common.VisualStyle style) { return new VisualStyle(style); }

		public static bool operator ==(VisualStyle a, VisualStyle b) { return a.value == b.value; }
		public static bool operator !=(VisualStyle a, VisualStyle b) { return a.value != b.value; }
		public bool Equals(VisualStyle other) { return value == other.value; }
		public override bool Equals(object obj) { return obj is VisualStyle && Equals((VisualStyle)obj); }
		public override int GetHashCode() { return (int)value; }
		public override string ToString() { return value.ToString(); }
	}
}
