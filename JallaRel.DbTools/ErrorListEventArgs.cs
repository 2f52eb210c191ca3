using System;

namespace JallaRel.DbTools
{
	public delegate void ErrorListEventHandler(object sender, ErrorListEventArgs e);

	/// <summary>
	/// The error added to or removed from the error list.
	/// </summary>
	public class ErrorListEventArgs : EventArgs
	{
		private IError error;

		public ErrorListEventArgs(IError error)
		{
			this.error = error;
		}

		public IError Error
		{
			get { return error; }
		}
	}
}
