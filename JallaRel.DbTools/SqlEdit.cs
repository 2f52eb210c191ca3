/*
 * Builds one shared DevExpress editor registration that ties SqlEdit, RepositoryItemSqlEdit,
 * SqlEditViewInfo and a MemoEditPainter together. SqlEdit reports that registration, and its view
 * info sizes the editor to its wrapped text, capped by a line count.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace JallaRel.DbTools
{
	public class SqlEditInfo
	{
		private static EditorClassInfo _classInfo;

		/// <summary>
		/// Built once, when the class is first used.
		/// </summary>
		static SqlEditInfo()
		{
			_classInfo = new EditorClassInfo(
				"SqlEdit",
				typeof(SqlEdit),
				typeof(RepositoryItemSqlEdit),
				typeof(SqlEditViewInfo),
				new MemoEditPainter(),
				false,
				null);
		}

		public static EditorClassInfo ClassInfo
		{
			get { return _classInfo; }
		}
	}

	internal class SqlEdit : MemoEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get { return SqlEditInfo.ClassInfo; }
		}
	}

	public class SqlEditViewInfo : MemoEditViewInfo, IHeightAdaptable
	{
		public SqlEditViewInfo(RepositoryItem item) : base(item)
		{
		}

		int IHeightAdaptable.CalcHeight(GraphicsCache cache, int width)
		{
			// Each line takes the font height plus 2. When LinesCount is 0 or less, the cap is one
			// line.
			int lHeight = this.PaintAppearance.FontHeight + 2;

			if( this.Item.LinesCount > 0)
			{
				lHeight *= this.Item.LinesCount;
			}
			int lNewHeight = this.CalcTextSizeCore( cache.Graphics, this.DisplayText, this.ContentRect.Width).Height + 2;
			// Returns the smaller of the two heights. With FontHeight 13 and LinesCount 3 the cap
			// is 45. Text measuring 28 gives 30, and text measuring 60 gives 45.
			if( lNewHeight >= lHeight)
				return lHeight;
			return lNewHeight;
		}
	}
}
