/*
 * Collects the editable export styles of a GridView or a CardView into a fixed, ordered array and
 * saves or loads them by position under a Styles element. For a grid, the VertLine appearance is
 * kept apart from the array. It is not written to XML, and SyncBorderStyles sets it from the last
 * array entry, HorzLine. For any other view type the array stays null.
 */
namespace JallaRel.DbTools.Wizards.DataExport
{
using System;
using System.Xml;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Card;


public class ExportStyles
{
  private ExportStyle[] styles = null;
  private ExportStyle borders = null;
  public ExportStyles(ColumnView view)
  {
    CopyStylesFrom(view);
  }

  #region Public methodes

  public object[] GetNames()
  {
    if (styles != null && styles.Length > 0)
    {
      object[] ar = new object[styles.Length];
      // Copies all names but the last. The last slot is labelled "Borders", so for a grid HorzLine
      // shows as "Borders".
      for (int i = 0, j = ar.Length - 1; i < j; i++)
        ar[i] = styles[i].Name;
      ar[ar.Length-1]="Borders";
      return ar;
    }
    return null;
  }

  /// <summary>
  /// Only grid views set borders. Copying the last style onto VertLine keeps both line colours the
  /// same.
  /// </summary>
  public void SyncBorderStyles()
  {
    if (borders!=null)
      borders.Assign(styles[styles.Length-1]);
  }

  public ExportStyle this[int index]
  {
    get
    {
      // An out-of-range index returns null instead of throwing.
      if (index >= 0 && index < styles.Length)
        return styles[index];
      else
        return null;
    }
  }

  public void LoadFromXml(XmlTextReader reader)
  {
    if (!reader.Read() || reader.Name != "Styles")
      throw new ArgumentException("Third subitem of Root element must be 'Styles'");
    int i = -1;
    while (reader.Read() && reader.NodeType!= XmlNodeType.EndElement)
    {
      // Style elements are matched to the array by order. Extra elements stop the loop and go
      // unread, and if there are fewer, the remaining styles keep their current values.
      if (++i >= styles.Length)
        break;
      ExportStyle style = styles[i];
      style.LoadFromXml(reader);
    }
  }

  public void WriteXml(XmlTextWriter writer)
  {
    writer.WriteStartElement("Styles");
    for (int i = 0; i < styles.Length; i++)
      styles[i].WriteXml(writer);
    writer.WriteEndElement();
  }
  #endregion

  #region Private methodes

  private void CopyStylesFrom(ColumnView view)
  {
    if (view is GridView)
    {
      styles = new ExportStyle[5] { 
                                    new ExportStyle(((GridView)view).Appearance.HeaderPanel),
                                    new ExportStyle(((GridView)view).Appearance.Row),
                                    new ExportStyle(((GridView)view).Appearance.GroupRow),
                                    new ExportStyle(((GridView)view).Appearance.GroupButton),
                                    new ExportStyle(((GridView)view).Appearance.HorzLine)};
      // Turning off odd and even row appearances lets every data row take the Row style.
      borders = new ExportStyle(((GridView)view).Appearance.VertLine);

      ((GridView)view).OptionsView.EnableAppearanceOddRow = false;
      ((GridView)view).OptionsView.EnableAppearanceEvenRow = false;
    }
    else if (view is CardView)
    {
      styles = new ExportStyle[4]{
                                                new ExportStyle(((CardView)view).Appearance.FieldCaption),
                                                new ExportStyle(((CardView)view).Appearance.FieldValue),
                                                new ExportStyle(((CardView)view).Appearance.CardCaption),
                                                new ExportStyle(((CardView)view).Appearance.EmptySpace)};
    }
  }
  #endregion
}
}
