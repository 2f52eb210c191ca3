using System;
using System.Collections;
using System.Drawing;
using QWhale.Common;
using QWhale.Syntax;
using JallaRel.DbTools.IntelliSense;

namespace JallaRel.DbTools
{
  #region Delegates

  public delegate void ParseHandler(SqlSyntaxNode node);

  #endregion

  #region Class SqlSyntaxParser

  /// <summary>
  /// SQL lexer and parser behind the SQL editor: colours lines by token, builds the syntax tree of
  /// statements and blocks (outline, navigation bar, document outline), collects the names each
  /// statement declares, and finds nodes and tokens for code completion. Providers derive from it
  /// and add their statement handlers in InitParser.
  /// </summary>
  public abstract class SqlSyntaxParser : ICodeSyntaxParser, ISyntaxParser, ICloneable
  {
    #region Constants

    protected const int EndOfTextToken = -1;
    protected const int IdentifierToken = 1;
    protected const int NumberToken = 2;
    protected const int StringLiteralToken = 3;
    protected const int RegionToken = 4;
    protected const int CommentToken = 5;
    protected const int ParameterToken = 7;
    protected const int OperatorSignToken = 11;
    protected const int EmptyProgramDelimiter = 14;

    protected const int DefaultLexState = 0;
    protected const int CommentLexState = 1;

    #endregion

    #region Fields

    /// <summary>
    /// Image index by first token of a statement node.
    /// </summary>
    protected static Hashtable nodeImages = new Hashtable();

    protected Hashtable detailedHandlers = new Hashtable();
    protected Hashtable statementHandlers = new Hashtable();
    protected Hashtable objectHandlers = new Hashtable();
    protected Hashtable forbidBreakpoints = new Hashtable();
    protected Hashtable loopStarts = new Hashtable();
    protected Hashtable parameterModifiers = new Hashtable();
    protected string[] triggerAliasNames = new string[0];

    protected SqlSyntaxScheme sqlScheme;
    protected SqlSyntaxTree sqlSyntaxTree;

    // lexer
    protected string source = string.Empty;
    protected int currentPos;
    protected char curBlockChar;
    protected bool rebuildTree;
    protected string currentDatabase;

    private IStringList strings = new StringList();
    private int line;
    private int state;
    private int token = EndOfTextToken;
    private string tokenString = string.Empty;
    private Point tokenPosition;
    private Point tokenEndPoint;
    private Point previousTokenEnd;
    private readonly Stack savedStates = new Stack();
    private string customDelimiter;

    // tree
    private SqlSyntaxNode currentNode;
    private int nodeCounter;
    private readonly ArrayList reparsing = new ArrayList();
    private OutlineInfo outlineInfo;

    private SyntaxOptions options = SyntaxOptions.Default;
    private string documentMoniker = string.Empty;
    private SqlCompletionRepository completionRepository;
    private IDbCompletionProvider localCompletionProvider;
    private Guid sqlLanguageId = new Guid("{6C9C4A41-5C0B-4B0F-9E29-3A8E2D0F6E11}");

    private EventHandler textReparsed;

    #endregion

    #region Constructors

    static SqlSyntaxParser()
    {
      nodeImages[SqlKeywords.Select] = ServiceManager.ImageRepository.GetImageIndex(1702);
      nodeImages[SqlKeywords.Insert] = ServiceManager.ImageRepository.GetImageIndex(1703);
      nodeImages[SqlKeywords.Update] = ServiceManager.ImageRepository.GetImageIndex(1704);
      nodeImages[SqlKeywords.Delete] = ServiceManager.ImageRepository.GetImageIndex(1705);
      nodeImages[SqlKeywords.Create] = ServiceManager.ImageRepository.GetImageIndex(1706);
      nodeImages[SqlKeywords.Begin] = ServiceManager.ImageRepository.GetImageIndex(1707);
    }

    protected SqlSyntaxParser()
    {
      sqlScheme = SqlSyntaxScheme.Instance;
      completionRepository = new SqlCompletionRepository(this);
      InitParser();
      sqlSyntaxTree = new SqlSyntaxTree(CreateRoot(), documentMoniker);
    }

    #endregion

    #region Events

    public event EventHandler TextReparsed
    {
      add { textReparsed += value; }
      remove { textReparsed -= value; }
    }

    protected virtual void OnTextReparsed()
    {
      if (textReparsed != null)
        textReparsed(this, EventArgs.Empty);
    }

    #endregion

    #region Properties

    public IStringList Strings
    {
      get { return strings; }
      set { strings = value ?? new StringList(); }
    }

    public ISyntaxTree SyntaxTree
    {
      get { return sqlSyntaxTree; }
    }

    public SyntaxOptions Options
    {
      get { return options; }
      set { options = value; }
    }

    public string DocumentMoniker
    {
      get { return documentMoniker; }
      set
      {
        documentMoniker = value;
        sqlSyntaxTree.DocumentMoniker = value;
      }
    }

    public char IdentifierQuote
    {
      get { return sqlScheme.IdentifierQuote; }
    }

    public Guid SqlLanguageId
    {
      get { return sqlLanguageId; }
    }

    public ICodeCompletionRepository CompletionRepository
    {
      get { return completionRepository; }
    }

    /// <summary>
    /// Completions declared in the text (routines, their parameters and variables), rebuilt on
    /// every reparse.
    /// </summary>
    public IDbCompletionProvider LocalCompletionProvider
    {
      get { return localCompletionProvider; }
    }

    public int State
    {
      get { return state; }
      set { state = value; }
    }

    public int Token
    {
      get { return token; }
    }

    public string TokenString
    {
      get { return tokenString; }
    }

    public Point TokenPosition
    {
      get { return tokenPosition; }
    }

    public Point CurrentTokenEndPoint
    {
      get { return tokenEndPoint; }
    }

    /// <summary>
    /// Position of the token after the current one (end of text when there is none).
    /// </summary>
    public Point NextTokenPosition
    {
      get
      {
        SaveState();
        try
        {
          NextToken();
          return tokenPosition;
        }
        finally
        {
          RestoreState();
        }
      }
    }

    public abstract Guid ProviderId { get; }

    #endregion

    #region Virtual hooks

