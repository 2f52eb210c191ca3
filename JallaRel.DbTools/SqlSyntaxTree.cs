using System;
using System.Collections;
using QWhale.Common;
using QWhale.Syntax;

namespace JallaRel.DbTools
{
  #region Class SqlSyntaxTree

  /// <summary>
  /// The syntax tree of one SQL text, with the moniker of the document it belongs to and the
  /// range the last reparse had to update.
  /// </summary>
  public class SqlSyntaxTree : SyntaxTree
  {
    private string documentMoniker;
    private IRange updateRange;
    private ArrayList currentDatabases = new ArrayList();

    public SqlSyntaxTree(SqlSyntaxNode root, string documentMoniker) : base(root)
    {
      this.documentMoniker = documentMoniker;
    }

    public string DocumentMoniker
    {
      get { return documentMoniker; }
      set { documentMoniker = value; }
    }

    /// <summary>
    /// The text range that changed in the last parse; null after a full parse.
    /// </summary>
    public IRange UpdateRange
    {
      get { return updateRange; }
      set { updateRange = value; }
    }

    /// <summary>
    /// Stack indexes of the USE statements, in text order.
    /// </summary>
    public IList CurrentDatabases
    {
      get { return currentDatabases; }
    }

    public void AddCurrentDatabase(int stackIndex)
    {
      currentDatabases.Add(stackIndex);
    }
  }

  #endregion
}
