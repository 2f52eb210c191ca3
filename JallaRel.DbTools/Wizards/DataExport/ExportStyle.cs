/*
 * Wraps one grid AppearanceObject so that its colours, font and alignment can be edited, copied
 * and saved to or loaded from a Style XML element. The constructor marks the line appearances,
 * HorzLine and VertLine, as border styles and switches the appearance's Use flags so that only the
 * border colour applies to them. The colour getters return defaults for empty colours, so callers
 * and the XML always get a concrete value.
 */
namespace JallaRel.DbTools.Wizards.DataExport
{
using System;
using System.Xml;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Utils;
using System.Drawing;
using System.Globalization;
using JallaRel.DbTools.Utils;

public class ExportStyle
{
  private AppearanceObject styleObj;
  /// <summary>
  /// True when the wrapped appearance is named HorzLine or VertLine. It selects the Use flags and
  /// the default back colour.
  /// </summary>
  private bool Border;
  public ExportStyle(AppearanceObject styleObject)
  {
    this.styleObj = styleObject;
    DefineBorderProperty();
  }

  

  #region Public properties

  public string Name
  {
    get {return styleObj.Name;}
  }

  public Color BackColor
  {
    // An empty back colour reads as white for normal styles and as the system control colour for
    // border styles.
    get{ return (styleObj.BackColor.IsEmpty ? DefaultColor() : styleObj.BackColor); }
    set{ styleObj.BackColor=value; }
  }

  public Color ForeColor
  {
    get{ return (styleObj.ForeColor.IsEmpty ? Color.Black : styleObj.ForeColor); }
    set{ styleObj.ForeColor = value; }
  }

  public Font Font
  {
    get{ return styleObj.Font; }
    set{ styleObj.Font = value; }
  }

  public HorzAlignment HorzAlignment
  {
    get{ return styleObj.HAlignment; }
    set{ styleObj.TextOptions.HAlignment = value; }
  }

  public string FontOptions
  {
    // Gives the name, the size rounded to whole points and the style flags in braces. For example,
    // 8.25-point bold italic yields 8 and {Bold, Italic}.
    get {return string.Format("{0}; {1}; {{{2}}}",
           Font.Name, Math.Round(Font.SizeInPoints), Enum.Format(typeof(FontStyle), Font.Style, "G"));}
  }

  public bool IsBorderStyle 
  {
    get {return Border;}
  }

  #endregion

  #region Public methodes
  /// <summary>
  /// Goes through the getters, so empty colours on the source arrive as their concrete defaults.
  /// </summary>
  public void Assign(ExportStyle style)
  {
    BackColor = style.BackColor;
    ForeColor = style.ForeColor;
    Font = style.Font;
    HorzAlignment = style.HorzAlignment;
  }

  public void LoadFromXml(XmlTextReader reader)
  {
    if (reader.Name != "Style")
      throw new ArgumentException("Subitem of 'Styles' element must be 'Style'");
    try
    {
      // Colours are read as hex ARGB as WriteXml writes them. White is written as FFFFFFFF, parses
      // to -1, and Color.FromArgb(-1) gives white again.
      BackColor = Color.FromArgb(Int32.Parse(reader.GetAttribute("bgcolor"),NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowHexSpecifier));
      ForeColor = Color.FromArgb(Int32.Parse(reader.GetAttribute("frcolor"),NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowHexSpecifier));
      HorzAlignment = (HorzAlignment)Enum.Parse(typeof(HorzAlignment), reader.GetAttribute("align"));
      if (!reader.Read() || reader.Name != "Font")
        throw new ArgumentException("Subitem of 'Style' element must be 'Font'");
      // Commas become dots so that sizes written with a comma decimal separator still parse under
      // the invariant culture.
      string size = reader.GetAttribute("size").Replace(',','.');
      WinUtils.FixFPU();
      Font = new System.Drawing.Font(reader.GetAttribute("name"),
                          (float)Single.Parse(size, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat),
                          (FontStyle)Enum.Parse(typeof(FontStyle),reader.GetAttribute("style")),
                          GraphicsUnit.Point);
      // Moves past the Font element, so the caller's next Read reaches the next sibling. Any
      // failure above is rethrown as one ArgumentException.
      reader.Read();
    }
    catch (Exception exc)
    {
      throw new ArgumentException("Invalid content of 'Style' element", exc);
    }
  }

  public void WriteXml(XmlTextWriter writer)
  {
    writer.WriteStartElement("Style");
    writer.WriteAttributeString("name", Name);
    // The name attribute is written but not read back, so loading matches styles by position only.
    writer.WriteAttributeString("bgcolor", BackColor.ToArgb().ToString("X"));
    writer.WriteAttributeString("frcolor", ForeColor.ToArgb().ToString("X"));
    writer.WriteAttributeString("align", Enum.Format(typeof(HorzAlignment), HorzAlignment,"G"));
    writer.WriteStartElement("Font");
    writer.WriteAttributeString("name", Font.Name);
    writer.WriteAttributeString("style", Enum.Format(typeof(FontStyle), Font.Style, "G"));
    writer.WriteAttributeString("size", Font.SizeInPoints.ToString("G", CultureInfo.InvariantCulture.NumberFormat));
    writer.WriteEndElement();
    writer.WriteEndElement();

    writer.Flush();
  }
  #endregion

  #region Private methodes
  private void DefineBorderProperty()
  {
    // Border styles use only the border colour. Other styles use back colour, font, fore colour
    // and text options. Images are off for both.
    Border = (styleObj.Name == "HorzLine" || styleObj.Name == "VertLine");
    if (Border)
    {
      styleObj.Options.UseBackColor = false;
      styleObj.Options.UseBorderColor = true;
      styleObj.Options.UseFont = false;
      styleObj.Options.UseForeColor = false;
      styleObj.Options.UseImage = false;
      styleObj.Options.UseTextOptions = false;
    }
    else
    {
      styleObj.Options.UseBackColor = true;
      styleObj.Options.UseBorderColor = false;
      styleObj.Options.UseFont = true;
      styleObj.Options.UseForeColor = true;
      styleObj.Options.UseImage = false;
      styleObj.Options.UseTextOptions = true;
    }
  }
  
  private Color DefaultColor()
  {
    return (!Border) ? Color.White : SystemColors.Control;
  }
  #endregion
}
}
