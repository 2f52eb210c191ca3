namespace JallaRel.DbTools
{
	/// <summary>
	/// A database object as seen by documents, editors and the explorer.
	/// </summary>
	public interface IDbObject
	{
		string Name { get; }
		string FullName { get; }
		string Owner { get; }
		string ObjectType { get; }
		IDataConnectionSupport ConnectionSupport { get; }
		void Describe(bool force);
		string GetDdlText(object options);
		string GetDropText(object options);

		/// <summary>
		/// The groups (object types) whose objects <see cref="GetSchemaInfo"/> lists.
		/// </summary>
		string[] GetSchemaInfoGroups();

		/// <summary>
		/// Lists the objects of the group, all of them or those named by the criteria (names or
		/// objects); the rows go to <see cref="CreateSchemaObjects"/>.
		/// </summary>
		System.Data.IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, object[] criteria);

		/// <summary>
		/// Adds the described objects of the reader's rows, starting at the current row.
		/// </summary>
		void CreateSchemaObjects(System.Data.IDataReader reader, string groupName, System.Collections.IList objects);
	}
}
