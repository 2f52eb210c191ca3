/*
 * One search hit held as a read-only value: connection, owner, parent, name and object type, plus
 * a dotted full name used as its text.
 */
using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// One object found by a find-object search.
	/// </summary>
	public interface IFindObjectResult
	{
		IDataConnectionSupport ConnectionSupport { get; }
		string Owner { get; }
		string Parent { get; }
		string Name { get; }
		string ObjectType { get; }
		string FullName { get; }
	}

	/// <summary>
	/// The plain <see cref="IFindObjectResult"/>.
	/// </summary>
	public class FindObjectResult : IFindObjectResult
	{
		private IDataConnectionSupport connectionSupport;
		private string owner;
		private string parent;
		private string name;
		private string objectType;

		/// <summary>
		/// Null owner, parent and name become empty strings so FullName can test their Length;
		/// objectType is kept as given, null included.
		/// </summary>
		public FindObjectResult(IDataConnectionSupport connectionSupport, string owner, string parent, string name, string objectType)
		{
			this.connectionSupport = connectionSupport;
			this.owner = owner == null ? string.Empty : owner;
			this.parent = parent == null ? string.Empty : parent;
			this.name = name == null ? string.Empty : name;
			this.objectType = objectType;
		}

		public IDataConnectionSupport ConnectionSupport { get { return connectionSupport; } }
		public string Owner { get { return owner; } }
		public string Parent { get { return parent; } }
		public string Name { get { return name; } }
		public string ObjectType { get { return objectType; } }

		/// <summary>
		/// owner.parent.name, leaving out the empty parts.
		/// </summary>
		public string FullName
		{
			get
			{
				// Example: owner "o", an empty parent and name "t1" give Validate("o") + ".t1".
				// Only the owner goes through the converter's Validate; parent and name are joined
				// unchanged.
				string result = name;
				if (parent.Length > 0)
					result = parent + "." + result;
				if (owner.Length > 0)
					result = MySqlNameConverter.Instance.Validate(owner) + "." + result;
				return result;
			}
		}

		public override string ToString()
		{
			return FullName;
		}
	}
}
