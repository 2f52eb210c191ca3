namespace JallaRel.DbTools
{
	/// <summary>
	/// Which objects a connection shows and how they are grouped. The values carry the names
	/// the several parts of the product use for the same choice: None/Default (only the
	/// connection's own schema), GroupedAll/Full/Subset (all schemata, each with its folders)
	/// and AllObjects (all objects, not grouped by schema).
	/// </summary>
	public enum SchemaType
	{
		None = 0,
		Default = 0,
		GroupedAll = 1,
		Full = 1,
		Subset = 1,
		AllObjects = 2,
		Owned = 3,
		Own = 3,
		CurrentSchema = 3,
		Temporal = 4,
		All = 5,
		AllSchemata = 5,
		System = 6,
		SecondarySchema = 7,
		Collection = 8,
		Relational = 9,
		Simple = 10,
		NonSchemaSpecific = 11,
		Other = 12,
		NotSupported = 13
	}
}
