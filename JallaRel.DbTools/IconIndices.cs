/*
 * Gives each node kind in the database explorer a fixed image number, from connections and object
 * folders to single objects. The members are named in alphabetical order and numbered
 * consecutively from 2000 to 2051.
 */
using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Numbers of the images of the database explorer nodes (connections, object folders and objects) in the image repository.
	/// </summary>
	public enum IconIndices
	{
		/// <summary>
		/// Every value is written out, so adding, removing or reordering members never shifts the
		/// others; a new member needs a number not yet used.
		/// </summary>
		ArrayType = 2000,
		CheckConstraint = 2001,
		Cluster = 2002,
		Column = 2003,
		DataConnectionClosed = 2004,
		DataConnectionDisabled = 2005,
		DataConnectionOpen = 2006,
		DatabaseLink = 2007,
		Event = 2008,
		FolderClusters = 2009,
		FolderColumns = 2010,
		FolderConstraints = 2011,
		FolderDbLinks = 2012,
		FolderDependency = 2013,
		FolderEvents = 2014,
		FolderFunctions = 2015,
		FolderIndexes = 2016,
		FolderMaterializedViewLogs = 2017,
		FolderMaterializedViews = 2018,
		FolderPackages = 2019,
		FolderProcedures = 2020,
		FolderSequences = 2021,
		FolderSynonyms = 2022,
		FolderTables = 2023,
		FolderTriggers = 2024,
		FolderTypes = 2025,
		FolderViews = 2026,
		FolderXMLSchemas = 2027,
		ForeignKey = 2028,
		Function = 2029,
		GenericDbObject = 2030,
		Index = 2031,
		MaterializedView = 2032,
		MaterializedViewLog = 2033,
		ObjectTable = 2034,
		Package = 2035,
		PackageBody = 2036,
		Primary = 2037,
		Procedure = 2038,
		ProcedureBody = 2039,
		Profile = 2040,
		Role = 2041,
		Sequence = 2042,
		Synonym = 2043,
		Table = 2044,
		Tablespace = 2045,
		Trigger = 2046,
		UniqueKey = 2047,
		User = 2048,
		View = 2049,
		XMLSchema = 2050,
		XmlTable = 2051
	}
}
