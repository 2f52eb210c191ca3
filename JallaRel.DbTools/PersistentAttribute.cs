using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Marks a public field or property whose value ObjectSerializer saves and loads.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class PersistentAttribute : Attribute
	{
		public PersistentAttribute()
		{
		}
	}
}
