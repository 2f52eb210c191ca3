// Stand-in for the JallaRel.Common SQL lexer (Lexer, Token, TokenType, LexerBehavior): splits a
// text into keywords, identifiers, strings, numbers and symbols, skipping comments and spaces.
using System;
using System.Collections;
using System.Text;

namespace JallaRel.Common
{
    [Flags]
    public enum LexerBehavior
    {
        None = 0,
        ParseStrings = 0x1,
        ParseQuotedIdentifiers = 0x2,
        AllowIdentifiersBeginningWithDigit = 0x4,
        BlobChars = 0x8,
        KeepSpace = 0x10,
        CCommentExtraSymbols = 0x20,
        SlashCommenting = 0x40,
        Oracle = 0x80,
    }

    public enum TokenType
    {
        EndOfInput = 0,
        EndOfText = 0,
        Keyword,
        Identifier,
        QuotedIdentifier,
        String,
        Number,
        Symbol,
        Comment,
        Space,
    }

    public partial class Token
    {
        private TokenType type;
        private object value;
        private int startPosition;
        private int endPosition;

        public Token(TokenType type, object value, int startPosition, int endPosition)
        {
            this.type = type;
            this.value = value;
            this.startPosition = startPosition;
            this.endPosition = endPosition;
        }

        public TokenType Type { get { return type; } }
        public object Value { get { return value; } }
        public int StartPosition { get { return startPosition; } }
        public int EndPosition { get { return endPosition; } }

        public override string ToString()
        {
            return value == null ? string.Empty : value.ToString();
        }
    }

    public partial class Lexer
    {
        private static readonly string[] defaultKeywords = new string[] {
            "ADD", "ALTER", "AND", "AS", "ASC", "BEGIN", "BETWEEN", "BODY", "BY", "CALL", "CASE", "CHECK",
            "COLUMN", "COMMIT", "CONSTRAINT", "CREATE", "DATABASE", "DECLARE", "DEFAULT", "DELETE", "DESC",
            "DISTINCT", "DO", "DROP", "ELSE", "END", "EVENT", "EXISTS", "FOREIGN", "FROM", "FUNCTION", "GRANT",
            "GROUP", "HAVING", "IF", "IN", "INDEX", "INSERT", "INTO", "IS", "JOIN", "KEY", "LIKE", "LIMIT",
            "NOT", "NULL", "ON", "OR", "ORDER", "PACKAGE", "PRIMARY", "PROCEDURE", "RENAME", "REPLACE",
            "REVOKE", "ROLLBACK", "SCHEMA", "SELECT", "SET", "TABLE", "THEN", "TRIGGER", "TRUNCATE", "TYPE",
            "UNION", "UNIQUE", "UPDATE", "USE", "USER", "VALUES", "VIEW", "WHEN", "WHERE", "WITH" };

        private string text;
        private int position;
        private LexerBehavior behavior;
        private Hashtable keywords;
        private string symbols = "(),.;=<>+-*/%!&|^~:@?[]{}";
        private string commentBegin = "/*";
        private string commentEnd = "*/";
        private string identQuote = "\"";
        private string[] inlineComments = new string[] { "--" };
        private string stringQuote = "'";
        private string decimalSeparator = ".";

        public Lexer(string text, LexerBehavior behavior)
            : this(text, null, defaultKeywords, behavior)
        {
        }

        public Lexer(string text, object symbols, object keywords, LexerBehavior behavior)
        {
            this.text = text ?? string.Empty;
            this.behavior = behavior;
            this.keywords = new Hashtable(StringComparer.OrdinalIgnoreCase);
            IEnumerable words = keywords as IEnumerable;
            if (words != null && !(keywords is string))
                foreach (object word in words)
                    this.keywords[Convert.ToString(word is DictionaryEntry ? ((DictionaryEntry)word).Key : word)] = true;
            IEnumerable signs = symbols as IEnumerable;
            if (signs != null && !(symbols is string))
            {
                StringBuilder sb = new StringBuilder(this.symbols);
                foreach (object sign in signs)
                    foreach (char ch in Convert.ToString(sign is DictionaryEntry ? ((DictionaryEntry)sign).Key : sign))
                        if (sb.ToString().IndexOf(ch) < 0)
                            sb.Append(ch);
                this.symbols = sb.ToString();
            }
            if ((behavior & LexerBehavior.SlashCommenting) != 0)
                inlineComments = new string[] { "--", "//" };
        }

