using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The helpers of the trial record that EncodeMessage and DecodeMessage (TrialForm.cs) share.
	/// </summary>
	internal partial class TrialUtils
	{
		/// <summary>
		/// Size of the record buffer: the payload starts at an offset of up to 252 and is followed
		/// by at most 255 bytes, and the last three bytes hold the keys.
		/// </summary>
		private const int MessageBufferSize = 512;

		/// <summary>
		/// Returns the checksum of the record text (FNV-1a over its characters).
		/// </summary>
		private static int CalculateHash(string text)
		{
			unchecked
			{
				uint hash = 2166136261;
				for (int i = 0; i < text.Length; i++)
				{
					hash ^= (byte)text[i];
					hash *= 16777619;
				}
				return (int)hash;
			}
		}

		/// <summary>
		/// Returns a buffer filled with random bytes; its last three bytes are the keys that
		/// EncodeMessage uses and DecodeMessage reads back.
		/// </summary>
		private static byte[] CreateMessageBuffer()
		{
			byte[] buffer = new byte[MessageBufferSize];
			GetRandomizer().NextBytes(buffer);
			return buffer;
		}
	}
}
