using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Represents a Large OBject (LOB) data value. This class can be used
	/// to retrieve and format LOB object data from a database.
	/// </summary>
	public class Lob : ILobData
	{
		/// <summary>
		/// Indicates whether a LOB object contains binary data or not.
		/// </summary>
		protected bool binary;
		/// <summary>
		/// LOB object data.
		/// </summary>
		protected object content;
		/// <summary>
		/// LOB object data format.
		/// </summary>
		protected LobFormat detectedFormat = LobFormat.LobUnknown;
		/// <summary>
		/// Represents the current text encoding, used in transformation of string
		/// type to binary and vice versa.
		/// </summary>
		protected Encoding currentEncoding = Encoding.Default;
		/// <summary>
		/// LOB object size.
		/// </summary>
		protected long size;
		/// <summary>
		/// Indicates whether the LOB object has been modified or not.
		/// </summary>
		protected bool isModified = false;
		/// <summary>
		/// Image stream.
		/// </summary>
		protected MemoryStream imageStream = new MemoryStream();
		/// <summary>
		/// Initial LOB value type.
		/// </summary>
		protected Type initialValueType = null;
		/// <summary>
		/// Cache shared by every Lob: maps a registered value type to the type its converter
		/// produces, either string or byte[].
		/// </summary>
		private static Hashtable registeredTypes = new Hashtable();
		/// <summary>
		/// Maps the same registered types to their TypeConverter. An entry is added here only when
		/// one is added to registeredTypes.
		/// </summary>
		private static Hashtable typeTable = new Hashtable();

		/// <summary>
		/// Loaded event.
		/// </summary>
		public event EventHandler Loaded;
		/// <summary>
		/// Saved event.
		/// </summary>
		public event EventHandler Saved;
		/// <summary>
		/// ValueChanged event.
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="Lob"/> class.
		/// </summary>
		/// <param name="binary">Specifies whether a LOB object contains binary data.</param>
		public Lob(bool binary)
		{
			this.binary = binary;
			// Until a value is set, the format follows the column kind. SetValue falls back to the
			// same rule for null and DBNull.
			detectedFormat = binary ? LobFormat.LobBinary : LobFormat.LobAscii;
		}

		/// <include file='CommentsDoc.xml' path='comments/internalCommentsGroup[@name="MemberManagement"]/destructor/*'/>
		~Lob()
		{
			// The finalizer and Dispose do the same work. Dispose only closes the image stream and
			// may run more than once, because it nulls the field.
			Dispose();
		}

		/// <summary>
		/// Clears all resources used by this object.
		/// </summary>
		public void Dispose()
		{
			if (imageStream != null)
			{
				imageStream.Close();
				imageStream = null;
			}
		}

		/// <summary>
		/// Represents LOB object data. This property re-sets an object stored
		/// inside the lob all the time.
		/// </summary>
		protected virtual object Content
		{
			get { return content; }
			set
			{
				object tmp = value;
				// Converts a value back to the type passed to Initialize, so Content keeps the
				// database's own type. This matters after Load stores a raw byte[] for a column of
				// another type.
				if (value != null && initialValueType != null && tmp.GetType() != initialValueType)
				{
					TypeConverter c = (TypeConverter)typeTable[initialValueType];
					if (c != null)
						tmp = c.ConvertFrom(tmp);
					else
						if (initialValueType == typeof(string) && tmp.GetType() == typeof(byte[]))
						tmp = currentEncoding.GetString((byte[])tmp);
				}
				content = tmp;
			}
		}

		private object GetValue()
		{
			// A null Content is reported as DBNull so it can be written straight back to a data
			// cell.
			if (Content == null)
				return DBNull.Value;

			object retVal;
			if (!binary)
				retVal = AsString();
			else
				retVal = AsBinary();

			if (retVal != null)
				return retVal;

			return DBNull.Value;
		}

		/// <summary>
		/// Tests whether val is a valid value to set lob value to.
		/// Depending
		/// on the current lob type, val may be either string or binary
		/// array type.
		/// </summary>
		/// <param name="val"></param>
		protected virtual void SetValue(object val)
		{
			// Size is reset first, so null, DBNull or a rejected value leaves it at zero.
			size = 0;

			if (val != null)
			{
				TypeConverter c = (TypeConverter)typeTable[val.GetType()];
				// Registered custom types are turned into string or byte[] before the checks
				// below, so only those two, null, DBNull or a Stream reach the type tests.
				if (c != null)
					val = c.ConvertTo(val, (Type)registeredTypes[val.GetType()]);
			}

			if (val is byte[])
			{
				detectedFormat = LobFormatDetector.Detect(val);
				size = ((byte[])val).Length;
			}
			else if (val is string)
			{
				detectedFormat = LobFormatDetector.Detect(val);
				size = ((string)val).Length;
			}
			else if (val == null || val == DBNull.Value)
				detectedFormat = binary ? LobFormat.LobBinary : LobFormat.LobAscii;
			else if (val is Stream)
			{
				// A Stream is stored as is, and its format is detected from Content, which may
				// already have been converted back by the Content setter.
				Content = val;
				size = ((Stream)val).Length;
				detectedFormat = LobFormatDetector.Detect(Content);
				OnValueChanged();
				return;
			}
			else
				throw new ArgumentException("Lob: value type must be \"System.String\" or \"System.Byte[]\"");

			// Content is assigned after format detection, so the setter's conversion to the
			// initial type does not affect the detected format.
			Content = val;
			OnValueChanged();
		}


		private object GetSourceValue()
		{
			object value = Content;

			// Values that are already native need no conversion. Any other type goes through its
			// registered converter, if there is one.
			if (value == null || value is string || value is byte[])
				return value;

			TypeConverter c = (TypeConverter)typeTable[value.GetType()];
			if (c != null)
				return c.ConvertTo(value, (Type)registeredTypes[value.GetType()]);

			return value;
		}


		/// <summary>
		/// AsBinary returns the LOB value as a binary array.
		/// </summary>
		protected byte[] AsBinary()
		{
			object o = GetSourceValue();

			if (o is string)
				return currentEncoding.GetBytes((string)o);

			return o as byte[];
		}

		/// <summary>
		/// AsString returns the LOB value as a string.
		/// </summary>
		protected string AsString()
		{
			object o = GetSourceValue();

			if (o is byte[])
				return currentEncoding.GetString((byte[])o);

			return o as string;
		}

		/// <summary>
		/// AsImage returns the LOB value as an image.
		/// </summary>
		protected Image AsImage()
		{
			byte[] buf = AsBinary();
			if (imageStream != null)
			{
				// The shared stream is reused and truncated. Image.FromStream needs its stream
				// kept open while the image is in use, and it stays open until Dispose.
				imageStream.SetLength(0);
				imageStream.Write(buf, 0, buf.Length);
				imageStream.Position = 0;
			}
			else
			{
				imageStream = new MemoryStream(buf);
			}

			Image image = Image.FromStream(imageStream);
			return image;
		}

		/// <summary>
		/// AsRichText returns a LOB data as a rich text string (RTF).
		/// </summary>
		protected string AsRichText()
		{
			return AsString();
		}

		/// <summary>
		/// Indicates whether a LOB object contains binary data.
		/// </summary>
		/// <remarks>
		/// Returns <b>True</b> if this LOB contains binary data. <b>False</b> if
		/// the LOB contains text data.
		/// </remarks>
		public virtual bool Binary
		{
			get { return binary; }
		}

		/// <summary>
		/// Indicates whether the LOB object has been modified or not.
		/// </summary>
		/// <remarks>
		/// Returns <b>True</b> if this LOB has been modified. <b>False</b> if
		/// the LOB has not been changed and still contains the same value as
		/// it was initialized with.
		/// </remarks>
		public virtual bool Modified
		{
			get { return isModified; }
		}

		/// <summary>
		/// <b>DetectedFormat</b> represents the format of data contained
		/// in this LOB object. This format is detected automatically when
		/// the value of the LOB is changed.
		/// </summary>
		public virtual LobFormat DetectedFormat
		{
			get { return detectedFormat; }
		}

		/// <summary>
		/// <b>Value</b> property represents an actual LOB data.
		/// </summary>
		/// <remarks>
		/// Depending on whether this LOB contains binary or text data, the
		/// <b>Value</b> may be either a <b>byte[]</b> array, or a
		/// <b>string</b>. <I><b>NOTE:</b> a property value is returned
		/// as an <b>object</b>. You should typecast the value to the
		/// appropriate type before using it.</I>
		/// </remarks>
		public virtual object Value
		{
			// Value reads and writes through the same converters. The getter returns string or
			// byte[] based on the binary flag, not on the stored type.
			get { return GetValue(); }
			set
			{
				// Assigning the same reference is ignored and does not set the modified flag.
				// Equal but distinct values still count as a change.
				if (!ReferenceEquals(Content, value))
				{
					SetValue(value);
					isModified = true;
				}
			}
		}

		/// <summary>
		/// Gets the size of this LOB.
		/// </summary>
		/// <value></value>
		public virtual long Size
		{
			get { return size; }
		}

		private static bool RegisterType(Type t)
		{
			// Native types need no converter. A null type also returns false, so Initialize can
			// pass null when the initial value is DBNull.
			if (t == typeof(string) || t == typeof(byte[]))
				return false;
			if (t == null || registeredTypes.ContainsKey(t))
				return false;

			Type targetType = null;
			TypeConverter converter = null;
			object[] attrs = t.GetCustomAttributes(typeof(TypeConverterAttribute), true);
			if (attrs != null)
			{
				foreach (TypeConverterAttribute attr in attrs)
				{
					// The converter name is expected to be an assembly-qualified "Class, Assembly"
					// string. With no comma, i is -1 and Substring throws outside the try block.
					int i = attr.ConverterTypeName.IndexOf(',');
					string clsName = attr.ConverterTypeName.Substring(0, i), asmName = attr.ConverterTypeName.Substring(i + 1).Trim();
					try
					{
						converter = (TypeConverter)Activator.CreateInstance(asmName, clsName).Unwrap();

						// string is preferred over byte[] when the converter supports both. A
						// converter that supports neither stops registration for the type.
						if (converter.CanConvertTo(typeof(string)))
							targetType = typeof(string);
						else if (converter.CanConvertTo(typeof(byte[])))
							targetType = typeof(byte[]);
						else
							return false;
					}
					catch (Exception e)
					{
						Tracer.WriteException(e);
						return false;
					}
					// Only the first attribute that yields a converter is used.
					if (converter != null)
						break;
				}
			}

			if (converter == null)
				return false;

			// Hashtable.Add throws on a duplicate key. ContainsKey above guards against this, but
			// only when calls are made on one thread.
			registeredTypes.Add(t, targetType);
			typeTable.Add(t, converter);


			return true;
		}

		/// <summary>
		/// Initializes the LOB with the specified value.
		/// </summary>
		/// <param name="content">Initial LOB value.</param>
		public void Initialize(object content)
		{
			// The initial type is recorded before SetValue, so later assignments are converted
			// back to the same type.
			initialValueType = content != null && content != DBNull.Value ? content.GetType() : null;
			RegisterType(initialValueType);

			// The modified flag is cleared before SetValue runs, because SetValue itself does not
			// set it. Only the Value setter and Load mark the LOB as changed.
			isModified = false;
			SetValue(content);
		}

		/// <summary>
		/// Represents a formatted LOB value.
		/// </summary>
		/// <remarks>
		/// Returns the LOB value formatted accordingly to the specified parameter.
		/// Possible return types are: <b>string</b>, <b>byte[]</b>,
		/// <b>Image</b>.
		/// <br/>
		/// <I><b>NOTE: </b> The result type is <b>object</b>. You may
		/// need to typecast the result to the appropriate type before using it.</I>
		/// </remarks>
		/// <param name="format">Specifies the format in which the LOB value should be retrieved.</param>
		public virtual object GetFormattedValue(LobFormat format)
		{
			// LobUnknown means "use whatever was detected". If detection itself returned
			// LobUnknown, none of the checks match and the call throws.
			if (format == LobFormat.LobUnknown)
				format = DetectedFormat;

			object tmp;

			// binary format
			if (format == LobFormat.LobBinary)
				tmp = AsBinary();
			else
			// rich text format
			if (format == LobFormat.LobRichText)
				tmp = AsRichText();
			else
			// image
			if (LobFormatDetector.IsImage(format))
				tmp = AsImage();
			else
			// text formats
			if (LobFormatDetector.IsText(format))
				tmp = AsString();
			else
				throw new ArgumentException("Lob: unknown format specified");

			return tmp;
		}

		/// <summary>
		/// Loads LOB object from file.
		/// </summary>
		/// <remarks>
		/// Data can be loaded in any supported format.
		/// </remarks>
		/// <param name="fileName">Name of file to load LOB object from.</param>
		/// <param name="format">Specifies in what format the data should be loaded.</param>
		public virtual void Load(string fileName, LobFormat format)
		{
			FileStream stream = null;
			try
			{
				stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				Load(stream, format);
			}
			catch (IOException ex)
			{
				throw new DbToolsException(ex.Message, ex);
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}

		/// <summary>
		/// Loads LOB object from stream.
		/// </summary>
		/// <remarks>
		/// Data can be loaded in any supported format.
		/// </remarks>
		/// <param name="stream">Stream to load LOB object from.</param>
		/// <param name="format">Specifies in what format the data should be loaded.</param>
		public virtual void Load(Stream stream, LobFormat format)
		{
			// The whole stream is read into memory, which requires a seekable stream. One Read
			// call is assumed to fill the buffer.
			byte[] buf = new byte[stream.Length];
			stream.Seek(0, SeekOrigin.Begin);
			stream.Read(buf, 0, buf.Length);
			if (format == LobFormat.LobUnknown)
				SetValue(buf);
			else
			{
				// With an explicit format, detection is skipped, and size and ValueChanged are
				// left unchanged.
				Content = buf;
				detectedFormat = format;
			}

			isModified = true;
			OnLoaded();
		}

		/// <summary>
		/// Saves LOB object to file specified. LOB data can be saved in
		/// any supported format.
		/// </summary>
		/// <param name="fileName">Name of file to save LOB object to.</param>
		/// <param name="format">Format data should be saved in.</param>
		public virtual void Save(string fileName, LobFormat format)
		{
			FileStream stream = null;

			try
			{
				stream = new FileStream(fileName, FileMode.Create);
				Save(stream, format);
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}

		/// <summary>
		/// Saves LOB object to stream specified. LOB data can be saved in
		/// any supported format.
		/// </summary>
		/// <param name="stream">Stream to save LOB object to.</param>
		/// <param name="format">Format data should be saved in.</param>
		public virtual void Save(Stream stream, LobFormat format)
		{
			object o = GetFormattedValue(format);

			// if return value is a string, text info is saved in a specified Encoding
			if (o is string)
			{
				// The writer is flushed but not disposed, so the caller's stream stays open.
				StreamWriter sw = new StreamWriter(stream, currentEncoding);
				sw.Write((string)o);
				sw.Flush();
			}
			else
			// if this is an image, it shold be saved as specified format
			if (o is Image)
			{
				// For an image format other than these four, imgFormat stays null and is passed to
				// Image.Save as null.
				ImageFormat imgFormat = null;
				if (format == LobFormat.LobBmp)
					imgFormat = ImageFormat.Bmp;
				else
					if (format == LobFormat.LobGif)
					imgFormat = ImageFormat.Gif;
				else
					if (format == LobFormat.LobJpg)
					imgFormat = ImageFormat.Jpeg;
				else
					if (format == LobFormat.LobPng)
					imgFormat = ImageFormat.Png;

				Image o1 = o as Image;
				o1.Save(stream, imgFormat);
			}
			else
			// if it should be saved as binary, save it as a byte array
			if (o is byte[])
			{
				byte[] buf = (byte[])o;
				stream.Write(buf, 0, buf.Length);
			}

			OnSaved();
		}

		/// <summary>
		/// <i>OnLoaded</i> is called when the LOB value has been loaded.
		/// </summary>
		/// <remarks>
		/// By default <i>OnLoaded</i> causes the <see cref="Loaded"/> event
		/// to occur. You may want to override <i>OnLoaded</i> in order to
		/// do additional processing.
		/// </remarks>
		protected virtual void OnLoaded()
		{
			if (Loaded != null) Loaded(this, EventArgs.Empty);
		}

		/// <summary>
		/// <i>OnSaved</i> is called when the LOB value has been saved.
		/// </summary>
		/// <remarks>
		/// By default <i>OnSaved</i> causes the <see cref="Saved"/> event
		/// to occur. You may want to override <i>OnSaved</i> in order to
		/// do additional processing.
		/// </remarks>
		protected virtual void OnSaved()
		{
			if (Saved != null) Saved(this, EventArgs.Empty);
		}

		/// <summary>
		/// <i>OnValueChanged</i> is called when the value of LOB has been
		/// changed.
		/// </summary>
		/// <remarks>
		/// By default <i>OnValueChanged</i> causes the <see cref="ValueChanged"/>
		/// event to occur. You may want to override <i>OnValueChanged</i> in
		/// order to do additional processing.
		/// </remarks>
		protected virtual void OnValueChanged()
		{
			if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
		}
	}
}
