/*
 * Sets up the application's main window and the global settings it depends on. The static
 * initializer fills the globals store with the product registry key, help namespace, home page and
 * config folder. It also fixes the top-level caption format, points trial tracking at a folder
 * under common application data and then runs the trial check. Startup calls InitializeGlobals
 * after registering the globals service and before building the form. The constructors pass an
 * optional file to open to the base form and install the MySql provider module as the factory,
 * which Startup later reads back.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;


using JallaRel.DbTools.App.StartPage;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.Help;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.App {
  /// <summary>
  /// Application main window.
  /// </summary>
  public class MainForm : MainFormBase {
    /// <summary>
    /// Writes through ServiceManager.Globals, so the globals service must already be registered
    /// when this runs.
    /// </summary>
    internal static void InitializeGlobals() {
      IGlobalsService globals = ServiceManager.Globals;
      globals[ConfigRes.ProductKey] = "Software\\JallaRel\\MyDeveloper\\";
      globals[ConfigRes.HelpNamespace] = "JallaRel.MyDeveloper";
      globals[ConfigRes.ProductHomePage] = "http://www.devtools.example/mysqldev";
      globals[ConfigRes.ConfigFolder] = "JallaRel\\MyDeveloper\\";
      Application.SafeTopLevelCaptionFormat = "MyDeveloper Studio";
      TrialUtils.ProductTrialPath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
        "JallaRel\\MyDeveloper Studio");
      // The trial path must be set before the check, because the check uses it.
      TrialUtils.CheckTrialPeriod();
    }

    private Container components = null;

    /// <summary>
    /// An empty file name means the window starts with no file to open.
    /// </summary>
    public MainForm() : this("") {
    }

    public MainForm(string fileNameToOpen) : base(fileNameToOpen) {
      InitializeComponent();
      CaptionBase = "MyDeveloper Studio";
      factory = JallaRel.DbTools.MySql.MySqlProviderModule.Instance;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Setup main menu.
    /// </summary>
    public override void SetupMainMenu() {
      // Only delegates to the base menu setup; Startup calls it after every module has contributed
      // its UI.
      base.SetupMainMenu();
    }
    
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.Name = "MainForm";
    }
  }
}
