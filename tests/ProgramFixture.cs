using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.App;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyDeveloper.Tests
{
	/// <summary>
	/// Starts the program once, through Startup.Main as a user starts it, on its own UI thread. The
	/// trial check runs as written; the first idle handler, added before the program's own, then sets
	/// the days left, so that the tests begin behind the check. The tests run in the runner's own
	/// application domain (xunit.runner.json), which has an entry assembly as the program has.
	/// </summary>
	public sealed class ProgramFixture : IDisposable
	{
		private readonly Thread uiThread;
		private Exception startError;

		public ProgramFixture()
		{
			ManualResetEvent ready = new ManualResetEvent(false);
			uiThread = new Thread(() =>
			{
				EventHandler first = null, second = null;
				first = (s, e) => { Application.Idle -= first; TrialForm.DaysLeft = TrialForm.TrialPeriod; Application.Idle += second; };
				second = (s, e) => { Application.Idle -= second; ready.Set(); };
				Application.Idle += first;
				try
				{
					typeof(Startup).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
				}
				catch (Exception ex)
				{
					startError = ex;
					ready.Set();
				}
			});
			uiThread.SetApartmentState(ApartmentState.STA);
			uiThread.IsBackground = true;
			uiThread.Start();
			if (!ready.WaitOne(TimeSpan.FromMinutes(2)))
				throw new TimeoutException("The main window did not come up.");
			if (startError != null)
				throw startError;
		}

		/// <summary>A connection string to the private MariaDB of scripts/mariadb.sh.</summary>
		public static string ConnectionString(string database)
		{
			string host = Environment.GetEnvironmentVariable("MYDEV_DB_HOST") ?? "127.0.0.1";
			string port = Environment.GetEnvironmentVariable("MYDEV_DB_PORT") ?? "3306";
			return "Host=" + host + ";Port=" + port + ";User Id=root" + (database == null ? "" : ";Database=" + database);
		}

		/// <summary>Runs a statement on the server, outside the program.</summary>
		public static void Execute(string sql)
		{
			Query(sql, command => command.ExecuteNonQuery());
		}

		/// <summary>Runs a query on the server, outside the program, and returns its first value.</summary>
		public static object Scalar(string sql)
		{
			return Query(sql, command => command.ExecuteScalar());
		}

		private static T Query<T>(string sql, Func<JallaRel.MySql.MySqlCommand, T> run)
		{
			using (JallaRel.MySql.MySqlConnection connection = new JallaRel.MySql.MySqlConnection())
			{
				connection.ConnectionString = ConnectionString(null);
				connection.Open();
				JallaRel.MySql.MySqlCommand command = connection.CreateCommand();
				command.CommandText = sql;
				return run(command);
			}
		}

		/// <summary>
		/// Adds a connection to the database through the program's connection service and opens it;
		/// called on the program's UI thread.
		/// </summary>
		public static IDataConnection Connect(string database)
		{
			IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
			support.ConnectionString = ConnectionString(database);
			IDataConnection connection = ServiceManager.Connections.AddConnection(support);
			connection.SavePassword = true;
			connection.Open();
			return connection;
		}

		/// <summary>The menu's items and, each opened in turn, those of its sub-menus.</summary>
		public static IEnumerable<ToolStripItem> MenuItems(ToolStripItemCollection items)
		{
			foreach (ToolStripItem item in items)
			{
				yield return item;
				ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
				if (dropDown != null)
				{
					dropDown.ShowDropDown();
					foreach (ToolStripItem child in MenuItems(dropDown.DropDownItems))
						yield return child;
					dropDown.HideDropDown();
				}
			}
		}

		/// <summary>
		/// Runs the call while a timer answers each modal window it opens (once each).
		/// </summary>
		public static void AnswerDialog(Action<Form> answer, Action call)
		{
			List<Form> answered = new List<Form>();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 250 };
			timer.Tick += delegate
			{
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
				if (top == null || answered.Contains(top))
					return;
				answered.Add(top);
				answer(top);
			};
			timer.Start();
			try
			{
				call();
			}
			finally
			{
				timer.Dispose();
			}
		}

		public MainForm MainForm
		{
			get { return Startup.mainForm; }
		}

		/// <summary>Runs the call on the program's UI thread.</summary>
		public T Run<T>(Func<T> call)
		{
			return (T)MainForm.Invoke(call);
		}

		public void Run(Action call)
		{
			MainForm.Invoke(call);
		}

		public void Dispose()
		{
			Run(() => MainForm.Close());
			uiThread.Join(TimeSpan.FromMinutes(1));
		}
	}

	[CollectionDefinition("Program")]
	public class ProgramCollection : ICollectionFixture<ProgramFixture>
	{
	}
}
