/*
 * Loads and caches facts about a connected MySQL server: its default charset, the available
 * storage engines, the lower-case table name setting, the default table storage, and the
 * collations for each charset. Refresh clears the cached charset and collation map, then runs
 * PreloadEngines (SHOW VARIABLES) and LoadCharsetCollationMap (SHOW COLLATION). The properties and
 * lookup methods return whatever the last Refresh stored. Before the first Refresh they hold empty
 * defaults, and GetCharsets returns null. Two static helpers turn a version string into a number
 * and pull base and data directories out of a parameter text.
 */
namespace JallaRel.DbTools.MySql
{
  #region Using directives

  using System;
  using System.Collections;
  using System.Data;
  using System.Text;

  using JallaRel.DbTools.Utils;
  using JallaRel.Common;
  using JallaRel.DbTools;
  #endregion

  #region class MySqlServerInformation
  ///<summary>
  ///Preloads character sets and storage engines.
  ///</summary>
  internal class MySqlServerInformation
  {
    #region Private fields
    private IDataConnectionSupport myConnectionSupport;
    /// <summary>
    /// Keys are charset names. While loading, each value is an ArrayList of collations; after
    /// loading it is a string array whose first entry is the "Default (x)" label and whose
    /// remaining entries are sorted.
    /// </summary>
    private Hashtable charsetCollationMap = new Hashtable();
    private bool myLowerCaseTableNames;
    private string myDefaultCharset = string.Empty;
    private string[] myStorageEngines = new string[0];
    private string myDefaultTableStorage = string.Empty;
    #endregion

    #region Constructor(s)
    public MySqlServerInformation(IDataConnectionSupport connectionSupport)
    {
      myConnectionSupport = connectionSupport;
    }
    #endregion

    #region Public properties
    public string DefaultCharset
    {
      get { return myDefaultCharset; }
    }

    public string DefaultTableStorage
    {
      get { return myDefaultTableStorage; }
    }

    public bool LowerCaseTableNames
    {
      get { return myLowerCaseTableNames; }
    }

    public string[] StorageEngines
    {
      get { return myStorageEngines; }
    }
    #endregion

    #region Public methods
    public string[] GetCharsets()
    {
      string[] charsets = null;

      // An empty map happens before Refresh, or when the server is older than 40100, and gives
      // null rather than an empty array.
      if (charsetCollationMap.Count != 0)
      {
        charsets = new string[charsetCollationMap.Count];
        int i = 0;
        foreach (DictionaryEntry charset in charsetCollationMap)
        {
          charsets[i] = (string) charset.Key;
          i++;
        }
        Array.Sort(charsets, 0, charsets.Length);
      }
      return charsets;
    }
    
    private void LoadCharsetCollationMap()
    {
      // 40100 is 4.1.0 in the GetServerVersionNumber encoding; older servers skip SHOW COLLATION
      // and leave the map empty.
      if (myConnectionSupport.ServerVersionNumber < 40100)
        return;

      ArrayList charsets = new ArrayList();
      String currentCharset = "";
      String sql;
      IDataReader rs = null;
      try
      {
        sql = "SHOW COLLATION";
        rs = QueryHelper.ExecuteReader(myConnectionSupport, sql);
        while (rs.Read())
        {
          // Rows whose collation name (column 0) or charset (column 1) is empty are skipped.
          if (rs.GetString(0) == null || rs.GetString(0) == "" || rs.GetString(1) == null || rs.GetString(1) == "")
            continue;
          currentCharset = rs.GetString(1);
          if (!charsets.Contains(currentCharset))
            charsets.Add(currentCharset);

          String collation = rs.GetString(0);
          if (charsetCollationMap.ContainsKey(currentCharset))
          {
            ArrayList collations = (ArrayList)charsetCollationMap[currentCharset];
            // Column 3 equal to "Yes" marks the default collation; inserting it at index 0 keeps
            // it first whatever order the rows arrive in.
            if (rs.GetString(3) != null && rs.GetString(3) == "Yes")
              collations.Insert(0, collation);
            else
              collations.Add(collation);
          }
          else
          {
            ArrayList collations = new ArrayList();
            charsetCollationMap.Add(currentCharset, collations);
            if (rs.GetString(3) != null && rs.GetString(3) == "Yes")
              collations.Insert(0, collation);
            else
              collations.Add(collation);
          }
        }

        // Each list becomes an array: slot 0 holds the "Default (...)" label and the rest is
        // sorted from index 1, so the label stays first. For rows a, then b marked default, the
        // list is [b, a] and the result is ["Default (b)", "a", "b"].
        foreach (String charsetName in charsets)
        {
          String[] collates = new String[((ArrayList)charsetCollationMap[charsetName]).Count + 1];
          collates[0] = "Default (" + ((ArrayList)charsetCollationMap[charsetName])[0] + ")";
          ((ArrayList)charsetCollationMap[charsetName]).CopyTo(collates, 1);
          Array.Sort(collates, 1, collates.Length - 1);
          charsetCollationMap[charsetName] = collates;
        }
      }
      finally
      {
        if (rs != null && !rs.IsClosed)
          rs.Close();
      }
    }