    /// <summary>
    /// Registers the handlers of the object statements (CREATE/ALTER TABLE, VIEW, PROCEDURE,
    /// FUNCTION, EVENT); providers add theirs after calling the base.
    /// </summary>
    protected virtual void InitParser()
    {
      detailedHandlers[SqlKeywords.Table] = new ParseHandler(ParseTable);
      detailedHandlers[SqlKeywords.View] = new ParseHandler(ParseView);
      detailedHandlers[SqlKeywords.Procedure] = new ParseHandler(ParseMethod);
      detailedHandlers[SqlKeywords.Function] = new ParseHandler(ParseMethod);
      detailedHandlers[SqlKeywords.Event] = new ParseHandler(ParseEvent);
      parameterModifiers[SqlKeywords.In] = null;
      parameterModifiers[SqlKeywords.Out] = null;
    }

    private void ParseEvent(SqlSyntaxNode node)
    {
      NextToken();
      ParseObjectName(node, SqlKeywords.Dot, 140737488355328L);
    }

    public virtual Guid GetLanguageId(Point position)
    {
      return sqlLanguageId;
    }

    public virtual string GetCompiledSource(string source, bool debugInfo)
    {
      return source;
    }

    public virtual IDbCompletionProvider CreateCompletionProvider()
    {
      return new CompletionProvider();
    }

    public abstract object Clone();

    protected virtual bool IsSqlContext(ISyntaxNode node)
    {
      return true;
    }

    protected virtual CompletionContext GetStartContext(ref SqlSyntaxNode node)
    {
      SqlSyntaxNode parent = node == null ? null : node.Parent as SqlSyntaxNode;
      if (parent != null && SqlNodeType.Equals(parent.NodeType, SqlNodeType.Block))
        return CompletionContext.Program ?? CompletionContext.Root;
      return CompletionContext.Root;
    }

    /// <summary>
    /// Kind of the node a statement starting with token gets under parentNode.
    /// </summary>
    protected virtual int GetNodeType(int token, SqlSyntaxNode parentNode)
    {
      if (token == SqlKeywords.OpenBracket)
        return SqlNodeType.Expression;
      if (token == SqlKeywords.Create || token == SqlKeywords.Alter)
        return SqlNodeType.Definition | SqlNodeOptions.Code;
      // in a block, IF, CASE, WHILE, LOOP and REPEAT are statements whose bodies are blocks (each
      // statement of a block is traced); under a label, the label is the statement and the loop its
      // block; a CASE outside a block is an expression
      if (token == SqlKeywords.Begin || token == SqlKeywords.Case && !IsInProgram(parentNode) ||
        IsBlockKeyword(token) && IsInProgram(parentNode) && !SqlNodeType.Equals(parentNode.NodeType, SqlNodeType.Block) ||
        parentNode != null && Equals(loopStarts[parentNode.FirstToken], token))
        return SqlNodeType.Block | SqlNodeOptions.Code;
      return SqlNodeType.Statement | SqlNodeOptions.Code;
    }

    protected virtual bool IsValidName(string name, int token, ref string word, long type)
    {
      return token == IdentifierToken || SqlKeywords.IsKeyword(token) && !SqlKeywords.IsReserved(token);
    }

    #endregion

    #region Lexer

    public void Reset(int line, int column, int state)
    {
      this.line = Math.Max(0, line);
      this.source = this.line < strings.Count ? strings[this.line] : string.Empty;
      this.currentPos = Math.Max(0, Math.Min(column, source.Length));
      this.state = state;
      token = EndOfTextToken;
      tokenString = string.Empty;
      tokenPosition = tokenEndPoint = previousTokenEnd = new Point(currentPos, this.line);
    }

    public void SaveState()
    {
      savedStates.Push(new object[] { line, source, currentPos, state, token, tokenString, tokenPosition, tokenEndPoint, curBlockChar, previousTokenEnd });
    }

    public void RestoreState()
    {
      object[] s = (object[])savedStates.Pop();
      line = (int)s[0];
      source = (string)s[1];
      currentPos = (int)s[2];
      state = (int)s[3];
      token = (int)s[4];
      tokenString = (string)s[5];
      tokenPosition = (Point)s[6];
      tokenEndPoint = (Point)s[7];
      curBlockChar = (char)s[8];
      previousTokenEnd = (Point)s[9];
    }

    /// <summary>
    /// Skips white space on the current line.
    /// </summary>
    protected void LexSpace()
    {
      while (currentPos < source.Length && char.IsWhiteSpace(source[currentPos]))
        currentPos++;
    }

    /// <summary>
    /// The next token other than comments and regions, or -1 at the end of the text.
    /// </summary>
    public int NextToken()
    {
      if (token != EndOfTextToken)
        previousTokenEnd = tokenEndPoint;
      int result;
      do
      {
        result = LexNext();
      }
      while (result == CommentToken || result == RegionToken);
      return result;
    }

    /// <summary>
    /// The token after the current one, leaving the position unchanged.
    /// </summary>
    protected int PeekToken()
    {
      SaveState();
      try
      {
        return NextToken();
      }
      finally
      {
        RestoreState();
      }
    }

    private int LexNext()
    {
      while (true)
      {
        if (state == DefaultLexState)
          LexSpace();
        if (currentPos < source.Length || state != DefaultLexState && currentPos < source.Length)
          break;
        if (line + 1 >= strings.Count)
        {
          token = EndOfTextToken;
          tokenString = string.Empty;
          tokenPosition = tokenEndPoint = new Point(source.Length, line);
          return token;
        }
        line++;
        source = strings[line];
        currentPos = 0;
        if (state != DefaultLexState && source.Length > 0)
          break;
      }
      int start = currentPos;
      token = LexToken();
      if (currentPos == start && currentPos < source.Length)
        currentPos++;
      tokenString = source.Substring(start, currentPos - start);
      tokenPosition = new Point(start, line);
      tokenEndPoint = new Point(currentPos, line);
      return token;
    }

