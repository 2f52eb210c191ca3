using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// One view of a document (text, design, data...). Its control is created when the view is
	/// first opened.
	/// </summary>
	public interface IDocumentView
	{
		string Name { get; }

		string Caption { get; }

		int ImageId { get; }

		int SmallIconId { get; }

		Control Control { get; }

		bool Visible { get; set; }

		ICommandBarContext CommandBarContext { get; }

		string ShortcutContext { get; }
	}

	public interface IDocumentViewCollection : IEnumerable
	{
		int Count { get; }

		IDocumentView this[int index] { get; }

		/// <summary>
		/// Gets the view with the name, or null.
		/// </summary>
		IDocumentView this[string name] { get; }
	}
}
