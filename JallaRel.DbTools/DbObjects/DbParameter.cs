/*
 * Describes one parameter of a stored routine by name, data type and direction, taking its owner
 * from the routine it belongs to.
 */
using System;
using System.Data;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// A parameter (or the return value) of a stored routine.
	/// </summary>
	public class DbParameter : DbObject
	{
		private ParameterDirection direction = ParameterDirection.Input;
		private string dataType = string.Empty;

		/// <summary>
		/// A null ownerObject gives an empty owner and a null dataType an empty string, so neither
		/// starts out null.
		/// </summary>
		public DbParameter(string name, string dataType, ParameterDirection direction, DbObject ownerObject,
			IDataConnectionSupport connectionSupport)
			: base(name, ownerObject == null ? string.Empty : ownerObject.Owner, connectionSupport)
		{
			this.ownerObject = ownerObject;
			this.dataType = dataType == null ? string.Empty : dataType;
			this.direction = direction;
		}

		public override string ObjectType
		{
			get { return "Parameter"; }
		}

		public ParameterDirection Direction
		{
			get { return direction; }
			set { direction = value; }
		}

		public string DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}

		public override string ToString()
		{
			// An empty Name marks the return value: a nameless INT prints "RETURNS INT", while p1
			// of type INT prints "p1 INT".
			return Name.Length == 0 ? "RETURNS " + dataType : Name + " " + dataType;
		}
	}
}