    /// <summary>
    /// Lexes one token at currentPos of the current line.
    /// </summary>
    private int LexToken()
    {
      if (state == CommentLexState)
        return BlockCommentEndProc();
      if (state != DefaultLexState)
        return sqlScheme.StringQuotes != null && sqlScheme.StringQuotes.IndexOf(curBlockChar) >= 0 ?
          StringEndProc() : IdentifierEndProc();

      char ch = source[currentPos];
      if (customDelimiter != null && StartsWith(customDelimiter))
      {
        currentPos += customDelimiter.Length;
        return EmptyProgramDelimiter;
      }
      if (sqlScheme.RegionStart != null && StartsWith(sqlScheme.RegionStart) ||
        sqlScheme.RegionEnd != null && StartsWith(sqlScheme.RegionEnd))
      {
        currentPos = source.Length;
        return RegionToken;
      }
      if (sqlScheme.LineComments != null)
        foreach (string comment in sqlScheme.LineComments)
          if (StartsWith(comment))
          {
            currentPos = source.Length;
            return CommentToken;
          }
      if (sqlScheme.BlockCommentStart != null && StartsWith(sqlScheme.BlockCommentStart))
      {
        currentPos += sqlScheme.BlockCommentStart.Length;
        return BlockCommentEndProc();
      }
      if (sqlScheme.StringQuotes != null && sqlScheme.StringQuotes.IndexOf(ch) >= 0)
      {
        curBlockChar = ch;
        currentPos++;
        return StringEndProc();
      }
      if (ch == sqlScheme.IdentifierQuote)
      {
        curBlockChar = ch;
        currentPos++;
        return IdentifierEndProc();
      }
      if (char.IsDigit(ch) || ch == '.' && currentPos + 1 < source.Length && char.IsDigit(source[currentPos + 1]))
        return NumberProc();
      if (ch == sqlScheme.ParameterStart && currentPos + 1 < source.Length &&
        (SqlSyntaxScheme.IsIdentifierChar(source[currentPos + 1], false) || source[currentPos + 1] == ch ||
        source[currentPos + 1] == sqlScheme.IdentifierQuote || sqlScheme.StringQuotes.IndexOf(source[currentPos + 1]) >= 0))
      {
        currentPos++;
        while (currentPos < source.Length && source[currentPos] == ch)
          currentPos++;
        if (currentPos < source.Length && (source[currentPos] == sqlScheme.IdentifierQuote || sqlScheme.StringQuotes.IndexOf(source[currentPos]) >= 0))
        {
          curBlockChar = source[currentPos++];
          StringEndProc();
        }
        while (currentPos < source.Length && (SqlSyntaxScheme.IsIdentifierChar(source[currentPos], false) || source[currentPos] == '.'))
          currentPos++;
        return ParameterToken;
      }
      if (SqlSyntaxScheme.IsIdentifierChar(ch, true))
        return KeywordProc();
      return DelimiterProc();
    }

    private bool StartsWith(string sign)
    {
      return sign.Length > 0 && string.CompareOrdinal(source, currentPos, sign, 0, sign.Length) == 0;
    }

    private int BlockCommentEndProc()
    {
      int end = source.IndexOf(sqlScheme.BlockCommentEnd, currentPos);
      if (end < 0)
      {
        currentPos = source.Length;
        state = CommentLexState;
      }
      else
      {
        currentPos = end + sqlScheme.BlockCommentEnd.Length;
        state = DefaultLexState;
      }
      return CommentToken;
    }

    private int NumberProc()
    {
      if (source[currentPos] == '0' && currentPos + 1 < source.Length && char.ToLower(source[currentPos + 1]) == 'x')
      {
        currentPos += 2;
        while (currentPos < source.Length && Uri.IsHexDigit(source[currentPos]))
          currentPos++;
        return NumberToken;
      }
      while (currentPos < source.Length && (char.IsDigit(source[currentPos]) || source[currentPos] == '.'))
        currentPos++;
      if (currentPos < source.Length && char.ToLower(source[currentPos]) == 'e')
      {
        int save = currentPos++;
        if (currentPos < source.Length && (source[currentPos] == '+' || source[currentPos] == '-'))
          currentPos++;
        if (currentPos < source.Length && char.IsDigit(source[currentPos]))
          while (currentPos < source.Length && char.IsDigit(source[currentPos]))
            currentPos++;
        else
          currentPos = save;
      }
      // a name that starts with digits (allowed by MySQL) goes on as an identifier
      if (currentPos < source.Length && SqlSyntaxScheme.IsIdentifierChar(source[currentPos], false) && !char.IsDigit(source[currentPos]))
      {
        while (currentPos < source.Length && SqlSyntaxScheme.IsIdentifierChar(source[currentPos], false))
          currentPos++;
        return IdentifierToken;
      }
      return NumberToken;
    }

    /// <summary>
    /// Reads a word; returns its keyword code, or the identifier token.
    /// </summary>
    protected virtual int KeywordProc()
    {
      int start = currentPos;
      currentPos++;
      while (currentPos < source.Length && SqlSyntaxScheme.IsIdentifierChar(source[currentPos], false) &&
        (customDelimiter == null || !StartsWith(customDelimiter)))
        currentPos++;
      return sqlScheme.GetKeywordInfo(source.Substring(start, currentPos - start));
    }

    /// <summary>
    /// Reads a delimiter or an operator (operators of several signs make one token).
    /// </summary>
    protected virtual int DelimiterProc()
    {
      char ch = source[currentPos++];
      int result = sqlScheme.GetDelimiterInfo(ch);
      if (result == OperatorSignToken || ch == ':' || ch == '=')
      {
        while (currentPos < source.Length && "<>=!|&:".IndexOf(source[currentPos]) >= 0 && "<>=!|&:".IndexOf(ch) >= 0)
        {
          currentPos++;
          result = OperatorSignToken;
        }
      }
      return result;
    }

    /// <summary>
    /// Reads a quoted identifier up to its closing quote.
    /// </summary>
    protected virtual int IdentifierEndProc()
    {
      int end = source.IndexOf(curBlockChar, currentPos);
      if (end < 0)
      {
        currentPos = source.Length;
        state = 2;
      }
      else
      {
        currentPos = end + 1;
        state = DefaultLexState;
      }
      return IdentifierToken;
    }

    /// <summary>
    /// Reads a string literal up to its closing quote.
    /// </summary>
    protected virtual int StringEndProc()
    {
      bool closed = false;
      while (currentPos < source.Length)
      {
        char ch = source[currentPos++];
        if (ch == sqlScheme.StringEscape && currentPos < source.Length)
          currentPos++;
        else if (ch == curBlockChar)
        {
          closed = true;
          break;
        }
      }
      state = closed ? DefaultLexState : 9;
      return StringLiteralToken;
    }

    #endregion

    #region ILexer