    public string GetCharset(string collation)
    {
      // This is a linear scan of every array. The cast to Array works only after loading has
      // replaced the ArrayLists. It returns "" when no charset has the collation.
      foreach (DictionaryEntry entry in charsetCollationMap)
      {
        foreach (string coll in (Array)entry.Value)
        {
          if (collation == coll)
          {
            return (string) entry.Key;
          }
        }
      }
      return "";
    }

    public string[] GetCollations(string charsetName)
    {
      // The name goes through ResolveName first, so a "Default (x)" label picked from a list
      // resolves to x. An unknown charset gives null.
      charsetName = ResolveName(charsetName);
      String[] result = null;
      if (charsetCollationMap.ContainsKey(charsetName))
        result = (String[])charsetCollationMap[charsetName];

      return result;
    }

    ///<summary>Resolves the name.</summary>
    ///<param name="name">Name of the charset.</param>
    ///<returns>String.</returns>
    public string ResolveName(string name)
    {
      String result = name;

      // The prefix "Default (" and the trailing ")" are removed: "Default (utf8)" has length 14,
      // so Substring(9, 4) yields "utf8". Any other name is returned unchanged.
      if (name.Length > 10 && name.Substring(0, 7) == "Default")
        result = name.Substring(9, name.Length - 10);

      return result;
    }

    /// <summary>
    /// Maps SHOW VARIABLES names to the case numbers used in PreloadEngines; ChecksDictionaryInit
    /// builds it once on first use and the instances share it.
    /// </summary>
    private static Hashtable charsetIndices;

    private static void ChecksDictionaryInit()
    {
      if (charsetIndices == null)
      {
        Hashtable keywords = new Hashtable(22, 0.5f);
        keywords.Add("character_set_server", 0);
        keywords.Add("have_bdb", 1);
        keywords.Add("have_isam", 2);
        keywords.Add("have_innodb", 3);
        keywords.Add("have_csv", 4);
        keywords.Add("have_archive", 5);
        keywords.Add("have_example_engine", 6);
        keywords.Add("have_federated_engine", 7);
        keywords.Add("have_blackhole_engine", 8);
        keywords.Add("lower_case_table_names", 9);
        keywords.Add("table_type", 10);

        charsetIndices = keywords;
      }
    }

    private void PreloadEngines()
    {
      ChecksDictionaryInit();

      // MYISAM and MERGE are always listed, plus HEAP or MEMORY depending on the version; other
      // engines are added only when their have_ variable reads "YES".
      ArrayList engines = new ArrayList();
      engines.Add("MYISAM");
      engines.Add("MERGE");
      if (myConnectionSupport.ServerVersionNumber < 40100)
        engines.Add("HEAP");
      else
        engines.Add("MEMORY");

      IDataReader reader = null;
      try
      {
        // The wait indicator is started inside try so that finally stops it even when the query
        // throws.
        ServiceManager.Wait.Start();
        reader = QueryHelper.ExecuteReader(myConnectionSupport, "SHOW VARIABLES");
        while (reader.Read())
        {
          string name = reader.GetString(0);
          // Variables not in the lookup table give a null checkType and are ignored.
          object checkType = name != null ? charsetIndices[name] : null;
          if (checkType == null)  //nothing to do
              continue;
          String value = reader.GetString(1);
          switch ((Int32)checkType)
          {
              case 0://character_set_server
                  if (value != null && value != "")
                      myDefaultCharset = value;
                  else
                      myDefaultCharset = "";
                  break;
              case 1://have_bdb
            if (value == "YES")
              engines.Add("BDB");
            break;
              case 2://have_isam
            if (value == "YES")
              engines.Add("ISAM");
            break;
              case 3:
            if (value == "YES")
              engines.Add("INNODB");
            break;
              case 4:
            if (value == "YES")
              engines.Add("CSV");
            break;
              case 5:
            if (value == "YES")
              engines.Add("ARCHIVE");
            break;
              case 6:
            if (value == "YES")
              engines.Add("EXAMPLE");
            break;
              case 7:
            if (value == "YES")
              engines.Add("FEDERATED");
            break;
              case 8:
            if (value == "YES")
              engines.Add("BLACKHOLE");
            break;
              case 9://lower_case_table_names
                  // The values "", "1" or "ON" mean true; anything else, such as "0" or "2", means
                  // false.
                  myLowerCaseTableNames = ((value == "" || value == "1") || value == "ON");
            break;
            case 10:
                    myDefaultTableStorage = value;
            break;
          }
        }
      }
      finally
      {
        ServiceManager.Wait.Stop();
        if (reader != null)
          reader.Close();
      }
      // The sorted list is copied into a new array that replaces the previous StorageEngines
      // value.
      engines.Sort();
      myStorageEngines = new string[engines.Count];
      engines.CopyTo(myStorageEngines);
    }
    #endregion

