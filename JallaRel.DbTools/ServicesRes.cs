namespace JallaRel.DbTools
{
	/// <summary>
	/// Texts of the LOB editor dialog.
	/// </summary>
	internal sealed class ServicesRes
	{
		private ServicesRes()
		{
		}

		public const string LobEditorForm_Text = "LOB Editor";
		public const string LobEditorForm_btAcceptText = "OK";
		public const string LobEditorForm_btCancelText = "Cancel";
		public const string LobEditorForm_btHelpText = "Help";
	}
}