    /// <summary>
    /// Lexes one line for colouring.
    /// </summary>
    public int ParseText(int state, string text, IList tokens)
    {
      SaveState();
      IStringList saved = strings;
      try
      {
        strings = new StringList(text);
        Reset(0, 0, state);
        source = text;
        while (LexNext() != EndOfTextToken)
        {
          tokens.Add(new LexToken(tokenPosition.X, tokenEndPoint.X - tokenPosition.X, token));
          if (tokenEndPoint.Y > 0)
            break;
        }
        return this.state;
      }
      finally
      {
        strings = saved;
        RestoreState();
      }
    }

    public ILexStyle GetStyle(int token)
    {
      SortedList styles = sqlScheme.TokenStyles;
      if (styles == null)
        return null;
      if (SqlKeywords.IsKeyword(token))
      {
        ILexStyle style = null;
        if (SqlKeywords.IsDataType(token) && !SqlKeywords.IsStart(token))
          style = styles[TokenInfo.DataType] as ILexStyle;
        else if (SqlKeywords.IsFunction(token) && !SqlKeywords.IsReserved(token))
          style = styles[TokenInfo.Function] as ILexStyle;
        return style ?? styles[TokenInfo.Keyword] as ILexStyle;
      }
      if (SqlKeywords.IsDelimiter(token))
        return styles[TokenInfo.Delimiter] as ILexStyle ?? styles[TokenInfo.Operator] as ILexStyle;
      return styles[token] as ILexStyle;
    }

    #endregion

    #region Tree building

    private SqlSyntaxNode CreateRoot()
    {
      SqlSyntaxNode root = new SqlSyntaxNode();
      root.NodeType = SqlNodeType.Root;
      root.Name = string.Empty;
      root.StackIndex = 0;
      return root;
    }

    /// <summary>
    /// Parses the whole text again and raises TextReparsed.
    /// </summary>
    public void ReparseText()
    {
      SqlSyntaxNode root = CreateRoot();
      sqlSyntaxTree = new SqlSyntaxTree(root, documentMoniker);
      nodeCounter = 0;
      // the text of a database object is in the object's schema
      string[] moniker = DocumentUtils.SplitMoniker(documentMoniker, IdentifierQuote);
      currentDatabase = moniker == null || SqlSyntaxScheme.GetSchema(moniker[1]).Length == 0 ? null : SqlSyntaxScheme.GetSchema(moniker[1]);
      customDelimiter = null;
      outlineInfo = (options & SyntaxOptions.Outline) != 0 ? new OutlineInfo() : null;
      currentNode = root;
      Reset(0, 0, 0);
      rebuildTree = true;
      try
      {
        while (NextToken() != EndOfTextToken)
        {
          if (IsDelimiterToken(token))
            continue;
          if (token == IdentifierToken && string.Compare(tokenString, "DELIMITER", true) == 0 &&
            source.Substring(0, tokenPosition.X).Trim().Length == 0)
          {
            // client command: the rest of the line is the new statement delimiter
            string rest = source.Substring(currentPos).Trim();
            customDelimiter = rest.Length == 0 || rest == ";" ? null : rest;
            currentPos = source.Length;
            continue;
          }
          ParseStatement(root);
        }
        root.Range.StartPoint = Point.Empty;
        root.Range.EndPoint = tokenEndPoint;
        rebuildTree = false;
        foreach (SqlSyntaxNode node in root.Childs)
          DetailNode(node);
      }
      catch (Exception e)
      {
        // a parse error leaves the tree as far as it was built
        JallaRel.DbTools.Utils.Tracer.WriteException(e);
      }
      finally
      {
        rebuildTree = false;
        currentNode = root;
      }
      BuildLocalCompletions();
      OnTextReparsed();
    }

    /// <summary>
    /// Runs the detailed handlers (names, tables, columns) over a statement and its children.
    /// </summary>
    private void DetailNode(SqlSyntaxNode node)
    {
      if (detailedHandlers[node.FirstToken] != null)
        ReparseStatement(node);
      foreach (SqlSyntaxNode child in node.Childs)
        DetailNode(child);
    }

    private bool IsDelimiterToken(int token)
    {
      return token == sqlScheme.StatementDelimiter || token == EmptyProgramDelimiter;
    }

    /// <summary>
    /// Creates a child node of the current node at the current token.
    /// </summary>
    protected SqlSyntaxNode CreateNode(int nodeType)
    {
      SqlSyntaxNode node = new SqlSyntaxNode();
      node.NodeType = nodeType;
      node.FirstToken = token;
      node.Name = SqlKeywords.IsKeyword(token) ? tokenString.ToUpper() : tokenString;
      node.Position = tokenPosition;
      node.Range.StartPoint = tokenPosition;
      node.Range.EndPoint = tokenEndPoint;
      node.StackIndex = ++nodeCounter;
      (currentNode ?? (SqlSyntaxNode)sqlSyntaxTree.Root).AddChild(node);
      currentNode = node;
      return node;
    }

    protected void RestoreCurrentNode(SqlSyntaxNode parent)
    {
      currentNode = parent;
    }

    /// <summary>
    /// Parses one statement starting at the current token as a child of parent.
    /// </summary>
    protected void ParseStatement(SqlSyntaxNode parent)
    {
      SqlSyntaxNode saved = currentNode;
      SqlSyntaxNode node = null;
      if (!rebuildTree)
        node = FindChildAt(parent, tokenPosition);
      bool created = node == null;
      if (created)
      {
        currentNode = parent;
        node = CreateNode(GetNodeType(token, parent));
        if (outlineInfo != null && parent != null)
          outlineInfo.Start(node);
      }
      currentNode = node;
      try
      {
        if (rebuildTree)
        {
          ParseHandler handler = statementHandlers[token] as ParseHandler;
          if (handler != null)
            handler(node);
          else if (IsBlockStart(node))
            ParseCompoundStatement(node);
          else
            ParseStatementBody(node);
          if (node.Range.EndPoint.Y < tokenEndPoint.Y || node.Range.EndPoint.Y == tokenEndPoint.Y && node.Range.EndPoint.X < tokenEndPoint.X)
            node.Range.EndPoint = IsDelimiterToken(token) && (token != sqlScheme.StatementDelimiter || !IsInProgram(parent)) ||
              token == EndOfTextToken ? previousTokenEnd : tokenEndPoint;
        }
        else
        {
          ParseHandler handler = detailedHandlers[token] as ParseHandler;
          if (handler != null && !reparsing.Contains(node))
          {
            reparsing.Add(node);
            try
            {
              handler(node);
            }
            finally
            {
              reparsing.Remove(node);
            }
          }
          else
            SkipTo(node.Range.EndPoint);
        }
      }
      finally
      {
        if (outlineInfo != null && created)
          outlineInfo.Finish(node);
        currentNode = saved;
      }
    }

