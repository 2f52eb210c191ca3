/*
 * Adapts the shared SQL syntax parser to MySQL. The scanning overrides recognise labels, quoted
 * identifiers with doubled quote characters, strings with an escape character, and a delimiter
 * that stands alone at the end of the source. InitParser registers MySQL handlers in the base
 * class's token-keyed tables, and the parse methods then walk tokens to attach code completions
 * for tables, aliases, variables, parameters, cursors, triggers and events. GetCompiledSource uses
 * the resulting tree to insert cr_debug trace and watch calls into a routine's text, or to strip
 * them out again. Each insertion point is measured in the original text and shifted by the length
 * already inserted.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.IO;

using JallaRel.DbTools;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.IntelliSense.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using QWhale.Syntax;

namespace JallaRel.DbTools.MySql
{
    #region MySqlSyntaxParser

	/// <summary>
	/// Provides syntax analysis functions for MySql.
	/// </summary>

	internal sealed partial class MySqlSyntaxParser : SqlSyntaxParser
	{
        /// <summary>
        /// Token codes compared with the values returned by Token, NextToken and PeekToken.
        /// EndOfText is the value ParseSelectStatement treats as the end of the text.
        /// </summary>
        private const int IdentToken = 1;
        private const int StringToken = 3;
        private const int LabelToken = 6;
        private const int OperatorToken = 11;
        private const int EmptyDelimiterToken = 14;
        private const int LeftParenthesis = 100;
        private const int RightParenthesis = 101;
        private const int Comma = 103;
        private const int SchemaDot = 109;
        private const int EndOfText = -1;

        /// <summary>
        /// Keyword token codes. They are compared with scanned tokens and serve as keys of the
        /// handler tables filled in InitParser.
        /// </summary>
        private const int BeginToken = 48234636;
        private const int CallToken = 31457441;
        private const int ConditionToken = 20971715;
        private const int ContinueToken = 6291657;
        private const int CreateToken = 31457489;
        private const int CrossToken = 20971730;
        private const int CursorToken = 6291673;
        private const int DataToken = 20971739;
        private const int DeclareToken = 14680304;
        private const int DefaultToken = 21233907;
        private const int DeleteToken = 31457528;
        private const int DoToken = 65011974;
        private const int EndToken = 48234918;
        private const int ExistsToken = 20971809;
        private const int ExitToken = 6291746;
        private const int FetchToken = 14680363;
        private const int ForToken = 6291767;
        private const int FromToken = 20971838;
        private const int GroupToken = 21496140;
        private const int HandlerToken = 31457614;
        private const int HavingToken = 20971856;
        private const int IfToken = 14680410;
        private const int IndexToken = 21496159;
        private const int InnerToken = 20971877;
        private const int InOutToken = 20971880;
        private const int InsertToken = 31457642;
        private const int IntoToken = 20971893;
        private const int JoinToken = 20971903;
        private const int LabeledBlockToken = 48497200;
        private const int LeftToken = 21234060;
        private const int LimitToken = 20971921;
        private const int LoadToken = 29360535;
        private const int LockToken = 29360540;
        private const int NaturalToken = 20971999;
        private const int NotToken = 20972008;
        private const int OnToken = 20972017;
        private const int OrderToken = 20972026;
        private const int OuterToken = 20972028;
        private const int ProcedureToken = 21496336;
        private const int ReplaceToken = 31719986;
        private const int RightToken = 21234237;
        private const int RowToken = 6292035;
        private const int SchemaToken = 17301789;
        private const int SelectToken = 31457874;
        private const int SetToken = 31588953;
        private const int StraightJoinToken = 20972174;
        private const int TableToken = 21496478;
        private const int TriggerToken = 21496502;
        private const int TruncateToken = 27525818;
        private const int UndoToken = 6292161;
        private const int UseToken = 29360845;
        private const int UsingToken = 20972241;
        private const int ValuesToken = 20972247;
        private const int WhereToken = 20972263;
        private const int WhileToken = 14680808;

        /// <summary>
        /// Completion type codes. They are compared with CodeCompletion.Type and used as keys into
        /// LocalCompletions and objectHandlers.
        /// </summary>
        private const long LocalObjectType = 2L;
        private const long ParameterObjectType = 8L;
        private const long ColumnObjectType = 16L;
        private const long TableObjectType = 128L;
        private const long FunctionObjectType = 2048L;
        private const long TriggerNameType = 16384L;
        private const long TriggerObjectType = 2097152L;
        private const long TriggerObjectKind = 134217728L;
        private const long DatabaseObjectType = 8796093022208L;
        private const long CursorObjectType = 35184372088832L;
        private const long EventObjectType = 140737488355328L;
        /// <summary>
        /// Its value, 10, is the sum of LocalObjectType (2) and ParameterObjectType (8). AddTraces
        /// passes it to GetCodeCompletions.
        /// </summary>
        private const long AllCompletionContainers = 10L;

        /// <summary>
        /// Node type codes tested with SqlNodeType.Equals, which compares a node's type apart from
        /// its option bits.
        /// </summary>
        private const int ExpressionNodeType = 0;
        private const int StatementNodeType = 2;
        private const int BlockNodeType = 3;
        private const int StringNodeType = 4;
        private const int DeclarationNodeType = 5;
        private const int TableReferencesNodeType = 8;

        /// <summary>
        /// Option bits tested with SqlNodeOptions.CheckOption and OR'd into NodeType by
        /// ParseSelectStatement.
        /// </summary>
        private const int ListOption = 131072;
        private const int CodeOption = 524288;
        private const int QueryColumnOption = 1048576;
        private const int TableOption = 2097152;

        /// <summary>
        /// Scanner states set by IdentifierEndProc and StringEndProc. The unfinished states mark a
        /// quote still open at the end of the source.
        /// </summary>
        private const int DefaultState = 0;
        private const int UnfinishedIdentState = 2;
        private const int UnfinishedStringState = 9;

        /// <summary>
        /// Image numbers passed to ImageRepository.GetImageIndex in the static constructor.
        /// </summary>
        private const int PackageImageIndex = 1717;
        private const int SchemaCreateImageIndex = 33;

        /// <summary>
        /// Fills the shared nodeImages table once per type. HANDLER, REPLACE and TRUNCATE nodes
        /// reuse the images stored under SELECT, INSERT and DELETE, while labeled blocks and
        /// schemas get images from the image repository. It also sets the completion name converter
        /// and a method parameter format whose composite placeholders put argument 1 first, then 0,
        /// then 2.
        /// </summary>
        static MySqlSyntaxParser()
        {
            nodeImages.Add(HandlerToken,
                nodeImages[SelectToken]);

            nodeImages.Add(ReplaceToken,
                nodeImages[InsertToken]);

            nodeImages.Add(TruncateToken,
                nodeImages[DeleteToken]);

            nodeImages.Add(LabeledBlockToken,
                ServiceManager.ImageRepository.GetImageIndex(PackageImageIndex));

            nodeImages.Add(SchemaToken,
                ServiceManager.ImageRepository.GetImageIndex(SchemaCreateImageIndex));

            CompletionProvider.NameConverter = MySqlNameConverter.Instance;
            CompletionProvider.MethodParameterFormat = "{1} {0} {2}";
        }
        /// <summary>
        /// Language id that GetLanguageId reports for code positions in documents that are not
        /// file-based.
        /// </summary>
        private Guid codeLanguageId;
		/// <summary>
		/// A position of (-1,-1) asks about the whole document: it gives Guid.Empty when the tree
		/// root has no children, otherwise SqlLanguageId for file-based documents and
		/// codeLanguageId for others. For a real position, the node found there decides. A
		/// statement node in a file-based document gives SqlLanguageId. In other documents, a node
		/// with CodeOption that is not a string node gives codeLanguageId. Anything else, including
		/// no node, gives Guid.Empty.
		/// </summary>
		public override Guid GetLanguageId(Point position)
		{
            bool fileBased = DocumentUtils.IsDocumentFileBased(((SqlSyntaxTree)SyntaxTree).DocumentMoniker);

            Guid result = Guid.Empty;
            if (position.X == -1 && position.Y == -1)
            {
                if (sqlSyntaxTree.Root.ChildCount == 0)
                {
                    result = Guid.Empty;
                }
                else
                {
                    result = fileBased ? SqlLanguageId : codeLanguageId;
                }
                
            }
            else
            {
                SqlSyntaxNode node = (SqlSyntaxNode)FindNode(position, fileBased);
                if (node != null)
                {
                    if (fileBased && SqlNodeType.Equals(node.NodeType, StatementNodeType))
                    {
                        result = SqlLanguageId;
                    }
                    else if (!fileBased &&
                        SqlNodeOptions.CheckOption(node.NodeType, CodeOption) &&
                        !SqlNodeType.Equals(node.NodeType, StringNodeType))
                    {
                        result = codeLanguageId;
                    }
                }
            }
            return result;
		}

        /// <summary>
        /// With debugInfo set, instruments the routine in source. It adds a DECLARE of
        /// cr_stack_depth from ENTER_MODULE at the body start, a TRACE before each traced
        /// statement, UPDATE_WATCH calls for variables, and a final TRACE at the body end. Without
        /// debugInfo, it strips those calls back out. Only the debug branch replaces the parser's
        /// Strings and tree with the parse of source.
        /// </summary>
        public override string GetCompiledSource(string source, bool debugInfo)
        {
            SqlSyntaxNode methodNode;
            JallaRel.DbTools.Debugging.MySql.UnitType unitType;
            Point bpt, ept, epp;

            int start;
            StringBuilder sb;
            string objName, parentName;

            if (debugInfo)
            {
                // Loads source into the parser and reparses it, so the tree, the node positions
                // and the Strings that AddString measures with all describe this text.
                this.Strings = new StringList(new StringReader(source));
                ReparseText();
                // The first block node found is taken as the routine body. Its parent must carry
                // the routine's completion, which supplies the name, owner and kind.
                methodNode = (SqlSyntaxNode)FindSyntaxNodeForward(SyntaxTree.Root, BlockNodeType);

                // A source without such a body, or whose declaring node has no completion, cannot
                // be instrumented, so CompileDebugError is thrown.
                if (methodNode == null || !SqlNodeType.Equals(methodNode.NodeType, BlockNodeType) || ((SqlSyntaxNode)methodNode.Parent).Completion == null)
                    throw new JallaRel.DbTools.DbToolsException(JallaRel.DbTools.MySql.MySqlSR.CompileDebugError);
                
                SqlSyntaxNode declareNode = (SqlSyntaxNode)methodNode.Parent;

                // Function completions give Function, and trigger completions give Trigger through
                // the override below. Every other completion type gives Procedure.
                unitType = (declareNode.Completion.Type == FunctionObjectType) ?
                    JallaRel.DbTools.Debugging.MySql.UnitType.Function :
                    JallaRel.DbTools.Debugging.MySql.UnitType.Procedure;

                if (declareNode.Completion.Type == TriggerObjectType)
                    unitType = JallaRel.DbTools.Debugging.MySql.UnitType.Trigger;

                bpt = Point.Empty;
                ept = Point.Empty;
                epp = Point.Empty;

                // The Begin attribute's position is where the DECLARE goes. The End attribute's
                // value and position give the final trace its coordinates. If an attribute is
                // absent, its point stays Point.Empty, that is (0,0).
                foreach (ISyntaxAttribute att in methodNode.AttributeList)
                {
                    if (att.Name == "Begin")
                        bpt = att.Position;
                    if (att.Name == "End")
                    {
                        ept = (Point)att.Value;
                        epp = att.Position;
                    }
                }

                // start counts the characters already inserted into sb. AddString adds it to every
                // offset measured in the original text.
                start = 0;
                sb = new StringBuilder(Strings.Text);

                // Quotes are cleared and the names validated before they are embedded in
                // single-quoted SQL literals of ENTER_MODULE.
                objName = MySqlNameConverter.Instance.Validate(MySqlNameConverter.Instance.ClearQuotes(((CodeCompletion)declareNode.Completion).Name));
                parentName = MySqlNameConverter.Instance.Validate(MySqlNameConverter.Instance.ClearQuotes(((CodeCompletion)declareNode.Completion).Parent));

                // ENTER_MODULE receives the object name, the owner name and the unit type cast to
                // int. The returned depth is stored in cr_stack_depth, which every TRACE passes
                // back.
                AddString(String.Format(" DECLARE cr_stack_depth INTEGER DEFAULT cr_debug.ENTER_MODULE('{0}', '{1}', {2});",
                    objName, parentName, (int)unitType), sb, bpt, ref start);

                // The body is reparsed before AddTraces reads its children, positions and
                // completions.
                ReparseStatement(methodNode);
                
                // Traces

                AddTraces(methodNode, true, sb, ref start);

                // End

                String trcStr = " CALL cr_debug.TRACE({0}, {1}, {2}, {3}, cr_stack_depth);";
                // The arguments are the End value's Y, the End position's Y, the End value's X and
                // the End position's X. The call is inserted at the End value's point, after all
                // statement traces, which keeps the insertions in ascending order.
                AddString(String.Format(trcStr, ept.Y, epp.Y, ept.X, epp.X), sb, ept, ref start);

                // sb has the "\r\n" line breaks AddString measures with; the source's own are put back.
                source = source.IndexOf("\r\n") < 0 ? sb.Replace("\r\n", "\n").ToString() : sb.ToString();
            }
            else
            {
                // Strip mode removes each pattern from its start through the next semicolon. The
                // patterns match the inserted text exactly: TRACE and DECLARE with a leading
                // space, UPDATE_WATCH without one.
                sb = new StringBuilder(source);
                RemoveString(ref sb, " CALL cr_debug.TRACE");
                RemoveString(ref sb, " DECLARE cr_stack_depth INTEGER DEFAULT cr_debug.ENTER_MODULE");
                RemoveString(ref sb, "CALL cr_debug.UPDATE_WATCH");
                source = sb.ToString();
            }
            return source;
        }

        /// <summary>
        /// Identifies the owning provider by the GUID of the MySqlProviderModule type.
        /// </summary>
        public override Guid ProviderId
        {
            get { return typeof(MySqlProviderModule).GUID; }
        }

        /// <summary>
        /// Each call builds a new provider and gives it MySqlCompletionHelper.Rules.
        /// </summary>
        public override IDbCompletionProvider CreateCompletionProvider()
		{
            IDbCompletionProvider result = new CompletionProvider();
            result.Rules = MySqlCompletionHelper.Rules;
            return result;
		}

		/// <summary>
		/// Returns a parser built by the default constructor. Nothing from this instance, such as
		/// its text or its tree, is passed to it.
		/// </summary>
		public override object Clone()
		{
			return new MySqlSyntaxParser();
		}

        /// <summary>
        /// Runs after base.InitParser and adds MySQL entries to the handler tables.
        /// ParseCreateStatement and ParseTriggerBody dispatch through detailedHandlers by keyword
        /// token, and objectHandlers are keyed by completion type. DECLARE, DO, REPLACE and the
        /// labeled block each appear in both detailedHandlers and statementHandlers, with different
        /// handlers.
        /// </summary>
        protected override void InitParser()
        {
            base.InitParser();

            // NEW and OLD are the MySQL trigger row aliases.
            triggerAliasNames = new string[2] { "NEW", "OLD" };

            detailedHandlers.Add(CreateToken, new ParseHandler(ParseCreateStatement));
            detailedHandlers.Add(DeclareToken, new ParseHandler(ParseVariableDeclare));
            detailedHandlers.Add(DoToken, new ParseHandler(ParseBeginEnd));
            detailedHandlers.Add(IndexToken, new ParseHandler(ParseIndexTarget));
            detailedHandlers.Add(InsertToken, new ParseHandler(ParseInsertTarget));
            detailedHandlers.Add(LabeledBlockToken, new ParseHandler(ReparseCompoundStatement));
            detailedHandlers.Add(ReplaceToken, new ParseHandler(ParseInsertTarget));
            detailedHandlers.Add(SelectToken, new ParseHandler(ParseSelectList));
            detailedHandlers.Add(TriggerToken, new ParseHandler(ParseTriggerBody));
            detailedHandlers.Add(HandlerToken, new ParseHandler(ParseHandlerStatement));
            detailedHandlers.Add(LoadToken, new ParseHandler(ParseLoadData));

            // Only the keys matter in forbidBreakpoints; each is added with a null value.
            forbidBreakpoints.Add(DeclareToken, null);
            forbidBreakpoints.Add(EndToken, null);
            forbidBreakpoints.Add(LabeledBlockToken, null);
            forbidBreakpoints.Add(WhileToken, null);

            // Pairs WHILE with the DO that opens its body. ParseBeginEnd and GetStartContext also
            // treat a DO node under a WHILE parent specially.
            loopStarts.Add(WhileToken, DoToken);

            objectHandlers.Add(TriggerObjectKind, new ParseHandler(ParseTriggerDeclare));
            objectHandlers.Add(EventObjectType, new ParseHandler(ParseEventDeclare));

            parameterModifiers.Add(InOutToken, null);

            statementHandlers.Add(DeclareToken, new ParseHandler(ParseDeclareList));
            statementHandlers.Add(DoToken, new ParseHandler(ParseBeginEnd));
            statementHandlers.Add(LabeledBlockToken, new ParseHandler(ParseCompoundStatement));
            statementHandlers.Add(ReplaceToken, new ParseHandler(ParseInsertStatement));
            statementHandlers.Add(UseToken, new ParseHandler(ParseUseStatement));
            // A statement starting with '(' is handed to ParseSelectStatement, which advances to
            // the SELECT keyword.
            statementHandlers.Add(LeftParenthesis, new ParseHandler(ParseSelectStatement));
        }

        /// <summary>
        /// Every node counts as SQL context for this parser, whatever its type.
        /// </summary>
        protected override bool IsSqlContext(ISyntaxNode node)
        {
            return true;
        }

        /// <summary>
        /// Turns a non-reserved keyword or an identifier directly followed by a single colon into
        /// LabelToken and consumes the colon. For example, 'loop1: WHILE' gives LabelToken for
        /// loop1, while 'x:=' keeps x's token and leaves ':=' unread. SetAssignProc is evaluated
        /// last because it moves currentPos, so a reserved word never consumes a following colon.
        /// </summary>
        protected override int KeywordProc()
        {
            int result = base.KeywordProc();
            if ((SqlKeywords.IsKeyword(result) ||
                result == IdentToken))
            {
                if (!SqlKeywords.IsReserved(result) &&
                    SetAssignProc())
                {
                    return LabelToken;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns EmptyDelimiterToken when the program delimiter was read as the first character
        /// of source and only whitespace follows it. Otherwise the whitespace lookahead is undone
        /// by restoring currentPos, so the delimiter is returned unchanged.
        /// </summary>
        protected override int DelimiterProc()
        {
            int result = base.DelimiterProc();
            if (result == sqlScheme.ProgramDelimiter && currentPos == 1)
            {
                int oldPos = currentPos;
                LexSpace();
                if (currentPos >= source.Length)
                    result = EmptyDelimiterToken;
                else
                    currentPos = oldPos;
            }
            return result;
        }

        /// <summary>
        /// Scans to the closing quote of a quoted identifier, where a doubled quote character
        /// stands for one quote. oneQuote means the previous character was an unpaired quote; the
        /// loop ends at the first character after it that is not another quote. For example, with a
        /// backtick as curBlockChar, 'a``b`' ends after the last backtick. If the source ends with
        /// no unpaired quote, the state becomes UnfinishedIdentState so that scanning can resume in
        /// that state.
        /// </summary>
        protected override int IdentifierEndProc()
        {
            bool oneQuote = false;
            bool escape = false;
            while (currentPos < source.Length)
            {
                escape = false;
                if (oneQuote)
                {
                    escape = source[currentPos] == curBlockChar;
                    if (!escape)
                        break;
                }
                oneQuote = source[currentPos++] == curBlockChar && !escape;
            }

            if (!oneQuote)
                State = UnfinishedIdentState;
            else
                State = DefaultState;
            
            return IdentToken;
        }

        /// <summary>
        /// Scans to the first curBlockChar that is not preceded by the string escape character. An
        /// escape makes the loop skip the next character unexamined. For example, with a backslash
        /// as the escape, 'it\'s' ends at the final quote. A source that ends first leaves
        /// UnfinishedStringState.
        /// </summary>
        protected override int StringEndProc()
        {
            bool oneQuote = false;
            bool escape = false;
            while(!oneQuote && currentPos < source.Length)
            {
                if (escape)
                {
                    escape = false;
                }
                else
                {
                    oneQuote = source[currentPos] == curBlockChar;
                    escape = source[currentPos] == sqlScheme.StringEscape;
                }
                currentPos++;
            }

            if (!oneQuote)
                State = UnfinishedStringState;
            else
                State = DefaultState;
            
            return StringToken;
        }
        
        /// <summary>
        /// Returns true and leaves currentPos after the ':' only for a colon not followed by '='.
        /// For ':=', it steps back so that the colon is read again. Without a colon, it moves
        /// nothing.
        /// </summary>
        private bool SetAssignProc()
        {
            if (currentPos < source.Length && source[currentPos] == ':')
                currentPos++;
            else
                return false;
            if (currentPos < source.Length && source[currentPos] == '=')
            {
                currentPos--;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Refines the base node type for two MySQL cases: DECLARE statements and parenthesised
        /// SELECTs.
        /// </summary>
        protected override int GetNodeType(int token, SqlSyntaxNode parentNode)
        {
            int result = base.GetNodeType(token, parentNode);
            if (SqlNodeType.Equals(result, StatementNodeType) &&
                token == DeclareToken)
            {
                // DECLARE statements become declaration nodes and keep whatever option bits the
                // base type had.
                result = DeclarationNodeType | SqlNodeOptions.GetOptions(result);
            }
            else if (SqlNodeType.Equals(result, ExpressionNodeType) &&
                token == LeftParenthesis)
            {
                // The lookahead sits between SaveState and RestoreState, so the caller's token
                // position is unchanged. Any run of '(' followed by SELECT, as in '((SELECT',
                // makes a statement node. The first other token, as in '(a + 1)', leaves an
                // expression. The statement result carries no option bits.
                SaveState();
                token = Token;
                while (!CheckEnd(token))
                {
                    if (token == SelectToken)
                    {
                        result = StatementNodeType;
                        break;
                    }
                    else if (token != LeftParenthesis)
                        break;
                    token = NextToken();
                }
                RestoreState();
            }
            return result;
        }

        /// <summary>
        /// Accepts identifiers, non-reserved keywords, reserved keywords when name is not empty,
        /// and string tokens for database objects. The &amp;&amp; operators bind tighter than the
        /// || operators, so these are four separate alternatives.
        /// </summary>
        protected override bool IsValidName(string name, int token, ref string word, long type)
        {
            bool result = token == IdentToken ||
                SqlKeywords.IsKeyword(token) &&
                    (!SqlKeywords.IsReserved(token) || name != string.Empty) ||
                type == DatabaseObjectType && token == StringToken;

            // An accepted reserved word gets MySqlNameConverter.Instance.IdentQuote placed before
            // and after it, so the inserted text is not read as the keyword.
            if (result && SqlKeywords.IsReserved(token))
                word = String.Format("{0}{1}{0}", MySqlNameConverter.Instance.IdentQuote, word);

            return result;
        }

        /// <summary>
        /// Gives the node a cursor completion. It then parses a SELECT only when SELECT is the
        /// token right after FOR, as in 'c CURSOR FOR SELECT ...'. The rest of the statement is
        /// consumed without effect.
        /// </summary>
        private void ParseCursorDeclare(SqlSyntaxNode node)
        {
            node.Completion = CreateCodeCompletion(
                node, CursorObjectType);
            int token;

            bool skipOwner = false;
            while (!CheckEnd(token = NextToken()))
            {
                if (skipOwner)
                {
                    if (token == SelectToken)
                        ParseStatement(node);

                    skipOwner = false;
                }
                else if (token == ForToken)
                {
                    skipOwner = true;
                }
            }
        }
        /// <summary>
        /// Registers the node's name as a trigger-name completion with no schema, then consumes the
        /// rest of the statement unparsed.
        /// </summary>
        private void ParseTriggerDeclare(SqlSyntaxNode node)
        {
            node.Completion = new CodeCompletion(null, node.Name,
                TriggerNameType, node);
            do { } while (!CheckEnd(NextToken()));
        }

        /// <summary>
        /// Handles DECLARE as a statement. In state 0 a name is expected, and from state 1 the
        /// following tokens classify it. CURSOR hands off to ParseCursorDeclare, and a data type is
        /// kept in subType. A comma before any type saves the name and sets state to -1, so the
        /// increment returns it to 0. CONDITION stops the scan. CONTINUE, EXIT or UNDO in place of
        /// a name make it a handler declaration. node.Name serves as the working name and ends as
        /// "DECLARE" on every path except the handler return.
        /// </summary>
        private void ParseDeclareList(SqlSyntaxNode node)
        {
            int token;
            int state = 0;
            bool skipList = false;
            string subType = null;
            Point pos = Point.Empty;
            ArrayList idents = null;
            ArrayList poss = null;
            node.Name = null;

            while (!CheckEnd(token = NextToken()))
            {
                if (!skipList)
                {
                    if (state == 0)
                    {
                        if (CheckToken(
                            token,
                            ContinueToken,
                            ExitToken,
                            UndoToken))
                        {
                            ParseHandlerDeclare(node);
                            return;
                        }

                        // poss receives the previous name's position just before the next name is
                        // read, so poss[k] stays paired with idents[k].
                        if (poss != null)
                            poss.Add(pos);

                        pos = TokenPosition;

                        node.Name = GetSimpleIdentifier();
                        // A missing first name abandons the whole statement, but a missing name
                        // after a comma does not.
                        skipList = idents == null && node.Name == null;

                    }
                    else
                    {
                        if (token == CursorToken)
                        {
                            // ParseCursorDeclare sets the completion, which then gets the cursor
                            // name's position. The break skips the local-variable creation below.
                            ParseCursorDeclare(node);
                            ((CodeCompletion)node.Completion).Position = pos;

                            skipList = true;
                            break;
                        }
                        else if (SqlKeywords.IsDataType(token))
                        {
                            subType = ParseDataType();
                        }
                        else if (token == Comma &&
                            subType == null &&
                            node.Name != null)
                        {
                            if (idents == null)
                            {
                                idents = new ArrayList();
                                poss = new ArrayList();
                            }

                            idents.Add(node.Name);
                            state = -1;
                        }
                        else
                        {
                            skipList = token == ConditionToken;
                        }
                    }
                    state++;
                }
            }

            // Creates one local completion per name. Trace for 'DECLARE a, b INT': idents is [a],
            // poss is [pos a], and node.Name is b at the end, so i starts at -1. b is created
            // first at pos b, then i=0 gives a at poss[0], then i=1 equals idents.Count and the
            // loop ends. Both names get INT as DataType, and node.Completion keeps the first one
            // created, b's.
            if (!skipList)
            {
                // When the scan ended without a current name, the list restarts from idents[0] and
                // its paired position.
                int i = node.Name != null ? -1 : 0;
                if (i == 0 && idents != null)
                {
                    node.Name = idents[0].ToString();
                    pos = (Point)poss[0];
                }

                CodeCompletion completion;
                while (node.Name != null)
                {
                    completion = CreateCodeCompletion(node, LocalObjectType);

                    // CreateCodeCompletion may return null; that name is then skipped, but the
                    // loop still moves on to the next one.
                    if (completion != null)
                    {
                        completion.Position = pos;
                        if (subType != null)
                            completion.DataType = subType;
                    }
                    if (node.Completion == null)
                        node.Completion = completion;

                    if (idents != null && ++i < idents.Count)
                    {
                        node.Name = idents[i].ToString();
                        pos = (Point)poss[i];
                    }
                    else
                        node.Name = null;
                }
            }

            node.Name = "DECLARE";
        }

		/// <summary>
		/// A DO node whose parent is a WHILE statement below the root is parsed as a compound
		/// statement: fully when rebuildTree is set, otherwise by reparsing. Any other DO is
		/// consumed to the end of its statement without parsing.
		/// </summary>
		private void ParseBeginEnd(SqlSyntaxNode node)
		{
            SqlSyntaxNode parent = (SqlSyntaxNode)node.Parent;
            if (parent != null && parent!= SyntaxTree.Root &&
                parent.FirstToken == WhileToken)
            {
                if (rebuildTree)
                    ParseCompoundStatement(node);
                else
                    ReparseCompoundStatement(node);
            }
            else
                do { } while (!CheckEnd(NextToken()));

        }

        /// <summary>
        /// Registers an event completion with a schema and a name taken from node.Name. It then
        /// looks at the token right after each DO. If that token starts a statement or is BEGIN, it
        /// is parsed as the event body and the method returns. Otherwise the search goes on for a
        /// later DO.
        /// </summary>
        private void ParseEventDeclare(SqlSyntaxNode node)
        {
            node.Completion = new CodeCompletion(GetSchemaName(node.Name),
                SqlSyntaxScheme.GetName(node.Name), EventObjectType, node);

            bool searchLevel = false;
            int token;

            while (!CheckEnd(token = NextToken()))
            {
                if (searchLevel)
                {
                    searchLevel = false;

                    if (SqlKeywords.IsStart(token) &&
                        (SqlKeywords.IsStatement(token) || token == BeginToken))
                    {
                        ParseStatement(node);
                        return;
                    }
                }
                else
                {
                    searchLevel = token == DoToken;
                }
            }
        }

        /// <summary>
        /// Reached from ParseDeclareList for handler declarations. Only a BEGIN body is parsed as a
        /// statement; a handler whose action is any other statement is consumed without parsing.
        /// </summary>
        private void ParseHandlerDeclare(SqlSyntaxNode node)
        {
            while (!CheckEnd(NextToken()))
            {
                if (Token == BeginToken)
                {
                    ParseStatement(node);
                    return;
                }
            }
        }

        /// <summary>
        /// After the base handling, the first token that can start a statement is parsed as the
        /// routine body, and parsing of the method ends there. If no such token appears before the
        /// end check, nothing more is parsed.
        /// </summary>
        protected override void ParseMethod(SqlSyntaxNode node)
        {
            base.ParseMethod(node);
            int token;
            while(!CheckEnd(token = NextToken()))
            {
                if(SqlKeywords.IsStart(token))
                {
                    ParseStatement(node);
                    return;
                }
            }
        }

        /// <summary>
        /// Skips IF, NOT and EXISTS in any order and number before the name, so 'IF NOT EXISTS t'
        /// yields t. Database names also use SchemaDot as the separator token passed to the base.
        /// </summary>
        protected override Point ParseObjectName(SqlSyntaxNode node, int dot, long type)
        {
            while (Token == IfToken ||
                Token == NotToken ||
                Token == ExistsToken)
            {
                NextToken();
            }

            if (type == DatabaseObjectType)
                dot = SchemaDot;

            return base.ParseObjectName(node, dot, type);
        }

        /// <summary>
        /// Parses one routine parameter and returns it as a DbParameterMember, or null when no name
        /// is found.
        /// </summary>
        protected override object ParseParameter(SqlSyntaxNode node)
        {
            Point pos = Point.Empty;
            int skip = 0;
            int state = 0;
            int token;
            string name = null;
            string mod = null;
            string datatype = null;

            // The token is peeked so that CheckEnd can examine it and update skip before it is
            // consumed. The parameter ends at a comma while skip is 0, or as soon as skip goes
            // negative.
            while (!CheckEnd(token = PeekToken(), ref skip))
            {
                NextToken();
                if (skip < 0 || token == Comma && skip == 0)
                    break;

                // Modifiers listed in parameterModifiers are kept in mod, and the last one wins.
                // The first other token moves to state 1. Because the next test is not an else
                // branch, that same token is read as the name in the same pass.
                if (state == 0)
                {
                    if (parameterModifiers.Contains(token))
                        mod = TokenString;
                    else
                        state++;
                }

                if (state == 1)
                {
                    name = GetSimpleIdentifier();
                    // A token that is not a simple identifier sets state -1, so the rest of the
                    // parameter is ignored and null is returned.
                    state = name != null ? 2 : -1;
                    if (state == 2)
                        pos = TokenPosition;
                }
                else if (state == 2)
                {
                    datatype = ParseDataType();
                }
            }

            // For example, 'INOUT p INT' yields mod 'INOUT', name p, and a datatype from
            // ParseDataType. The parameter is also added to the node's local completions at its
            // name's position.
            if (name != null)
            {
                CodeCompletion member = new CodeCompletion(null, name, ParameterObjectType, null);
                member.DataType = datatype;
                member.Position = pos;
                AddLocalCompletion(node, member);

                return new DbParameterMember(name, datatype, mod);
            }
            return null;
        }

        /// <summary>
        /// Used as the REPLACE statement handler. Every SELECT inside is parsed as a nested
        /// statement, as in 'REPLACE INTO t SELECT ...'.
        /// </summary>
        private void ParseInsertStatement(SqlSyntaxNode node)
        {
            int token;
            while (!CheckEnd(token = NextToken()))
            {
                if (token == SelectToken)
                    ParseStatement(node);
            }
        }

        /// <summary>
        /// Also reached for statements starting with '(', whose tokens are skipped up to SELECT or
        /// the end of the text. When anything was skipped, the node takes the current token's text
        /// as its name and is marked as a list. It is also marked as a query-column node unless
        /// TableOption is already set. The base parse then starts at SELECT.
        /// </summary>
        protected override void ParseSelectStatement(SqlSyntaxNode node)
        {
            bool firstIdent = false;
            while (Token != SelectToken && Token != EndOfText)
            {
                NextToken();
                firstIdent = true;
            }
                
            if (firstIdent)
            {
                node.Name = TokenString;
                if (!SqlNodeOptions.CheckOption(node.NodeType, TableOption))
                    node.NodeType |= QueryColumnOption;
                node.NodeType |= ListOption;
            }
            base.ParseSelectStatement(node);
        }

        /// <summary>
        /// Only runs base.ParseTable for a node that has no completion yet. A '(' that comes first
        /// is read as a column list, and any SELECT later in the statement is parsed as a nested
        /// statement.
        /// </summary>
        protected override void ParseTable(SqlSyntaxNode node)
        {
            if (node.Completion == null)
                base.ParseTable(node);

            int token;
            bool first = true;
            while (!CheckEnd(token = NextToken()))
            {
                if (first && token == LeftParenthesis)
                    ParseColumns(node);
                else
                    first = false;

                if (token == SelectToken)
                    ParseStatement(node);
            }
        }

        /// <summary>
        /// Builds a table-references node and walks its tokens, with CheckEnd advancing and
        /// tracking level. Commas separate items and reset the per-item state. A '(' that opens an
        /// item, or follows TABLE, with SELECT next marks a derived table, which is parsed as a
        /// statement on the next pass. A '(' opening an item otherwise recurses for nested
        /// references, and a '(' later in an item is passed over. After JOIN, an ON or USING makes
        /// the rest of the item be ignored until the next comma.
        /// </summary>
        protected override void ParseTableReferences(SqlSyntaxNode parent, int keyword)
        {
            SqlSyntaxNode node = CreateNode(TableReferencesNodeType);
            node.FirstToken = keyword;

            int currToken = -1;
            int lastToken = -1;
            int level = 0;
            int skip = 0;

            bool afterNext = false;
            bool aliasWaiting = false;
            bool aliasNext = false;

            while (!CheckEnd(node, ref level))
            {
                lastToken = currToken;
                currToken = Token;

                // skip holds the level at which a parenthesis was passed over. Tokens are ignored
                // while level stays at or above it, and continue goes straight back to CheckEnd.
                if (skip > 0)
                {
                    if (skip <= level)
                        continue;
                    skip = 0;
                }
                else if (aliasWaiting)
                {
                    aliasWaiting = false;
                    ParseStatement(node);
                }

                if (currToken == Comma)
                {
                    currToken = lastToken = -1;
                    afterNext = aliasNext = false;
                }
                else
                {
                    if (aliasNext)
                        continue;

                    if (currToken == LeftParenthesis)
                    {
                        // CheckToken compares lastToken with -1 and TableToken. This therefore
                        // holds for a '(' at the start of an item or after TABLE when SELECT comes
                        // next.
                        aliasWaiting = CheckToken(lastToken, -1, TableToken) &&
                            PeekToken() == SelectToken;

                        if (lastToken >= 0 || aliasWaiting)
                            skip = aliasWaiting ? 0 : level;
                        else
                            ParseTableReferences(node, keyword);
                    }
                    else if (currToken == JoinToken)
                    {
                        // The table after JOIN is treated like the start of a new item, so 'JOIN
                        // (SELECT ...)' is also a derived table.
                        currToken = lastToken = -1;
                        afterNext = true;
                    }
                    else if (currToken == OnToken ||
                        currToken == UsingToken)
                    {
                        aliasNext = afterNext;
                    }
                }
            }
            // The node ends at the next token, and the parent becomes the current node again.
            node.Range.EndPoint = NextTokenPosition;
            RestoreCurrentNode(parent);
        }

        /// <summary>
        /// Runs the base view parse, then ParseTable for a leading column list and for the view's
        /// SELECT.
        /// </summary>
        protected override void ParseView(SqlSyntaxNode node)
        {
            base.ParseView(node);
            ParseTable(node);
        }

        /// <summary>
        /// Only the first identifier becomes the database name. It is stored as the parser's
        /// current database and on the node, and the node's stack index is registered with the
        /// tree.
        /// </summary>
        private void ParseUseStatement(SqlSyntaxNode node)
        {
            string objName = null;
            int token;

            while (!CheckEnd(token = NextToken()))
            {
                if (objName == null && SqlSyntaxScheme.IsIdentifier(token, true))
                    objName = GetSimpleIdentifier();
            }
            if (objName != null)
            {
                currentDatabase = objName;
                node.CurrentDatabase = objName;
                sqlSyntaxTree.AddCurrentDatabase(node.StackIndex);
            }

            // The pending update range is stretched to the end of the last line of Strings, so it
            // includes all the text after the USE.
            if (sqlSyntaxTree.UpdateRange != null)
            {
                int line = Strings.Count - 1;
                int column = Strings[line].Length;
                sqlSyntaxTree.UpdateRange.EndPoint = new Point(column, line);
            }
        }

        /// <summary>
        /// Scans the words after CREATE. The first object keyword that has an entry in
        /// detailedHandlers hands the rest of the statement to that handler, for example TRIGGER to
        /// ParseTriggerBody. Once an object keyword has been seen, the first token that is not an
        /// object keyword ends the search, so later words are not taken as the target.
        /// </summary>
        private void ParseCreateStatement(SqlSyntaxNode node)
        {
            int token;
            bool wordName = true;
            bool searchTarget = false;

            while (!CheckEnd(token = NextToken()))
            {
                if (wordName)
                {
                    if (SqlKeywords.IsObject(token))
                    {
                        searchTarget = true;
                        ParseHandler handler = detailedHandlers[token] as ParseHandler;
                        if (handler != null)
                        {
                            handler(node);
                            return;
                        }
                    }
                    else
                        wordName = !searchTarget;
                }
            }
        }

        /// <summary>
        /// Handles DECLARE of variables: comma-separated identifiers are collected, and after the
        /// first data type every token up to DEFAULT is passed to GetDataType with type by
        /// reference. DEFAULT stops the scan, so the default value is not read. CURSOR after
        /// exactly one name makes that name a cursor.
        /// </summary>
        private void ParseVariableDeclare(SqlSyntaxNode node)
        {
            ArrayList local = new ArrayList();
            string type = string.Empty;
            bool skipOwner = false;
            bool skipList = false;

            int token;
            while (!CheckEnd(token = NextToken()))
            {
                if (local != null && !skipList)
                {
                    if (skipOwner)
                    {
                        if (token == DefaultToken)
                        {
                            skipList = true;
                            continue;
                        }
                        GetDataType(ref type);
                    }
                    else if (token == CursorToken &&
                        local != null && local.Count == 1)
                    {
                        (local[0] as CodeCompletion).Type = CursorObjectType;
                        skipList = true;
                    }
                    else if (SqlKeywords.IsDataType(token) && local != null && local.Count > 0)
                    {
                        GetDataType(ref type);
                        skipOwner = true;
                    }
                    else if (SqlSyntaxScheme.IsIdentifier(token, true))
                    {
                        local.Add(new CodeCompletion(null, base.TokenString,
                            LocalObjectType, node));
                    }
                    else if (token != Comma)
                        local = null;
                }
            }

            // Locals take the collected type, while cursors keep none. All of them go to the
            // parent node's completions, not this node's.
            if (local != null)
            {
                foreach (CodeCompletion id in local)
                {
                    if (id.Type == LocalObjectType)
                        id.DataType = type;

                    AddLocalCompletion((SqlSyntaxNode)node.Parent, id);
                }
            }
        }

        /// <summary>
        /// Only the name right after HANDLER is read, because first is cleared as soon as the
        /// current token is no longer HANDLER. That name is added as a table completion.
        /// </summary>
        private void ParseHandlerStatement(SqlSyntaxNode node)
        {
            bool first = true;
            while (!CheckEnd(NextToken()))
            {
                if (first)
                {
                    string tableName = ParseQualifiedName();
                    if (tableName != null)
                    {
                        AddLocalCompletion(node, new CodeCompletion(
                            GetSchemaName(tableName),
                            SqlSyntaxScheme.GetName(tableName),
                            TableObjectType, null));
                    }
                }
                if (Token != HandlerToken)
                    first = false;
            }
        }

        /// <summary>
        /// Reads the name that follows each ON, and when several appear the last one read wins. One
        /// table completion is built for it from GetSchemaName and SqlSyntaxScheme.GetName.
        /// </summary>
        private void ParseIndexTarget(SqlSyntaxNode node)
        {
            bool onFound = false;
            string tableName = null;

            int token;
            while (!CheckEnd(token = NextToken()))
            {
                if (token == OnToken)
                    onFound = true;
                else if (onFound)
                {
                    tableName = ParseQualifiedName();
                    onFound = false;
                }
            }

            if (tableName != null)
            {
                AddLocalCompletion(node, new CodeCompletion(
                    GetSchemaName(tableName),
                    SqlSyntaxScheme.GetName(tableName),
                    TableObjectType, null));
            }
        }

        /// <summary>
        /// Takes the first identifier as the target table. It adds that table as a completion owned
        /// by the node and registers it as a member owner, then returns. A null qualified name ends
        /// the scan without a target.
        /// </summary>
        private void ParseInsertTarget(SqlSyntaxNode node)
        {
            int token;
            bool searchName = true;
            while (!CheckEnd(token = NextToken()))
            {
                string tableName;
                if (searchName && SqlSyntaxScheme.IsIdentifier(token, true))
                {
                    tableName = ParseQualifiedName();
                    if (tableName == null)
                        break;
                    AddLocalCompletion(node, new CodeCompletion(
                        GetSchemaName(tableName),
                        SqlSyntaxScheme.GetName(tableName),
                        TableObjectType, node));
                    node.AddMemberOwner(tableName);
                    return;
                }
                // Once VALUES, SET, SELECT or '(' appears, later identifiers are no longer taken
                // as the target.
                if (CheckToken(token, ValuesToken, SetToken, SelectToken, LeftParenthesis))
                    searchName = false;
            }
        }

        /// <summary>
        /// Among the tokens it reads, looks for LOAD immediately followed by DATA, and then hands
        /// the rest of the statement to HandleObject.
        /// </summary>
        private void ParseLoadData(SqlSyntaxNode node)
        {
            int lastToken = -1;
            int token;
            while (!CheckEnd(token = NextToken()))
            {
                if (lastToken == LoadToken &&
                    token == DataToken)
                {
                    HandleObject(node);
                    return;
                }
                lastToken = token;
            }
        }

        /// <summary>
        /// Each TABLE keyword makes the following token be read as a qualified table name and added
        /// as a table completion. The flag resets after that one attempt, whether or not a name was
        /// found.
        /// </summary>
        private void HandleObject(SqlSyntaxNode node)
        {
            bool skipOwner = false;
            while (!CheckEnd(NextToken()))
            {
                if (Token == TableToken)
                {
                    skipOwner = true;
                }
                else if (skipOwner)
                {
                    string objName = ParseQualifiedName();
                    if (objName != null)
                    {
                        AddLocalCompletion(node, new CodeCompletion(
                            GetSchemaName(objName),
                            SqlSyntaxScheme.GetName(objName),
                            TableObjectType, null));
                    }
                    skipOwner = false;
                }
            }
        }

        /// <summary>
        /// Waits for ROW, and after it the first statement-start token that has a detailed handler.
        /// The next child node at the current level is handed to that handler, which ends the
        /// parse; without such a child, the scan continues.
        /// </summary>
        private void ParseTriggerBody(SqlSyntaxNode node)
        {
            int token;
            int level = 0;
            bool localName = false;

            while (!CheckEnd(token = NextToken()))
            {
                if (localName)
                {
                    if (SqlKeywords.IsStart(token))
                    {
                        ParseHandler handler = detailedHandlers[token] as ParseHandler;
                        if (handler != null)
                        {
                            SqlSyntaxNode newNode = GetNextChild(node, ref level);
                            if (newNode != null)
                            {
                                handler(newNode);
                                return;
                            }
                        }
                    }
                }
                else if (token == RowToken)
                    localName = true;
            }
        }

        /// <summary>
        /// Records one FROM item. owner is the table name, added as a table completion and as a
        /// member owner. name is its alias, added as a column-type completion whose parent is the
        /// table name.
        /// </summary>
        private void AddTableReference(SqlSyntaxNode node, string owner, string name)
        {
            if (owner != null)
            {
                AddLocalCompletion(node, new CodeCompletion(
                    GetSchemaName(owner),
                    SqlSyntaxScheme.GetName(owner),
                    TableObjectType, null));
                node.AddMemberOwner(owner);
            }
            if (name != null)
            {
                AddLocalCompletion(node, new CodeCompletion(
                    owner,
                    name,
                    ColumnObjectType, null));
            }
            // When the item ended on a join keyword, further join keywords are consumed as well.
            // For example, 'LEFT OUTER JOIN' leaves the scanner on JOIN, so the caller's next read
            // starts the joined table.
            if (IsJoinKeyword(Token))
            {
                while (IsJoinKeyword(PeekToken()))
                    NextToken();
            }
        }

        /// <summary>
        /// Join keywords end a FROM item in ParseFromItem and are consumed as a run in
        /// AddTableReference.
        /// </summary>
        private bool IsJoinKeyword(int token)
        {
            return token == CrossToken ||
                   token == InnerToken ||
                   token == JoinToken ||
                   token == LeftToken ||
                   token == NaturalToken ||
                   token == OuterToken ||
                   token == RightToken ||
                   token == StraightJoinToken;
        }

        /// <summary>
        /// Advances one token within a list item. It returns false when the item ends and passes
        /// back the token that ended it. First, level follows the current token's parenthesis. It
        /// then stops without consuming at the end of the statement or at a ')' that would close an
        /// outer level. Otherwise the token is consumed, and at level 0 a comma or a clause keyword
        /// ends the item. FROM ends an item only when insert is true, as ParseSelectItem passes it.
        /// </summary>
        private bool CheckList(ref int token, ref int level, bool insert)
        {
            if (token == LeftParenthesis)
                level++;
            else if (token == RightParenthesis)
                level--;

            if (CheckEnd(token = PeekToken()) ||
                (level == 0 && token == RightParenthesis))
                return false;

            NextToken();

            if (level == 0)
            {
                if (insert && token == FromToken ||
                    token == Comma ||
                    token == WhereToken ||
                    token == GroupToken ||
                    token == HavingToken ||
                    token == OrderToken ||
                    token == LimitToken ||
                    token == ProcedureToken ||
                    token == IntoToken ||
                    token == ForToken ||
                    token == LockToken)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Parses one item of a FROM list up to a comma, a join keyword or a clause keyword.
        /// </summary>
        private bool ParseFromItem(SqlSyntaxNode node)
        {
            int token = Token;
            int level = 0;
            int skip = 0;
            int conditionLevel = -1;
            bool hasName = false;

            string baseOwnerName = null;
            string memberName = null;

            do
            {
                // A continue inside this do-while jumps to the condition, so CheckList still
                // advances while tokens are skipped.
                if (skip > 0)
                {
                    if (skip <= level)
                        continue;
                    skip = 0;
                    hasName = true;
                }
                else if (conditionLevel > -1)
                {
                    if (conditionLevel <= level)
                        continue;
                    conditionLevel = -1;
                }

                // SELECT inside a parenthesis starts a subquery, which is passed over. Once the
                // level drops below the level where it started, hasName is set, so the next
                // identifier becomes the subquery's alias.
                if (token == SelectToken)
                {
                    skip = level;
                }
                else if (token == OnToken || token == UsingToken)
                {
                    // ON and USING conditions are skipped while the level stays at or above the
                    // level where they began.
                    conditionLevel = level;
                }
                else if (IsJoinKeyword(token) || token == Comma)
                {
                    // A join keyword or a comma closes the current reference and starts a fresh
                    // one.
                    AddTableReference(node, baseOwnerName, memberName);
                    hasName = false;
                    baseOwnerName = null;
                    memberName = null;
                }
                else if (SqlSyntaxScheme.IsIdentifier(token, true))
                {
                    // The first identifier is parsed as the qualified table name, and the next one
                    // as its alias.
                    if (hasName)
                        memberName = GetSimpleIdentifier();
                    else
                        baseOwnerName = ParseQualifiedName();
                    hasName = true;
                }
            }
            while (CheckList(ref token, ref level, false));
            AddTableReference(node, baseOwnerName, memberName);
            // Returns true when the item ended at a comma, which tells ParseSelectList that
            // another item follows.
            return token == Comma;
        }

        /// <summary>
        /// Parses one select-list item and records its alias as a column completion. Trace for
        /// 'COUNT(*) c,': COUNT is read as the expression. '(' at level 0 keeps hasName. Inside,
        /// '*' clears it and ')' at level 1 sets it again. Back at level 0, c becomes the alias,
        /// and the comma ends the item with a true result. An operator token clears both flags, so
        /// in 'a + b' the b is not taken as an alias.
        /// </summary>
        private bool ParseSelectItem(SqlSyntaxNode node)
        {
            int token = Token;
            int level = 0;
            bool hasName = false;
            string aliasName = null;

            do
            {
                if (level > 0)
                {
                    hasName = level == 1 && token == RightParenthesis;
                }
                else if (SqlSyntaxScheme.IsIdentifier(token, true))
                {
                    if (hasName)
                        aliasName = GetSimpleIdentifier();
                    else
                    {
                        ParseQualifiedName();
                        hasName = true;
                    }
                }
                else if (token != OperatorToken)
                {
                    hasName = true;
                }
                else
                {
                    hasName = false;
                    aliasName = null;
                }
            }
            while (CheckList(ref token, ref level, true));

            if (aliasName != null)
                AddLocalCompletion(node, new CodeCompletion(null, aliasName, ColumnObjectType, null));
            return token == Comma;
        }

        /// <summary>
        /// Parses a SELECT's column list, then its FROM list, stopping when IsInside reports 0 or
        /// OnTokenStart for the node's end point.
        /// </summary>
        private void ParseSelectList(SqlSyntaxNode node)
        {
            bool columns = false;
            bool tables = false;
            int token;

            while (!CheckEnd(token = NextToken()))
            {
                CaretPlace loc = IsInside(node.Range.EndPoint);

                if ((int)loc == 0 || loc == CaretPlace.OnTokenStart)
                    break;

                if (tables)
                {
                    tables = ParseFromItem(node);
                    if (tables)
                        continue;
                    break;
                }

                // Reserved words before the first item are passed over. The first non-reserved
                // token starts the items, which continue while each one ends at a comma. An item
                // that ends at FROM switches the loop to table items.
                if (columns || !SqlKeywords.IsReserved(token))
                {
                    columns = ParseSelectItem(node);
                    tables = !columns && Token == FromToken;
                }
                else if (!columns && token == FromToken)
                {
                    tables = true;
                }
            }

            // After a subquery has been parsed, its parent statement is reparsed.
            if (node.IsSubQueryNode)
                ReparseStatement((SqlSyntaxNode)node.Parent);
        }

        /// <summary>
        /// A DO node whose parent is a WHILE statement below the root takes the WHILE node as its
        /// starting context, matching how ParseBeginEnd treats that pair.
        /// </summary>
        protected override CompletionContext GetStartContext(ref SqlSyntaxNode node)
        {
            SqlSyntaxNode parent = (SqlSyntaxNode)node.Parent;
            if (node.FirstToken == DoToken &&
                parent != SyntaxTree.Root &&
                parent.FirstToken == WhileToken)
                node = parent;
            return base.GetStartContext(ref node);
        }

        /// <summary>
        /// Walks a block's child statements in order and inserts debug calls into sb. A TRACE goes
        /// before each statement that is not a DECLARE, and UPDATE_WATCH calls follow statements
        /// that mention visible variables. It recurses into nested blocks, including the first
        /// child of a DECLARE when that child is a block.
        /// </summary>
        private void AddTraces(SqlSyntaxNode node, bool locals, StringBuilder sb, ref int start)
        {
            DbListMemberCollection lc = new DbListMemberCollection();
            node.GetCodeCompletions(lc, AllCompletionContainers);

            // In a BEGIN block with local completions, watch calls for its variables are inserted
            // once, just before the first statement that is not a DECLARE.
            bool declareOnce = node.FirstToken == BeginToken &&
                               node.LocalCompletions != null;

            if (node.ChildList != null)
            {
                foreach (SqlSyntaxNode child in node.Childs)
                {
                    if (SqlNodeType.Equals(child.NodeType, StatementNodeType))
                    {
                        // DECLARE statements get no trace, because MySQL only allows DECLARE at
                        // the start of a BEGIN ... END block. That is also why the one-time
                        // watches are placed after the declarations.
                        if (child.FirstToken == DeclareToken)
                        {
                            if (child.ChildCount > 0 &&
                                SqlNodeType.Equals(child.ChildList[0].NodeType, BlockNodeType))
                            {
                                AddTraces((SqlSyntaxNode)child.ChildList[0], false, sb, ref start);
                            }
                        }
                        else
                        {
                            if (declareOnce)
                            {
                                DbListMemberCollection lct = new DbListMemberCollection();
                                // The top call watches every local and parameter visible from the
                                // body. Nested blocks watch only their own local and parameter
                                // entries.
                                if (locals)
                                {
                                    node.GetCodeCompletions(lct, AllCompletionContainers);
                                }
                                else
                                {
                                    if (node.LocalCompletions.Contains(LocalObjectType))
                                        lct.AddRange((ICodeCompletionCollection)node.LocalCompletions[LocalObjectType]);
                                    if (node.LocalCompletions.Contains(ParameterObjectType))
                                        lct.AddRange((ICodeCompletionCollection)node.LocalCompletions[ParameterObjectType]);
                                }
                                foreach (CodeCompletion loc in lct)
                                {
                                    if (loc.Type == LocalObjectType ||
                                        loc.Type == ParameterObjectType)
                                    {
                                        // The name is used both as a quoted label and as the
                                        // value. For a variable x, the call is CALL
                                        // cr_debug.UPDATE_WATCH('x', x);
                                        AddString(string.Format("CALL cr_debug.UPDATE_WATCH('{0}', {0});", loc.DisplayText),
                                            sb, child.Position, ref start);
                                    }
                                }
                                declareOnce = false;
                            }

                            // The arguments are the start line, end line, start column and end
                            // column of the statement. The call is inserted at the statement's
                            // start.
                            String trcStr = " CALL cr_debug.TRACE({0}, {1}, {2}, {3}, cr_stack_depth);";
                            string trace = String.Format(trcStr, child.Position.Y, child.Range.EndPoint.Y,
                                child.Position.X, child.Range.EndPoint.X);

                            AddString(trace, sb, child.Position, ref start);

                            if (lc != null)
                            {
                                // Watches for variables named in the statement are refreshed at
                                // its end point.
                                DbListMemberCollection rlc = FilterChangedWatches(child, lc);
                                if (rlc != null)
                                {
                                    foreach (CodeCompletion loc in rlc)
                                        AddString(string.Format("CALL cr_debug.UPDATE_WATCH('{0}', {0});", loc.DisplayText),
                                            sb, child.Range.EndPoint, ref start);
                                }
                            }

                            // Nested blocks such as loop or IF bodies are instrumented in turn.
                            foreach (SqlSyntaxNode ch in child.Childs)
                            {
                                if (SqlNodeType.Equals(ch.NodeType, BlockNodeType))
                                    AddTraces(ch, false, sb, ref start);
                            }
                        }
                    }
                    else
                    {
                        if (SqlNodeType.Equals(child.NodeType, BlockNodeType))
                            AddTraces(child, false, sb, ref start);
                    }
                }
            }
        }

        /// <summary>
        /// For statements starting with SELECT, FETCH, SET, CALL or DO, returns each listed
        /// completion whose DisplayText matches one of the statement's identifier or non-reserved
        /// keyword tokens, ignoring case. Each completion appears only once. The result is null
        /// when nothing matches or the statement is of another kind.
        /// </summary>
        private DbListMemberCollection FilterChangedWatches(SqlSyntaxNode node, DbListMemberCollection list)
        {
            DbListMemberCollection rlist = null;
            if (list.Count > 0 && node.FirstToken == SelectToken ||
                 node.FirstToken == FetchToken ||
                 node.FirstToken == SetToken ||
                 node.FirstToken == CallToken ||
                 node.FirstToken == DoToken)
            {
                // Reset moves the scanner to the statement's start, so this changes the parser's
                // current token position.
                Reset(node.Range.StartPoint.Y, node.Range.StartPoint.X, 0);

                string concName;
                while (!CheckEnd(NextToken()))
                {
                    if (Token == IdentToken ||
                        (SqlKeywords.IsKeyword(Token) && !SqlKeywords.IsReserved(Token)))
                    {
                        concName = TokenString;
                        foreach (CodeCompletion item in list)
                        {
                            if (String.Compare(item.DisplayText, concName, true) == 0)
                            {
                                if (rlist == null)
                                    rlist = new DbListMemberCollection();

                                // A completion that is already in the result is not added a second
                                // time.
                                if (rlist.IndexOf(item) >= 0)
                                    break;

                                rlist.Add(item);
                                break;
                            }
                        }
                    }
                }
            }
            return rlist;
        }

        /// <summary>
        /// Removes every span that starts with s and runs through the next semicolon. For example,
        /// with s = " CALL cr_debug.TRACE", the text "a CALL cr_debug.TRACE(1, 2, 3, 4,
        /// cr_stack_depth);b" becomes "ab". Once s has matched, si keeps counting the characters up
        /// to the ';', so Remove(pos, si) deletes the semicolon too. Scanning then resumes at pos.
        /// A match with no later semicolon is left in place.
        /// </summary>
        private void RemoveString(ref StringBuilder sb, string s)
        {
            int pos = -1;
            int si = 0;
            for (int i = 0; i < sb.Length; i++)
            {
                if (si >= s.Length)
                {
                    si++;
                    if (sb[i] == ';')
                    {
                        sb.Remove(pos, si);
                        i = pos - 1;
                        pos = -1;
                        si = 0;
                    }
                }
                else if (s[si] == sb[i])
                {
                    if (pos == -1)
                        pos = i;
                    si++;
                }
                else
                {
                    // On a mismatch after a partial match, the same character is tried again as a
                    // possible start of the pattern.
                    if (si != 0)
                        i--;
                    pos = -1;
                    si = 0;
                }
            }
        }

        /// <summary>
        /// Converts a line and column point into a character offset, counting lineTerminator after
        /// every earlier line. Lines past the end of the list count only the terminator, and the
        /// column is clamped to the line's length. Example: for lines "ab" and "cde" with "\r\n",
        /// the point (2,1) gives 2 + 2 + 2 = 6.
        /// </summary>
        public static int TextPointToAbsolutePosition(IStringList list, Point position, string lineTerminator)
        {
            int result = 0;
            int ltLen = lineTerminator.Length;
            int lc = list.Count;
            for (int i = 0; i < position.Y; i++)
                result += (i < lc ? list[i].Length : 0) + ltLen;
            if (position.Y < lc)
                result += Math.Min(position.X, list[position.Y].Length);
            return result;
        }

        /// <summary>
        /// Inserts text at a point measured in the original Strings, shifted by start. Because
        /// start only grows, calls must come in ascending position order. An offset at or past the
        /// end of target appends instead.
        /// </summary>
        private void AddString(string text, StringBuilder target, Point position, ref int start)
        {
            int origin = TextPointToAbsolutePosition(Strings, position, "\r\n") + start;
            if (origin >= target.Length)
                target.Append(text);
            else
                target.Insert(origin, text);
            start += text.Length;
        }

        /// <summary>
        /// Searches breadth-first at each level: a matching direct child wins over any deeper
        /// match, and only then does the search descend depth-first into each child in order.
        /// Returns null when nothing matches.
        /// </summary>
        private ISyntaxNode FindSyntaxNodeForward(ISyntaxNode root, int nodeType)
        {
            foreach (ISyntaxNode child in root.Childs)
                if (SqlNodeType.Equals(child.NodeType, nodeType))
                    return child;
            ISyntaxNode found;
            foreach (ISyntaxNode child in root.Childs)
            {
                found = FindSyntaxNodeForward(child, nodeType);
                if (found != null)
                    return found;
            }
            return null;
        }

    }

    #endregion

}
