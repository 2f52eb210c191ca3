/*
 * Builds collapsed-outline text for SQL syntax nodes while the parser runs. One root instance
 * keeps a table, keyed by stack index, of per-node instances for the nodes that qualify. Start
 * adds an entry when a node opens, ProcessToken advances every pending entry on each token, and
 * Finish drops a node's entry when it closes. After a few tokens, or once the parser has moved
 * past the node's first line, the text from the node's start up to a recorded end point is stored
 * on the node as an outline attribute with "..." appended.
 */
using System;
using System.Collections;
using System.Drawing;
using QWhale.Syntax;

namespace JallaRel.DbTools
{
  public class OutlineInfo
  {
    #region Constants

    private const SyntaxNodeOptions OutlineOption = (SyntaxNodeOptions)8;

    #endregion

    #region Fields

    private Hashtable nodes = null;
    private SqlSyntaxNode node = null;
    /// <summary>
    /// Starts at 1, so the end point is first taken at the second token processed after Start.
    /// </summary>
    private int tokenCount = 1;
    private Point endPoint = Point.Empty;
    private bool ready = false;

    #endregion

    #region Constructors

    public OutlineInfo()
    {
      nodes = new Hashtable();
    }

    private OutlineInfo(SqlSyntaxNode node)
    {
      this.node = node;
    }

    #endregion

    public void Start(SqlSyntaxNode node)
    {
      if (CanOutline(node))
        nodes.Add(node.StackIndex, new OutlineInfo(node));
    }

    internal void ProcessToken(SqlSyntaxParser parser)
    {
      int token = parser.Token;
      // Tokens 5 and 10 are skipped and do not count toward the token limits.
      if (nodes.Count == 0 || token == 5 || token == 10)
        return;

      int finished = -1;
      foreach (OutlineInfo info in nodes.Values)
      {
        bool nextLine = info.node.Position.Y < parser.TokenPosition.Y;
        // nextLine is true once the current token lies below the node's first line.
        if (++info.tokenCount == 3 || nextLine)
          info.endPoint = parser.CurrentTokenEndPoint;
        if (info.ready || nextLine)
          finished = info.SetOutlineText(parser.Strings[info.node.Range.StartPoint.Y]);
        // ready lags by one token: after tokenCount passes 4, the next processed token writes the
        // text.
        info.ready = info.tokenCount > 4;
      }
      // A Hashtable cannot change during enumeration, so the removal is done after the loop, for
      // the last entry finished in this pass.
      if (finished > -1)
        nodes.Remove(finished);
    }

    public void Finish(SqlSyntaxNode node)
    {
      // Removing a key that was never added leaves the Hashtable unchanged.
      if (node.NodeType != (int)SqlNodeType.Root)
        nodes.Remove(node.StackIndex);
    }

    private bool CanOutline(SqlSyntaxNode node)
    {
      int token = node.FirstToken;
      bool parentIsRoot = SqlNodeType.Equals(node.Parent.NodeType, SqlNodeType.Root);

      bool allowed = token != 3 && (token != 4 || parentIsRoot) && node.FirstToken != 14 &&
        !SqlNodeType.Equals(node.NodeType, 8);
      if (allowed)
      {
        ISyntaxNode parent = node.Parent;
        // The node is accepted only if no ancestor up to the root has node type 3.
        while (parent.NodeType != (int)SqlNodeType.Root && !SqlNodeType.Equals(parent.NodeType, 3))
          parent = parent.Parent;
        allowed = parent.NodeType == (int)SqlNodeType.Root;
      }
      if (!allowed)
        return false;

      // The node keeps this flag once it passes the first filter, even if it is rejected below.
      node.NodeType |= 0x40000;

      allowed = false;
      if (SqlSyntaxScheme.Instance.AllowOutline(token) &&
        (!SqlKeywords.IsCompound(token) || token == 48234636 || (token == 14680304 && SqlKeywords.IsCompound(token))) &&
        (!SqlNodeType.Equals(node.NodeType, SqlNodeType.Definition) || SqlKeywords.IsObject(node.FirstToken)) &&
        (token != 48234636 || SqlNodeType.Equals(node.Parent.NodeType, 3, SqlNodeType.Root)))
      {
        if (SqlNodeType.Equals(node.Parent.NodeType, 3))
          allowed = SqlKeywords.IsStatement(token) && token != 31588953;
        else
          allowed = true;
      }
      if (!allowed)
        return false;

      // Tokens 4 and 10 get the outline option at once and are not tracked; only nodes that reach
      // the true return are tracked by Start.
      if (token == 4 || token == 10)
        node.Options |= OutlineOption;
      else if (token != 31457489 && !SqlKeywords.IsObject(token))
        return true;
      return false;
    }

    private int SetOutlineText(string line)
    {
      // On a single line, start column 4 and end column 20 keep 16 characters; otherwise the line
      // is kept from the start column to its end.
      if (node.Range.StartPoint.Y == endPoint.Y)
        line = line.Substring(node.Range.StartPoint.X, endPoint.X - node.Range.StartPoint.X);
      else if (node.Range.StartPoint.X > 0)
        line = line.Substring(node.Range.StartPoint.X);

      node.AddAttribute(new SyntaxAttribute(Point.Empty, SyntaxConsts.OutlineText, line + "..."));
      node.Options |= OutlineOption;
      // Returning the stack index lets ProcessToken remove this node's entry.
      return node.StackIndex;
    }
  }
}
