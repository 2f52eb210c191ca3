using System;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// A routine parameter shown by parameter info.
	/// </summary>
	public interface IParameterMember
	{
		string Name { get; }
		string DataType { get; }
		string Qualifier { get; }
	}

	public class ParameterMember : IParameterMember
	{
		private string name;
		private string dataType;
		private string qualifier;

		public ParameterMember(string name, string dataType, string qualifier)
		{
			this.name = name;
			this.dataType = dataType;
			this.qualifier = qualifier;
		}

		public string Name { get { return name; } }
		public string DataType { get { return dataType; } }
		public string Qualifier { get { return qualifier; } }

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>
	/// A parameter of a database routine or built-in function (qualifier = direction).
	/// </summary>
	public class DbParameterMember : ParameterMember
	{
		public DbParameterMember(string name, string dataType, string qualifier)
			: base(name, dataType, qualifier)
		{
		}
	}
}
