using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Drawing;

using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines edit info.
	/// </summary>
	public class LobEditorClassInfo: EditorClassInfo
	{
		private ILobData lobData = null;
		/// <summary>
		/// Initializes a new instance of the <see cref="LobEditorClassInfo"/> class.
		/// </summary>
		/// <param name="name">Custom edit identifier.</param>
		/// <param name="editorType">Custom edit type.</param>
		/// <param name="repositoryType">Repository item type.</param>
		/// <param name="viewInfoType">Custom edit view type.</param>
		/// <param name="painter">Custom edit painter.</param>
		/// <param name="designTimeVisible">Whether edit will be visible at design time or not.</param>
		/// <param name="image">Image for designer.</param>
		public LobEditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, DevExpress.XtraEditors.Drawing.BaseEditPainter painter, bool designTimeVisible, Image image)
			: base(name, editorType, repositoryType, viewInfoType, painter, designTimeVisible, image)
		{
			// The binary flag comes from the editor type. Only BlobEdit produces a binary LOB.
			lobData = new Lob(editorType == typeof(BlobEdit));
		}

		/// <summary>
		/// Lob data value.
		/// </summary>
		public ILobData LobData
		{
			get { return lobData; }
			set { lobData = value; }
		}
	}

	/// <summary>
	/// CLOB/BLOB EditorInfo holder.
	/// </summary>
	public class LobEditInfo
	{
		static readonly LobEditInfo current;
		/// <summary>
		/// A single instance is created once, so all BLOB and CLOB editors share one class info
		/// each, and with it one LOB.
		/// </summary>
		static LobEditInfo() { current = new LobEditInfo(); }

		readonly EditorClassInfo blobInfo;
		readonly EditorClassInfo clobInfo;

		/// <summary>
		/// Repository item associated with BLOB editor.
		/// </summary>
		internal static RepositoryItemBlobEdit BlobEditItem
		{
			// Each access returns a new repository item.
			get { return new RepositoryItemBlobEdit(); }
		}

		/// <summary>
		/// Repository item associated with CLOB editor.
		/// </summary>
		internal static RepositoryItemClobEdit ClobEditItem
		{
			get { return new RepositoryItemClobEdit(); }
		}

		/// <summary>
		/// Initializes a new instance of BLOB/CLOB edit info.
		/// </summary>
		private LobEditInfo()
		{
			Image img = ServiceManager.ImageRepository.GetImage(1014);
			blobInfo = new LobEditorClassInfo("BlobEdit", typeof(BlobEdit),
				typeof(RepositoryItemBlobEdit), typeof(BlobEditViewInfo),
				new LobEditPainter(img), false, img);
			img = ServiceManager.ImageRepository.GetImage(1013);
			clobInfo = new LobEditorClassInfo("ClobEdit", typeof(ClobEdit),
				typeof(RepositoryItemClobEdit), typeof(ClobEditViewInfo),
				new LobEditPainter(img), false, img);
		}

		/// <summary>
		/// Gets BLOB Edit Info.
		/// </summary>
		public static EditorClassInfo BlobInfo
		{
			get { return current.blobInfo; }
		}

		/// <summary>
		/// Gets CLOB Edit Info.
		/// </summary>
		public static EditorClassInfo ClobInfo
		{
			get { return current.clobInfo; }
		}

		/// <summary>
		/// Determines whether the string value can be shown in a edit
		/// </summary>
		public static bool IsLongString(object editValue)
		{
			string text = editValue as string;
			if (text == null) return false;
			return IsLongString(text.Length);
		}

		/// <summary>
		/// Determines whether the string value can be shown in a edit
		/// </summary>
		public static bool IsLongString(int length)
		{
			// Strings longer than 4000 characters count as long: a length of 4000 is shown inline,
			// and 4001 is not.
			return length > 4000;
		}
	}
}
