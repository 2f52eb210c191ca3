/*
 * Builds a tree of completion contexts once from an embedded XML resource, then walks that tree
 * token by token to decide which completion list the SQL editor offers. The static constructor
 * creates the root and loads three things: the keyword groups, reusable common contexts and the
 * context tree itself. The static tables used only while loading are then set to null. At edit
 * time GetNextContext moves from the current context to a parent on end signs or to a child on
 * start signs, ProcessToken tracks progress toward required content, and GetCompletions fills a
 * member list from keywords, end signs and syntax-node members filtered by completion sets. The
 * nesting level, the compound-list stack and CompletionInfo are static, so every walk reads and
 * changes the same values.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Xml;
using QWhale.Syntax;

namespace JallaRel.DbTools.IntelliSense
{
  /// <summary>
  /// Each instance is one node of the context tree. It holds configuration read from XML (start and
  /// end signs, keywords, completion sets, children, a required and a nested sub-context) and
  /// per-walk state that Start resets. Clone copies the configuration and rebuilds the children, so
  /// one common context can be placed under several owners.
  /// </summary>
  public class CompletionContext: ICloneable
  {
    #region Constants

    /// <summary>
    /// The name of keywords group, used for building expressions by <see cref="CompletionContext"/>.
    /// </summary>
    public const string BuiltInTypesGroup = "BuiltInTypes";

    /// <summary>
    /// The name of a context matched with Identifier token.
    /// </summary>
    public const string IdentifierTag = "Identifier";

    /// <summary>
    /// The name of keywords group, used for building expressions by <see cref="CompletionContext"/>.
    /// </summary>
    public const string ParentSignsGroup = "ParentSigns";

    /// <summary>
    /// The name of keywords group that contains parent keywords.
    /// </summary>
    public const string ParentKeywords = "ParentKeywords";

    /// <summary>
    /// The name of keywords group, used for building expressions by <see cref="CompletionContext"/>.
    /// </summary>
    public const string ProgramStatements = "ProgramStatements";

    /// <summary>
    /// The name of keywords group, used for building expressions by <see cref="CompletionContext"/>.
    /// </summary>
    public const string RoutineStatements = "RoutineStatements";

    /// <summary>
    /// The private constants are element and attribute names looked up in the resource document, so
    /// changing one must be matched in that document.
    /// </summary>
    private const string activate = "activate";
    private const string any = "any";
    private const string common = "common";
    private const string commonContexts = "CommonContexts";
    private const string compound = "compound";
    private const string contextTag = "Context";
    private const string crossLink = "CrossLink";
    private const string end = "end";
    private const string ends = "ends";
    private const string exclude = "exclude";
    private const string first = "first";
    private const string follow = "follow";
    private const string identical = "identical";
    private const string keep = "keep";
    private const string keywords = "keywords";
    private const string keywordsTag = "Keywords";
    private const string keywordsGroupTag = "KeywordGroup";
    private const string keywordsGroupsTag = "KeywordGroups";
    private const string local = "local";
    private const string merge = "merge";
    private const string mode = "mode";
    private const string modify = "modify";
    private const string name = "name";
    private const string nestedTag = "Nested";
    private const string objects = "objects";
    private const string objectsTag = "Objects";
    private const string optional = "optional";
    private const string preceding = "preceding";
    private const string programBody = "ProgramBody";
    private const string required = "required";
    private const string requiedTag = "Required";
    private const string returnTag = "return";
    private const string rootTag = "Root";
    private const string start = "start";
    private const string separator = "separator";
    private const string source = "source";
    private const string sub = "sub";
    private const string tokenTag = "token";
    private const string usingTag = "using";

    #endregion Constants

    #region Private Fields

    private string name_;
    private CompletionListMode listMode_;
    /// <summary>
    /// Common contexts by name, filled by LoadCommonContexts and read by InsertContext;
    /// LoadContexts sets it to null once loading ends.
    /// </summary>
    private static SortedList contexts_ = null;
    private static CodeCompletionInfo completionInfo_ = null;
    private static CompletionContext root_;
    /// <summary>
    /// The context named by programBody; Find falls back to its children for compound contexts that
    /// have none of their own.
    /// </summary>
    private static CompletionContext programContext_ = null;
    /// <summary>
    /// Keyword groups other than the four fixed names, keyed by the group's name attribute; like
    /// contexts_, it only exists during loading.
    /// </summary>
    private static Hashtable listRepository_ = null;
    private static DbListMemberCollection builtInTypes_ = null;
    private static DbListMemberCollection statements_ = null;
    private static DbListMemberCollection routineStatements_ = null;
    /// <summary>
    /// Compound contexts entered so far, with curListContext_ as the top; SetParentContext returns
    /// to that top context on a statement delimiter.
    /// </summary>
    private static Stack currentListsStack_ = null;
    private static CompletionContext curListContext_ = null;
    /// <summary>
    /// Nesting depth shared by all contexts: GetNextContext adds one after token 100 and removes
    /// one before handling token 101.
    /// </summary>
    private static int nestedLevel_ = 0;
    /// <summary>
    /// Index 0 holds the set from the Objects element text, index 1 from its local attribute and
    /// index 2 from its sub attribute, each built by ORing CompletionType values.
    /// </summary>
    private long[]            completionSets_   = new long[3];
    private ArrayList         children_         = null;
    /// <summary>
    /// Two slots indexed by the integer value of an ActivateMode, filled by
    /// InsertContext(CompletionContext) and read by GetContext; ByStartSigns contexts are never
    /// stored.
    /// </summary>
    private CompletionContext[]       relatedContexts_  = null;
    /// <summary>
    /// Maps the first token of each start sign of an Identifier child element to that child, used
    /// by ProcessMultiContexts.
    /// </summary>
    private Hashtable         multiContexts_    = null;
    private CompletionContext requiredContext_  = null;
    private CompletionContext nested_           = null;
    private DbListMemberCollection    members_          = null;
    /// <summary>
    /// Sorted token ids of keywords marked preceding; each one seen after the start raises
    /// contentCount_, so it is not counted as content.
    /// </summary>
    private int[]             contentAvailable_ = null;
    /// <summary>
    /// Sorted token ids from the separator attribute; IsStart restarts the context when one of them
    /// arrives.
    /// </summary>
    private int[]             followTokens_     = null;
    /// <summary>
    /// Sorted token ids from the keep attribute; an end sign found here does not end the context
    /// and is not passed to the parent either.
    /// </summary>
    private int[]             keepedEnds_       = null;
    /// <summary>
    /// Sorted token ids and token kinds from a Required element, checked by
    /// ProcessContentTokenAfter.
    /// </summary>
    private int[]             contentRequired_  = null;
    private ContextRangeSigns starts_           = null;
    private ContextRangeSigns ends_             = null;
    private bool              compound_         = false;
    private bool              hasRequired_      = false;
    private bool              noAutoMatching_   = false;
    private bool              optional_         = false;
    private bool              required_         = false;
    private ActivateMode      activateMode_     = ActivateMode.ByStartSigns;
    /// <summary>
    /// How many parent links SetParentContext climbs when this context ends; the return attribute
    /// sets it, never below one.
    /// </summary>
    private int               mergingCount_     = 1;
    /// <summary>
    /// Null means no word check in Find; an empty string comes from the first attribute and any
    /// other value from follow.
    /// </summary>
    private string            nextWord_         = null;
    /// <summary>
    /// Name of the common context or path this copy was inserted from; ApplySources looks it up.
    /// </summary>
    private string            source_           = null;
    private CompletionContext multiContext_     = null;
    private CompletionContext dynamicContext_   = null;
    /// <summary>
    /// Progress through a multi-token start sign: the sub-token index and level passed by reference
    /// to CheckSign; ClearDynamicBindings resets both.
    /// </summary>
    private int               currentSubToken_  = -1;
    private int               subLevel_         = 0;
    private int               currentToken_     = -1;
    private int               currentMultiToken_ = -1;
    /// <summary>
    /// Value of nestedLevel_ when the context started; IsEnd, ContentEnclosed and GetNextContext
    /// compare the current level against it.
    /// </summary>
    private int               requiredContextNextLevel_ = 0;
    private int               contentCount_     = 0;
    private bool              multiContextObligatory_ = false;
    private bool              multiContextsActive_ = false;
    private bool              contextsMatched_  = false;
    private bool              incompleteList_ = false;
    private bool              programContextMatched_ = false;
    /// <summary>
    /// Waiting while content is still expected, CheckIdentifier while the word count decides,
    /// Matched once satisfied; see ContentRequired.
    /// </summary>
    private RequiredContentState requiredContentState_ = RequiredContentState.Matched;
    /// <summary>
    /// Set to a child's name by that child's Start and reset to empty by this context's own Start;
    /// Find compares it with nextWord_.
    /// </summary>
    private string            requiredName_ = String.Empty;
    /// <summary>
    /// Raw XML of a nested or required map, kept so a context can be rebuilt later by AppendMap or
    /// ParseContextXml.
    /// </summary>
    private string            saveSource_ = null;
    #endregion

    #region Static constructor

    /// <summary>
    /// Runs once, before first use of the class. root_ must exist before LoadContexts, because
    /// top-level Context elements are parsed into it and the Root keyword group sets its members.
    /// An exception while loading makes the type unusable, surfacing as
    /// TypeInitializationException.
    /// </summary>
    static CompletionContext()
    {
      root_ = new CompletionContext();
      LoadContexts();
    }

    #endregion

    #region Static properties

    internal static CodeCompletionInfo CompletionInfo
    {
      get { return completionInfo_; }
      set { completionInfo_ = value; }
    }

    public static CompletionContext Program
    {
      get { return programContext_; }
    }

    public static CompletionContext Root
    {
      get {return root_;}
    }
    #endregion

    #region Static methods

    /// <summary>
    /// A null context resets all static walk state, including nestedLevel_. Non-compound contexts
    /// are ignored, so pushes and pops pair up only for compound ones. Example: entering compound A
    /// and then compound B gives stack [A, B] with B current; leaving B pops back to A; leaving A
    /// empties the stack and sets it to null.
    /// </summary>
    public static void UpdateCurrentList(CompletionContext context, bool next)
    {
      if (context == null)
      {
        curListContext_      = null;
        currentListsStack_   = null;
        nestedLevel_ = 0;
        return;
      }
      if (!context.compound_)
        return;
      if (next)
      {
        curListContext_ = context;
        if (currentListsStack_ == null)
          currentListsStack_ = new Stack();
        currentListsStack_.Push(curListContext_);
      }
      else
      {
        currentListsStack_.Pop();
        curListContext_ = currentListsStack_.Count > 0 ?
                          currentListsStack_.Peek() as CompletionContext :
                          null;
        if (curListContext_ == null)
          currentListsStack_ = null;
      }
    }

    /// <summary>
    /// Four fixed names map to their fields and any other name is looked up in listRepository_,
    /// giving null for unknown names. Most of the tables it reads are set to null at the end of
    /// LoadContexts, so it serves the loading phase.
    /// </summary>
    internal static DbListMemberCollection GetListMembers(string listName)
    {
      if (listName == rootTag)
        return root_.members_;
      if (listName == BuiltInTypesGroup)
        return builtInTypes_;
      if (listName == ProgramStatements)
        return statements_;
      if (listName == RoutineStatements)
        return routineStatements_;
      return listRepository_[listName] as DbListMemberCollection;
    }

    #endregion

    #region Private static methods

    /// <summary>
    /// A plain name is first looked up among the common contexts. A dotted name, or a plain name
    /// not found there, is resolved as a path from the root: "A.B" finds child B of root child A.
    /// The match is cloned under owner by AppendChildren and remembers the name in source_. Returns
    /// null when nothing matches.
    /// </summary>
    private static CompletionContext InsertContext(CompletionContext owner,
                                                   string commonContext)
    {
      CompletionContext context = null;
      string[] locations = commonContext.Split('.');
      if (locations.Length == 1)
        context = contexts_[commonContext] as CompletionContext;
      if (context == null)
        context = Root.Find(locations);
      if (context == null)
        return null;
      context = context.AppendChildren(owner);
      context.source_ = commonContext;
      return context;
    }

    /// <summary>
    /// Sorts the trimmed items so BinarySearch can be used. Each matched item is removed, so one
    /// item removes only one member, and i is stepped back so the member that shifts into the freed
    /// slot is tested next. Example: members [A, B, C] with items " B", "A" sort to [A, B]; A is
    /// removed at index 0, then B at index 0, the item list empties and [C] is left.
    /// </summary>
    private static void Exclude(DbListMemberCollection members, string[] items)
    {
      ArrayList newItems = new ArrayList(items.Length);

      foreach (string item in items)
        newItems.Add(item.Trim());
      newItems.Sort();

      int i = 0;
      while (i < members.Count && newItems.Count > 0)
      {
        CodeCompletion codeCmp = members[i++] as CodeCompletion;
        int j = newItems.BinarySearch(codeCmp.Name);
        if (j > -1)
        {
          members.RemoveAt(i -= 1);
          newItems.RemoveAt(j);
        }
      }
    }

    /// <summary>
    /// Only top-level KeywordGroups, CommonContexts and Context elements are dispatched, and each
    /// handler consumes its whole element. Keyword groups must come before the contexts that name
    /// them in using or merge attributes.
    /// </summary>
    private static void LoadContexts()
    {
      XmlTextReader reader = new XmlTextReader(typeof(CompletionContext).Assembly.GetManifestResourceStream("Documents.IntelliSense.Contexts.xml"));
      // With no resolver, external resources referenced by the document are not fetched.
      reader.XmlResolver = null;
      
      // Dropping whitespace nodes lets GetItems and ParseObjectsElement take an element's text
      // with a single Read.
      reader.WhitespaceHandling = WhitespaceHandling.None;
      reader.MoveToContent();
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Name == keywordsGroupsTag)
            LoadKeywordGroups(reader);
          else
          if (reader.Name == commonContexts)
            LoadCommonContexts(reader);
          else
          if (reader.Name == contextTag)
            root_.ParseContextElement(reader);
        }
      }

      // The loading tables are cleared and set to null here, so anything used at edit time has to
      // live in the context instances.
      contexts_.Clear();
      contexts_ = null;
      listRepository_.Clear();
      listRepository_ = null;
      builtInTypes_.Clear();
      builtInTypes_ = null;
      statements_.Clear();
      statements_ = null;
      routineStatements_.Clear();
      routineStatements_ = null;
    }

    /// <summary>
    /// A Context with a common attribute starts as a clone of an earlier common context of that
    /// name, and its own attributes and children are then parsed over that clone. A base must
    /// therefore appear before the contexts that extend it. A later context with the same name
    /// replaces the stored one. The method returns at the end tag of CommonContexts.
    /// </summary>
    private static void LoadCommonContexts(XmlTextReader reader)
    {
      contexts_ = new SortedList();

      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.EndElement &&
            reader.Name == commonContexts)
          return;
        if (reader.NodeType == XmlNodeType.Element)
          if (reader.Name == contextTag)
          {
            CompletionContext context = null;
            string commonContext = reader.GetAttribute(common);

            if (commonContext == null)
              context = new CompletionContext(null);
            else
              context = (contexts_[commonContext] as CompletionContext).Clone() as CompletionContext;
            context.ParseContextElement(reader);
            contexts_[context.name_] = context;
          }
          else
          if (reader.Name == crossLink)
            LoadCrossLinkContext(reader);
      }
    }

    /// <summary>
    /// Moves past the next node, then reads and discards the inner XML of each following Context
    /// element, so no context is built from a CrossLink.
    /// </summary>
    private static void LoadCrossLinkContext(XmlTextReader reader)
    {
      reader.Read();
      while (reader.NodeType == XmlNodeType.Element &&
             reader.Name == contextTag)
        reader.ReadInnerXml();
    }

    /// <summary>
    /// Handles one KeywordGroup element. For ProgramStatements and RoutineStatements, the exclude
    /// attribute first removes entries from the prebuilt list, and the element's keywords are then
    /// added. The merge attribute names earlier groups whose combined members join the element's
    /// own keywords. The Root group becomes the root's members, and any other name is stored in
    /// listRepository_.
    /// </summary>
    private static void LoadProgramStatement(XmlTextReader reader)
    {
      DbListMemberCollection listMembers = null;
      DbListMemberCollection localMembers = null;
      DbListMemberCollection generalMembers = null;

      string listName = reader.GetAttribute(name);

      if (listName == ProgramStatements)
        listMembers = statements_;
      else
      if (listName == RoutineStatements)
        listMembers = routineStatements_;

      string exclude = null;
      if (listMembers != null)
      {
        exclude = reader.GetAttribute(CompletionContext.exclude);
        if (exclude != null)
          Exclude(listMembers, exclude.Split(','));
      }
      // The exclude variable is reused here to hold the merge attribute's list of group names.
      exclude = reader.GetAttribute(merge);
      if (exclude != null)
        localMembers = FindSeriesList(exclude);
      generalMembers = MakeKeywordList(reader, null);
      if (localMembers != null)
      {
        generalMembers.AddRange(localMembers);
        generalMembers.Sort();
      }

      if (listMembers != null)
      {
        listMembers.AddRange(generalMembers);
        listMembers.Sort();
      }
      if (listName == rootTag)
        root_.members_ = generalMembers;
      else
      {
        if (listMembers == null)
        {
          if (listRepository_ == null)
            listRepository_ = new Hashtable();
          listRepository_[listName] = generalMembers;
        }
      }
    }

    private static void LoadKeywordGroups(XmlTextReader reader)
    {
      // A keyword joins the program statements when every bit of statementFlags is set in its
      // style. It joins the routine statements when those bits and the extra bit are all set, so
      // every routine statement is also a program statement.
      int statementFlags = 10485760;
      int routineStatementFlags = statementFlags | 16777216;

      // The three lists are built from SqlKeywords.Keywords and sorted before the KeywordGroup
      // elements edit them, so those elements can exclude from them or add to them.
      builtInTypes_ = new DbListMemberCollection(false, false);
      statements_ = new DbListMemberCollection(false, false);
      routineStatements_ = new DbListMemberCollection(false, false);
      foreach (DictionaryEntry de in SqlKeywords.Keywords)
      {
        int keyWordStyle = (int) de.Value;

        if (SqlKeywords.IsDataType(keyWordStyle))
          builtInTypes_.Add(new CodeCompletion(null, de.Key.ToString(),
                                               1048576L, null));
        if ((keyWordStyle & statementFlags) == statementFlags)
          statements_.Add(new CodeCompletion(null, de.Key.ToString(), 
                                             64L, null));
        if ((keyWordStyle & routineStatementFlags) == routineStatementFlags)
          routineStatements_.Add(new CodeCompletion(null, de.Key.ToString(), 
                                                    64L, null));
      }
      builtInTypes_.Sort();
      statements_.Sort();
      routineStatements_.Sort();

      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.Element &&
            reader.Name == keywordsGroupTag)
          LoadProgramStatement(reader);
        else
          if (reader.NodeType == XmlNodeType.EndElement &&
              reader.Name == keywordsGroupsTag)
            return;
      }
    }

    /// <summary>
    /// Creates one completion of type 64 for each keyword, with the given qualifier, and sorts
    /// them. A null array gives an empty list rather than null, so callers can AddRange or read
    /// Count without a check.
    /// </summary>
    private static DbListMemberCollection MakeKeywordList(string[] keywords, string qualifier)
    {
      DbListMemberCollection result = new DbListMemberCollection(false, false);

      if (keywords != null)
      {
        foreach(string keyword in keywords)
        {
          CodeCompletion codeCmp = new CodeCompletion(null, keyword,
            64L, null);
          codeCmp.Qualifier = qualifier;
          result.Add(codeCmp);
        }
      }
      result.Sort();
      return result;
    }

    /// <summary>
    /// Reads the keyword list from the text node that follows the current element.
    /// </summary>
    private static DbListMemberCollection MakeKeywordList(XmlTextReader reader, 
                                                           string qualifier)
    {
      string[] keywords = GetItems(reader, ',');
      return MakeKeywordList(keywords, qualifier);
    }

    /// <summary>
    /// Builds a union of the named groups. The first non-empty list is taken whole, and later lists
    /// add only members whose Name is not already present (case-sensitive). Example: "A, B" gives
    /// all of A followed by the members of B whose names are not in A.
    /// </summary>
    private static DbListMemberCollection FindSeriesList(string listOfSubsequent)
    {
      DbListMemberCollection generalMembers = new DbListMemberCollection(false, false);
      string[] listNames = listOfSubsequent.Split(',');
      foreach (string listName in listNames)
      {
         DbListMemberCollection curMembers = GetListMembers(listName.Trim());
         if (generalMembers.Count == 0)
           generalMembers.AddRange(curMembers);
         else
         {
           foreach (CodeCompletion member in curMembers)
           {
             bool found = false;
             foreach (CodeCompletion el in generalMembers)
               if (found = member.Name == el.Name)
                 break;
             if (!found)
               generalMembers.Add(member);
           }
         }
       }

      return generalMembers;
    }

    /// <summary>
    /// Moves the reader onto the next node and splits its text. An element with no text leaves the
    /// reader on a node with an empty value and gives null. Example: " a , b " with ',' gives ["a",
    /// "b"].
    /// </summary>
    private static string[] GetItems(XmlTextReader reader, char delimiter)
    {
      reader.Read();
      if (reader.Value == String.Empty)
        return null;

      string[] items = reader.Value.Trim().Split(delimiter);

      for (int i = 0; i < items.Length; i++)
        items[i] = items[i].Trim();
      return items;
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// True when any of the three completion sets shares a bit with the mask.
    /// </summary>
    public bool EnableParameterInfo
    {
      get
      {
        long flag = 68608L;
        foreach (long cs in completionSets_)
          if ((cs & flag) != 0)
            return true;
        return false;
      }
    }

    public int FirstToken
    {
      // -1 when the context has no start signs.
      get { return starts_ != null ? starts_.FirstToken : -1; }
    }

    public bool IncompleteList
    {
      get { return incompleteList_; }
    }

    /// <summary>
    /// A first token of 1 marks a default context, which Find tries only as a fallback. A context
    /// activated on its parent's start takes default status from that parent.
    /// </summary>
    public bool IsDefault
    {
      get
      {
        return FirstToken == 1 ||
               activateMode_ == ActivateMode.OnParentStart && parentContext_ != null &&
               parentContext_.IsDefault;
      }
    }

    /// <summary>
    /// Precedence: an active multi-context's mode first, then, while content is still required, the
    /// required context's mode (Enabled if there is none), and otherwise this context's own mode.
    /// </summary>
    public CompletionListMode ListMode
    {
      get 
      {
        if (multiContext_ != null)
          return multiContext_.listMode_;
        if (ContentRequired)
        {
          if (requiredContext_ == null)
            return CompletionListMode.Enabled;
          return requiredContext_.listMode_;
        }
        return listMode_;
      }
    }

    public string Name
    {
      get { return name_; }
    }

    public bool NeedDetails
    {
      get
      {
        // While content is required, the required context's sets decide; details are needed when
        // either the local or the sub set is non-zero.
        long[] completionSets = ContentRequired && requiredContext_ != null ?
          requiredContext_.completionSets_ : completionSets_;
        return (completionSets[1] != 0) ||
               (completionSets[2] != 0);
      }
    }

    /// <summary>
    /// Find contexts with the given names.
    /// </summary>
    /// <param name="names">Array of names, from the outer context to the inner one</param>
    /// <param name="results">List that receives the found contexts along the path.
    /// It is cleared if a name is not found.
    /// </param>
    /// <returns>Index of the last found context among the children of its parent, otherwise -1.</returns>
    public int Find(string[] names, ArrayList results)
    {
      int result = -1;

      if (names == null || names.Length == 0)
        return result;

      CompletionContext context = this;
      foreach (string name in names)
      {
        // The index restarts at each level, so only the index at the final level is returned; the
        // first child with a matching name wins.
        result = -1;
         ArrayList list = context.children_;
         context = null;
         foreach (CompletionContext ctx in list)
         {
           result++;
           if (ctx.name_ == name)
           {
             context = ctx;
             break;
           }
         }
         if (context == null)
         {
           results.Clear();
           return -1;
         }
         results.Add(context);
      }
      return result;
    }

    /// <summary>
    /// Find contexts with the given names.
    /// </summary>
    /// <param name="names">Array of names, from the outer context to the inner one</param>
    /// <returns>The target context, in the case of success, otherwise null</returns>
    public CompletionContext Find(string[] names)
    {
      ArrayList path = new ArrayList();
      int result = Find(names, path);

      if (result <= -1)
        return null;
      return path[path.Count - 1] as CompletionContext;
    }

    /// <summary>
    /// Find context by token.
    /// </summary>
    /// <param name="token"></param>
    /// <param name="result">Reference to resulting context</param>
    /// <returns></returns>
    public bool Find(int token, ref CompletionContext result)
    {
      // result starts as this, so an unchanged reference means no child start matched. A partial
      // multi-token match also leaves it unchanged and so returns false. Clearing dynamic bindings
      // before and after keeps this lookup from leaving multi-token progress behind.
      result = this;
      ClearDynamicBindings();
      Find(children_, token, false, false, ref result);
      ClearDynamicBindings();
      return !Object.ReferenceEquals(result, this);
    }
    #endregion

    #region Internal methods for IntelliSense engine

    /// <summary>
    /// Moves the walk by one token. It climbs out through every context whose end sign matches,
    /// popping compound contexts as it leaves them. It then either restarts the reached context on
    /// a follow token or descends into a matching child. For token 101 the climb keeps going until
    /// at least one counted exit has happened and the reached context started at the current level.
    /// For any other token it stops at the first context that does not end.
    /// </summary>
    public CompletionContext GetNextContext(int token)
    {
      // A context just started by its follow token has already consumed that token.
      if (programContextMatched_)
        return this;
      // The level drops before the climb, so IsEnd compares against the level after the closing
      // token.
      if (token == 101)
        nestedLevel_ -= 1;

      int nestedCount = 0;
      CompletionContext prev = this;
      CompletionContext ctx  = this;
      do
      { // loop for parents
        ctx = prev.SetParentContext(token);
        if (Object.ReferenceEquals(ctx, prev))
          break;
        if (prev.requiredContextNextLevel_ <= nestedLevel_)
          nestedCount += 1;
        UpdateCurrentList(prev, false);
        prev = ctx;
      }
      while (token != 101
        || (nestedCount <= 0 || prev.requiredContextNextLevel_ != nestedLevel_));
      // A follow token restarts the reached context. Start overwrites requiredContextNextLevel_
      // with the current level, so the original start level is saved in nestedCount and put back.
      // contextsMatched_ then hides keywords qualified as preceding.
      if (prev.IsStart(token))
      {
        nestedCount = prev.requiredContextNextLevel_;
        prev = prev.Start();
        prev.requiredContextNextLevel_ = nestedCount;
        prev.contextsMatched_ = true;
        if (prev.requiredContext_ != null)
          prev.requiredContext_.contextsMatched_ = true;
        return prev;
      }
      // UpdateCurrentList pushes only compound contexts, so entering a plain child leaves the list
      // stack unchanged.
      ctx = prev.SetChildContext(token);
      if (!Object.ReferenceEquals(ctx, prev))
        UpdateCurrentList(ctx, true);
      if (token == 100)
        nestedLevel_ += 1;
      return ctx;
    }

    /// <summary>
    /// Returns the completion set for the caller's repository lookup and fills members. While
    /// content is still required, the work goes to the required context. A context flagged required
    /// whose content is satisfied offers only its end signs and returns 0. Keywords are added only
    /// when name is empty, and node members are then filtered through GetLocalMembers.
    /// </summary>
    public long GetCompletions(IListMembers members, 
                               SqlSyntaxNode node, 
                               ICodeCompletionRepository repository, ref string name)
    {
      bool parentFound = true;
      long global;
      if (this.ContentRequired)
      {
        // With content required and no required context, the context cannot end yet, so
        // parentFound=false keeps end signs out of the list.
        if (requiredContext_ == null)
          parentFound = false;
        else
        {
          global = requiredContext_.GetCompletions(members, 
                                                     node, 
                                                     repository, 
                                                     ref name);
          incompleteList_ = requiredContext_.incompleteList_;
          return global;
        }
      }
      else
        if (this.required_)
        {
          this.AddCompletions(members, false, true);
          return 0;
        }

      if (name == String.Empty)
        if (multiContext_ != null)
        {
          if (multiContext_.members_ != null)
            multiContext_.AddCompletions(members, true, parentFound);
          else
            if (!multiContext_.noAutoMatching_)
              AddCompletions(members, true, parentFound);
        }
        else
          AddCompletions(members, true, parentFound);
      // A multi-context with a non-zero objects set overrides every other set.
      if (multiContext_ != null && multiContext_.completionSets_[0] != 0)
        return multiContext_.completionSets_[0];
      
      long global2 = 0;
      DbListMemberCollection localMembers = GetLocalMembers(node, ref global2);
      if (localMembers == null || localMembers.Count == 0)
        return global2;
      GetCompletions(members, localMembers, repository as SqlCompletionRepository, ref name, global2);
      return global2;
    }

    /// <summary>
    /// With an empty name, each local member whose type bits all lie in the local set is added, and
    /// the repository is asked for members under each local member's full name. With a name,
    /// members whose Parent equals it are added. A member named like it with a different Parent
    /// rewrites name to that member's FullName, and a type-16 member with that name pulls in the
    /// repository members of its Parent.
    /// </summary>
    private void GetCompletions(IListMembers members, DbListMemberCollection localMembers, 
                                SqlCompletionRepository repository, 
                                ref string name, long existenSet ) 
    {
      long localSet  = completionSets_[1];
      long globalSet = completionSets_[2];

      if (name == String.Empty)
      {
        foreach (CodeCompletion member in localMembers)
        {
          if ((localSet & member.Type) == member.Type)
            members.Add(member);
          DbListMemberCollection fromRepositoryMembers =
            repository.GetCodeCompletions(member.FullName, globalSet, false) as DbListMemberCollection;
          if (fromRepositoryMembers != null && fromRepositoryMembers.Count > 0)
            foreach (ICodeCompletion cc in fromRepositoryMembers)
              members.Add(cc);
        }
      }
      else
      {
        string currentDb = repository.CodeCompletionProvider == null ?
                           null : repository.CodeCompletionProvider.CurrentDatabase;
        foreach (CodeCompletion member in localMembers)
        { // try to find name between existence members
          // The member's type must be absent from the already-returned set, present in the local
          // set and within the mask, and must not be exactly 16384.
          if ((existenSet & member.Type) == 0 &&
              (localSet & member.Type) != 0 && 
              (member.Type & 524160L) != 0 &&
              (member.Type != 16384L))
          { 
            // Example: with name "t", a member named "t" whose Parent "s" differs from the current
            // database changes name to that member's FullName; comparisons ignore case.
            if (String.Compare(member.Parent, name, true) == 0)
              members.Add(member);
            else
            if (member.Parent != null && 
                String.Compare(member.Name, name, true) == 0 &&
                (currentDb == null ||
                 String.Compare(currentDb, member.Parent, true) != 0))
              name = member.FullName; // changes full name for factoring structure name. 
          }
          else
          if (member.Type == 16L &&
              String.Compare(member.Name, name, true) == 0)
          {
            DbListMemberCollection fromRepositoryMembers =
              repository.GetCodeCompletions(member.Parent, globalSet, false) as DbListMemberCollection;
            if (fromRepositoryMembers != null && fromRepositoryMembers.Count > 0)
              foreach (ICodeCompletion cc in fromRepositoryMembers)
                members.Add(cc);
          }
         }
      }
    }

    /// <summary>
    /// Called for each token while this context is current. The first call after Start records the
    /// word count as the baseline for ContentRequired. Later calls with the caret after the token
    /// update the required-content state. A start token arriving first only becomes currentToken_.
    /// currentToken_ is set last, so ProcessMultiContexts still sees the previous token.
    /// </summary>
    public void ProcessToken(int token, CaretPlace caretPlace)
    {
      if (programContextMatched_)
      {
        programContextMatched_ = false;
        return;
      }
      completionInfo_.ProcessToken();
      if (currentToken_ < 0)
        contentCount_ = completionInfo_.WordsCount;
      else
        if (caretPlace == CaretPlace.AfterToken)
          ProcessContentTokenAfter(token);

      if (currentToken_ < 0 && IsStart(token))
      {
        currentToken_ = token;
        return;
      }      
      if (multiContextsActive_)
        ProcessMultiContexts(token, caretPlace);
      currentToken_ = token;
    }

    public CompletionContext Start()
    {
      return Start(-1);
    }

    /// <summary>
    /// Resets the per-walk state and records the current level as the start level. The state is
    /// Waiting when a required context or the required flag exists. The parent's requiredName_ is
    /// set to this name for later follow checks. A follow token with a nested map hands activation
    /// to nested_. Otherwise an OnParentStart context, if any, is started and returned instead of
    /// this one.
    /// </summary>
    public CompletionContext Start(int token)
    {
      currentToken_  = token;
      programContextMatched_ = token > -1;
      requiredContextNextLevel_ = nestedLevel_;
      contentCount_           = 0;
      currentMultiToken_      = -1;
      multiContextObligatory_ = false;
      contextsMatched_        = false;
      if (requiredContext_ != null)
        requiredContext_.contextsMatched_ = false;
      multiContextsActive_ = multiContexts_ != null;
      requiredContentState_ = requiredContext_ == null && !required_ ?
        RequiredContentState.Matched : RequiredContentState.Waiting;

      multiContext_     = null;
      requiredName_     = String.Empty;
      if (parentContext_ != null)
        parentContext_.requiredName_ = name_;
      ClearDynamicBindings();
      if (token > -1 &&
          nested_ != null)
        return nested_.Start(token);

      CompletionContext ctx = GetContext(ActivateMode.OnParentStart);
      if (ctx != null)
      {
        ctx = ctx.Start(token);
        return ctx;
      }
      return this;
    }
    #endregion

    #region Private fields

    /// <summary>
    /// Set by the constructor or by AppendChildren; the root has none. SetParentContext climbs this
    /// link mergingCount_ times.
    /// </summary>
    private CompletionContext   parentContext_ = null;
    #endregion

    #region Private constructors, methods and properties

    /// <summary>
    /// Used only for the root, which gets the rootTag name.
    /// </summary>
    private CompletionContext()
    {
      name_         = rootTag;
    }

    /// <summary>
    /// Scalar configuration is copied, and arrays are copied with Array.Clone so later edits stay
    /// separate. Members go into a new collection, so Exclude on the clone leaves the source list
    /// unchanged. multiContexts_ is a shallow Hashtable copy and still points to the same
    /// Identifier contexts. Per-walk state, parentContext_ and nested_ are not copied here;
    /// AppendChildren sets the last two.
    /// </summary>
    public object Clone()
    {
      CompletionContext clone = new CompletionContext(null);

      clone.activateMode_     = this.activateMode_;
      clone.compound_         = this.compound_;
      clone.source_           = this.source_;
      clone.nextWord_         = this.nextWord_;
      clone.hasRequired_      = this.hasRequired_;
      clone.listMode_         = this.listMode_;
      clone.name_             = this.name_;
      clone.noAutoMatching_   = this.noAutoMatching_;
      clone.optional_         = this.optional_;
      clone.required_         = this.required_;
      clone.mergingCount_           = this.mergingCount_;
      // Children are rebuilt with this clone as parent. At this point the clone's own parent is
      // still null, which is why AppendChildren then fixes the parent of an OnParentEnd context.
      clone.CopyInheritData(this);
      if (completionSets_ != null)
        clone.completionSets_ = completionSets_.Clone() as long[];
      if (ends_ != null)
        clone.ends_ = ends_.Clone() as ContextRangeSigns;
      if (multiContexts_ != null)
        clone.multiContexts_ = multiContexts_.Clone() as Hashtable;
      if (keepedEnds_ != null)
        clone.keepedEnds_ = keepedEnds_.Clone() as int[];
      if (contentAvailable_ != null)
        clone.contentAvailable_ = contentAvailable_.Clone() as int[];
      if (contentRequired_ != null)
        clone.contentRequired_ = contentRequired_.Clone() as int[];
      if (followTokens_ != null)
        clone.followTokens_ = followTokens_.Clone() as int[];
      if (starts_ != null)
        clone.starts_ = starts_.Clone() as ContextRangeSigns;
      if (members_ != null)
      {
        clone.members_ = new DbListMemberCollection(false, false);
        clone.members_.AddRange(members_);
      }
      return clone;
    }

    private CompletionContext AppendChildren(CompletionContext parent)
    {
      return AppendChildren(parent, true);
    }

    /// <summary>
    /// The OnParentEnd context replaces this one when it ends, so it gets the same parent as the
    /// copy. When cloneNested is true, the nested map is rebuilt from its saved XML on top of the
    /// new copy.
    /// </summary>
    private CompletionContext AppendChildren(CompletionContext parent, bool cloneNested)
    {
      CompletionContext result = this.Clone() as CompletionContext;
      result.parentContext_ = parent;
      CompletionContext childContext = result.GetContext(ActivateMode.OnParentEnd);
      if (childContext != null)
        childContext.parentContext_ = parent;

      if (cloneNested && nested_ != null)
        result.nested_ = result.AppendMap(nested_.saveSource_);
      return result;
    }

    /// <summary>
    /// Assigns references, so this context and source share the same completion-set array and
    /// member collection afterwards.
    /// </summary>
    private void CopyMembers(CompletionContext source)
    {
      completionSets_ = source.completionSets_;
      members_        = source.members_;
    }

    /// <summary>
    /// Each inherited child is cloned under this context. Children with a non-default activate mode
    /// are also registered in relatedContexts_. The required context is cloned in the same way.
    /// </summary>
    private void CopyInheritData(CompletionContext inherited)
    {
      if (inherited.children_ != null)
      {
        children_ = new ArrayList(inherited.children_.Count);
        foreach (CompletionContext context in inherited.children_)
        {
          CompletionContext newContext = context.AppendChildren(this);
          children_.Add(newContext);
          if (newContext.activateMode_ != ActivateMode.ByStartSigns)
            InsertContext(newContext);
        }
      }
      if (inherited.requiredContext_ != null)
        requiredContext_ = inherited.requiredContext_.AppendChildren(this);
    }

    /// <summary>
    /// Builds a context from saved XML over a copy of this one. The copy is cleared of start signs,
    /// its end signs no longer defer to the parent and it activates by start signs. Passing false
    /// keeps AppendChildren from building another nested map for that copy.
    /// </summary>
    private CompletionContext AppendMap(string contextXml)
    {
      CompletionContext result = AppendChildren(this, false);
      result.starts_ = null;
      if (result.ends_ != null)
        result.ends_.UseParentSigns = false;
      result.activateMode_ = ActivateMode.ByStartSigns;
      result.saveSource_ = contextXml;
      result.ParseContextXml(contextXml);
      return result;
    }

    private CompletionContext(CompletionContext parentContext)
    {
      parentContext_ = parentContext;
    }

    /// <summary>
    /// Matching trims and ignores case. An unknown value throws NotSupportedException, which stops
    /// loading.
    /// </summary>
    private ActivateMode ConvertEventToMode(string value)
    {
      switch (value.Trim().ToLower())
      {
        case "onparentstart":
          return ActivateMode.OnParentStart;
        case "onparentend":
          return ActivateMode.OnParentEnd;
        case "bystartsigns":
          return ActivateMode.ByStartSigns;
        default:
          throw new NotSupportedException(
            String.Format(
            "Activate event \"{0}\" is not supported", value));
      }
    }

    /// <summary>
    /// ORs the parsed value of each comma-separated selector; "A,B" gives Parse("A") | Parse("B").
    /// </summary>
    private long GetCompletionSet(string listOfSets)
    {
      long result = 0;

      string[] sets = listOfSets.Split(',');

      foreach (string selector in sets)
        result |= CompletionType.Parse(selector);
      return result;
    }

    /// <summary>
    /// Any value other than disabled or noauto, compared without case, means Enabled.
    /// </summary>
    private CompletionListMode ConvertAttributeToListMode(string value)
    {
      switch (value.ToLower())
      {
        case "disabled":
          return CompletionListMode.Disabled;
        case "noauto":
          return CompletionListMode.NoAuto;
        default:
          return CompletionListMode.Enabled;
      }
    }

    //<Context ...>
    private void ParseContextElement(XmlTextReader reader)
    {
      // Uses the name attribute when present; otherwise the element name, but only if no name is
      // set yet, so clones keep their inherited name.
      string name = reader.GetAttribute(CompletionContext.name);

      if (name_ == null && name == null)
        name_ = reader.Name;
      else
        if (name != null)
          name_ = name;

      ReadHeader(reader);
      name = reader.GetAttribute(first);
      // Example: with follow="X", Find in the parent tries this context only after a child named X
      // has been started, or when this context itself was the last one started. With first, the
      // empty nextWord_ matches the parent's requiredName_ right after the parent's Start, before
      // any child starts.
      if (name != null)
        nextWord_ = String.Empty;
      else
      {
        name = reader.GetAttribute(follow);
        if (name  != null)
          nextWord_ = name;
      }
      bool identifier = name_ == IdentifierTag;

      // A common or modify element keeps the inherited list mode; otherwise Identifier contexts
      // default to Enabled and all others to Disabled.
      if (reader.GetAttribute(common) == null &&
          reader.GetAttribute(modify) == null)
        listMode_ = identifier ? CompletionListMode.Enabled :
                                 CompletionListMode.Disabled;

      name = reader.GetAttribute(mode);
      if (name != null)
        listMode_ = ConvertAttributeToListMode(name);

      if (identifier)
      {
        name_ = IdentifierTag;
        name = reader.GetAttribute(keywords);
        if (name != null)
        {
          // An empty keywords attribute disables the fallback to the owner's keywords in
          // GetCompletions.
          noAutoMatching_ = name == String.Empty;
          if (!noAutoMatching_)
            members_ = MakeKeywordList(name.Split(','), null);
        }
        name = reader.GetAttribute(objects);
        if (name != null)
          completionSets_[0] = GetCompletionSet(name);
      }
      else
      {
        if (name_ == requiedTag)
        {
          ReadRequiredAttr(reader);
          hasRequired_ = hasRequired_ || reader.GetAttribute(identical) != null;
        }
        name = reader.GetAttribute(activate);
        if (name != null)
          activateMode_ = ConvertEventToMode(name);
        // A context with a non-default activation registers itself with its parent, so
        // parentContext_ must already be set.
        if (activateMode_ != ActivateMode.ByStartSigns)
          parentContext_.InsertContext(this);
        name = reader.GetAttribute(returnTag);
        if (name != null)
          mergingCount_ = Math.Max(1, int.Parse(name, System.Globalization.NumberStyles.Integer));
        name = reader.GetAttribute(separator);
        if (name != null)
          ReadFollower(name);
        // The flags are ORed so values inherited through common or modify survive.
        compound_ = compound_ || reader.GetAttribute(compound) != null;
        optional_ = optional_ || reader.GetAttribute(optional) != null;
        required_ = required_ || reader.GetAttribute(required) != null;

        name = reader.GetAttribute(exclude);
        // The exclude list is read before ParseChildElements moves the reader off this element. It
        // is applied after the children exist, reaching children whose ends use parent signs.
        string[] itemsToExclude = name == null ? null : name.Split(',');
        ParseChildElements(reader);
        if (requiredContext_ != null && requiredContext_.hasRequired_)
        {
          // A required map shares this context's completion sets and members, and its saved XML is
          // then parsed over them.
          requiredContext_.CopyMembers(this);
          if (requiredContext_.saveSource_ != null)
            requiredContext_.ParseContextXml(requiredContext_.saveSource_);
          requiredContext_.saveSource_ = null;
        }
        if (nested_ != null)
          nested_ = AppendMap(nested_.saveSource_);
        if (itemsToExclude != null)
          Exclude(itemsToExclude, true);
      }
    }

    /// <summary>
    /// The local and sub attributes feed sets 1 and 2, and the element text feeds set 0. Each is
    /// ORed in, so repeated Objects elements add up.
    /// </summary>
    private void ParseObjectsElement(XmlTextReader reader)
    {
      string name = reader.GetAttribute(local);
      if (name != null)
      {
        long sets = completionSets_[1];
        completionSets_[1] = sets | GetCompletionSet(name);
      }

      name = reader.GetAttribute(sub);
      if (name != null)
      {
        long sets = completionSets_[2];
        completionSets_[2] = sets | GetCompletionSet(name);
      }

      reader.Read();
      if (reader.Value != String.Empty)
      {
        long sets = completionSets_[0];
        completionSets_[0] = sets | GetCompletionSet(reader.Value);
      }
    }

    /// <summary>
    /// The first Keywords element creates members_, and later ones are appended. A preceding
    /// attribute qualifies the new keywords so AddCompletions hides them once contexts match, and
    /// also records their token ids in contentAvailable_. Lists named in using are then appended,
    /// and exclude removes names from this context only.
    /// </summary>
    private void ParseKeywordsElement(XmlTextReader reader)
    {
      bool hasPreceding = reader.GetAttribute(CompletionContext.preceding) != null;
      string usingLists = reader.GetAttribute(usingTag);
      string excludeList = reader.GetAttribute(CompletionContext.exclude);
      DbListMemberCollection addedMembers = null;

      if (members_ == null)
        members_ = MakeKeywordList(reader, hasPreceding ? CompletionContext.preceding : null);
      else
        addedMembers = MakeKeywordList(reader, hasPreceding ? CompletionContext.preceding : null);

      if (hasPreceding)
      {
        if (addedMembers != null)
        {
          int[] oldTokens = contentAvailable_;
          // Example: three recorded ids plus two new preceding keywords give an array of five,
          // sorted again below for BinarySearch.
          contentAvailable_ = new int[(oldTokens != null ? oldTokens.Length : 0) + addedMembers.Count];
          if (oldTokens != null)
            Array.Copy(oldTokens, contentAvailable_, oldTokens.Length);
          int i = 0;
          int j = oldTokens == null ? 0 : oldTokens.Length;
          while (i < addedMembers.Count)
            contentAvailable_[j++] = ContextRangeSigns.GetTokenId((addedMembers[i++] as IListMember).Name);
        }
        else
        {
          contentAvailable_ = new int[members_.Count];
          for (int i = 0; i < members_.Count; i++)
            contentAvailable_[i] = ContextRangeSigns.GetTokenId((members_[i] as IListMember).Name);
        }
        Array.Sort(contentAvailable_);
      }

      if (addedMembers != null)
        members_.AddRange(addedMembers);

      if (usingLists != null)
      {
        foreach (string listName in usingLists.Split(','))
        {
          DbListMemberCollection listMembers = GetListMembers(listName.Trim());
          if (listMembers != null)
            members_.AddRange(listMembers);
        }
      }

      if (excludeList != null)
        Exclude(excludeList.Split(','), false);
    }

    /// <summary>
    /// Reads until the end tag with this element's name. Nested elements, and Required elements
    /// stored as XML, are consumed with ReadOuterXml, which already leaves the reader on the next
    /// node; skipRead stops the loop from reading past that node.
    /// </summary>
    private void ParseChildElements(XmlTextReader reader)
    {
      string end = reader.Name;
      bool skipRead = false;
      while (skipRead || reader.Read())
      {
        skipRead = false;
        if (reader.NodeType != XmlNodeType.Element)
        {
          if (reader.Name == end)
            return;
        }
        else 
        if (reader.Name == contextTag)
          ParseChildrenContextElement(reader);
        else
        if (reader.Name == IdentifierTag)
          ParseNestedContextElement(reader);
        else
          if (reader.Name == keywordsTag)
            ParseKeywordsElement(reader);
          else
            if (reader.Name == nestedTag)
            {
              ParseChildrenContextElement(reader);
              skipRead = true;
            }
            else
              if (reader.Name == objectsTag)
              {
                ParseObjectsElement(reader);
              }
              else
                if (reader.Name == requiedTag)
                {
                  ParseChildrenContextElement(reader);
                  skipRead = requiredContext_.hasRequired_;
                }
      }
    }

    /// <summary>
    /// Every start sign of the Identifier element registers the same context under its first token;
    /// a later element with the same first token replaces the earlier one.
    /// </summary>
    private void ParseNestedContextElement(XmlTextReader reader)
    {
      CompletionContext nested = new CompletionContext(this);
      nested.ParseContextElement(reader);

      if (multiContexts_ == null)
        multiContexts_ = new Hashtable();
      foreach (int[] sign in nested.starts_)
        multiContexts_[sign[0]] = nested;
    }

    /// <summary>
    /// Chooses the target context in one of four ways: a clone of a common context; a clone of a
    /// path target that later replaces it at the same index (modify); the existing required
    /// context; or a new child. Nested elements and required maps keep their raw XML for later.
    /// Required and Nested targets go into their own fields, and the rest become children.
    /// </summary>
    private void ParseChildrenContextElement(XmlTextReader reader)
    {
      string elementName = reader.Name;
      bool isRequired = elementName == requiedTag;
      bool isNested = elementName == nestedTag;
      bool hasMap    = false;
      string commonContextName = reader.GetAttribute(common);
      string targeLocations    = reader.GetAttribute(modify);

      ArrayList path        = null; //chain of contexts from the root to the target
      CompletionContext parent      = null; //parent to the target context
      int targetIndex       = -1;   //index of the target context in collection
      CompletionContext targetContext = null;

      if (commonContextName != null)
        targetContext = InsertContext(this, commonContextName);
      else if (targeLocations != null)
      {
        path = new ArrayList();
        targetIndex = Find(targeLocations.Split('.'), path);
        // A single-name path means the target is a direct child of this context.
        parent = path.Count <= 1 ? this : path[path.Count - 2] as CompletionContext;
        targetContext = (path[path.Count - 1] as CompletionContext).AppendChildren(parent);
      }
      else
        if (isRequired && requiredContext_ != null)
        {
          targetContext = requiredContext_;
          hasMap = targetContext.hasRequired_ || reader.GetAttribute(identical) != null;
        }
        else
          targetContext = new CompletionContext(this);

      if (isNested || hasMap)
        targetContext.saveSource_ = reader.ReadOuterXml();
      else
        targetContext.ParseContextElement(reader);

      if (isRequired)
      {
        requiredContext_ = targetContext;
        return;
      }
      if (isNested)
      {
        nested_ = targetContext;
        return;
      }

      if (children_ == null)
        children_ = new ArrayList();
      // Replacing at the same index keeps the order in which Find tries starts.
      if (targetIndex > -1)
        parent.children_[targetIndex] = targetContext;
      else
        children_.Add(targetContext);

      // The last ProgramBody parsed becomes the static program context.
      if (targetContext.name_ == programBody)
        programContext_ = targetContext;
    }

    /// <summary>
    /// Reads the start sign, the end and ends signs, and the keep tokens. Example: keep="A/B"
    /// stores the token ids of A and B, sorted for BinarySearch in IsEnd.
    /// </summary>
    private void ReadHeader(XmlTextReader reader)
    {
      string optional = reader.GetAttribute(start);

      if (optional != null)
      {
        if (starts_ == null)
          starts_ = new ContextRangeSigns(true);
        starts_.Add(optional, null);
      }

      optional = reader.GetAttribute(end);
      string ends = reader.GetAttribute(CompletionContext.ends);
      if (optional != null || ends != null)
      {
        if (ends_ == null)
          ends_ = new ContextRangeSigns(false);
        ends_.Add(optional, ends);
      }

      optional = reader.GetAttribute(keep);
      if (optional != null)
      {
        string[] aForms = optional.Split('/');

        keepedEnds_ = new int[aForms.Length];
        int i = 0;
        foreach (string word in aForms)
          keepedEnds_[i++] = ContextRangeSigns.GetTokenId(word);
        Array.Sort(keepedEnds_);
      }
    }

    //<Required ...>
    private void ReadRequiredAttr(XmlTextReader reader)
    {
      // The any attribute gives comma-separated entries parsed by TokenInfo, and the token
      // attribute gives space-separated token ids. Both are merged and sorted. With neither,
      // contentRequired_ stays unset and ProcessContentTokenAfter falls back to the word-count
      // check.
      ArrayList requiredContentTokens = new ArrayList();
      string tokens = reader.GetAttribute(any);
      if (tokens != null)
        foreach (string token in tokens.Split(','))
          requiredContentTokens.Add(TokenInfo.Parse(token.Trim()));

      tokens = reader.GetAttribute(tokenTag);
      if (tokens != null)
        foreach (string token in tokens.Split(' '))
          requiredContentTokens.Add(ContextRangeSigns.GetTokenId(token.Trim()));

      if (requiredContentTokens.Count > 0)
      {
        requiredContentTokens.Sort();
        contentRequired_ = requiredContentTokens.ToArray(typeof(int)) as int[];
      }
    }

    private void ReadFollower(string listOfFollowing)
    {
      // Example: separator="A/B" stores the sorted token ids of A and B for IsStart.
      string[] aForms = listOfFollowing.Split('/');

      followTokens_ = new int[aForms.Length];
      int i = 0;
      foreach (string word in aForms)
        followTokens_[i++] = ContextRangeSigns.GetTokenId(word);
      Array.Sort(followTokens_);
    }

    /// <summary>
    /// Removes the names from this context's keywords. When recursive, it also reaches children
    /// whose ends use parent signs.
    /// </summary>
    private void Exclude(string[] items, bool recursive)
    {
      if (members_ != null && members_.Count > 0)
        Exclude(members_, items);

      if (!recursive || children_ == null)
        return;
      foreach (CompletionContext child in children_)
        if (child.ends_ != null && child.ends_.UseParentSigns)
          child.Exclude(items, true);
    }

    #endregion

    #region Private properties

    /// <summary>
    /// True when the walk is deeper than the start level. A context whose first token is 100 is
    /// allowed one extra level for its own opening token. Example: started at level 0, level 1 is
    /// not enclosed but level 2 is. While enclosed, IsEnd skips the context's own end signs and
    /// IsStart ignores follow tokens.
    /// </summary>
    private bool ContentEnclosed 
    {
      get { return requiredContextNextLevel_ < nestedLevel_ && (FirstToken != 100 || nestedLevel_ - requiredContextNextLevel_ > 1); }
    }
    /// <summary>
    /// In CheckIdentifier state, content is still required while the words since the baseline are
    /// zero or equal to Complexity. Example: baseline 3 with WordsCount 3 gives 0, so content is
    /// still required.
    /// </summary>
    private bool ContentRequired
    {
      get
      {
        if (requiredContentState_ == RequiredContentState.CheckIdentifier)
        {
          int count = completionInfo_.WordsCount - contentCount_;
          return count == 0 || count == completionInfo_.Complexity;
        }
        else
          return requiredContentState_ == RequiredContentState.Waiting;
      }
    }
    #endregion

    #region Private methods

    /// <summary>
    /// With a compound list active, a statement delimiter returns to the list's top context. An end
    /// sign either starts the OnParentEnd context, after the parent processes the token, or climbs
    /// mergingCount_ parents. Example: mergingCount_ 2 returns the grandparent.
    /// </summary>
    private CompletionContext SetParentContext(int token)
    {
      if (curListContext_ != null && token == SqlSyntaxScheme.Instance.StatementDelimiter)
        return curListContext_;
      if (!IsEnd(token))
        return this;

      CompletionContext result = GetContext(ActivateMode.OnParentEnd);
      if (result != null)
      {
        if (result.parentContext_ != null)
          result.parentContext_.ProcessToken(token, CaretPlace.AfterToken);
        return result.Start();
      }
      result = this;
      int count = 0;
      while (count++ < mergingCount_)
        result = result.parentContext_;
      return result;
    }

    /// <summary>
    /// A level below the start level means a closing token has left the context. While enclosed,
    /// own signs are not checked. Without an own match, keep tokens block any deferral, and the
    /// parent's end signs or keywords may end the context. A single-token sign ends it unless kept.
    /// </summary>
    private bool IsEnd(int token)
    {
      if (ends_ == null)
        return false;
      bool keepEnd = keepedEnds_ != null &&
                     Array.BinarySearch(keepedEnds_, token) > -1;
      int[] value = null;

      // Example: started at level 1, token 101 lowers the level to 0 here, so the context ends.
      if (nestedLevel_ < requiredContextNextLevel_)
        return true;
      if (!ContentEnclosed)
        value = ends_.CheckSign(token);
      if (value == null)
      {
        if (keepEnd || parentContext_ == null)
          return false;
        if (ends_.UseParentSigns && parentContext_.IsEnd(token))
          return true;
        if (ends_.UseParentKeywords && parentContext_.IncludeInParentKeywords(token))
          return true;
        return false;
      }
      if (value.Length == 1)
        return !keepEnd;
      //it is multietokens ending sign, following check should been done
      completionInfo_.Parser.SaveState();
      try
      {
        for (int i = 1; i < value.Length; i++)
          if (completionInfo_.Parser.NextToken() != value[i])
            return false;
        return true;
      }
      finally
      {
        completionInfo_.Parser.RestoreState();
      }
    }

    /// <summary>
    /// Works in two steps. A multi-context start token is remembered. On the following call, the
    /// matching Identifier context becomes active if the remembered token is the previous one and
    /// the caret is not after the current token. The remembered token is then cleared.
    /// </summary>
    private void ProcessMultiContexts(int token, CaretPlace caretPlace)
    {
      if (currentMultiToken_ > -1)
      {
        multiContextObligatory_ = currentMultiToken_ == 20971647;
        if (currentMultiToken_ == currentToken_ &&
            caretPlace != CaretPlace.AfterToken)
          multiContext_ = multiContexts_[currentMultiToken_] as CompletionContext;
        currentMultiToken_ = -1;
      }
      if (multiContexts_ != null && multiContexts_.Contains(token))
        currentMultiToken_ = token;
    }

    /// <summary>
    /// Linear scan comparing the token with each keyword's token.
    /// </summary>
    private bool IncludeInParentKeywords(int token)
    {
      if (members_ == null)
        return false;
      foreach (CodeCompletion cc in members_)
        if (cc.Token == token)
          return true;
      return false;
    }

    /// <summary>
    /// Updates required-content progress. Tokens listed as preceding raise the baseline, so they do
    /// not count as content. Without a required list the word count decides. A listed token matches
    /// at once. Otherwise each entry is tried as a kind: 9 matches data types, 8 matches functions
    /// and 1 switches to the word-count check.
    /// </summary>
    private void ProcessContentTokenAfter(int token)
    {
      if (requiredContentState_ == RequiredContentState.Matched)
        return;
      CompletionContext context = requiredContext_ == null ? this : requiredContext_;

      if (context.contentAvailable_ != null &&
          Array.BinarySearch(context.contentAvailable_, token) > -1)
        contentCount_++;

      if (context.contentRequired_ == null)
        requiredContentState_ = RequiredContentState.CheckIdentifier;
      else
        if (Array.BinarySearch(context.contentRequired_, token) > -1)
          requiredContentState_ = RequiredContentState.Matched;
        else
        {
          bool matched = false;
          foreach (int item in context.contentRequired_)
          {
            // An entry TokenInfo does not define ends the check and leaves the state as it is.
            if (!TokenInfo.IsDefined(item))
              return;
            switch (item)
            {
              case 9:
                matched = SqlKeywords.IsDataType(token);
                break;
              case 8:
                matched = SqlKeywords.IsFunction(token);
                break;
              case 1:
                requiredContentState_ = RequiredContentState.CheckIdentifier;
                break;
            }
            if (matched)
            {
              requiredContentState_ = RequiredContentState.Matched;
              break;
            }
          }
          return;
        }
    }

    /// <summary>
    /// Non-default contexts are always accepted. A default context is accepted only if the parser's
    /// Instruction call leaves the token position unchanged; parser state is saved and restored
    /// around that call.
    /// </summary>
    private bool UseRootContent()
    {
      if (!IsDefault)
        return true;
      bool result = false;
      completionInfo_.Parser.SaveState();
      try
      {
        Point point = completionInfo_.Parser.TokenPosition;
        completionInfo_.Parser.Instruction();
        result = point == completionInfo_.Parser.TokenPosition;
      }
      finally
      {
        completionInfo_.Parser.RestoreState();
      }

      return result;
    }

    /// <summary>
    /// With no multi-token start pending, the children are searched first. Compound contexts then
    /// try the root's program-start children, and optional contexts let the parent try. A pending
    /// start is continued, or reset and retried once it breaks. A found context must pass
    /// UseRootContent; this context then processes the token and the child starts.
    /// </summary>
    private CompletionContext SetChildContext(int token)
    {
      CompletionContext result = this;
      if (dynamicContext_ == null)
      {
        // Find returns true for a partial match while leaving result as this, which skips the
        // compound fallback.
        if (!Find(children_, token, false, true, ref result) &&
            compound_)
          Find(Root.children_, token, true, true, ref result);
        if (Object.ReferenceEquals(result, this) && optional_ &&
            parentContext_ != null)
          result = parentContext_.SetChildContext(token);
      }
      else
        if (dynamicContext_.starts_.CheckSign(token, ref currentSubToken_, ref subLevel_))
          result = dynamicContext_;
        else
          if (currentSubToken_ < 0)
          {
            ClearDynamicBindings();
            return SetChildContext(token);
          }

      if (!Object.ReferenceEquals(result, this))
      {
        if (result.UseRootContent())
        {
          ClearDynamicBindings();
          ProcessToken(token, CaretPlace.AfterToken);
          return result.Start();
        }
        result = this;
      }
      return result;
    }

    private bool IsStart(int token)
    {
      return token > -1 && !ContentEnclosed && followTokens_ != null &&
             Array.BinarySearch(followTokens_, token) > -1;
    }

    /// <summary>
    /// ByStartSigns contexts are never stored, so that mode always gives null.
    /// </summary>
    private CompletionContext GetContext(ActivateMode activeMode)
    {
      if (relatedContexts_ != null && activeMode != ActivateMode.ByStartSigns)
        return relatedContexts_[(int)activeMode];
      return null;
    }

    /// <summary>
    /// Once contexts have matched, keywords qualified as preceding are left out. End-sign keywords
    /// are added next, and the parent may add its keywords and signs as the UseParent flags allow.
    /// Example: UseParentSigns alone adds the parent's end signs but not its keywords.
    /// </summary>
    private void AddCompletions(IListMembers members, bool addKeywords, bool addSigns)
    {
      if (addKeywords && members_ != null)
        foreach (CodeCompletion cc in members_)
          if (!contextsMatched_ || cc.Qualifier != preceding)
            members.Add(cc);

      if (addSigns && ends_ != null)
      {
        if (ends_.Keywords != null)
        {
          foreach (CodeCompletion cc in ends_.Keywords)
            members.Add(cc);
        }
        if (parentContext_ != null)
        {
          if (ends_.UseParentSigns || ends_.UseParentKeywords)
            parentContext_.AddCompletions(members,
                                          ends_.UseParentKeywords,
                                          ends_.UseParentSigns);
        }
      }
    }

    /// <summary>
    /// Without syntax-node members, the result set is the union of all three sets, and the list is
    /// incomplete when the sub set is non-zero. With members, the local set is masked, and the node
    /// and its ancestors of type 8 are searched for a local completion key fully covered by it. A
    /// match returns set 0, otherwise set 0 plus the masked local set; set 2 is always added.
    /// </summary>
    private DbListMemberCollection GetLocalMembers(SqlSyntaxNode node, ref long contetnRequiredSet)
    {
      DbListMemberCollection localMembers = null;

      if (node != null)
      {
        localMembers = new DbListMemberCollection(false, false);
        node.GetCodeCompletions(localMembers, 0xFFFFFFFFFFFFL);
      }

      contetnRequiredSet = completionSets_[1];
      if (localMembers == null || localMembers.Count == 0)
      {
        contetnRequiredSet = contetnRequiredSet | (completionSets_[0] |
                                                   completionSets_[2]);
        incompleteList_ = completionSets_[2] != 0;
        return null;
      }

      contetnRequiredSet = contetnRequiredSet & 524160L;
      // Example: a masked local set of 0 counts as matched at once, giving set 0 | set 2.
      bool localMatched = contetnRequiredSet == 0;

      while (node != null && !localMatched)
      {
        if (node.LocalCompletions != null && node.LocalCompletions.Count > 0)
          foreach (long localSetType in node.LocalCompletions.Keys)
            if (localMatched = (localSetType & contetnRequiredSet) == localSetType)
              break;
        // The climb continues only through nodes of type 8.
        if (!SqlNodeType.Equals(node.NodeType, new int[] { 8 }))
          break;
        node = node.Parent as SqlSyntaxNode;
      }
      incompleteList_ = !localMatched && completionSets_[2] != 0;
      contetnRequiredSet = localMatched ?
        completionSets_[0] :
        completionSets_[0] | contetnRequiredSet;
      contetnRequiredSet = contetnRequiredSet | completionSets_[2];
      return localMembers;
    }

    private void ClearDynamicBindings()
    {
      dynamicContext_ = null;
      currentSubToken_ = -1;
      subLevel_ = 0;
    }

    private bool IsProgramStart()
    {
      int token = FirstToken;
      return token == 1 || SqlKeywords.IsProgram(token);
    }

    /// <summary>
    /// A compound context without children searches the program context's children. Contexts are
    /// tried in order, skipping those without starts, those that are not program starts when
    /// programOnly is set, and follow mismatches. The first sign match sets result. A partial
    /// multi-token match sets dynamicContext_ and returns true with result unchanged. Contexts with
    /// first token 1 are fallbacks, and the last one found wins.
    /// </summary>
    private bool Find(ArrayList contexts, int token, bool programOnly, bool checkWord,
                      ref CompletionContext result)
    {
      if (contexts == null && compound_)
        contexts = programContext_.children_;
      if (contexts == null)
        return false;

      CompletionContext defaultContext = null;
      foreach (CompletionContext context in contexts)
      {
        if (context.starts_ == null)
          continue;
        if (programOnly && !context.IsProgramStart())
          continue;
        if (checkWord && context.nextWord_ != null &&
            context.nextWord_ != requiredName_ && requiredName_ != context.name_)
          continue;
        if (context.FirstToken == 1)
        {
          defaultContext = context;
          continue;
        }
        if (context.starts_.CheckSign(token, ref currentSubToken_, ref subLevel_))
          result = context;
        else
        {
          if (currentSubToken_ <= -1)
            continue;
          dynamicContext_ = context;
        }
        return true;
      }

      if (defaultContext != null)
      {
        // The fallback is not tried for a token that is one of this context's own keywords.
        if (members_ != null)
          foreach (CodeCompletion cc in members_)
            if (token == cc.Token)
              return false;
        if (defaultContext.starts_.CheckSign(token, ref currentSubToken_, ref subLevel_))
        {
          result = defaultContext;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Stores the context in the slot for its mode. An OnParentEnd context takes this context's
    /// parent, because it replaces this context when it ends.
    /// </summary>
    private void InsertContext(CompletionContext context)
    {
      if (relatedContexts_ == null)
        relatedContexts_ = new CompletionContext[2];
      relatedContexts_[(int) context.activateMode_] = context;
      if (context.activateMode_ == ActivateMode.OnParentEnd)
        context.parentContext_ = parentContext_;
    }

    /// <summary>
    /// Parses a saved XML fragment as an element context; with no resolver, external resources are
    /// not fetched.
    /// </summary>
    private void ParseContextXml(string contextXml)
    {
      XmlTextReader reader = new XmlTextReader(contextXml, XmlNodeType.Element, null);
      reader.XmlResolver = null;
      reader.MoveToContent();
      ParseContextElement(reader);
    }

    /// <summary>
    /// When source_ names an entry in sources, this context is parsed again from that entry's saved
    /// XML and the search stops. Otherwise it descends into the children and the nested map.
    /// </summary>
    private void ApplySources(Hashtable sources)
    {
      CompletionContext sourceContext = null;
      if (source_ != null)
        sourceContext = sources[source_] as CompletionContext;
      if (sourceContext != null)
      {
        ParseContextXml(sourceContext.saveSource_);
        return;
      }

      if (children_ != null)
        foreach (CompletionContext context in children_)
          context.ApplySources(sources);

      if (nested_ != null)
        nested_.ApplySources(sources);
    }
    #endregion
  }
}
