/*
 * Reads the SQL syntax scheme from the embedded "Sql.xml" resource into one lazily created
 * instance. It loads token colour styles, comment, string and identifier signs, delimiter tokens,
 * nested statements and outline exclusions. Load then builds a 128-entry ASCII flag table. The
 * static character tests read that table, and GetDelimiterInfo reads it too. SplitFullName splits
 * qualified names into schema and object parts, using the instance's member-access and quote
 * characters.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using QWhale.Common;
using QWhale.Syntax;

namespace JallaRel.DbTools
{
  #region Class SqlSyntaxScheme

  public class SqlSyntaxScheme
  {
    #region Constants

    /// <summary>
    /// The flags are OR'd into one table entry per character. Lowercase letters get both
    /// UPPERLETTER and LOWERLETTER, so UPPERLETTER is set for every ASCII letter of either case.
    /// </summary>
    private const ushort UPPERLETTER = 0x0100;
    private const ushort LOWERLETTER = 0x0200;
    private const ushort NUMBERSIGN  = 0x0400;
    private const ushort MARKSIGN    = 0x0800;
    private const ushort DELIMITER   = 0x1000;
    /// <summary>
    /// Identifier start flags; SUBIDENTIFER adds further flags accepted after the first character.
    /// </summary>
    private const ushort IDENTIFIER  = 0x0900;
    /// <summary>
    /// IDENTIFIER is UPPERLETTER|MARKSIGN, so a first character must be a letter or appear in
    /// idAllowsFirst. This value is UPPERLETTER|LOWERLETTER|NUMBERSIGN, which also admits digits
    /// and idAllows characters after the first.
    /// </summary>
    private const ushort SUBIDENTIFER = 0x0700;

    #endregion

    #region Fields

    /// <summary>
    /// Created only through Instance, because the constructor is private.
    /// </summary>
    private static SqlSyntaxScheme instance;
    
    /// <summary>
    /// Per-ASCII-character flag table: low byte is the delimiter token, high bits are the letter,
    /// digit and delimiter flags below.
    /// </summary>
    private static ushort[] varascii = null;
    
    private string schemeName;
    private SortedList tokenstyles;
    private string[] linecomments;
    private string blockCommentStart;
    private string blockCommentEnd;
    private string stringQuotes;
    private char stringEscape;
    private char idenfierQuote;
    private char argumentStart;
    private string programLabelStart;
    private string programLabelEnd;
    private string idAllows;
    private string idAllowsFirst;
    private string regionStart;
    private string regionEnd;
    /// <summary>
    /// Holds tokens looked up in SqlKeywords.Delimiters. Each stays 0 when its element is missing
    /// or its character is not in that table.
    /// </summary>
    private int stmtDelim;
    private int progDelim;
    private int dbSchPrefix;
    private ArrayList statements = new ArrayList();
    private string lineSeparator;

    /// <summary>
    /// Sorted by LoadOutlineTokens so that AllowOutline can binary search it.
    /// </summary>
    private int[] outlineExclude = null;
    
    #endregion

    #region Properties

    public static SqlSyntaxScheme Instance
    {
      // The first read constructs the scheme and runs Load; every later read returns the same
      // object. The static character tests rely on varascii, which only Load fills, so Instance
      // must have been read before they are called.
      get { if (instance == null) { instance = new SqlSyntaxScheme(); instance.Load(); } return instance; }
    }

    public string Name
    {
      get { return schemeName; }
    } 
    public string[] LineComments
    {
      get { return linecomments; }
    }

    public string LineSeparator
    {
      get { return lineSeparator; }
    }

    public string BlockCommentStart
    {
      get { return blockCommentStart; }
    }
    public string BlockCommentEnd
    {
      get { return blockCommentEnd; }
    }
    public string StringQuotes
    {
      get { return stringQuotes; }
    }
    public char StringEscape
    {
      get { return stringEscape; }
    }
    public char IdentifierQuote
    {
      get { return idenfierQuote; }
    }
    public char ParameterStart
    {
      get { return argumentStart; }
    }
    public char MemberAccess
    {
      get { return memberAccess; }
    }
    public string ProgramLabelStart
    {
      get { return programLabelStart; }
    }
    public string ProgramLabelEnd
    {
      get { return programLabelEnd; }
    }
    public string IdentifierAllows
    {
      get { return idAllows; }
    }
    public string RegionStart
    {
      get { return regionStart; }
    }
    public string RegionEnd
    {
      get { return regionEnd; }
    }

    public int StatementDelimiter
    {
      get { return stmtDelim; }
    }
    public int ProgramDelimiter
    {
      get { return progDelim; }
    }
    public int RemoteDbPrefix
    {
      get { return dbSchPrefix; }
    }

    public SortedList TokenStyles
    {
      get { return tokenstyles; }
    }

    #endregion

    #region GetWords Methods

    public NestedStatement GetNestedStatement(object node)
    {
      // The list is sorted in Load by the same comparer, which BinarySearch requires.
      int index = statements.BinarySearch(node, NestedStatement.Comparer);
      // BinarySearch returns a negative value when there is no match, so an unknown node gives
      // null.
      return index > -1 ? statements[index] as NestedStatement : null;
    }

    /// <summary>
    /// The word is upper-cased before the lookup, so "select" and "SELECT" give the same token. A
    /// null keyword throws.
    /// </summary>
    public int GetKeywordInfo(string keyword)
    {
      // Unknown words give token 1, the plain identifier token.
      object token = SqlKeywords.Keywords[keyword.ToUpper()];
      return token == null ? 1 : (int)token;
    }

    /// <summary>
    /// Characters at or above 128, or with no token in the table, map to token 11.
    /// </summary>
    public int GetDelimiterInfo(char delimiter)
    {
      int index = 0;
      ushort number = delimiter;
      // For example, '(' maps to the low byte stored for it by FillCharTable. A letter has no low
      // byte, so it yields 11.
      if (number < 128)
        index = varascii[number] & 0xff;
      return index == 0 ? 11 : index;
    }

    #endregion

    #region Static Method

    public static bool IsIdentifier(int token)
    {
      return IsIdentifier(token, false);
    }
    /// <summary>
    /// With includeKeywords, non-reserved keywords also count as identifiers.
    /// </summary>
    public static bool IsIdentifier(int token, bool includeKeywords)
    {
      // Token 1 always counts. A keyword counts only when includeKeywords is set and SqlKeywords
      // does not mark it reserved.
      bool reserved = SqlKeywords.IsReserved(token);
      return token == 1 ||
        (includeKeywords && SqlKeywords.IsKeyword(token) && !reserved);
    }

    /// <summary>
    /// Characters outside ASCII fall back to Unicode letter, or letter-or-digit, tests.
    /// </summary>
    public static bool IsIdentifierChar(char ch, bool first)
    {
      ushort number = ch;
      if (first)
      {
        // A first character passes if it is a letter or in idAllowsFirst. A digit or an
        // idAllows-only character passes only at later positions.
        if (number < 128)
          return (varascii[number] & IDENTIFIER) != 0;
        else
          return Char.IsLetter(ch);
      }
      
      if (number < 128)
        return (varascii[number] & SUBIDENTIFER) != 0;
      else
        return Char.IsLetterOrDigit(ch);
    }
    
    public static bool IsLetter(char ch)
    {
      ushort number = ch;
      if (number < 128)
        return (varascii[number] & UPPERLETTER) != 0;
      else
        return Char.IsLetter(ch);
    }

    public static bool IsDelimiter(int token)
    {
      // Tokens 11 and 14 are delimiters in their own right. Because GetDelimiterInfo returns 11
      // for unmapped characters, those characters count as delimiters here too.
      switch (token)
      {
        case 11:
        case 14:
          return true;
      }
      return SqlKeywords.IsDelimiter(token);
    }
    public static bool IsDelimiter(char ch)
    {
      ushort number = ch;
      // Characters at or above 128 are never treated as delimiters here.
      return number < 128 && (varascii[number] & DELIMITER) != 0;
    }

    public static string GetSchema(string fullName)
    {
      object[] splited = SplitFullName(fullName);
      // A schema is returned only when there are at least two parts. "a.b.c" gives "a", and a bare
      // "t" gives an empty string.
      if (splited != null && splited.Length > 1)
        return splited[0].ToString();
      return string.Empty;
    }
    public static string GetName(string fullName)
    {
      // Null or empty input comes back unchanged. Otherwise the last part is returned, so "dbo.t"
      // gives "t".
      object[] splited = SplitFullName(fullName);
      if (splited != null && splited.Length > 0)
        return splited[splited.Length - 1].ToString();
      return fullName;
    }
    /// <summary>
    /// Splits on MemberAccess outside identifier quotes. "dbo.t" gives ["dbo", "t"]; a quoted
    /// "[a.b]" stays one part. The last character is always kept in the final part, even a
    /// separator.
    /// </summary>
    private static object[] SplitFullName(string name)
    {
      if (name == null || name == string.Empty)
        return null;

      ArrayList list = new ArrayList();
      bool inquote = false;
      // position counts the characters seen so far, and start is the index where the current part
      // begins.
      int position = 0, start = 0;
      foreach (char ch in name)
      {
        // Tracing "dbo.t": the '.' at position 4 adds Substring(0, 3) = "dbo", then 't' at
        // position 5 is last and adds Substring(4, 1) = "t".
        bool islast = ++position == name.Length;
        // The same character toggles inquote on and off, so one quote character both opens and
        // closes a quoted part.
        if (islast || (!inquote && ch == Instance.MemberAccess))
        {
          list.Add(name.Substring(start, islast ? (position - start) : (position - start - 1)));
          start = position;
        }
        else if (ch == Instance.IdentifierQuote) 
          inquote = !inquote;
      }
      return list.ToArray();
    }
    #endregion

    #region Load Methods 

    /// <summary>
    /// Sections are read in document order; Outline must come last because reading stops after it.
    /// Statements are sorted afterwards so GetNestedStatement can binary search.
    /// </summary>
    public void Load()
    {
      // Get xml file
      Stream asmStream = typeof(SqlSyntaxParser).Assembly.GetManifestResourceStream("Sql.xml");
      XmlTextReader reader = new XmlTextReader(asmStream);
      // Moves to the root element, whose name and crlf attributes supply the scheme name and line
      // separator.
      reader.MoveToContent();
      schemeName = reader.GetAttribute("name");
      lineSeparator = reader.GetAttribute("crlf");

      // Each section loader reads up to its own end element, so this loop carries on with the next
      // sibling section.
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.LocalName == "Styles")
            LoadTokenStyles(reader);
          else if (reader.LocalName == "TokenSigns")
            LoadTokenSigns(reader);
          else if (reader.LocalName == "Statement")
            statements.Add(new NestedStatement(reader));
          else if (reader.LocalName == "Outline")
          {
            LoadOutlineInfo(reader);
            break;
          }
        }
      }
      reader.Close();
      // FillCharTable runs after TokenSigns has set idAllows and idAllowsFirst, because those
      // strings decide some flags.
      statements.Sort(NestedStatement.Comparer);
      FillCharTable();
    }

    private void FillCharTable()
    {
      // Rebuilt on every Load, which replaces the table shared by all static tests.
      varascii = new ushort[128];
      for (int ch = 0; ch < 128; ch++)
      {
        char c = (char)ch;
        // The branches are exclusive and tried in order. A letter or digit listed in idAllows
        // keeps only its letter or digit flag, and a punctuation character listed there never gets
        // DELIMITER.
        if (char.IsLetter(c)) varascii[ch] |= char.IsLower(c) ? (ushort)(UPPERLETTER | LOWERLETTER) : UPPERLETTER;
        else if (char.IsDigit(c)) varascii[ch] |= NUMBERSIGN;
        else if (idAllowsFirst != null && idAllowsFirst.IndexOf(c) >= 0) varascii[ch] |= (ushort)(MARKSIGN | LOWERLETTER);
        else if (idAllows != null && idAllows.IndexOf(c) >= 0) varascii[ch] |= LOWERLETTER;
        else if (char.IsPunctuation(c) || char.IsSymbol(c)) varascii[ch] |= (ushort)(DELIMITER | (SqlKeywords.Delimiters[c] == null ? 0 : (int)SqlKeywords.Delimiters[c]));
      }
    }

    private void LoadTokenStyles(XmlTextReader reader)
    {
      // Each Styles section replaces the whole style table rather than adding to it.
      tokenstyles = new SortedList();
      reader.MoveToContent();
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "Styles")
          return;

        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Style")
          LoadTokenStyle(reader);
      }
    }
    
    private void LoadTokenStyle(XmlTextReader reader)
    {
      // If a Style has no name attribute, id stays -1 and the style is stored under key -1.
      int id = -1;
      string name = string.Empty;
      Color fore = Color.Empty;
      // Only the presence of "plain" is checked, so any value, even "false", makes the style
      // plain.
      bool plain = false;
      while (reader.MoveToNextAttribute())
      {
        string attrName = reader.LocalName;
        string attrValue = reader.Value;
        if (attrName == "name")
        {
          // The token id comes from the name; a later style with the same id replaces the earlier
          // one.
          id = TokenInfo.Parse(attrValue);
          if (name == string.Empty)
            name = attrValue;
        }
        else if (attrName == "color")
          fore = Color.FromName(attrValue);
        else if (attrName == "plain")
          plain = true;
      }
      // Styles without a color are skipped.
      if (!fore.IsEmpty)
      {
        ILexStyle style = new LexStyle();
        style.Name = name;
        style.ForeColor = fore;
        style.PlainText = plain;
        // A later Style whose name parses to the same id overwrites this entry.
        tokenstyles[id] = style;
      }
    }

    private void LoadTokenSigns(XmlTextReader reader)
    {
      // LineComment elements are gathered here and copied to an array only after the section ends.
      ArrayList comments = new ArrayList();
      reader.MoveToContent();
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "TokenSigns")
          break; 
       
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.LocalName == "LineComment")
            comments.Add(reader.GetAttribute("start"));
          else if (reader.LocalName == "BlockComment")
          {
            blockCommentStart = reader.GetAttribute("start");
            blockCommentEnd = reader.GetAttribute("end");
          }
          else if (reader.LocalName == "Identifier")
          {
            // Attributes indexed with [0] must exist and be non-empty, or loading throws.
            idenfierQuote = reader.GetAttribute("quote")[0];
            idAllows = reader.GetAttribute("allows");
            idAllowsFirst = reader.GetAttribute("allowsFirst");
          }
          else if (reader.LocalName == "StringQuote")
          {
            stringQuotes = reader.GetAttribute("value");
            // The escape attribute is optional. When it is missing, stringEscape keeps its default
            // char value.
            object escape = reader.GetAttribute("escape");
            if (escape != null)
              stringEscape = escape.ToString()[0];
          }
          else if (reader.LocalName == "ParameterStart")
          {
            // Only the first character of the value is kept.
            argumentStart = reader.GetAttribute("value")[0];
          }
          else if (reader.LocalName == "StatementDelimiter")
          {
            // Only the first character of the value is looked up, and it must be non-empty.
            string value = reader.GetAttribute("value");
            // Only delimiters from the keyword tables are taken; an unknown character leaves the
            // value at 0.
            object keyword = SqlKeywords.Delimiters[value[0]];
            if (keyword != null)
              stmtDelim = (int)keyword;
          }
          else if (reader.LocalName == "ProgramDelimiter")
          {
            string value = reader.GetAttribute("value");
            object keyword = SqlKeywords.Delimiters[value[0]];
            if (keyword != null)
              progDelim = (int)keyword;
          }
          else if (reader.LocalName == "RemoteDbPrefix")
          {
            string value = reader.GetAttribute("value");
            object keyword = SqlKeywords.Delimiters[value[0]];
            if (keyword != null)
              dbSchPrefix = (int)keyword;
          }
          else if (reader.LocalName == "ProgramLabel")
          {
            programLabelStart = reader.GetAttribute("start");
            programLabelEnd = reader.GetAttribute("end");
          }
          else if (reader.LocalName == "Region")
          {
            regionStart = reader.GetAttribute("start");
            regionEnd = reader.GetAttribute("end");
          }
        }
      }
      // linecomments stays null when no LineComment element is given.
      if (comments.Count > 0)
      {
        // The order of LineComment elements in the XML is kept.
        linecomments = new string[comments.Count];
        comments.CopyTo(linecomments);
      }
    }

    private void LoadOutlineInfo(XmlTextReader reader)
    {
      // Stops at the matching end element, so one Outline section can hold several Exclude
      // elements. Each one replaces the list from the previous one.
      reader.MoveToContent();
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "Outline")
          return;

        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Exclude")
        {
          // Moves onto the text node holding the comma-separated keyword list.
          reader.Read();
          // After Read, Value is the element's text, for example "BEGIN, END".
          outlineExclude = LoadOutlineTokens(reader.Value);
        }
      }
    }
    
    private int[] LoadOutlineTokens(string words)
    {
      // Each comma-separated word is trimmed and must be in SqlKeywords.Keywords, or the unboxing
      // cast throws. An empty list gives one empty word and fails the same way.
      object[] keywords = words.Split(',');
      int[] tokens = new int[keywords.Length];
      for (int i = 0; i < keywords.Length; i++)
        tokens[i] = (int)SqlKeywords.Keywords[((string)keywords[i]).Trim()];
      // Sorted so that Array.BinarySearch in AllowOutline finds tokens correctly.
      Array.Sort(tokens);
      return tokens;
    }
    #endregion

    /// <summary>
    /// Fixed at '.'. Load does not change it, and SplitFullName splits on it.
    /// </summary>
    private char memberAccess = '.';

    public bool AllowOutline(int token)
    {
      // Without an Exclude list every token may be outlined.
      return outlineExclude == null || Array.BinarySearch(outlineExclude, token) < 0;
    }

    /// <summary>
    /// Private, so the only way to get an instance is Instance, which also loads it.
    /// </summary>
    private SqlSyntaxScheme() { }
  }
  #endregion
}
