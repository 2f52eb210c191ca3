using System;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// The options dialog of the IDE: the common pages, with the application's own General page
	/// (startup, status bar, splash, window menu and MRU lengths) in place of the common one, and
	/// the Web Browser page.
	/// </summary>
	public class AppOptionsForm : OptionsForm
	{
		public AppOptionsForm()
		{
		}

		protected override void AddPages()
		{
			base.AddPages();
			RemovePage("EnvGeneral");
			AddPage("EnvGeneral", ConfigRes.OptionId_EnvironmentFolder, SR.OptionsForm_General,
				typeof(AppEnvGeneralOptions), 0);
			AddPage("EnvWebBrowser", ConfigRes.OptionId_EnvironmentFolder, GlossaryRes.WebBrowser,
				typeof(AppEnvWebBrowserOptions), 4);
		}
	}
}
