using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A topic of the database server's help (id, category and name).
	/// </summary>
	public class HelpTopic
	{
		private ulong topicId;
		private string category = string.Empty;
		private string name = string.Empty;

		public ulong TopicId
		{
			get { return topicId; }
			set { topicId = value; }
		}

		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public override string ToString()
		{
			return category == null || category.Length == 0 ? name : category + ": " + name;
		}
	}
}
