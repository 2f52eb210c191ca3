using System;
using System.Collections;
using System.Diagnostics;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Writes the application's trace through System.Diagnostics.Trace. Enter/Leave and Begin/End
	/// return and take an id so that nested calls can be matched and timed.
	/// </summary>
	public sealed class Tracer
	{
		private static int lastId = 0;
		private static Hashtable started = new Hashtable();
		private static object sync = new object();

		private Tracer()
		{
		}

		public static void WriteStartLine()
		{
			WriteLine(String.Format("Application started: {0}, {1}",
				System.Reflection.Assembly.GetEntryAssembly() != null ?
					System.Reflection.Assembly.GetEntryAssembly().GetName().ToString() : "", DateTime.Now));
		}

		public static void WriteLine(string text)
		{
			Trace.WriteLine(String.Format("{0:HH:mm:ss.fff} {1}", DateTime.Now, text));
		}

		public static void WriteInfoLine(string text)
		{
			WriteLine("Info: " + text);
		}

		public static void WriteException(Exception e)
		{
			if (e != null)
				WriteLine("Exception: " + e.ToString());
		}

		/// <summary>
		/// Marks the entry into a method; returns the id to pass to Leave.
		/// </summary>
		public static int Enter(string name)
		{
			return Start("Enter " + name, name);
		}

		public static void Leave(int id)
		{
			Finish("Leave", id);
		}

		/// <summary>
		/// Marks the start of an operation; returns the id to pass to End.
		/// </summary>
		public static int Begin(string operation)
		{
			return Start("Begin " + operation, operation);
		}

		public static void End(int id)
		{
			Finish("End", id);
		}

		public static void Close()
		{
			WriteLine("Application closed");
			Trace.Flush();
		}

		private static int Start(string text, string name)
		{
			int id;
			lock (sync)
			{
				id = ++lastId;
				started[id] = new DictionaryEntry(name, DateTime.Now);
			}
			WriteLine(text);
			return id;
		}

		private static void Finish(string verb, int id)
		{
			object entry;
			lock (sync)
			{
				entry = started[id];
				started.Remove(id);
			}
			if (entry != null)
			{
				DictionaryEntry de = (DictionaryEntry)entry;
				WriteLine(String.Format("{0} {1} ({2} ms)", verb, de.Key,
					(int)(DateTime.Now - (DateTime)de.Value).TotalMilliseconds));
			}
		}
	}
}
