/*
 * Constant UI texts for the About, Trial and Duplicate DDL dialogs, one for each label, button or
 * caption. The class cannot be instantiated.
 */
using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Texts of the About and Trial dialogs and the duplicate-DDL dialog.
	/// </summary>
	internal sealed class CommonRes
	{
		/// <summary>
		/// Private, so the class only serves as a holder of constants.
		/// </summary>
		private CommonRes()
		{
		}

		/// <summary>
		/// Constants are compiled into every place that reads them, so a changed text needs those
		/// places rebuilt.
		/// </summary>
		public const string AboutForm_btOkText = "OK";
		public const string AboutForm_lbBetaText = "Beta version";
		public const string AboutForm_lbEmailText = "E-mail:";
		public const string AboutForm_lbForumAddressText = "Discussion forum";
		public const string AboutForm_lbNameText = "Product:";
		public const string AboutForm_lbOrderAddressText = "Order online";
		public const string AboutForm_lbVersionText = "Version:";
		public const string AboutForm_lbWarningText = "Warning: This computer program is protected by copyright law and international treaties. Unauthorized reproduction or distribution of this program, or any portion of it, may result in severe civil and criminal penalties.";
		public const string AboutForm_lbWebText = "Web:";
		/// <summary>
		/// Texts of the Duplicate DDL dialog.
		/// </summary>
		public const string DuplicateDdlForm_Text = "Duplicate DDL";
		public const string DuplicateDdlForm_btCancelText = "Cancel";
		public const string DuplicateDdlForm_btHelpText = "Help";
		public const string DuplicateDdlForm_btOkText = "OK";
		/// <summary>
		/// Texts of the Trial dialog.
		/// </summary>
		public const string TrialForm_Text = "Trial Version";
		public const string TrialForm_btCloseText = "Close";
		public const string TrialForm_lbFeedBackText = "Send us your feedback";
		public const string TrialForm_lbOrderText = "Order the full version now";
		public const string TrialForm_lbProductNameText = "Product";
		public const string TrialForm_lbSecondsText = "Closing after 6 seconds.";
		public const string TrialForm_lbTrialCenterText = "trial version";
		public const string TrialForm_lbTrialFinishedText = "The trial period has ended.";
		public const string TrialForm_lbTrialLeftText = "This is a";
		public const string TrialForm_lbTrialRightText = "of the product.";
	}
}
