// Stand-in for the maker's JallaRel.Common library: the base of the provider's database errors.
using System;

namespace JallaRel.Common
{
	/// <summary>Base of the errors a provider reports for a database operation.</summary>
	[Serializable]
	public partial class DbException : System.Data.Common.DbException
	{
		public DbException()
		{
		}

		public DbException(string message) : base(message)
		{
		}

		public DbException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
