namespace JallaRel.DbTools.Parser.MySql
{
	/// <summary>
	/// The provider's "SqlGenerator" object (MySqlProviderModule.CreateObject). Nothing in the program
	/// asks it for SQL yet, so it holds no members.
	/// </summary>
	class MySqlGenerator
	{
	}
}
