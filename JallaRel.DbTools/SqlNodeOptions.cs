using System;

namespace JallaRel.DbTools
{
  #region Class SqlNodeOptions

  /// <summary>
  /// Option flags kept above the kind bits of a node's NodeType.
  /// </summary>
  public class SqlNodeOptions
  {
    public const int List = 0x20000;
    public const int Outlined = 0x40000;
    public const int Code = 0x80000;
    public const int QueryColumn = 0x100000;
    public const int Table = 0x200000;

    public static bool CheckOption(int nodeType, int option)
    {
      return (nodeType & option) == option;
    }

    public static int GetOptions(int nodeType)
    {
      return nodeType & ~SqlNodeType.TypeMask;
    }

    private SqlNodeOptions() { }
  }

  #endregion
}
