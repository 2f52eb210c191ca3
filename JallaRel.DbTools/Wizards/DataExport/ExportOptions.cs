/*
 * Holds a user's data-export choices and turns them into a DevExpress export provider for the
 * chosen format. The file name is resolved lazily: if none was set, the first read joins the
 * default folder with the default file name and keeps that result. DefaultFileName therefore only
 * matters if it is set before FileName is first read. The default folder is looked up once per
 * process and cached in a static field.
 */
using System;
using System.IO;

using Microsoft.Win32;

using DevExpress.XtraExport;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
	/// <summary>
	/// Summary description for ExportOptions.
	/// </summary>
	public class ExportOptions
	{
		/* Members */
		public ExportFormat Format = ExportFormat.HTML;
		/// <summary>
		/// Null means no name has been chosen yet; the FileName getter fills it on first read.
		/// </summary>
		private string _FileName = null;
		public bool CanRewrite = false;
		public string BeginString = string.Empty;
		public string EndString = string.Empty;
		public string Separator = "\t";
		public bool AlignColumnWidth = true;
		public bool QuoteData = false;
		/// <summary>
		/// Only read when FileName is first resolved while still null; changing it afterwards does
		/// not alter a name already resolved.
		/// </summary>
		private string _DefaultFileName = "expdata.html";

		private static string _DefaultPath = null;

		public ExportOptions()
		{
		}
	
		public string DefaultFileName
		{
			set { _DefaultFileName = value; }
		}

		public string FileName
		{
			get
			{
				if (_FileName == null)
					_FileName = Path.Combine(GetDefaultPath(), _DefaultFileName);
				return _FileName;
			}
			set { _FileName = value; }
		}

		/// <summary>
		/// Returns the extension without a leading dot, so HTML and any unlisted format both give
		/// "html".
		/// </summary>
		public static string GetExtension(ExportFormat format)
		{
			switch (format)
			{
				case ExportFormat.XML:
					return "xml";
				case ExportFormat.Text:
					return "txt";
				case ExportFormat.Excel:
					return "xls";
				default:
					return "html";
			}
		}

		/// <summary>
		/// Each call creates a new provider writing to FileName, which may trigger the default-path
		/// lookup on first use.
		/// </summary>
		public IExportProvider GetExporter()
		{
			IExportProvider ExportProvider = null;
			switch (Format)
			{
				case ExportFormat.HTML:
					ExportProvider = new ExportHtmlProvider(FileName);
					break;
				case ExportFormat.XML:
					ExportProvider = new ExportXmlProvider(FileName);
					break;
				case ExportFormat.Text:
					ExportProvider = new ExportTxtProvider(FileName);
					break;
				case ExportFormat.Excel:
					ExportProvider = new ExportXlsProvider(FileName);
					break;
			}

			// Separator, quoting, column alignment and begin/end strings are copied only for the
			// Text format; the other providers never receive these fields.
			if (Format == ExportFormat.Text)
			{
				ExportTxtProvider ExportTxt = ExportProvider as ExportTxtProvider;
				ExportTxt.AlignColumnWidth = AlignColumnWidth;
				ExportTxt.BeginString = BeginString;
				ExportTxt.EndString = EndString;
				ExportTxt.QuoteData = QuoteData;
				ExportTxt.Separator = Separator;
			}
			
			return ExportProvider;
		}

		/// <summary>
		/// The first call reads the "ExportFolder" value under the product key, creating the key if
		/// it is missing, and falls back to the Personal folder. Later calls return the cached
		/// value, so registry changes after that are not seen.
		/// </summary>
		public static string GetDefaultPath()
		{
			if (_DefaultPath != null)
				return _DefaultPath;

			string DefaultPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			RegistryKey key = Registry.CurrentUser.CreateSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + "Folders\\");
			if (key != null)
			{
				DefaultPath = key.GetValue("ExportFolder", DefaultPath).ToString();
				key.Close();
			}
			
			_DefaultPath = DefaultPath;

			return _DefaultPath;
		}
	}
}