    public void Refresh()
    {
        myDefaultCharset = "";
        // Clearing is required because the loader casts existing values to ArrayList, and the
        // string arrays left by a previous load would fail that cast.
        charsetCollationMap.Clear();
        PreloadEngines();
        LoadCharsetCollationMap();
    }

    /// <summary>
    /// The string is cut at the first character that is neither a digit nor a dot, and each part is
    /// weighted by 100 for every part after it. "4.1.22-log" becomes "4.1.22", giving 4*10000 +
    /// 1*100 + 22 = 40122. A two-part "4.1" gives 401. An empty string, or a part that will not
    /// parse, gives 0.
    /// </summary>
    public static int GetServerVersionNumber(string serverVersion)
    {
      if (serverVersion == "")
        return 0;

      
      for (int i = 0; i < serverVersion.Length; i++)
      {
        if (!char.IsDigit(serverVersion[i]) && serverVersion[i] != '.')
          serverVersion = serverVersion.Substring(0, i);
      }

      if (serverVersion == "")
        return 0;

      string[] parts = serverVersion.Split('.');
      int factor = 0;
      int result = 0;
      // col counts the parts that still follow the current one, and so sets how many times the
      // current part is multiplied by 100.
      int col = parts.Length - 1;
      for (int i = 0; i < parts.Length; i++)
      {
        try
        {
          factor = int.Parse(parts[i]);
          for (int j = 0; j < col; j++)
          {
            factor *= 100;
          }
          col--;
          result += factor;

        }
        catch (Exception exception)
        {
          Tracer.WriteException(exception);
          return 0;
        }
      }
      return result;
    }

    public static void GetEmbeddedParameters(string serverParameters, out string baseDir, out string dataDir)
    {
      baseDir = "";
      dataDir = "";
      // "!!!" is registered as an inline comment marker, so text after it is not read as tokens.
      Lexer lexer = new Lexer(serverParameters, LexerBehavior.AllowIdentifiersBeginningWithDigit);
      lexer.InlineComments = new String[] { "!!!" };
      StringBuilder baseDirSb = new StringBuilder();
      StringBuilder dataDirSb = new StringBuilder();
      Token token = GetNextToken(lexer);
      while (token.Type != TokenType.EndOfInput)
      {
        // After BASEDIR or DATADIR, one token is dropped and the following tokens are joined up to
        // ";" or the end of input, with '/' turned into '\\'. A key that never appears leaves its
        // output as "".
        if (token.ToString().ToUpper() == "BASEDIR")
        {
          // The first call moves past the keyword onto the token that follows it, and the second
          // discards that token, landing on the first part of the value.
          token = GetNextToken(lexer);
          token = GetNextToken(lexer);
          while (token.ToString().ToUpper() != ";" && token.Type != TokenType.EndOfInput)
          {
            baseDirSb.Append(token.ToString());
            token = GetNextToken(lexer);
          }
          
          baseDir = baseDirSb.ToString().Replace('/', '\\');
        }
        else if (token.ToString().ToUpper() == "DATADIR")
        {
          token = GetNextToken(lexer);
          token = GetNextToken(lexer);
          while (token.ToString().ToUpper() != ";" && token.Type != TokenType.EndOfInput)
          {
            dataDirSb.Append(token.ToString());
            token = GetNextToken(lexer);
          }

          dataDir = dataDirSb.ToString().Replace('/', '\\');
        }
        token = GetNextToken(lexer);
      }
    }

    private static Token GetNextToken(Lexer lexer)
    {
      // The EndOfInput token is returned to the caller, whose loops test for it in order to stop.
      Token result = lexer.GetNextToken();
      if (result.Type == TokenType.EndOfInput)
        new SystemException(ErrorsRes.DbObjectSource_UnexpectedEnd);
      return result;
    }
  }
  #endregion
}
