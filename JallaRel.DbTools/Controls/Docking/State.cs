using System;
using System.Xml;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// A restore state: one piece of where a content was (its side, size, position, ...). States
	/// chain through Child, and each writes its data as attributes of its layout element.
	/// </summary>
	public abstract class State
	{
		private State child;

		public State Child
		{
			get { return child; }
			set { child = value; }
		}

		/// <summary>
		/// Takes the state's data from where the content is now.
		/// </summary>
		public virtual void Capture(Content content)
		{
		}

		/// <summary>
		/// Puts the content back where the state's data says.
		/// </summary>
		public virtual void Apply(Content content)
		{
		}

		public virtual void SaveInternalToXml(XmlTextWriter xmlOut)
		{
		}

		public virtual void LoadInternalFromXml(XmlTextReader xmlIn, int formatVersion)
		{
		}
	}
}