    private bool IsBlockStart(SqlSyntaxNode node)
    {
      if (node.FirstToken == SqlKeywords.Begin)
      {
        int next = PeekToken();
        return !IsDelimiterToken(next) && next != SqlKeywords.Work && next != EndOfTextToken;
      }
      return SqlNodeType.Equals(node.NodeType, SqlNodeType.Block) ||
        IsBlockKeyword(node.FirstToken) && IsInProgram(node.Parent as SqlSyntaxNode);
    }

    /// <summary>
    /// Keywords that open a compound statement inside a routine body.
    /// </summary>
    protected static bool IsBlockKeyword(int token)
    {
      return token == SqlKeywords.Begin || token == SqlKeywords.If || token == SqlKeywords.While ||
        token == SqlKeywords.Loop || token == SqlKeywords.Repeat || token == SqlKeywords.Case || token == 48497200;
    }

    private bool IsInProgram(SqlSyntaxNode node)
    {
      for (; node != null; node = node.Parent as SqlSyntaxNode)
        if (SqlNodeType.Equals(node.NodeType, SqlNodeType.Block))
          return true;
      return false;
    }

    /// <summary>
    /// Reads the rest of a statement; blocks found inside become child nodes.
    /// </summary>
    private void ParseStatementBody(SqlSyntaxNode node)
    {
      int level = 0;
      while (!CheckEnd(node, ref level))
      {
        if (token == SqlKeywords.Begin || token == SqlKeywords.Case ||
          IsBlockKeyword(token) && IsStatementStartInBlock())
        {
          int next = PeekToken();
          if (token == SqlKeywords.Begin && (IsDelimiterToken(next) || next == SqlKeywords.Work))
            continue;
          ParseStatement(node);
        }
      }
    }

    private int previousToken = -1;

    /// <summary>
    /// True when the current token starts a statement inside a block (after a delimiter, BEGIN,
    /// THEN, ELSE, DO, LOOP or REPEAT).
    /// </summary>
    private bool IsStatementStartInBlock()
    {
      if (!IsInProgram(currentNode) && currentNode != null && !SqlNodeType.Equals(currentNode.NodeType, SqlNodeType.Block))
        return false;
      return previousToken == sqlScheme.StatementDelimiter || previousToken == SqlKeywords.Begin ||
        previousToken == SqlKeywords.Then || previousToken == SqlKeywords.Else || previousToken == SqlKeywords.Do ||
        previousToken == SqlKeywords.Loop || previousToken == SqlKeywords.Repeat || previousToken == 6 || previousToken == -1;
    }

    /// <summary>
    /// Parses a compound statement (BEGIN ... END, IF ... END IF, WHILE ... END WHILE, LOOP,
    /// REPEAT, CASE ... END): the statements inside become children, of a block's node or of the
    /// body blocks of a statement's node; conditions are skipped.
    /// </summary>
    protected void ParseCompoundStatement(SqlSyntaxNode node)
    {
      int start = node.FirstToken;
      bool header = start == SqlKeywords.If || start == SqlKeywords.While || start == SqlKeywords.Case;
      bool caseExpression = start == SqlKeywords.Case && SqlNodeType.Equals(node.NodeType, SqlNodeType.Block);
      // the body blocks: the one LOOP or REPEAT opens, or one from each THEN and ELSE to the next
      // branch or END
      bool statement = !SqlNodeType.Equals(node.NodeType, SqlNodeType.Block);
      bool branch = start == SqlKeywords.Then || start == SqlKeywords.Else;
      bool reuse = false;
      if (statement && (start == SqlKeywords.Loop || start == SqlKeywords.Repeat))
      {
        ParseBody(node);
        return;
      }
      // a routine body gives the points GetCompiledSource inserts at: after BEGIN, and before END
      // (value) with the end of END (position)
      if (start == SqlKeywords.Begin && rebuildTree)
        node.AddAttribute(new SyntaxAttribute(tokenEndPoint, "Begin", tokenEndPoint));
      while (true)
      {
        int t = reuse ? token : NextToken();
        reuse = false;
        if (t == EndOfTextToken || t == EmptyProgramDelimiter)
          return;
        if (branch && (t == SqlKeywords.End || t == SqlKeywords.Else || t == SqlKeywords.Elseif || t == SqlKeywords.When))
        {
          node.Range.EndPoint = previousTokenEnd;
          return;
        }
        if (t == SqlKeywords.End)
        {
          // END [IF|WHILE|LOOP|REPEAT|CASE] [label]
          Point endStart = tokenPosition;
          int next = PeekToken();
          if (next == SqlKeywords.If || next == SqlKeywords.While || next == SqlKeywords.Loop ||
            next == SqlKeywords.Repeat || next == SqlKeywords.Case || next == IdentifierToken)
          {
            NextToken();
          }
          if (start == SqlKeywords.Begin && rebuildTree)
            node.AddAttribute(new SyntaxAttribute(tokenEndPoint, "End", endStart));
          node.Range.EndPoint = tokenEndPoint;
          return;
        }
        if (caseExpression)
        {
          if (t == SqlKeywords.Case)
            ParseStatement(node);
          continue;
        }
        if (t == SqlKeywords.Do && header && loopStarts[start] != null)
        {
          // WHILE ... DO: the body is the DO block (ParseBeginEnd); a DO statement is parsed below
          ParseStatement(node);
          node.Range.EndPoint = tokenEndPoint;
          return;
        }
        if (t == SqlKeywords.Then || t == SqlKeywords.Else)
        {
          header = false;
          previousToken = t;
          if (statement)
          {
            ParseBody(node);
            reuse = true;
          }
          continue;
        }
        if (t == SqlKeywords.When || t == SqlKeywords.Elseif || t == SqlKeywords.Until)
        {
          header = true;
          continue;
        }
        if (header || IsDelimiterToken(t))
        {
          previousToken = t;
          continue;
        }
        ParseStatement(node);
        previousToken = token;
        // a statement stops before the END of its block; a nested BEGIN ... END has read its own
        SqlSyntaxNode last = node.ChildCount > 0 ? (SqlSyntaxNode)node.ChildList[node.ChildCount - 1] : null;
        reuse = token == SqlKeywords.End && (last == null || last.Range.EndPoint != tokenEndPoint);
      }
    }

