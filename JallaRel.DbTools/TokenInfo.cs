using System;
using System.Collections;

namespace JallaRel.DbTools
{
  #region Class TokenInfo

  /// <summary>
  /// Token categories of the SQL lexer by name (as written in Sql.xml and Contexts.xml). Keywords
  /// and delimiters carry their own codes from SqlKeywords.
  /// </summary>
  public class TokenInfo
  {
    public const int None = 0;
    public const int Identifier = 1;
    public const int Number = 2;
    public const int String = 3;
    public const int Region = 4;
    public const int Comment = 5;
    public const int Label = 6;
    public const int Parameter = 7;
    public const int Function = 8;
    public const int DataType = 9;
    public const int Program = 10;
    public const int Operator = 11;
    public const int Keyword = 12;
    public const int Delimiter = 13;
    public const int EmptyDelimiter = 14;

    private static readonly string[] names = new string[] {
      "None", "Identifier", "Number", "String", "Region", "Comment", "Label", "Parameter",
      "Function", "DataType", "Program", "Operator", "Keyword", "Delimiter", "EmptyDelimiter" };

    /// <summary>
    /// The code of a category name (case-insensitive); a keyword or delimiter sign gives its
    /// SqlKeywords code.
    /// </summary>
    public static int Parse(string name)
    {
      for (int i = 0; i < names.Length; i++)
        if (string.Compare(names[i], name, true) == 0)
          return i;
      object keyword = SqlKeywords.Keywords[name.ToUpper()];
      if (keyword != null)
        return (int)keyword;
      if (name.Length == 1 && SqlKeywords.Delimiters[name[0]] != null)
        return (int)SqlKeywords.Delimiters[name[0]];
      throw new ArgumentException("Unknown token name: " + name, "name");
    }

    public static bool IsDefined(int value)
    {
      return value >= 0 && value < names.Length;
    }

    public static string GetName(int value)
    {
      return IsDefined(value) ? names[value] : value.ToString();
    }

    private TokenInfo() { }
  }

  #endregion
}
