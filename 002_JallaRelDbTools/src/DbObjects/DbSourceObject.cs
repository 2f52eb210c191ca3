using System;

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
		/// The CREATE statement of the object; read from the server when first asked for.
		/// </summary>
		public string SourceText
		{
			get
			{
				if (sourceText == null)
					sourceText = isNotCreated ? GetTemplate() : LoadSourceText();
				return sourceText;
			}
			set { sourceText = value; }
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
			isNotCreated = false;
			if (Saved != null)
				Saved(this, EventArgs.Empty);
		}
	}
}
