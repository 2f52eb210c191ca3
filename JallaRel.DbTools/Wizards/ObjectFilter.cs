/*
 * Pairs one object type string with an array of object names.
 */
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Wizards
{
	public class ObjectFilter
	{
		public string ObjectType;

		public string[] ObjectNames;
	}

}
