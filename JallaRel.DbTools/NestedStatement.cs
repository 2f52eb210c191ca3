/*
 * Describes one nested SQL statement read from an XML element: a start keyword followed by a chain
 * of enclosing keywords, plus the set of tokens that end the statement. The shared Comparer orders
 * these descriptions against each other, and it also accepts a syntax node as its second argument,
 * matching the node's first token and those of its ancestors against the chain.
 */
using System;
using System.Collections;
using System.Xml;
using QWhale.Common;
using QWhale.Syntax;

namespace JallaRel.DbTools
{
  public class NestedStatement
  {
    #region Constants

    private const string nodeEnd    = "end";
    private const string nodeParent = "parent";
    private const string nodeStart  = "start";

    #endregion

    #region Fields

    private int[] parent = null;
    private int[] termn = null;

    #endregion

    public static IComparer Comparer = new NestedStatementComparer();

    private class NestedStatementComparer : IComparer
    {
      public int Compare(object x, object y)
      {
        NestedStatement nst = x as NestedStatement;
        return nst.Compare(y);
      }
    }

    #region Constructors

    public NestedStatement(XmlTextReader reader)
    {
      string[] contents = reader.GetAttribute(nodeParent).Split(' ');
      // Slot 0 holds the start keyword and the later slots hold the parent attribute's
      // space-separated words in order, so parent "a b" gives three entries; each word has to be a
      // known keyword for the int cast to succeed.
      parent = new int[contents.Length + 1];
      int index = 0;
      parent[index] = (int)SqlKeywords.Keywords[reader.GetAttribute(nodeStart)];
      foreach (string str in contents)
        parent[++index] = (int)SqlKeywords.Keywords[str];

      contents = reader.GetAttribute(nodeEnd).Split(' ');
      termn = new int[contents.Length];
      index = 0;
      foreach (string str in contents)
      {
        // A word whose first character is a delimiter is taken as that delimiter; otherwise the
        // whole word is looked up as a keyword.
        object keyword = SqlKeywords.Delimiters[str[0]];
        if (keyword == null)
          keyword = SqlKeywords.Keywords[str];
        termn[index++] = (int)keyword;
      }
      // Sorted so that CheckEnd can binary-search it.
      Array.Sort(termn);
    }
    public bool CheckEnd(int token)
    {
      return Array.BinarySearch(termn, token) > -1;
    }

    #endregion

    #region Comparison

    private int Compare(object obj)
    {
      if (obj is NestedStatement)
        return Compare((NestedStatement)obj);
      return Compare(obj as SqlSyntaxNode);
    }
    private int Compare(NestedStatement other)
    {
      int index = 0, ret = 0;
      // Compares entry by entry up to the shorter length, so two chains that match over that
      // prefix compare as equal.
      for (; ret == 0 && index < parent.Length && index < other.parent.Length; index++)
        ret = parent[index] - other.parent[index];
      return ret;
    }
    private int Compare(SqlSyntaxNode node)
    {
      int index = 0, ret = 0;
      for (; node != null && index < parent.Length; 
        node = ((SyntaxNode)node).Parent as SqlSyntaxNode)
      {
        // parent[0] is matched against the node itself and each later entry against the next
        // ancestor; the loop stops at the first difference, after the last entry, or when the
        // ancestors run out.
        ret = parent[index++] - node.FirstToken;
        if (ret != 0 || index == parent.Length)
          return ret;
      }
      return ret;
    }

    #endregion
  }
}
