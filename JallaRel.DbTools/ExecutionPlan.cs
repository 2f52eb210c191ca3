using System;
using System.Collections;
using System.Data;
using System.Resources;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The execution plan of a statement: the provider reads the plan rows from the server
	/// (GetPlanData) and turns them into plan items (GetPlanItems); descriptions of the steps come
	/// from the provider's plan strings.
	/// </summary>
	public abstract class ExecutionPlan : IExecutionPlan
	{
		protected static ResourceManager resourceManager;

		protected ArrayList items = new ArrayList();
		internal ExecutionPlanControl planControl;
		private IDataConnectionSupport connectionSupport;
		private string sqlText = string.Empty;

		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set { connectionSupport = value; }
		}

		public string SqlText
		{
			get { return sqlText; }
			set { sqlText = value == null ? string.Empty : value.Trim().TrimEnd(';'); }
		}

		internal ExecutionPlanControl PlanControl
		{
			get { return planControl; }
			set { planControl = value; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public IPlanItem this[int index]
		{
			get { return (IPlanItem)items[index]; }
		}

		/// <summary>
		/// Reads the plan of SqlText; returns the number of plan items.
		/// </summary>
		public int Generate()
		{
			IDataReader reader = GetPlanData();
			try
			{
				GetPlanItems(reader);
			}
			finally
			{
				reader.Close();
			}
			for (int i = 0; i < items.Count; i++)
				((IPlanItem)items[i]).SetStep(i + 1, items.Count);
			return items.Count;
		}

		protected abstract IDataReader GetPlanData();

		protected abstract void GetPlanItems(IDataReader reader);

		/// <summary>
		/// The description of a plan step from its parts (for example { "DEPENDENT SUBQUERY",
		/// "eq_ref" } reads the string "DependentSubquery_Eq_ref").
		/// </summary>
		public static string GetDescriptionString(string[] parts)
		{
			string[] keys = new string[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				keys[i] = KeyPart(parts[i], i == 0);
			string key = string.Join("_", keys);
			string text = resourceManager == null ? null : resourceManager.GetString(key);
			return text == null ? string.Empty : text;
		}

		private static string KeyPart(string part, bool camel)
		{
			if (part == null)
				return string.Empty;
			part = part.Trim().ToLower();
			if (part.Length == 0)
				return part;
			if (!camel)
				return char.ToUpper(part[0]) + part.Substring(1);
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (string word in part.Split(' ', '_'))
				if (word.Length > 0)
					sb.Append(char.ToUpper(word[0])).Append(word.Substring(1));
			return sb.ToString();
		}
	}
}