    /// <summary>
    /// Parses the body a compound statement's keyword at the current token opens as a block of it.
    /// </summary>
    private void ParseBody(SqlSyntaxNode node)
    {
      RestoreCurrentNode(node);
      SqlSyntaxNode body = CreateNode(SqlNodeType.Block | SqlNodeOptions.Code);
      ParseCompoundStatement(body);
      RestoreCurrentNode(node);
      node.Range.EndPoint = body.Range.EndPoint;
    }

    /// <summary>
    /// Parses a compound statement again (its child statements keep their nodes).
    /// </summary>
    protected void ReparseCompoundStatement(SqlSyntaxNode node)
    {
      foreach (SqlSyntaxNode child in node.Childs)
        DetailNode(child);
      SkipTo(node.Range.EndPoint);
    }

    /// <summary>
    /// Runs the detailed handler of a statement again from its start.
    /// </summary>
    protected void ReparseStatement(SqlSyntaxNode node)
    {
      if (node == null || node.NodeType == SqlNodeType.Root || reparsing.Contains(node))
        return;
      ParseHandler handler = detailedHandlers[node.FirstToken] as ParseHandler;
      SaveState();
      bool savedRebuild = rebuildTree;
      SqlSyntaxNode savedNode = currentNode;
      reparsing.Add(node);
      try
      {
        rebuildTree = false;
        node.ClearLocalCompletions();
        Reset(node.Range.StartPoint.Y, node.Range.StartPoint.X, 0);
        NextToken();
        currentNode = node;
        if (handler != null)
          handler(node);
        else if (IsBlockStart(node))
          foreach (SqlSyntaxNode child in node.Childs)
            ReparseStatement(child);
      }
      finally
      {
        reparsing.Remove(node);
        currentNode = savedNode;
        rebuildTree = savedRebuild;
        RestoreState();
      }
    }

    private void SkipTo(Point end)
    {
      while (token != EndOfTextToken && ComparePoints(tokenEndPoint, end) < 0)
        NextToken();
    }

    private static int ComparePoints(Point a, Point b)
    {
      return a.Y != b.Y ? a.Y - b.Y : a.X - b.X;
    }

    private SqlSyntaxNode FindChildAt(SqlSyntaxNode parent, Point position)
    {
      if (parent == null)
        return null;
      foreach (SqlSyntaxNode child in parent.Childs)
        if (child.Range.StartPoint == position)
          return child;
      return null;
    }

    /// <summary>
    /// The child of node that starts at the current token, if the tree has one.
    /// </summary>
    protected SqlSyntaxNode GetNextChild(SqlSyntaxNode node, ref int level)
    {
      return FindChildAt(node, tokenPosition);
    }

    #endregion

    #region Statement end checks

    /// <summary>
    /// True at the end of the text or of the current statement.
    /// </summary>
    protected bool CheckEnd(int token)
    {
      if (token == EndOfTextToken || IsDelimiterToken(token))
        return true;
      if (token == SqlKeywords.End && currentNode != null && currentNode.FirstToken != SqlKeywords.Begin &&
        currentNode.FirstToken != SqlKeywords.Case && IsInProgram(currentNode.Parent as SqlSyntaxNode))
        return true;
      if (currentNode != null && currentNode.NodeType != SqlNodeType.Root && !rebuildTree &&
        ComparePoints(tokenPosition, currentNode.Range.EndPoint) >= 0 && ComparePoints(currentNode.Range.EndPoint, currentNode.Range.StartPoint) > 0)
        return true;
      NestedStatement nested = sqlScheme.GetNestedStatement(currentNode);
      return nested != null && nested.CheckEnd(token);
    }

    /// <summary>
    /// Like CheckEnd, keeping the depth of parentheses in skip; a ')' below depth 0 ends too.
    /// </summary>
    protected bool CheckEnd(int token, ref int skip)
    {
      if (token == SqlKeywords.OpenBracket)
        skip++;
      else if (token == SqlKeywords.CloseBracket)
        skip--;
      return CheckEnd(token);
    }

    /// <summary>
    /// Moves to the next token of node and keeps the parenthesis level; true at the end.
    /// </summary>
    protected bool CheckEnd(SqlSyntaxNode node, ref int level)
    {
      previousToken = token;
      int t = NextToken();
      if (t == SqlKeywords.OpenBracket)
        level++;
      else if (t == SqlKeywords.CloseBracket)
      {
        level--;
        if (level < 0 && SqlNodeType.Equals(node.NodeType, SqlNodeType.TableReferences))
          return true;
      }
      return CheckEnd(t);
    }

    protected static bool CheckToken(int token, params int[] tokens)
    {
      return Array.IndexOf(tokens, token) >= 0;
    }

    #endregion

    #region Name parsing helpers

    /// <summary>
    /// The current token as a name, or null when it cannot be one.
    /// </summary>
    protected string GetSimpleIdentifier()
    {
      string word = tokenString;
      if (IsValidName(string.Empty, token, ref word, 0))
        return word;
      return null;
    }

    /// <summary>
    /// Reads a dotted name starting at the current token ("db.table"); null when there is none.
    /// </summary>
    protected string ParseQualifiedName()
    {
      string name = GetSimpleIdentifier();
      if (name == null)
        return null;
      while (PeekToken() == SqlKeywords.Dot)
      {
        NextToken();
        // a name being typed ("c." before FROM) ends at the dot: the next word stays unread
        SaveState();
        NextToken();
        string part = GetSimpleIdentifier();
        if (part == null)
        {
          RestoreState();
          break;
        }
        savedStates.Pop();
        name += "." + part;
      }
      return name;
    }

    protected string GetSchemaName(string fullName)
    {
      string schema = SqlSyntaxScheme.GetSchema(fullName);
      if (schema == string.Empty)
        return currentDatabase;
      return schema;
    }

    /// <summary>
    /// Reads a data type with its arguments ("DECIMAL(10,2) UNSIGNED").
    /// </summary>
    protected string ParseDataType()
    {
      string type = string.Empty;
      GetDataType(ref type);
      return type;
    }

