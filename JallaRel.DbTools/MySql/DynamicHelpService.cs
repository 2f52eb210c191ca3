using System.Collections;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// An instance about cache info
	/// </summary>
	internal class DynamicHelpServiceCacheInfo
	{
		/// <summary>
		/// Stays 0 until a version is stored.
		/// </summary>
		public int ServerVersion = 0; // Mysql server version
		public DynamicHelpServiceCacheInfo()
		{
		}

	}

	/// <summary>
	/// An instance about help cache from server
	/// </summary>
	internal class DynamicHelpServiceCache
	{
		/// <summary>
		/// The constructor never creates info, so it is null until assigned.
		/// </summary>
		public DynamicHelpServiceCacheInfo info;
		/// <summary>
		/// All four tables start null, so readers must check for null before use.
		/// </summary>
		public Hashtable help_category = null; // help_category
		public Hashtable help_keyword = null; // help_keyword
		public Hashtable help_topic = null; // help_topic
		public Hashtable help_relation = null; // help_relation
		public DynamicHelpServiceCache()
		{

		}

	}

	/// <summary>
	/// An instance about help topic data from server
	/// </summary>
	internal class HelpTopicData
	{
		public object Id;
		public object CategoryId;

		public object Url;
		public object Name;
		public object Description;
		public object Example;

		/// <summary>
		/// Values are stored as given, with no conversion or null check; readers cast them.
		/// </summary>
		public HelpTopicData(object id, object categoryId, object url, object name, object description, object example)
		{
			Id = id;
			CategoryId = categoryId;
			Url = url;
			Name = name;
			Description = description;
			Example = example;
		}
	}

	/// <summary>
	/// An instance about help category data from server
	/// </summary>
	internal class HelpCategoryData
	{
		public object Name;
		public object Url;
		public object Id;
		public object ParentId;

		/// <summary>
		/// The argument order differs from HelpTopicData: name first, id third.
		/// </summary>
		public HelpCategoryData(object name, object url, object id, object parentId)
		{
			Name = name;
			Url = url;
			Id = id;
			ParentId = parentId;
		}

	}
}
