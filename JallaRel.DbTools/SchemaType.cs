namespace JallaRel.DbTools
{
	/// <summary>
	/// Which objects a connection shows and how they are grouped. Names that stand for the same
	/// choice share a value: None/Default (only the connection's own schema); GroupedAll (all
	/// schemata, grouped: the connection support turns it into AllObjects, as only Full keeps the
	/// grouping); Full (one schema with its folders, where a new schema has no node);
	/// AllObjects/Subset/SecondarySchema/All/AllSchemata (all schemata listed, each with its
	/// folders: also the DDL and maintenance wizards' "all schemas" trees).
	/// </summary>
	public enum SchemaType
	{
		None = 0,
		Default = 0,
		GroupedAll = 1,
		Full = 2,
		AllObjects = 3,
		Subset = 3,
		SecondarySchema = 3,
		All = 3,
		AllSchemata = 3,
		Owned = 4,
		Own = 4,
		CurrentSchema = 4,
		Temporal = 5,
		System = 7,
		Collection = 9,
		Relational = 10,
		Simple = 11,
		NonSchemaSpecific = 12,
		Other = 13,
		NotSupported = 14
	}
}
