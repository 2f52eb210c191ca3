/*
 * Finds a LOB value's format by comparing its leading bytes with fixed signatures. Strings get a
 * header check only. Byte arrays and seekable streams go to the byte-level Detect along with the
 * number of bytes actually available.
 */
using System;
using System.IO;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Finds the format of a LOB value from its first bytes (image signatures, RTF header).
	/// </summary>
	public sealed class LobFormatDetector
	{
		private LobFormatDetector()
		{
		}

		/// <summary>
		/// The format of a string, byte array or seekable stream; strings without a known header
		/// are text, byte arrays are binary.
		/// </summary>
		public static LobFormat Detect(object value)
		{
			if (value is string)
			{
				string text = (string)value;
				return text.TrimStart().StartsWith(@"{\rtf") ? LobFormat.LobRichText : LobFormat.LobAscii;
			}
			if (value is byte[])
				return Detect((byte[])value, ((byte[])value).Length);
			if (value is Stream)
			{
				Stream stream = (Stream)value;
				// A stream that cannot seek cannot be rewound after peeking, so it is reported as
				// binary without reading.
				if (!stream.CanSeek)
					return LobFormat.LobBinary;
				// The position is saved and restored, so the caller's read position stays
				// unchanged.
				long position = stream.Position;
				byte[] head = new byte[16];
				stream.Seek(0, SeekOrigin.Begin);
				// Read may return fewer than 16 bytes, and passing count keeps the unread buffer
				// slots out of the comparison.
				int count = stream.Read(head, 0, head.Length);
				stream.Seek(position, SeekOrigin.Begin);
				return Detect(head, count);
			}
			// Any other type, null included, is unknown.
			return LobFormat.LobUnknown;
		}

		private static LobFormat Detect(byte[] data, int count)
		{
			if (StartsWith(data, count, 0x42, 0x4D))
				return LobFormat.LobBmp;
			if (StartsWith(data, count, 0x47, 0x49, 0x46, 0x38))
				return LobFormat.LobGif;
			if (StartsWith(data, count, 0xFF, 0xD8, 0xFF))
				return LobFormat.LobJpg;
			if (StartsWith(data, count, 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A))
				return LobFormat.LobPng;
			if (StartsWith(data, count, 0x7B, 0x5C, 0x72, 0x74, 0x66))
				return LobFormat.LobRichText;
			return LobFormat.LobBinary;
		}

		private static bool StartsWith(byte[] data, int count, params int[] signature)
		{
			// For example, a 3-byte value fails the 8-byte check but can still match shorter
			// signatures.
			if (count < signature.Length)
				return false;
			for (int i = 0; i < signature.Length; i++)
			{
				if (data[i] != signature[i])
					return false;
			}
			return true;
		}

		public static bool IsImage(LobFormat format)
		{
			return format == LobFormat.LobBmp || format == LobFormat.LobGif ||
				format == LobFormat.LobJpg || format == LobFormat.LobPng;
		}

		public static bool IsText(LobFormat format)
		{
			return format == LobFormat.LobAscii || format == LobFormat.LobRichText;
		}
	}
}
