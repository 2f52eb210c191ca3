// Stand-in for the maker's JallaRel.Common library: the provider-neutral command base the program
// casts provider commands to. Built on System.Data.Common.DbCommand.
namespace JallaRel.Common
{
	/// <summary>Base of the maker's provider commands.</summary>
	public abstract partial class DbCommand : System.Data.Common.DbCommand
	{
	}
}
