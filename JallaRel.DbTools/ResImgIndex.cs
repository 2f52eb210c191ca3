using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Numbers of the images of object nodes and object editor commands in the image repository.
	/// </summary>
	public enum ResImgIndex
	{
		CheckConstraint = 2100,
		ColumnAdd = 2101,
		CrossCircle = 2102,
		Execute = 2103,
		Function = 2104,
		IndexAdd = 2105,
		ParamIn = 2106,
		ParamOut = 2107,
		ParamSpecial = 2108,
		PrimaryKey = 2109,
		StoredProcedure = 2110,
		Table = 2111,
		TablePrivileges = 2112,
		Trigger = 2113,
		UniqueKey = 2114,
		View = 2115
	}
}
