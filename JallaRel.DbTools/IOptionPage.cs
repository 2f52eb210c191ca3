using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A page of the options dialog. The dialog fills the page with LoadToControls, checks it with
	/// ValidateControls and writes it back with ApplyChanges (OK) or DiscardChanges (Cancel).
	/// </summary>
	public interface IOptionPage
	{
		/// <summary>
		/// Gets the id the page is registered under; null for a page the dialog creates itself.
		/// </summary>
		string Id { get; }

		/// <summary>
		/// Gets the place of the page among its siblings; -1 puts it after the ordered pages.
		/// </summary>
		int Position { get; }

		void LoadToControls();

		/// <summary>
		/// Throws an exception whose message is shown to the user when a value is invalid.
		/// </summary>
		void ValidateControls();

		void ApplyChanges();

		void DiscardChanges();
	}
}
