using System;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// What the editor asks the parser for (list members, complete word, quick info, parameter
	/// info) and the key that started it.
	/// </summary>
	public class CodeCompletionArgs : EventArgs
	{
		private CodeCompletionType completionType;
		private char keyChar;
		private bool handled;

		public CodeCompletionArgs(CodeCompletionType completionType, char keyChar)
		{
			this.completionType = completionType;
			this.keyChar = keyChar;
		}

		public CodeCompletionType CompletionType
		{
			get { return completionType; }
			set { completionType = value; }
		}

		public char KeyChar
		{
			get { return keyChar; }
			set { keyChar = value; }
		}

		public bool Handled
		{
			get { return handled; }
			set { handled = value; }
		}
	}
}
