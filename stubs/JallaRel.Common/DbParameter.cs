// Stand-in for the maker's JallaRel.Common library: provider-neutral parameter and parameter
// collection bases. Built on System.Data.Common.
namespace JallaRel.Common
{
	/// <summary>Base of the maker's provider parameters.</summary>
	public abstract partial class DbParameter : System.Data.Common.DbParameter
	{
	}

	/// <summary>Base of the maker's provider parameter collections.</summary>
	public abstract partial class DbParameterCollection : System.Data.Common.DbParameterCollection
	{
	}
}
