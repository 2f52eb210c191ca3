using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The wait cursor. Start and Stop calls nest.
	/// </summary>
	public interface IWaitService : IService
	{
		Cursor DefaultWaitCursor { get; }

		void Start();

		void Start(Cursor waitCursor);

		void Stop();
	}
}