    protected void GetDataType(ref string type)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder(type);
      if (sb.Length > 0)
        sb.Append(' ');
      sb.Append(tokenString.ToUpper());
      int level = 0;
      while (true)
      {
        int next = PeekToken();
        if (next == SqlKeywords.OpenBracket)
          level++;
        else if (next == SqlKeywords.CloseBracket)
        {
          if (level == 0)
            break;
          level--;
        }
        else if (level == 0 && (next == SqlKeywords.Comma || !SqlKeywords.IsDataType(next) && next != SqlKeywords.Unsigned &&
          next != SqlKeywords.Zerofill && next != SqlKeywords.Varying && next != SqlKeywords.Precision))
          break;
        if (CheckEnd(next))
          break;
        NextToken();
        if (token != SqlKeywords.OpenBracket && token != SqlKeywords.CloseBracket && token != SqlKeywords.Comma &&
          sb.Length > 0 && sb[sb.Length - 1] != '(')
          sb.Append(' ');
        sb.Append(SqlKeywords.IsKeyword(token) ? tokenString.ToUpper() : tokenString);
      }
      type = sb.ToString();
    }

    /// <summary>
    /// Reads a parenthesised column list after a table name; each column becomes a local
    /// completion of node.
    /// </summary>
    protected void ParseColumns(SqlSyntaxNode node)
    {
      int level = 1;
      bool expectName = true;
      while (level > 0)
      {
        int t = NextToken();
        if (CheckEnd(t))
          return;
        if (t == SqlKeywords.OpenBracket)
          level++;
        else if (t == SqlKeywords.CloseBracket)
          level--;
        else if (t == SqlKeywords.Comma && level == 1)
          expectName = true;
        else if (expectName && level == 1)
        {
          string name = GetSimpleIdentifier();
          if (name != null)
          {
            CodeCompletion column = new CodeCompletion(null, name, 16L, null);
            column.Position = tokenPosition;
            if (PeekToken() != SqlKeywords.Comma && PeekToken() != SqlKeywords.CloseBracket)
            {
              NextToken();
              if (SqlKeywords.IsDataType(token))
                column.DataType = ParseDataType();
            }
            AddLocalCompletion(node, column);
          }
          expectName = false;
        }
      }
    }

    protected CodeCompletion CreateCodeCompletion(SqlSyntaxNode node, long type)
    {
      if (node == null || node.Name == null)
        return null;
      string name = node.Name;
      string schema = SqlSyntaxScheme.GetSchema(name);
      CodeCompletion completion = new CodeCompletion(schema.Length == 0 ? null : schema, SqlSyntaxScheme.GetName(name), type, null);
      completion.Position = tokenPosition;
      SqlSyntaxNode container = node.Parent as SqlSyntaxNode ?? node;
      AddLocalCompletion(container, completion);
      return completion;
    }

    protected void AddLocalCompletion(SqlSyntaxNode node, CodeCompletion completion)
    {
      if (node == null || completion == null)
        return;
      node.AddLocalCompletion(completion);
    }

    #endregion

    #region Object statements (CREATE ...)

    /// <summary>
    /// Reads the name of a routine (with its parameter list) and its body.
    /// </summary>
    protected virtual void ParseMethod(SqlSyntaxNode node)
    {
      long type = token == SqlKeywords.Function ? 2048L : 1024L;
      NextToken();
      ParseObjectName(node, SqlKeywords.Dot, type);
      CodeCompletion method = node.Completion as CodeCompletion;
      if (PeekToken() == SqlKeywords.OpenBracket)
      {
        NextToken();
        int skip = 0;
        while (true)
        {
          object parameter = ParseParameter(node);
          if (parameter != null && method != null)
            method.AddParameter(parameter);
          if (token != SqlKeywords.Comma || CheckEnd(token))
            break;
        }
      }
      node.NodeType = SqlNodeType.Function | SqlNodeOptions.GetOptions(node.NodeType);
    }

    /// <summary>
    /// Reads the (qualified) name of the declared object at the current token; returns its position.
    /// </summary>
    protected virtual Point ParseObjectName(SqlSyntaxNode node, int dot, long type)
    {
      Point position = tokenPosition;
      string name = GetSimpleIdentifier();
      if (name == null)
        return position;
      while (PeekToken() == dot || PeekToken() == SqlKeywords.Dot)
      {
        NextToken();
        NextToken();
        string part = GetSimpleIdentifier();
        if (part == null)
          break;
        name += "." + part;
      }
      node.Name = name;
      CodeCompletion completion = new CodeCompletion(GetSchemaName(name), SqlSyntaxScheme.GetName(name), type, null);
      completion.Position = position;
      node.Completion = completion;
      ParseHandler handler = objectHandlers[type] as ParseHandler;
      if (handler != null)
        handler(node);
      return position;
    }

    protected virtual object ParseParameter(SqlSyntaxNode node)
    {
      int skip = 0;
      while (!CheckEnd(NextToken(), ref skip))
        if (skip < 0 || token == SqlKeywords.Comma && skip == 0)
          break;
      return null;
    }

    protected virtual void ParseSelectStatement(SqlSyntaxNode node)
    {
      int level = 0;
      while (!CheckEnd(node, ref level))
      {
        if (token == SqlKeywords.From || token == SqlKeywords.Join)
          ParseTableReferences(node, token);
      }
    }

    protected virtual void ParseTable(SqlSyntaxNode node)
    {
      NextToken();
      ParseObjectName(node, SqlKeywords.Dot, 128L);
    }

    protected virtual void ParseView(SqlSyntaxNode node)
    {
      NextToken();
      ParseObjectName(node, SqlKeywords.Dot, 256L);
    }

    protected virtual void ParseTableReferences(SqlSyntaxNode parent, int keyword)
    {
      SqlSyntaxNode node = CreateNode(SqlNodeType.TableReferences);
      node.FirstToken = keyword;
      int level = 0;
      while (!CheckEnd(node, ref level))
      {
      }
      node.Range.EndPoint = NextTokenPosition;
      RestoreCurrentNode(parent);
    }

    #endregion

    #region Queries from the editor and IntelliSense

    /// <summary>
    /// The innermost node whose range holds position (statements only when statementsOnly).
    /// </summary>
    public ISyntaxNode FindNode(Point position, bool statementsOnly)
    {
      return FindNode((SqlSyntaxNode)sqlSyntaxTree.Root, position, statementsOnly);
    }

