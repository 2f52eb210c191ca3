using System;
using System.Text.RegularExpressions;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// An object defined by its source text (routine, trigger, event): the text is its DDL and
	/// is what the text view of its document edits.
	/// </summary>
	public abstract class DbSourceObject : DbObject
	{
		protected string sourceText;

		protected DbSourceObject(string name, string owner, IDataConnectionSupport connectionSupport)
			: base(name, owner, connectionSupport)
		{
		}

		/// <summary>
		/// The CREATE statement of the object; read from the server when first asked for. A text
		/// set here gives the object the name (and owner) written after CREATE ... &lt;type&gt;.
		/// </summary>
		public string SourceText
		{
			get
			{
				if (sourceText == null)
					sourceText = isNotCreated ? GetTemplate() : LoadSourceText();
				return sourceText;
			}
			set
			{
				sourceText = value;
				Match header = Regex.Match(value == null ? string.Empty : value,
					@"\bCREATE\b[^;]*?\b" + ObjectType + @"\s+(?:IF\s+NOT\s+EXISTS\s+)?((?:`[^`]*`|[\w$])+(?:\s*\.\s*(?:`[^`]*`|[\w$])+)?)",
					RegexOptions.IgnoreCase);
				if (!header.Success)
					return;
				string[] parts = MySqlNameConverter.Instance.Split(header.Groups[1].Value);
				name = parts[parts.Length - 1];
				if (parts.Length > 1 && parts[0] != owner)
				{
					owner = parts[0];
					ownerObject = null;
				}
			}
		}

		/// <summary>
		/// Reads the object's CREATE statement from the server.
		/// </summary>
		protected abstract string LoadSourceText();

		/// <summary>
		/// The text a new object of the kind starts with, to be filled in.
		/// </summary>
		protected virtual string GetTemplate()
		{
			return string.Empty;
		}

		public override string GetDdlText(object options)
		{
			return SourceText;
		}

		protected override void DoDescribe()
		{
			sourceText = null;
			base.DoDescribe();
		}

		/// <summary>
		/// Raised after the object was saved to the server.
		/// </summary>
		public event EventHandler Saved;

		public void OnSave()
		{
			if (Saved != null)
				Saved(this, EventArgs.Empty);
		}
	}
}
