using System;

namespace JallaRel.DbTools.Wizards.DataExport
{
	/// <summary>
	/// A tab page of the data formats page (the formats of the value types, the types of the
	/// columns); its text is the tab's title.
	/// </summary>
	internal class DataFormatWizardTabPage : Crownwood.DotNetMagic.Controls.TabPage
	{
		public DataFormatWizardTabPage()
			: base(string.Empty)
		{
		}
	}
}
