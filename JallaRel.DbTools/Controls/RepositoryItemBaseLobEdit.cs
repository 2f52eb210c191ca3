using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// Base repository item of the LOB (BLOB/CLOB) cell editors: a button edit whose ellipsis
	/// button opens the LOB dialog on the value.
	/// </summary>
	public abstract class RepositoryItemBaseLobEdit : RepositoryItemButtonEdit
	{
		protected RepositoryItemBaseLobEdit()
		{
			Buttons.Clear();
			Buttons.Add(new EditorButton(ButtonPredefines.Ellipsis));
		}

		/// <summary>
		/// The LOB holder the dialog edits the cell value in.
		/// </summary>
		public abstract object DefaultLobData { get; }
	}
}
