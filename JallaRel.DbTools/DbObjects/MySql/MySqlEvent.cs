/*
 * A MySQL scheduled event, kept as CREATE EVENT text plus an enabled flag. Describing reads the
 * event's STATUS from information_schema.EVENTS and clears the cached text, so the next SourceText
 * read loads it again with SHOW CREATE EVENT. An event not yet on the server starts from a
 * daily-schedule template.
 */
using System;
using System.Data;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// A MySQL scheduled event.
	/// </summary>
	public class MySqlEvent : DbSourceObject
	{
		/// <summary>
		/// A new event counts as enabled until DoDescribe reads its status.
		/// </summary>
		private bool enabled = true;

		public MySqlEvent(string name, string owner, IDataConnectionSupport connectionSupport)
			: base(name, owner, connectionSupport)
		{
		}

		public override string ObjectType
		{
			get { return "Event"; }
		}

		public override string FullName
		{
			get { return MySqlNameConverter.Instance.Build(Owner, Name); }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		protected override string GetCollectionName()
		{
			return "Events";
		}

		protected override void DoDescribe()
		{
			DataTable rows = MySqlObjectQuery.Select(connectionSupport,
				"SELECT STATUS FROM information_schema.EVENTS WHERE EVENT_SCHEMA = @p0 AND EVENT_NAME = @p1",
				Owner, Name);
			// No row means the event is gone from the server.
			if (rows.Rows.Count == 0)
				throw new NotExistedException(FullName);
			// Only the status ENABLED, in any case, gives true; any other status gives false.
			enabled = string.Compare(MySqlObjectQuery.Text(rows.Rows[0], 0), "ENABLED", true) == 0;
			// Clearing the text makes the next SourceText read fetch the current CREATE EVENT.
			sourceText = null;
		}

		protected override bool Exists()
		{
			return MySqlObjectQuery.Select(connectionSupport,
				"SELECT EVENT_NAME FROM information_schema.EVENTS WHERE EVENT_SCHEMA = @p0 AND EVENT_NAME = @p1",
				Owner, Name).Rows.Count > 0;
		}

		protected override string LoadSourceText()
		{
			return MySqlObjectQuery.ShowCreate(connectionSupport, "SHOW CREATE EVENT " + FullName, "Create Event");
		}

		protected override string GetTemplate()
		{
			return "CREATE EVENT " + FullName + "\r\nON SCHEDULE EVERY 1 DAY\r\nDO\r\nBEGIN\r\nEND";
		}

		public override string GetDropText(object options)
		{
			return "DROP EVENT " + FullName;
		}
	}
}
