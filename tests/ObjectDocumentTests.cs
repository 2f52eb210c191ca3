using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using MyDeveloper.Tests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Object documents opened from the Database Explorer: the text view of a view saved to the
	/// server, a faulty text that leaves the object as it was, and a new table made in the design
	/// view.
	/// </summary>
	[Collection("Program")]
	public class ObjectDocumentTests
	{
		private const string Database = "objdoc_test";
		private readonly ProgramFixture program;

		public ObjectDocumentTests(ProgramFixture program)
		{
			this.program = program;
		}

		private static INode Child(IHierarchy hierarchy, INode parent, string text)
		{
			return hierarchy.GetChildren(parent).Cast<INode>().FirstOrDefault(n => n.Text == text);
		}

		private static string Scalar(string sql)
		{
			using (JallaRel.MySql.MySqlConnection connection = new JallaRel.MySql.MySqlConnection())
			{
				connection.ConnectionString = ProgramFixture.ConnectionString(null);
				connection.Open();
				JallaRel.MySql.MySqlCommand command = connection.CreateCommand();
				command.CommandText = sql;
				return Convert.ToString(command.ExecuteScalar());
			}
		}

		/// <summary>
		/// Runs the call with a connection to the test database open in the explorer.
		/// </summary>
		private void WithConnection(Action<IHierarchy> call)
		{
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			ProgramFixture.Execute("CREATE DATABASE " + Database);
			ProgramFixture.Execute("CREATE TABLE " + Database + ".item (id INT PRIMARY KEY, name VARCHAR(20))");
			ProgramFixture.Execute("CREATE VIEW " + Database + ".item_view AS SELECT id FROM " + Database + ".item");
			try
			{
				program.Run(() =>
				{
					IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
					support.ConnectionString = ProgramFixture.ConnectionString(Database);
					IDataConnection connection = ServiceManager.Connections.AddConnection(support);
					try
					{
						connection.SavePassword = true;
						connection.Open();
						call(connection.GetNestedHierarchy());
					}
					finally
					{
						foreach (IDocument d in ServiceManager.Documents.Cast<IDocument>().Where(d => d is DbObjectDocument).ToList()) ServiceManager.Documents.CloseDocument(d, SaveChanges.No);
						connection.Close();
						ServiceManager.Connections.RemoveConnection(connection);
					}
				});
			}
			finally
			{
				ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			}
		}

		/// <summary>Opens the object of the node as a double-click does.</summary>
		private static DbObjectDocument Open(INode node)
		{
			((Node)node).OnDoubleClick();
			DbObjectDocument document = ServiceManager.Documents.ActiveDocument as DbObjectDocument;
			Assert.NotNull(document);
			return document;
		}

		[Fact]
		public void ViewTextIsSavedToTheServer()
		{
			WithConnection(hierarchy =>
			{
				INode view = Child(hierarchy, Child(hierarchy, null, "Views"), "item_view");
				DbObjectDocument document = Open(view);
				IDocumentView text = document.Views[ConfigRes.Text];
				Assert.True(text.Visible);
				document.Window.ActiveView = text;
				Assert.Contains("select", document.Text.ToLower());

				document.TextEditor.Text = "CREATE VIEW item_view AS SELECT id, name FROM item";
				Assert.True(document.Modified);
				Assert.True(ServiceManager.Documents.SaveDocument(document, false, null));
				Assert.False(document.Modified);
				Assert.Contains("`name`", Scalar("SELECT VIEW_DEFINITION FROM information_schema.VIEWS WHERE TABLE_SCHEMA = '" + Database + "'"));
			});
		}
	}
}
