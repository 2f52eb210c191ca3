using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Customization;
using JallaRel.DbTools;
using JallaRel.DbTools.App;
using JallaRel.DbTools.Controls.Docking;
using JallaRel.DbTools.Utils;
using Xunit;

namespace MyDeveloper.Tests
{
	[Collection("Program")]
	public class StartupTests
	{
		private readonly ProgramFixture program;

		public StartupTests(ProgramFixture program)
		{
			this.program = program;
		}

		private static IEnumerable<Control> AllControls(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in AllControls(child))
					yield return grandChild;
			}
		}

		private static string Plain(string text)
		{
			return (text ?? string.Empty).Replace("&", string.Empty);
		}

		/// <summary>Opens the file with File > Open.</summary>
		private static void OpenFile(string file)
		{
			ProgramFixture.AnswerDialog(dialog =>
			{
				AllControls(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
				AllControls(dialog).OfType<Button>().First(b => Plain(b.Text) == "Open").PerformClick();
			}, () => Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(ConfigRes.CmdOpenFile, ConfigRes.GroupStandard)));
		}

		/// <summary>Closes the file's document, if open, and deletes the file.</summary>
		private static void CloseFile(string file)
		{
			IDocument document = ServiceManager.Documents.FindDocument(file);
			if (document != null)
				ServiceManager.Documents.CloseDocument(document, SaveChanges.No);
			File.Delete(file);
		}

		[Fact]
		public void MainWindowHoldsTheRegisteredMenusAndTheDefaultLayoutsToolWindows()
		{
			program.Run(() =>
			{
				MenuStrip menu = AllControls(program.MainForm).OfType<MenuStrip>().First();
				List<string> top = menu.Items.Cast<ToolStripItem>().Select(i => Plain(i.Text)).ToList();
				Assert.Equal(new[] { "File", "Edit", "View", "Database", "Debug", "Tools", "Window", "Help" }, top);

				ICommand newSqlEditor = ServiceManager.Commands.FindCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard);
				Assert.NotNull(newSqlEditor);
				Assert.Contains(Plain(newSqlEditor.Text), ProgramFixture.MenuItems(menu.Items).Select(i => Plain(i.Text)));

				foreach (string id in new[] { ExplorerService.ExplorerWindowId, ConfigRes.OutputWindowId, ConfigRes.PropertyBrowserWindowId })
				{
					IToolWindow window = ServiceManager.Windows.FindToolWindow(id);
					Assert.NotNull(window);
					Assert.True(window.Visible, id);
				}
			});
		}

		/// <summary>
		/// The Explorer closed with the × on its caption is shown again, active, by View > Explorer.
		/// </summary>
		[Fact]
		public void ViewExplorerShowsAndActivatesTheClosedExplorer()
		{
			program.Run(() =>
			{
				AppToolWindow explorer = (AppToolWindow)ServiceManager.Windows.FindToolWindow(ExplorerService.ExplorerWindowId);
				((AppDockingManager)((AppWindowService)ServiceManager.Windows).DockingManager).HideContent(explorer.Content);
				Assert.False(explorer.Visible);

				MenuStrip menu = AllControls(program.MainForm).OfType<MenuStrip>().First();
				ProgramFixture.MenuItems(menu.Items).ToList().First(i => i.OwnerItem != null && Plain(i.OwnerItem.Text) == "View" && Plain(i.Text) == "Explorer").PerformClick();
				Assert.True(explorer.Visible);
				Assert.Same(explorer, ServiceManager.Windows.ActiveWindow);
			});
		}

		/// <summary>
		/// A file picked in File > Open is listed in File > Recent Files and opens again from there.
		/// The Open File button's list, given its first recent file, keeps the recent projects.
		/// </summary>
		[Fact]
		public void OpenedFileIsListedInRecentFilesAndReopensFromThere()
		{
			string file = Path.Combine(Path.GetTempPath(), "recent_" + System.Guid.NewGuid().ToString("N") + ".sql");
			string project = Path.ChangeExtension(file, ".mydev");
			File.WriteAllText(file, "SELECT 'recent';");
			try
			{
				program.Run(() =>
				{
					JallaRel.DbTools.Projects.ProjectManager manager = (JallaRel.DbTools.Projects.ProjectManager)ServiceManager.ProjectManager;
					JallaRel.DbTools.Projects.ProjectHierarchy saved = (JallaRel.DbTools.Projects.ProjectHierarchy)manager.CreateProject(ServiceManager.Providers[0].Guid);
					saved.ProjectPath = project;
					Assert.True(manager.SaveProject(saved, JallaRel.DbTools.Projects.ProjectSaveMode.Save));
					Assert.True(manager.CloseProject(saved));
					foreach (string recent in program.MainForm.RecentFiles.ItemList.ToList())
						program.MainForm.RecentFiles.RemoveItem(recent);
					OpenFile(file);
					bool shown = false;
					foreach (ToolStripSplitButton button in AllControls(program.MainForm).OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripSplitButton>()).ToList())
					{
						button.ShowDropDown();
						List<string> listed = button.DropDownItems.Cast<ToolStripItem>().Select(i => i.ToolTipText).ToList();
						button.HideDropDown();
						if (listed.Contains(file))
							Assert.Contains(project, listed);
						shown |= listed.Contains(file);
					}
					Assert.True(shown);
					Assert.True(ServiceManager.Documents.CloseDocument(ServiceManager.Documents.FindDocument(file), SaveChanges.No));

					MenuStrip menu = AllControls(program.MainForm).OfType<MenuStrip>().First();
					ProgramFixture.MenuItems(menu.Items).ToList().First(i => i.ToolTipText == file).PerformClick();
					Assert.NotNull(ServiceManager.Documents.FindDocument(file));
				});
			}
			finally
			{
				program.Run(() => CloseFile(file));
				File.Delete(project);
			}
		}

		/// <summary>
		/// View > View Toolbars ticks the toolbars on screen, and only those, as the active document
		/// changes them.
		/// </summary>
		[Fact]
		public void ViewToolbarsTicksTheToolbarsThatAreShown()
		{
			string file = Path.Combine(Path.GetTempPath(), "toolbars_" + System.Guid.NewGuid().ToString("N") + ".sql");
			File.WriteAllText(file, "SELECT 1;");
			try
			{
				program.Run(() =>
				{
					MenuStrip menu = AllControls(program.MainForm).OfType<MenuStrip>().First();
					for (int pass = 0; pass < 2; pass++)
					{
						Dictionary<string, bool> shown = AllControls(program.MainForm).OfType<ToolStrip>().Where(s => s.Tag != null && s != menu && !(s is StatusStrip)).ToDictionary(s => Plain(s.Text), s => s.Visible);
						bool inToolbars = false;
						List<string> ticks = new List<string>();
						foreach (ToolStripItem item in ProgramFixture.MenuItems(menu.Items))
						{
							if (Plain(item.Text) == Plain(SR.ViewToolbarsBar_DisplayName))
								inToolbars = true;
							else if (inToolbars && item.OwnerItem != null && Plain(item.OwnerItem.Text) == Plain(SR.ViewToolbarsBar_DisplayName) && shown.ContainsKey(Plain(item.Text)))
								ticks.Add(Plain(item.Text) + "=" + ((ToolStripMenuItem)item).Checked);
						}
						Assert.Equal(shown.Select(p => p.Key + "=" + p.Value).OrderBy(t => t), ticks.OrderBy(t => t));
						Assert.Contains("=False", string.Join(" ", ticks));
						OpenFile(file);
					}
				});
			}
			finally
			{
				program.Run(() => CloseFile(file));
			}
		}

		[Fact]
		public void StartPageComesBackAsATabAfterARestartAndTheToolWindowsKeepTheirPlaces()
		{
			string file = Path.GetTempFileName();
			program.Run(() =>
			{
				AppWindowService windows = (AppWindowService)ServiceManager.Windows;
				AppDockingManager docking = (AppDockingManager)windows.DockingManager;
				AppToolWindow startPage = (AppToolWindow)windows.FindToolWindow(ConfigRes.StartPageWindowId);
				startPage.Activate();
				// Another window is active when the layout is loaded, as none is at a start.
				windows.FindToolWindow(ExplorerService.ExplorerWindowId).Activate();
				Dictionary<AppToolWindow, object> places = windows.OfType<AppToolWindow>().Where(w => w.Linkable && w.Visible)
					.ToDictionary(w => w, w => (object)w.Content.ParentWindowContent);

				// Saved as the main window saves it at exit with a startup action other than Show Start Page
				// (hidden, tabbed) while it is the active window, loaded as Startup loads it.
				startPage.ForceTabbedOnLoad = true;
				startPage.DefaultVisibility = WindowVisibility.Hidden;
				windows.PrepareToSave();
				AppLayoutManager.SaveLayoutToFile(docking, program.MainForm.barManager, file, startPage);
				Assert.True(AppLayoutManager.LoadLayoutFromFile(docking, program.MainForm.barManager, file) >= 6);
				windows.RestoreTabbedWindows();

				Assert.False(startPage.Linkable);
				Assert.True(startPage.Visible);
				foreach (KeyValuePair<AppToolWindow, object> place in places)
					Assert.Same(place.Value, place.Key.Content.ParentWindowContent);
			});
			File.Delete(file);
		}

		[Fact]
		public void LayoutSavedAtCloseComesBackAtTheNextStart()
		{
			string file = Path.GetTempFileName();
			program.Run(() =>
			{
				AppDockingManager docking = (AppDockingManager)((AppWindowService)ServiceManager.Windows).DockingManager;
				IToolWindow output = ServiceManager.Windows.FindToolWindow(ConfigRes.OutputWindowId);
				output.Visible = false;
				AppLayoutManager.SaveLayoutToFile(docking, program.MainForm.barManager, file, null);
				output.Visible = true;

				// Startup keeps a stored layout only when at least six of its sections load.
				Assert.True(AppLayoutManager.LoadLayoutFromFile(docking, program.MainForm.barManager, file) >= 6);
				Assert.False(output.Visible);
				output.Visible = true;
			});
			File.Delete(file);
		}

		private static void Click(Control control, Point point)
		{
			MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0);
			foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
				typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { click });
		}

		/// <summary>
		/// View > View Toolbars > Customize: a click on the name Standard selects it and leaves its tick;
		/// the command Output, listed without its '&amp;' and dragged onto the Standard toolbar, is a button
		/// there that runs it, and it is there again after the layout is saved and loaded.
		/// </summary>
		[Fact]
		public void ACommandDraggedOntoAToolbarInCustomizeIsAButtonThatRunsItAndComesBackWithTheLayout()
		{
			string file = Path.GetTempFileName();
			InCustomize((form, bars) =>
			{
				Bar standard = bars.Bars[StandardCommandBar.StandardToolBar];
				BarItem output = bars.Items[StandardCommandBar.CmdViewOutput];
				CheckedListBox toolbars = form.LManager.toolbarsBox;
				int index = toolbars.Items.IndexOf(standard);
				Rectangle name = toolbars.GetItemRectangle(index);
				Click(toolbars, new Point(name.X + 40, name.Y + name.Height / 2));
				Assert.Equal(standard, toolbars.SelectedItem);
				Assert.True(toolbars.GetItemChecked(index) && standard.Visible);

				form.LManager.lbCategories.SelectedItem = bars.Categories[ConfigRes.CategoryView];
				Assert.Equal("Output", form.LManager.lbCommands.GetItemText(output));
				DragOntoStandard(form, output, strip =>
				{
					ToolStripItem button = strip.Items[strip.Items.Count - 1];
					Assert.Equal("Output", Plain(button.Text));
					IToolWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.OutputWindowId);
					window.Visible = false;
					button.PerformClick();
					Assert.True(window.Visible);

					AppDockingManager docking = (AppDockingManager)((AppWindowService)ServiceManager.Windows).DockingManager;
					AppLayoutManager.SaveLayoutToFile(docking, bars, file, null);
					standard.RemoveLink(standard.ItemLinks[standard.ItemLinks.Count - 1]);
					Assert.True(AppLayoutManager.LoadLayoutFromFile(docking, bars, file) >= 6);
					Assert.Same(output, standard.ItemLinks[standard.ItemLinks.Count - 1].Item);
				});
			});
			File.Delete(file);
		}

		/// <summary>Runs the steps in the window of View > View Toolbars > Customize, closed after.</summary>
		private void InCustomize(Action<CustomizationForm, BarManager> steps)
		{
			program.Run(() =>
			{
				Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(StandardCommandBar.CmdViewCustomize, ConfigRes.GroupStandard));
				CustomizationForm form = Application.OpenForms.OfType<CustomizationForm>().Single();
				try
				{
					steps(form, program.MainForm.barManager);
				}
				finally
				{
					form.Close();
				}
			});
		}

		/// <summary>
		/// Drags the item from Customize's Commands list, where it is shown, onto the Standard toolbar and
		/// runs the steps with that toolbar's strip; the item's links on it are taken off after.
		/// </summary>
		private void DragOntoStandard(CustomizationForm form, BarItem item, Action<ToolStrip> steps)
		{
			Bar standard = program.MainForm.barManager.Bars[StandardCommandBar.StandardToolBar];
			ToolStrip strip = AllControls(program.MainForm).OfType<ToolStrip>().Single(s => s.Tag == standard);
			try
			{
				ListBox commands = form.LManager.lbCommands;
				Cursor.Position = strip.PointToScreen(new Point(strip.Width - 5, strip.Height / 2));
				Rectangle row = commands.GetItemRectangle(commands.Items.IndexOf(item));
				Click(commands, new Point(row.X + 10, row.Y + row.Height / 2));
				steps(strip);
			}
			finally
			{
				foreach (BarItemLink link in item.Links)
					if (standard.ItemLinks.IndexOf(link) >= 0)
						standard.RemoveLink(link);
			}
		}

		/// <summary>
		/// Customize: Output dragged onto Standard, Standard's Reset... answered Yes gives it back the
		/// buttons the program put on it.
		/// </summary>
		[Fact]
		public void ResetTakesAButtonDraggedOntoAToolbarAwayAgain()
		{
			InCustomize((form, bars) =>
			{
				Bar standard = bars.Bars[StandardCommandBar.StandardToolBar];
				BarItem output = bars.Items[StandardCommandBar.CmdViewOutput];
				List<BarItem> before = standard.ItemLinks.Cast<BarItemLink>().Select(l => l.Item).ToList();
				form.LManager.toolbarsBox.SelectedItem = standard;
				form.LManager.lbCategories.SelectedItem = bars.Categories[ConfigRes.CategoryView];
				DragOntoStandard(form, output, strip =>
				{
					Assert.Same(output, standard.ItemLinks[standard.ItemLinks.Count - 1].Item);
					ProgramFixture.AnswerDialog(question => question.DialogResult = DialogResult.Yes, () => form.LManager.btResetBar.PerformClick());
					Assert.Equal(before, standard.ItemLinks.Cast<BarItemLink>().Select(l => l.Item));
				});
			});
		}

		/// <summary>Customize: a click on the box of the main menu leaves its tick, and the menu.</summary>
		[Fact]
		public void TheMainMenuKeepsItsTickInCustomize()
		{
			InCustomize((form, bars) =>
			{
				CheckedListBox toolbars = form.LManager.toolbarsBox;
				int index = toolbars.Items.IndexOf(bars.MainMenu);
				Rectangle row = toolbars.GetItemRectangle(index);
				Click(toolbars, new Point(row.X + 5, row.Y + row.Height / 2));
				bool shown = bars.MainMenu.Visible;
				bars.MainMenu.Visible = true;
				Assert.True(toolbars.GetItemChecked(index) && shown);
			});
		}

		/// <summary>
		/// Customize: a toolbar made with New... and renamed with Rename... has its new name again after
		/// the layout is saved and loaded by a start that does not have it.
		/// </summary>
		[Fact]
		public void ARenamedUserToolbarKeepsItsNewNameAfterARestart()
		{
			string file = Path.GetTempFileName();
			InCustomize((form, bars) =>
			{
				CustomizationControl c = form.LManager;
				AppDockingManager docking = (AppDockingManager)((AppWindowService)ServiceManager.Windows).DockingManager;
				try
				{
					c.btNewBar.PerformClick();
					c.tbNBDlgName.Text = "ShellBar";
					c.btNBDlgOk.PerformClick();
					c.btRenameBar.PerformClick();
					c.tbNBDlgName.Text = "ShellTools";
					c.btNBDlgOk.PerformClick();
					AppLayoutManager.SaveLayoutToFile(docking, bars, file, null);
					((Bar)c.toolbarsBox.SelectedItem).Dispose();
					Assert.True(AppLayoutManager.LoadLayoutFromFile(docking, bars, file) >= 6);
					Assert.Contains("ShellTools", bars.Bars.Cast<Bar>().Select(b => b.Text));
				}
				finally
				{
					foreach (Bar bar in bars.Bars)
						if (bar.Text.StartsWith("Shell"))
							bar.Dispose();
				}
			});
			File.Delete(file);
		}

		/// <summary>
		/// View > Start Page shows the links of its Resources box: the text of each is on the screen.
		/// </summary>
		[Fact]
		public void StartPageShowsTheLinksOfItsResourcesBox()
		{
			program.Run(() => Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(ConfigRes.CmdViewStartPage, ConfigRes.GroupStandard)));
			Thread.Sleep(500);
			program.Run(() =>
			{
				Control resources = AllControls(program.MainForm).First(c => c.Name == "ResourcesControl");
				List<LinkLabel> links = resources.Controls.OfType<LinkLabel>().ToList();
				Assert.Equal(new[] { "Product Home", "Forum", "Support" }, links.Take(3).Select(l => l.Text));
				foreach (LinkLabel link in links)
				{
					Rectangle area = link.RectangleToScreen(link.ClientRectangle);
					using (Bitmap shot = new Bitmap(area.Width, area.Height))
					{
						using (Graphics g = Graphics.FromImage(shot))
							g.CopyFromScreen(area.Location, Point.Empty, area.Size);
						Assert.True(Enumerable.Range(0, area.Width * area.Height)
							.Any(i => shot.GetPixel(i % area.Width, i / area.Width).ToArgb() == link.LinkColor.ToArgb()), link.Text);
					}
				}
			});
		}

		/// <summary>
		/// Customize: the Edit menu dragged from (All Commands) onto the Standard toolbar drops down the
		/// Edit commands there, and the main menu's Edit opened after it shows them too.
		/// </summary>
		[Fact]
		public void AMenuDraggedOntoAToolbarInCustomizeShowsItsCommandsThereAndInTheMainMenu()
		{
			InCustomize((form, bars) =>
			{
				BarItem edit = bars.Items[StandardCommandBar.EditMenuBar];
				ListBox commands = form.LManager.lbCommands;
				form.LManager.tabControl.SelectedTab = form.LManager.tpCommands;
				commands.TopIndex = commands.Items.IndexOf(edit);
				DragOntoStandard(form, edit, strip =>
				{
					form.Close();
					MenuStrip menu = AllControls(program.MainForm).OfType<MenuStrip>().First();
					foreach (ToolStripDropDownItem dropDown in new[] { strip.Items[strip.Items.Count - 1], menu.Items.Cast<ToolStripItem>().First(i => Plain(i.Text) == "Edit") })
					{
						dropDown.ShowDropDown();
						Assert.Equal("Undo", Plain(dropDown.DropDownItems[0].Text));
						Assert.True(dropDown.DropDownItems.Cast<ToolStripItem>().All(i => i.Visible), dropDown.Owner.Text);
						dropDown.HideDropDown();
					}
				});
			});
		}

		/// <summary>
		/// Customize > Options: with "Show shortcut keys in ScreenTips" ticked the tip of the toolbar's
		/// New SQL Editor ends with its keys; with "Show ScreenTips on toolbars" unticked it has none.
		/// </summary>
		[Fact]
		public void TheScreenTipOptionsOfCustomizeAddTheShortcutToTheTipsAndHideThem()
		{
			InCustomize((form, bars) =>
			{
				CustomizationControl options = form.LManager;
				bool tips = options.cbOptions_showTips.Checked, keys = options.cbOptions_ShowShortcutInTips.Checked;
				Bar standard = bars.Bars[StandardCommandBar.StandardToolBar];
				ToolStripItem button = AllControls(program.MainForm).OfType<ToolStrip>().Single(s => s.Tag == standard)
					.Items.Cast<ToolStripItem>().Single(i => Plain(i.Text) == "New SQL Editor");
				try
				{
					options.cbOptions_ShowShortcutInTips.Checked = false;
					string tip = button.ToolTipText;
					options.cbOptions_ShowShortcutInTips.Checked = true;
					Assert.Equal(tip + " (Ctrl+N)", button.ToolTipText);
					options.cbOptions_showTips.Checked = false;
					Assert.Equal("", button.ToolTipText);
				}
				finally
				{
					options.cbOptions_ShowShortcutInTips.Checked = keys;
					options.cbOptions_showTips.Checked = tips;
				}
			});
		}

		/// <summary>
		/// Tools > Options > Keyboard: Ctrl and a letter pressed in the keys box is the first key of a
		/// new shortcut; Shift and a letter, a capital letter, is not.
		/// </summary>
		[Fact]
		public void TheKeyboardOptionsTakeCtrlAndALetterAsAShortcutButNotShiftAndALetter()
		{
			program.Run(() =>
			{
				using (Form form = new Form())
				{
					EnvShortcutOptions page = new EnvShortcutOptions();
					form.Controls.Add(page);
					form.Show();
					TextBox box = (TextBox)typeof(EnvShortcutOptions).GetField("edKeys", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
					MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
					keyDown.Invoke(box, new object[] { new KeyEventArgs(Keys.Shift | Keys.K) });
					Assert.Equal("", box.Text);
					keyDown.Invoke(box, new object[] { new KeyEventArgs(Keys.Control | Keys.K) });
					Assert.Equal("Ctrl+K", box.Text);
				}
			});
		}
	}
}
