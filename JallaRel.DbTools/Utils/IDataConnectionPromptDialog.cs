using System.Windows.Forms;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// The provider's login dialog shown when a connection without a saved password opens.
	/// </summary>
	public interface IDataConnectionPromptDialog
	{
		DialogResult ShowDialog(IDataConnectionSupport connectionSupport);
	}
}
