using System;
using System.Collections;
using System.Drawing;
using QWhale.Syntax;
using JallaRel.DbTools.IntelliSense;

namespace JallaRel.DbTools
{
  #region Class SqlSyntaxNode

  /// <summary>
  /// A node of the SQL syntax tree: a statement, block or expression with its first token, the
  /// completion it declares and the names (local completions) visible inside it.
  /// </summary>
  public class SqlSyntaxNode : SyntaxNode
  {
    #region Fields

    private int firstToken = -1;
    private int stackIndex;
    private ICodeCompletion completion;
    private Hashtable localCompletions = new Hashtable();
    private string currentDatabase;
    private ArrayList memberOwners;

    #endregion

    #region Properties

    public int FirstToken
    {
      get { return firstToken; }
      set { firstToken = value; }
    }

    /// <summary>
    /// A number unique among the nodes of one parse.
    /// </summary>
    public int StackIndex
    {
      get { return stackIndex; }
      set { stackIndex = value; }
    }

    /// <summary>
    /// The object this node declares (a routine, a cursor, a table...).
    /// </summary>
    public ICodeCompletion Completion
    {
      get { return completion; }
      set
      {
        completion = value;
        CodeCompletion cc = value as CodeCompletion;
        if (cc != null && cc.SyntaxNode == null)
          cc.SyntaxNode = this;
      }
    }

    /// <summary>
    /// Names declared inside the node, by completion type (long) to a DbListMemberCollection.
    /// </summary>
    public Hashtable LocalCompletions
    {
      get { return localCompletions; }
    }

    public string CurrentDatabase
    {
      get { return currentDatabase; }
      set { currentDatabase = value; }
    }

    /// <summary>
    /// A nested SELECT inside another statement.
    /// </summary>
    public bool IsSubQueryNode
    {
      get
      {
        SqlSyntaxNode parent = Parent as SqlSyntaxNode;
        return parent != null && !SqlNodeType.Equals(parent.NodeType, SqlNodeType.Root, SqlNodeType.Block) &&
          firstToken != SqlKeywords.Begin;
      }
    }

    /// <summary>
    /// Tables whose columns are members of this statement (targets of INSERT, FROM...).
    /// </summary>
    public IList MemberOwners
    {
      get { return memberOwners; }
    }

    #endregion

    #region Methods

    public void AddLocalCompletion(CodeCompletion completion)
    {
      if (localCompletions == null)
        localCompletions = new Hashtable();
      DbListMemberCollection list = localCompletions[completion.Type] as DbListMemberCollection;
      if (list == null)
      {
        list = new DbListMemberCollection();
        localCompletions[completion.Type] = list;
      }
      list.Add(completion);
    }

    public void ClearLocalCompletions()
    {
      localCompletions = new Hashtable();
      memberOwners = null;
    }

    public void AddMemberOwner(string owner)
    {
      if (memberOwners == null)
        memberOwners = new ArrayList();
      if (!memberOwners.Contains(owner))
        memberOwners.Add(owner);
    }

    /// <summary>
    /// Adds the local completions of this node and of its parents whose type is within types.
    /// </summary>
    public void GetCodeCompletions(IList members, long types)
    {
      for (SqlSyntaxNode node = this; node != null; node = node.Parent as SqlSyntaxNode)
      {
        if (node.localCompletions == null)
          continue;
        foreach (DictionaryEntry entry in node.localCompletions)
        {
          if (((long)entry.Key & types) == 0)
            continue;
          foreach (object item in (IEnumerable)entry.Value)
            if (!members.Contains(item))
              members.Add(item);
        }
      }
    }

    public override string ToString()
    {
      return Name;
    }

    #endregion
  }

  #endregion
}
