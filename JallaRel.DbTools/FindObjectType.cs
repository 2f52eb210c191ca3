using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The kinds of objects a find-object search looks at.
	/// </summary>
	[Flags]
	public enum FindObjectType
	{
		Table = 1,
		View = 2,
		Column = 4,
		Index = 8,
		PrimaryKey = 16,
		Procedure = 32,
		Function = 64,
		Trigger = 128,
		Event = 256,
		Udf = 512
	}
}
