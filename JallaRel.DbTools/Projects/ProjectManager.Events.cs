/*
 * Event data for a completed parse task: it pairs the completion provider with the moniker that
 * was parsed, and both are fixed at construction and read-only.
 */
using System.Windows.Forms;

namespace JallaRel.DbTools.Projects
{
	public class ParseTaskCompleteArgs
	{
		private IDbCompletionProvider completionProvider;
		private string moniker;

		public ParseTaskCompleteArgs(IDbCompletionProvider completionProvider, string moniker)
		{
			this.completionProvider = completionProvider;
			this.moniker = moniker;
		}

		public IDbCompletionProvider CompletionProvider
		{
			get { return this.completionProvider; }
		}

		public string Moniker
		{
			get { return this.moniker; }
		}
	}
}