        public string Text { get { return text; } set { text = value ?? string.Empty; position = 0; } }
        public string CommentBegin { get { return commentBegin; } set { commentBegin = value; } }
        public string CommentEnd { get { return commentEnd; } set { commentEnd = value; } }
        public string IdentQuote { get { return identQuote; } set { identQuote = value; } }
        public string[] InlineComments { get { return inlineComments; } set { inlineComments = value ?? new string[0]; } }
        public string StringQuote { get { return stringQuote; } set { stringQuote = value; } }
        public string DecimalSeparator { get { return decimalSeparator; } set { decimalSeparator = value; } }

        /// <summary>The next token; TokenType.EndOfInput at the end of the text.</summary>
        public Token GetNextToken()
        {
            while (true)
            {
                int start = position;
                if (position >= text.Length)
                    return new Token(TokenType.EndOfInput, string.Empty, text.Length, text.Length);
                char ch = text[position];
                if (char.IsWhiteSpace(ch))
                {
                    while (position < text.Length && char.IsWhiteSpace(text[position]))
                        position++;
                    if ((behavior & LexerBehavior.KeepSpace) != 0)
                        return new Token(TokenType.Space, text.Substring(start, position - start), start, position);
                    continue;
                }
                if (StartsWith(commentBegin))
                {
                    int end = text.IndexOf(commentEnd, position + commentBegin.Length, StringComparison.Ordinal);
                    position = end < 0 ? text.Length : end + commentEnd.Length;
                    continue;
                }
                bool inline = false;
                foreach (string comment in inlineComments)
                    if (!string.IsNullOrEmpty(comment) && StartsWith(comment))
                        inline = true;
                if (inline)
                {
                    int end = text.IndexOf('\n', position);
                    position = end < 0 ? text.Length : end + 1;
                    continue;
                }
                if (stringQuote.IndexOf(ch) >= 0)
                {
                    position = ScanQuoted(ch);
                    string value = text.Substring(start, position - start);
                    if ((behavior & LexerBehavior.ParseStrings) != 0 && value.Length >= 2 && value[value.Length - 1] == ch)
                        value = value.Substring(1, value.Length - 2).Replace(new string(ch, 2), ch.ToString());
                    return new Token(TokenType.String, value, start, position);
                }
                if (identQuote.IndexOf(ch) >= 0)
                {
                    position = ScanQuoted(ch);
                    string value = text.Substring(start, position - start);
                    if ((behavior & LexerBehavior.ParseQuotedIdentifiers) != 0 && value.Length >= 2 && value[value.Length - 1] == ch)
                        value = value.Substring(1, value.Length - 2);
                    return new Token(TokenType.QuotedIdentifier, value, start, position);
                }
                if (char.IsDigit(ch))
                {
                    while (position < text.Length && (char.IsDigit(text[position]) ||
                        decimalSeparator.Length > 0 && text[position] == decimalSeparator[0]))
                        position++;
                    if ((behavior & LexerBehavior.AllowIdentifiersBeginningWithDigit) != 0 &&
                        position < text.Length && IsWordChar(text[position]))
                    {
                        while (position < text.Length && IsWordChar(text[position]))
                            position++;
                        return new Token(TokenType.Identifier, text.Substring(start, position - start), start, position);
                    }
                    return new Token(TokenType.Number, text.Substring(start, position - start), start, position);
                }
                if (IsWordChar(ch))
                {
                    while (position < text.Length && IsWordChar(text[position]))
                        position++;
                    string word = text.Substring(start, position - start);
                    return new Token(keywords.ContainsKey(word) ? TokenType.Keyword : TokenType.Identifier, word, start, position);
                }
                position++;
                return new Token(TokenType.Symbol, ch.ToString(), start, position);
            }
        }

        private bool StartsWith(string sign)
        {
            return !string.IsNullOrEmpty(sign) && string.CompareOrdinal(text, position, sign, 0, sign.Length) == 0;
        }

        private static bool IsWordChar(char ch)
        {
            return char.IsLetterOrDigit(ch) || ch == '_' || ch == '$';
        }

        private int ScanQuoted(char quote)
        {
            int pos = position + 1;
            while (pos < text.Length)
            {
                if (text[pos] == '\\' && quote != '`' && pos + 1 < text.Length)
                {
                    pos += 2;
                    continue;
                }
                if (text[pos] == quote)
                {
                    if (pos + 1 < text.Length && text[pos + 1] == quote)
                    {
                        pos += 2;
                        continue;
                    }
                    return pos + 1;
                }
                pos++;
            }
            return text.Length;
        }
    }
}
