using System;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The two drop-down lists above an editor: item 0 lists the definitions of the text, item 1
	/// the members of the selected one.
	/// </summary>
	public interface ICodeNavigationBar : IDisposable
	{
		event EventHandler SynchRequired;
		ImageList ImageList { get; }
		ICodeSyntaxParser Parser { get; }
		void Synchronize(Point posInText);
		int GetItemsNumber(int combo);
		int GetSelectedIndex(int combo);
		string GetItemText(int combo, int item);
		int GetItemImageIndex(int combo, int item);
		Rectangle GetItemTextSpan(int combo, int item);
	}
}
