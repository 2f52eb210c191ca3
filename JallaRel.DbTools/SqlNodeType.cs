using System;

namespace JallaRel.DbTools
{
  #region Class SqlNodeType

  /// <summary>
  /// Node kinds of the SQL syntax tree. A node's NodeType keeps the kind in its low 16 bits and
  /// option flags (SqlNodeOptions) above them.
  /// </summary>
  public class SqlNodeType
  {
    public const int TypeMask = 0xFFFF;

    public const int Expression = 0;
    public const int Root = 1;
    public const int Statement = 2;
    public const int Block = 3;
    public const int String = 4;
    public const int Declaration = 5;
    public const int Definition = 6;
    public const int Function = 7;
    public const int TableReferences = 8;

    /// <summary>
    /// True when the kind of nodeType is one of types.
    /// </summary>
    public static bool Equals(int nodeType, params int[] types)
    {
      int kind = nodeType & TypeMask;
      foreach (int type in types)
        if ((type & TypeMask) == kind)
          return true;
      return false;
    }

    private SqlNodeType() { }
  }

  #endregion
}
