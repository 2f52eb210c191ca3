/*
 * Backs a two-list navigation bar over SQL text. List 0 holds the types found by the parser's
 * local completion provider, and list 1 holds the members of the type that encloses the
 * synchronized text position. Each reparse rebuilds the type list and raises SynchRequired, and
 * Synchronize then stores a position and marks both selections as unresolved. Selections are
 * resolved lazily, on the first query after Synchronize, by walking up the syntax tree from the
 * node at that position, and the result is cached until the next Synchronize. Item queries go
 * through GetSelectedIndex, so the member list is built before it is read.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Runtime.CompilerServices;
using QWhale.Common;
using QWhale.Editor;
using QWhale.Syntax;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.IntelliSense;

namespace JallaRel.DbTools
{
  internal class CodeNavigationBar : ICodeNavigationBar
  {
    #region Fields

    private SqlSyntaxParser parser = null;
    private DbListMemberCollection types = null;
    private DbListMemberCollection members = null;
    private ArrayList scope = new ArrayList();
    private Point syncPoint;

    /// <summary>
    /// -2 means not yet resolved since the last Synchronize, and -1 means resolved with no match;
    /// Synchronize resets both indices to -2 together.
    /// </summary>
    private int typeIndex = -2;
    private int memberIndex = -2;
    
    #endregion

    #region Events

    private EventHandler evSynchRequired;
    public event EventHandler SynchRequired
    {
      // Adding and removing handlers is serialized on this instance.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { evSynchRequired += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { evSynchRequired -= value; }
    }

    #endregion

    public CodeNavigationBar(SqlSyntaxParser parser)
    {
      this.parser = parser;
      parser.TextReparsed += new EventHandler(OnTextReparsed);
    }

    public void Dispose()
    {
      if (parser != null)
      {
        // Removal works because a new delegate for the same target and method compares equal to
        // the one that was added.
        parser.TextReparsed -= new EventHandler(OnTextReparsed);
        parser = null;
      }
      if (scope != null)
      {
        scope.Clear();
        scope = null;
      }

      types = null;
      members = null;
    }

    public ImageList ImageList
    {
      get { return CompletionHelper.ImageList; }
    }

    public ICodeSyntaxParser Parser
    {
      get { return parser; }
    }

    public void Synchronize(Point posInText)
    {
      if (parser == null)
        return;

      syncPoint = posInText;
      typeIndex = memberIndex = -2;
      // scope is refilled by LocateType on the next query.
      scope.Clear();
    }

    public int GetItemsNumber(int combo)
    {
      DbListMemberCollection mbrList = GetListMember(combo);
      return mbrList == null ? 0 : mbrList.Count;
    }
    
    public int GetSelectedIndex(int combo)
    {
      if (combo == 0)
      {
        LocateType();
        return typeIndex;
      }
      else if (combo == 1)
      {
        LocateMember();
        return memberIndex;
      }
      return -1;
    }

    public string GetItemText(int combo, int item)
    {
      CodeCompletion cmplt = GetListMember(combo, item);
      return cmplt == null ? string.Empty : cmplt.Name + cmplt.ParamText;
    }

    public int GetItemImageIndex(int combo, int item)
    {
      CodeCompletion cmplt = GetListMember(combo, item);
      return cmplt == null ? -1 : cmplt.ImageIndex;
    }

    public Rectangle GetItemTextSpan(int combo, int item)
    {
      Rectangle span = new Rectangle();
      CodeCompletion cmplt = GetListMember(combo, item);
      if (cmplt != null)
      {
        ISyntaxNode node = cmplt.SyntaxNode as ISyntaxNode;
        if (node != null)
        {
          span.Location = node.Range.StartPoint;
          Point end = node.Range.EndPoint;
          // Width and height are the column and line differences of the node's range, so start
          // (2,5) and end (10,7) give width 8 and height 2; without a syntax node only the
          // location is set and the size stays zero.
          span.Width = end.X - span.X;
          span.Height = end.Y - span.Y;
        }
        else
          span.Location = cmplt.Position;
      }
      return span;
    }

    private DbListMemberCollection GetListMember(int combo)
    {
      return combo == 0 ? types : combo == 1 ? members : null;
    }

    private CodeCompletion GetListMember(int combo, int item)
    {
      // Called for its side effect: resolving the type selection also fills members, which is null
      // until then.
      GetSelectedIndex(combo);
      DbListMemberCollection mbrList = GetListMember(combo);
      if (mbrList == null || item < 0 || item >= mbrList.Count)
        return null;

      return mbrList[item] as CodeCompletion;
    }

    private void LocateType()
    {
      if (typeIndex != -2)
        return;

      SqlSyntaxNode node = (SqlSyntaxNode)parser.FindNode(syncPoint, false);
      if (node != null)
      {
        // Climbs until the parent is the root, or until the node is a Function node with a
        // completion, collecting Definition and Block ancestors into scope innermost first for
        // LocateMember.
        while (node != null && 
          node.Parent != null && node.Parent.NodeType != (int)SqlNodeType.Root &&
          !(SqlNodeType.Equals(node.NodeType, SqlNodeType.Function) && node.Completion != null))
        {
          if (SqlNodeType.Equals(node.NodeType, SqlNodeType.Definition, SqlNodeType.Block))
            scope.Add(node);
          node = (SqlSyntaxNode)node.Parent;
        }
        members = null;
        if (node.Completion != null)
        {
          // If the completion is not in the type list, IndexOf yields -1 and members stays null.
          typeIndex = types.IndexOf(node.Completion);
          if (typeIndex >= 0)
            members = types[typeIndex].Members as DbListMemberCollection;
          return;
        }
      }
      else
      {
        members = null;
        if (scope != null) scope.Clear();
      }
      // Reached when no node is at the position or when the top node reached has no completion.
      typeIndex = -1;
    }

    private void LocateMember()
    {
      if (memberIndex != -2)
        return;

      LocateType();
      memberIndex = -1;
      if (members != null)
      {
        // The first and innermost scope node whose completion is in the member list sets the
        // selection.
        foreach (SqlSyntaxNode node in scope)
        {
          if (node.Completion != null &&
            (memberIndex = members.IndexOf(node.Completion)) >= 0)
            break;
        }
      }
    }

    private void OnSynchRequired()
    {
      if (evSynchRequired != null)
        evSynchRequired(this, EventArgs.Empty);
    }

    private void OnTextReparsed(object sender, EventArgs e)
    {
      if (parser == null)
        return;

      IDbCompletionProvider provider = parser.LocalCompletionProvider;
      if (provider == null)
        return;

      // The cached selection indices are not cleared here; only Synchronize clears them.
      types = provider.Search("*", 0xFFFFFFE7FF80L, false) as DbListMemberCollection;
      if (types != null)
      {
        // Walking backwards keeps the indices still to be visited valid as entries are removed.
        for (int index = types.Count - 1; index >= 0; index--)
        {
          if (types[index].Type == 0x4000L && types[index].SyntaxNode == null)
            types.Remove(types[index]);
        }
      }

      OnSynchRequired();
    }
  }
}
