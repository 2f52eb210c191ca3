/*
 * Declares the message-box calls the application makes: yes/no questions returned as bool, plain,
 * error and warning messages, and custom boxes with caller-chosen button texts.
 */
using System;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Message boxes of the application. ShowCustomMessage returns the index of the button
	/// pressed, or -1 when the box was closed.
	/// </summary>
	public interface IMessageService
	{
		string DefaultCaption { get; set; }

		bool AskQuestion(IWin32Window owner, string question);

		bool AskQuestion(IWin32Window owner, string question, string caption);

		/// <summary>
		/// A call with an owner and exactly two strings binds to the (question, caption) overload
		/// above, since C# prefers a normal-form match over a params expansion; the caption comes
		/// first here but second there.
		/// </summary>
		bool AskQuestion(IWin32Window owner, string caption, string format, params object[] args);

		bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args);

		int ShowCustomMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon);

		int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon);

		void ShowError(IWin32Window owner, Exception ex);

		/// <summary>
		/// Likewise, ShowError, ShowWarning and ShowMessage with a single string bind to the plain
		/// overload and never treat that string as a format.
		/// </summary>
		void ShowError(IWin32Window owner, string message);

		void ShowError(IWin32Window owner, string format, params object[] args);

		void ShowMessage(IWin32Window owner, string message);

		void ShowMessage(IWin32Window owner, string message, string caption);

		void ShowMessage(IWin32Window owner, string caption, string format, params object[] args);

		void ShowMessageFormatted(IWin32Window owner, string format, params object[] args);

		void ShowWarning(IWin32Window owner, string message);

		void ShowWarning(IWin32Window owner, string format, params object[] args);
	}
}
