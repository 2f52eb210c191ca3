/*
 * Tracks the SQL context around a caret position while a SqlSyntaxParser walks tokens, to feed
 * code completion. The caller invokes ProcessToken once per token: list, word and quick-info
 * requests go to processListMembers, which builds the dotted name before the caret, the typed
 * filter and the replace range. Parameter-info requests go to processParameters, which stacks the
 * calls whose open parenthesis precedes the caret. Finish then turns that stack into the Methods
 * array and reads ahead to find where each call closes. QuickInfo rescans from the syntax node at
 * the caret to rebuild the name under it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using QWhale.Parsing;
using QWhale.Syntax;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.IntelliSense
{
    /// <summary>
    /// 代码帮助提示信息。
    /// </summary>
    internal partial class CodeCompletionInfo
    {
        private SqlSyntaxParser _parser;
        private CodeCompletionArgs _completionArgs;
        private SqlSyntaxNode _node;
        private string _currName;
        private string _filter;
        private string _lastToken;
        /// <summary>
        /// True while the last significant token was a name, so a following dot extends the name,
        /// while another name starts a new one.
        /// </summary>
        private bool _nameIsOnMember;
        private Point _start;
        private Point _end;
        private Point _tokenPos;
        private CaretPlace _place;
        /// <summary>
        /// Parenthesis depth counted over every scanned token; Finish keeps counting from where
        /// processParameters stopped.
        /// </summary>
        private int _brackets;
        private int _wordsCount;
        /// <summary>
        /// Number of dotted segments before the caret; for "db.tbl." it is 2 with _currName holding
        /// "db" and "tbl" joined by the member-access character.
        /// </summary>
        private int _complexity;
        private Stack _methods;
        private ParamInfo[] _paramInfos;
        private ParamInfo _param;
        /// <summary>
        /// Position of the last processed token, so a token reported twice is not counted twice,
        /// which would skew _wordsCount and _brackets.
        /// </summary>
        private Point _lastPos;

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public CodeCompletionInfo(SqlSyntaxParser parser, Point position, CodeCompletionArgs completionArgs)
            : this(parser, position)
        {
            _completionArgs = completionArgs;
        }

        /// <summary>
        /// 获取停靠位置的上下文复杂性。
        /// </summary>
        public int Complexity
        {
            get { return _complexity; }
        }

        /// <summary>
        /// 获取当前停靠位置的名称。
        /// </summary>
        public string CurrentName
        {
            get { return _currName; }
        }

        /// <summary>
        /// 获取上下文范围结束点。
        /// </summary>
        public Point End
        {
            get { return _end; }
        }

        /// <summary>
        /// 获取输入的过滤串。
        /// </summary>
        public string Filter
        {
            get { return _filter; }
        }

        /// <summary>
        /// 获取当前停靠位置的语法树节点。
        /// </summary>
        public SqlSyntaxNode Node
        {
            get { return _node; }
        }

        /// <summary>
        /// 获取停靠位置的参数信息。
        /// </summary>
        public ParamInfo[] Methods
        {
            // Stays null until Finish runs and finds collected calls; index 0 is the innermost
            // call.
            get { return _paramInfos; }
        }

        /// <summary>
        /// 获取停靠位置的语法分析器。
        /// </summary>
        public SqlSyntaxParser Parser
        {
            get { return _parser; }
        }

        /// <summary>
        /// 获取上下文范围开始点。
        /// </summary>
        public Point Start
        {
            get { return _start; }
        }

        /// <summary>
        /// 获取上下文单词数量。
        /// </summary>
        public int WordsCount
        {
            get { return _wordsCount; }
        }

        /// <summary>
        /// 结束复杂上下文处理。
        /// </summary>
        public void Finish()
        {
            // finishMethodList reads _paramInfos[0], so it must only run when at least one call
            // was pushed.
            if (_methods != null && _methods.Count > 0) finishMethodList();
        }

        /// <summary>
        /// 处理当前停靠的位置。
        /// </summary>
        public void ProcessToken()
        {
            if (_completionArgs == null || _parser.TokenPosition == _lastPos) return;

            if (_completionArgs.CompletionType == CodeCompletionType.QuickInfo ||
                _completionArgs.CompletionType == CodeCompletionType.ListMember ||
                _completionArgs.CompletionType == CodeCompletionType.CompleteWord)
            {
                processListMembers();
            }
            else if (_completionArgs.CompletionType == CodeCompletionType.ParameterInfo)
            {
                processParameters();
            }
            _lastPos = _parser.TokenPosition;
        }

        /// <summary>
        /// 处理快速信息。
        /// </summary>
        public void QuickInfo()
        {

            // Walks only the statement node that holds the caret, starting again from its first
            // token, rather than relying on state built by ProcessToken.
            _node = _parser.FindNode(_tokenPos, false) as SqlSyntaxNode;
            if (_node == null) return;

            _parser.Reset(_node.Range.StartPoint.Y, _node.Range.StartPoint.X, 0);

            int token;
            CaretPlace place;
            while ((token = _parser.NextToken()) > -1)
            {
                place = _parser.TestCaretPosition(_tokenPos);
                if (place == CaretPlace.BeforeToken) break;
                if (token == SqlToken.Identifier || SqlKeywords.IsKeyword(token))
                {
                    // A name after another name restarts at this token, while a name after a dot
                    // keeps its start and is appended.
                    if (_nameIsOnMember || _currName == string.Empty)
                        _start = _parser.TokenPosition;
                    _currName = _nameIsOnMember ? _parser.TokenString : _currName + _parser.TokenString;
                    _end = _parser.CurrentTokenEndPoint;
                    _nameIsOnMember = true;
                }
                else if (token == (int)ScriptToken.Dot)
                {
                    // 如果试图分析点号(.)会导致字段名混乱！一旦光标在点号(.)后就应该退出！
                    if (place == CaretPlace.OnTokenStart) break;
                    _currName = (_nameIsOnMember ?
                        _currName + _parser.TokenString : string.Empty);
                    _nameIsOnMember = false;
                }
                else if (token != (int)SqlToken.Comment)
                {
                    _currName = string.Empty;
                    _nameIsOnMember = false;
                }
            }
            // An empty result becomes null so callers see one "no name" value.
            _currName = (_currName == string.Empty ? null : _currName);
        }

        /// <summary>
        /// 完成方法列表的处理。
        /// </summary>
        private void finishMethodList()
        {
            _paramInfos = new ParamInfo[_methods.Count];
            // Stack.CopyTo copies from the top, so the innermost open call lands first; for
            // "f(g(a" the array is [g, f].
            _methods.CopyTo(_paramInfos, 0);
            _methods = null;

            int index = 0;
            ParamInfo info = _paramInfos[index];
            int tok = _parser.NextToken();

            while (info != null && tok > -1 && tok != SqlSyntaxScheme.Instance.StatementDelimiter && tok != (int)SqlToken.Eof)
            {
                if (tok == (int)ScriptToken.CloseParen)
                {
                    // A call is closed once depth drops below the level at which it opened; for [g
                    // at 2, f at 1] with depth 2, the first ")" gives 1 and ends g, the second
                    // gives 0 and ends f.
                    if (info.Brackets > --_brackets)
                    {
                        info.End = _parser.TokenPosition;
                        info = ++index < _paramInfos.Length ? _paramInfos[index] : null;
                    }
                }
                else if (tok == (int)ScriptToken.OpenParen)
                {
                    _brackets++;
                }
                tok = _parser.NextToken();
            }
            // Calls still open at a statement delimiter or end of file get the current token
            // position as their end.
            while (info != null)
            {
                info.End = _parser.TokenPosition;
                info = ++index < _paramInfos.Length ? _paramInfos[index] : null;
            }
        }

        /// <summary>
        /// 处理成员列表。
        /// </summary>
        private void processListMembers()
        {
            int token = _parser.Token;
            // Read before _place is overwritten, so it describes the previous token, not the
            // current one.
            bool nameWasOnMember = _nameIsOnMember && _place == CaretPlace.AfterToken;
            _place = _parser.TestCaretPosition(_tokenPos);
            // String tokens are handled like names: they set the filter and range, and they clear
            // any pending dotted name.
            if (token == (int)SqlToken.String)
            {
                _lastToken = _parser.TokenString;
                if (_place == CaretPlace.AfterToken)
                {
                    _wordsCount++;
                }
                if (_place == CaretPlace.OnToken)
                {
                    _filter = _parser.TokenString;
                    _start = _parser.TokenPosition;
                    _end = _parser.CurrentTokenEndPoint;
                }
                else
                {
                    _start = _end = _tokenPos;
                }
                if (_currName != string.Empty || _nameIsOnMember)
                {
                    _currName = string.Empty;
                    _complexity = 0;
                }
                _nameIsOnMember = true;
                return;
            }
            if (token == (int)SqlToken.Identifier || SqlKeywords.IsKeyword(token))
            {
                _lastToken = _parser.TokenString;
                if (_place == CaretPlace.AfterToken)
                {
                    _wordsCount++;
                }
                // When the caret is on a name while the member-access key is pressed, no member
                // context is formed, so the name is cleared and the method returns early.
                if (_place == CaretPlace.OnToken && _completionArgs.KeyChar == SqlSyntaxScheme.Instance.MemberAccess)
                {
                    _currName = null;
                    _complexity = 0;
                    return;
                }
                if (_place == CaretPlace.OnToken)
                {
                    _filter = _parser.TokenString;
                    _start = _parser.TokenPosition;
                    _end = _parser.CurrentTokenEndPoint;
                }
                else
                {
                    _start = _end = _tokenPos;
                }
                // Two names without a dot between them start a fresh context.
                if (_nameIsOnMember)
                {
                    _currName = string.Empty;
                    _complexity = 0;
                }
                _nameIsOnMember = true;
                return;
            }

            if (token == (int)ScriptToken.Dot)
            {
                if (_place == CaretPlace.AfterToken || _place == CaretPlace.OnToken)
                {
                    if (_nameIsOnMember)
                    {
                        // The first dot after a name sets complexity to 1 and the name to that
                        // token; each further dot appends the last token and adds one.
                        _complexity = (string.IsNullOrEmpty(_currName) ? 1 : _complexity + 1);
                        _currName = _complexity == 1 ? _lastToken : _currName + SqlSyntaxScheme.Instance.MemberAccess + _lastToken;
                    }
                    else
                    {
                        // A dot not preceded by a name sets _currName to null, which marks the
                        // context as unusable rather than empty.
                        _currName = null;
                        _complexity = 0;
                    }
                    _filter = string.Empty;
                    _start = _end = _tokenPos;
                    _nameIsOnMember = false;
                    return;
                }
            }
            if (nameWasOnMember)
            {
                // Any other token after a name ends the context; null is kept only if it was
                // already null and the token is not the All keyword, otherwise the name becomes
                // empty.
                _currName = (_currName == null && token != (int)SqlToken.All ? null : string.Empty);
                _complexity = 0;
                _filter = string.Empty;
                _start = _end = _tokenPos;
                _nameIsOnMember = false;
            }
        }

        /// <summary>
        /// 处理参数信息。
        /// </summary>
        private void processParameters()
        {
            int token = _parser.Token;
            CaretPlace place = _parser.TestCaretPosition(_tokenPos);
            bool needReset = true;

            if (token == (int)SqlToken.Identifier || SqlKeywords.IsKeyword(token))
            {
                // A null or previous-name state starts a new name here; after a dot the token is
                // appended, which builds names such as "schema.func".
                if (_nameIsOnMember || _currName == null)
                {
                    _currName = _parser.TokenString;
                    _start = _parser.TokenPosition;
                }
                else
                {
                    if (_currName == string.Empty)
                        _start = _parser.TokenPosition;
                    _currName += _parser.TokenString;
                }
                _nameIsOnMember = true;
                needReset = false;
            }
            else if (token == (int)ScriptToken.Dot)
            {
                if (_nameIsOnMember)
                {
                    _currName += _parser.TokenString;
                }
                else
                {
                    _currName = null;
                }
                _nameIsOnMember = false;
                needReset = false;
            }
            else if (token == (int)ScriptToken.OpenParen)
            {
                // Depth rises for every parenthesis, but a call is recorded only when the caret is
                // on or after it and a name precedes it.
                _brackets++;
                if (place == CaretPlace.AfterToken || place == CaretPlace.OnToken)
                {
                    if (!string.IsNullOrEmpty(_currName))
                    {
                        // The new entry starts at parameter index 0 and remembers the current
                        // depth so later commas and closing parentheses can be matched to it.
                        _param = new ParamInfo(_currName, 0, _brackets, _parser.TokenPosition, _start);
                        if (_methods == null) _methods = new Stack();
                        _methods.Push(_param);
                    }
                }
            }
            else if (token == (int)ScriptToken.CloseParen)
            {
                if (place == CaretPlace.AfterToken || place == CaretPlace.OnToken)
                {
                    // Only the closing parenthesis at the recorded call's own depth ends that
                    // call; the next outer call then becomes current.
                    if (_param != null && _param.Brackets == _brackets)
                    {
                        _methods.Pop();
                        _param = (_methods.Count > 0 ? _methods.Peek() as ParamInfo : null);
                    }
                }
                _brackets--;
            }
            else if (token == (int)ScriptToken.Comma)
            {
                if ((place == CaretPlace.AfterToken ||
                     place == CaretPlace.OnToken)
                    && _param != null && _param.Brackets == _brackets)
                {
                    // Commas at deeper nesting, such as inside a nested call, do not advance the
                    // outer call's index.
                    _param.ParamIndex++;
                }
            }
            else if (token == (int)SqlToken.Comment)
            {
                // Comments keep the pending name; every other token not handled above clears it
                // below.
                needReset = false;
            }

            if (needReset)
            {
                _currName = string.Empty;
                _nameIsOnMember = false;
            }
            return;
        }

        private string getForeignFieldType(SqlSyntaxNode node, string clientType)
        {
            return null;
        }
    }
}
