using System;
using System.IO;
using System.Text;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// File and path helpers: validation of names and paths, short forms for menus and captions.
	/// </summary>
	public sealed class FileUtils
	{
		/// <summary>
		/// The longest folder path the file system accepts.
		/// </summary>
		public const int MaxFolderLength = 248;

		/// <summary>
		/// The default length GetShortPath shortens to.
		/// </summary>
		private const int DefaultShortPathLength = 50;

		private FileUtils()
		{
		}

		/// <summary>
		/// Shortens a long path for a menu or caption by replacing folders in the middle with
		/// "...", e.g. "C:\Projects\...\Scripts\create.sql".
		/// </summary>
		public static string GetShortPath(string path)
		{
			return GetShortPath(path, DefaultShortPathLength);
		}

		public static string GetShortPath(string path, int maxLength)
		{
			if (path == null || path.Length <= maxLength)
				return path;

			char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, '\\' };
			int rootEnd = path.IndexOfAny(separators);
			int nameStart = path.LastIndexOfAny(separators);
			if (rootEnd < 0 || nameStart <= rootEnd)
				return "..." + path.Substring(path.Length - Math.Max(maxLength - 3, 1));

			string head = path.Substring(0, rootEnd + 1);
			string tail = path.Substring(nameStart);
			// Folders are added back from the end while they fit.
			int pos = nameStart;
			while (pos > rootEnd)
			{
				int prev = path.LastIndexOfAny(separators, pos - 1);
				if (prev <= rootEnd)
					break;
				string candidate = path.Substring(prev, nameStart - prev) + tail;
				if (head.Length + 3 + candidate.Length > maxLength)
					break;
				tail = path.Substring(prev);
				pos = prev;
				nameStart = prev;
			}
			return head + "..." + tail;
		}

		/// <summary>
		/// Doubles every '&amp;' so that a menu or tab shows it instead of taking it as a mnemonic.
		/// </summary>
		public static string DuplicateMnemonicChar(string text)
		{
			if (text == null)
				return null;
			return text.Replace("&", "&&");
		}

		/// <summary>
		/// Checks a folder name (one path part). An invalid name returns false, or with
		/// throwException raises a DbToolsException with the given message.
		/// </summary>
		public static bool IsDirectoryNameValid(string name, bool throwException, string message)
		{
			bool valid = name != null && name.Trim().Length > 0 &&
				name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 &&
				name.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) < 0 &&
				name.Trim() != "." && name.Trim() != ".." &&
				name.Length <= MaxFolderLength;
			if (!valid && throwException)
				throw new DbToolsException(message);
			return valid;
		}

		/// <summary>
		/// Makes a name usable as a file name by replacing every character a file name may not
		/// hold with '_'.
		/// </summary>
		public static string ValidateDocumentName(string name)
		{
			if (name == null)
				return null;
			StringBuilder sb = new StringBuilder(name);
			char[] invalid = Path.GetInvalidFileNameChars();
			for (int i = 0; i < sb.Length; i++)
			{
				char c = sb[i];
				if (Array.IndexOf(invalid, c) >= 0 || c == '\\' || c == '/' || c == ':' ||
					c == '*' || c == '?' || c == '"' || c == '<' || c == '>' || c == '|')
					sb[i] = '_';
			}
			return sb.ToString();
		}

		/// <summary>
		/// Removes the read-only attribute of a file, if the file exists.
		/// </summary>
		public static void ClearReadOnlyAttribute(string fileName)
		{
			if (fileName == null || !File.Exists(fileName))
				return;
			FileAttributes attributes = File.GetAttributes(fileName);
			if ((attributes & FileAttributes.ReadOnly) != 0)
				File.SetAttributes(fileName, attributes & ~FileAttributes.ReadOnly);
		}

		/// <summary>
		/// Checks a file path and tells the user what is wrong with it. A relative path is made
		/// absolute against defaultDirectory (when given) and written back through path.
		/// </summary>
		public static ValidatePathResult ValidatePath(ref string path, string defaultDirectory,
			ValidatePathOptions options)
		{
			string text = path == null ? string.Empty : path.Trim();
			if (text.Length == 0)
			{
				if ((options & (ValidatePathOptions.PathMandatory | ValidatePathOptions.FileExists)) != 0)
				{
					ServiceManager.Messages.ShowWarning(null, SR.ExportWizard_FileNotSpecified);
					return ValidatePathResult.PathIsEmpty;
				}
				path = text;
				return ValidatePathResult.Ok;
			}

			try
			{
				if (!Path.IsPathRooted(text) && defaultDirectory != null && defaultDirectory.Length > 0)
					text = Path.Combine(defaultDirectory, text);
				text = Path.GetFullPath(text);
			}
			catch (Exception exc)
			{
				if (!(exc is ArgumentException || exc is NotSupportedException || exc is PathTooLongException))
					throw;
				ServiceManager.Messages.ShowWarning(null, string.Format(SR.DestinationInvalidPath, path));
				return ValidatePathResult.InvalidPath;
			}
			path = text;

			if ((options & ValidatePathOptions.FileExists) != 0 && !File.Exists(text))
				return ValidatePathResult.FileNotFound;

			if ((options & ValidatePathOptions.Directory) != 0)
			{
				string directory = Path.GetDirectoryName(text);
				if (directory != null && directory.Length > 0 && !System.IO.Directory.Exists(directory))
				{
					ServiceManager.Messages.ShowWarning(null, string.Format(SR.DirectoryNotExist, directory));
					return ValidatePathResult.DirectoryNotFound;
				}
			}

			if ((options & ValidatePathOptions.PathMustNotExist) != 0 && File.Exists(text))
			{
				if (!ServiceManager.Messages.AskQuestionFormatted(null, StringsRes.ConfirmFileReplace,
					new object[] { text }))
					return ValidatePathResult.PathIsExisting;
			}
			return ValidatePathResult.Succeeded;
		}
	}
}