    private SqlSyntaxNode FindNode(SqlSyntaxNode parent, Point position, bool statementsOnly)
    {
      foreach (SqlSyntaxNode child in parent.Childs)
      {
        if (ComparePoints(position, child.Range.StartPoint) >= 0 && ComparePoints(position, child.Range.EndPoint) <= 0)
        {
          SqlSyntaxNode inner = FindNode(child, position, statementsOnly);
          if (inner != null)
            return inner;
          if (!statementsOnly || SqlNodeType.Equals(child.NodeType, SqlNodeType.Statement, SqlNodeType.Block, SqlNodeType.Definition, SqlNodeType.Function, SqlNodeType.Declaration))
            return child;
        }
      }
      return null;
    }

    /// <summary>
    /// Runs the completion contexts (Contexts.xml) over the tokens of the statement at position up
    /// to the caret: members receives the keywords and declared names that fit there, the result
    /// is the set of object types the repository gives for the name before the caret
    /// (info.CurrentName, "o" of "o.na") or the word being typed (info.Filter). For parameter
    /// info, info.Methods holds the calls open at position.
    /// </summary>
    internal long CodeCompletion(Point position, CodeCompletionArgs args, IListMembers members, out CodeCompletionInfo info, out string name)
    {
      info = new CodeCompletionInfo(this, position, args);
      CompletionContext.CompletionInfo = info;
      CompletionContext.UpdateCurrentList(null, false);
      // past the end of the last node (typing at the end of the text) the node before the caret
      SqlSyntaxNode root = (SqlSyntaxNode)sqlSyntaxTree.Root;
      SqlSyntaxNode node = FindNode(position, true) as SqlSyntaxNode ?? FindNodeBefore(root, position, true);
      CompletionContext context = node == null ? CompletionContext.Root : GetStartContext(ref node);
      context = context.Start();
      if (node == null)
        Reset(0, 0, DefaultLexState);
      else
        Reset(node.Range.StartPoint.Y, node.Range.StartPoint.X, DefaultLexState);
      while (true)
      {
        int t = NextToken();
        CaretPlace place = t == EndOfTextToken ? CaretPlace.BeforeToken : TestCaretPosition(position);
        if (place == CaretPlace.BeforeToken || place == CaretPlace.OnTokenStart)
        {
          // the token at or after the caret is seen but not entered
          context.ProcessToken(t, place);
          break;
        }
        context = context.GetNextContext(t);
        context.ProcessToken(t, place);
        if (place == CaretPlace.OnToken)
          break;
      }
      name = info.CurrentName ?? string.Empty;
      if (args.CompletionType == CodeCompletionType.ParameterInfo)
      {
        info.Finish();
        return 0;
      }
      if (context.ListMode == CompletionListMode.Disabled)
        return 0;
      SqlSyntaxNode inner = FindNode(position, false) as SqlSyntaxNode ?? FindNodeBefore(root, position, false) ?? node;
      return context.GetCompletions(members, inner, completionRepository, ref name);
    }

    /// <summary>
    /// The innermost node (statements only when statementsOnly) that starts last before position.
    /// </summary>
    private SqlSyntaxNode FindNodeBefore(SqlSyntaxNode parent, Point position, bool statementsOnly)
    {
      SqlSyntaxNode found = null;
      foreach (SqlSyntaxNode child in parent.Childs)
        if (ComparePoints(child.Range.StartPoint, position) <= 0)
          found = child;
      if (found == null)
        return null;
      SqlSyntaxNode inner = FindNodeBefore(found, position, statementsOnly);
      if (inner != null)
        return inner;
      if (!statementsOnly || SqlNodeType.Equals(found.NodeType, SqlNodeType.Statement, SqlNodeType.Block, SqlNodeType.Definition, SqlNodeType.Function, SqlNodeType.Declaration))
        return found;
      return null;
    }

    /// <summary>
    /// Where position lies relative to the current token.
    /// </summary>
    public CaretPlace TestCaretPosition(Point position)
    {
      if (ComparePoints(position, tokenPosition) < 0)
        return CaretPlace.BeforeToken;
      if (position == tokenPosition)
        return CaretPlace.OnTokenStart;
      if (ComparePoints(position, tokenEndPoint) < 0)
        return CaretPlace.OnToken;
      return CaretPlace.AfterToken;
    }

    protected CaretPlace IsInside(Point position)
    {
      return TestCaretPosition(position);
    }

    /// <summary>
    /// Reads one statement from the current token on (used to test whether a statement starts here).
    /// </summary>
    public void Instruction()
    {
      if (!SqlKeywords.IsStart(token))
        return;
      int level = 0;
      while (level >= 0)
      {
        int next = PeekToken();
        if (CheckEnd(next))
          break;
        NextToken();
        if (token == SqlKeywords.OpenBracket)
          level++;
        else if (token == SqlKeywords.CloseBracket)
          level--;
      }
    }

    /// <summary>
    /// Builds the provider of the completions declared in the text (routines, their parameters,
    /// tables created in the script).
    /// </summary>
    private void BuildLocalCompletions()
    {
      IDbCompletionProvider provider = CreateCompletionProvider();
      CompletionProvider local = provider as CompletionProvider;
      if (local != null)
        foreach (SqlSyntaxNode node in sqlSyntaxTree.Root.Childs)
          AddDeclared(local, node);
      localCompletionProvider = provider;
    }

    private void AddDeclared(CompletionProvider provider, SqlSyntaxNode node)
    {
      CodeCompletion completion = node.Completion as CodeCompletion;
      if (completion != null)
        provider.AddCompletion(completion.Type, completion);
      foreach (SqlSyntaxNode child in node.Childs)
        AddDeclared(provider, child);
    }

    /// <summary>
    /// Image of a node in the outline and the navigation bar.
    /// </summary>
    public static int GetImageIndex(SqlSyntaxNode node)
    {
      if (node == null)
        return -1;
      object image = nodeImages[node.FirstToken];
      if (image != null)
        return (int)image;
      CodeCompletion completion = node.Completion as CodeCompletion;
      if (completion != null)
        return completion.ImageIndex;
      return -1;
    }

    public override string ToString()
    {
      return GetType().Name;
    }

    #endregion
  }

  #endregion
}
