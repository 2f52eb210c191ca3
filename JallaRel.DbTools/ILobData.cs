using System;
using System.IO;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A Large OBject value being viewed or edited: text or binary content with its detected
	/// format, loaded from and saved to files.
	/// </summary>
	public interface ILobData
	{
		event EventHandler Loaded;
		event EventHandler Saved;
		event EventHandler ValueChanged;

		/// <summary>
		/// True for binary (BLOB) values, false for text (CLOB) values.
		/// </summary>
		bool Binary { get; }

		/// <summary>
		/// True when the value was changed since Initialize.
		/// </summary>
		bool Modified { get; }

		LobFormat DetectedFormat { get; }

		/// <summary>
		/// The value: a string or a byte array (or null / DBNull).
		/// </summary>
		object Value { get; set; }

		long Size { get; }

		/// <summary>
		/// Takes a new value without marking the LOB modified.
		/// </summary>
		void Initialize(object content);

		/// <summary>
		/// The value as a string (text formats), an Image, or a byte array (binary).
		/// </summary>
		object GetFormattedValue(LobFormat format);

		void Load(string fileName, LobFormat format);

		void Load(Stream stream, LobFormat format);

		void Save(string fileName, LobFormat format);

		void Save(Stream stream, LobFormat format);
	}
}
