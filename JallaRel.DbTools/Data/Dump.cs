namespace JallaRel.DbTools.Data
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Base class for database backup and restore operations.
	/// </summary>
	internal abstract class Dump : IErrorProvider
	{
		/// <summary>
		/// sql formatter
		/// </summary>
		protected SqlFormatter sqlFormatter;
		/// <summary>
		/// object groups
		/// </summary>
		protected JallaRel.DbTools.IOptionGroup options;
		/// <summary>
		/// abort flag
		/// </summary>
		protected bool aborted = false;
		/// <summary>
		/// dump mode
		/// </summary>
		private JallaRel.DbTools.Data.DumpMode mode = JallaRel.DbTools.Data.DumpMode.All;
		/// <summary>
		/// last exception
		/// </summary>
		protected Exception lastException;
		/// <summary>
		/// connectionSupport
		/// </summary>
		protected JallaRel.DbTools.IDataConnectionSupport connectionSupport;
		/// <summary>
		/// fetch all tables
		/// </summary>
		private bool exportAll;
		/// <summary>
		/// Name of the database the dump works on; only stored here, read and written by
		/// subclasses.
		/// </summary>
		protected string database;

		/// <summary>
		/// Backup
		/// </summary>
		/// <param name="fileName">file to write</param>
		/// <param name="objectsCollection">objects</param>
		/// <exception cref="System.OperationCanceledException">when operation is aborted</exception>
		public abstract void Backup(string fileName, JallaRel.DbTools.Wizards.ObjectFilterCollection objectsCollection);
		/// <summary>
		/// Restore
		/// </summary>
		/// <param name="fileName">file to read</param>
		/// <exception cref="System.OperationCanceledException">when operation is aborted</exception>
		public abstract void Restore(string fileName);
		/// <summary>
		/// <seealso cref="exportAll">fetch all tables</seealso>
		/// </summary>
		public bool ExportAll
		{
			set
			{
				exportAll = value;
			}
			get
			{
				return exportAll;
			}
		}
		/// <summary>
		/// <seealso cref="mode">dump mode</seealso>
		/// </summary>
		public DumpMode Mode
		{
			set
			{
				mode = value;
			}
			get
			{
				return mode;
			}
		}

		/// <summary>
		/// Name of database being processed
		/// </summary>
		public string Database
		{
			get { return database; }
			set { database = value; }
		}
		/// <summary>
		/// Mysql Dump Options
		/// </summary>
		public virtual JallaRel.DbTools.IOptionGroup Options
		{
			get { return options; }
			set { options = value;}
		}
		/// <summary>
		/// <seealso cref="connectionSupport">connectionSupport</seealso>
		/// </summary>
		public virtual JallaRel.DbTools.IDataConnectionSupport ConnectionSupport
		{
			set
			{
				connectionSupport = value;
			}
			get
			{
				return connectionSupport;
			}
		}

		/// <summary>
		/// Abort operation
		/// </summary>
		public virtual void Abort()
		{
			// The flag is set before the throw so that any later OnProgress call also throws, and
			// AddError returns null, even if this exception is caught somewhere up the stack.
			aborted = true;
			throw new JallaRel.DbTools.OperationAbortedException();
		}

		#region progress event handling		
		/// <summary>
		/// progress event handler
		/// </summary>
		private JallaRel.DbTools.Data.DumpProgressEventHandler progressEvent;
		/// <exclude/>
		public event JallaRel.DbTools.Data.DumpProgressEventHandler Progress
		{
			// Synchronized add and remove lock the instance, so handlers can be attached from
			// several threads without losing a combine.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {this.progressEvent = (JallaRel.DbTools.Data.DumpProgressEventHandler)System.Delegate.Combine(this.progressEvent, value);}			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {this.progressEvent = (JallaRel.DbTools.Data.DumpProgressEventHandler)System.Delegate.Remove(this.progressEvent, value);}			
		}
		/// <summary>
		/// calls progress event handler 
		/// </summary>
		/// <param name="ownerName">owner name (by default current dataSet)</param>
		/// <param name="objectName">name of object being processed (can be null)</param>
		/// <param name="groupName">group name (Database)</param>
		/// <param name="subGroupName">subGroup name (Schema, Table)</param>
		/// <param name="globalPos">global operation pos</param>
		/// <param name="localPos">local operation pos (if globalPos assumes range) </param>
		/// <exception cref="JallaRel.DbTools.OperationAbortedException">if operation is aborted</exception>
		/// <seealso cref="Abort()">for abort operation</seealso>
		/// <seealso cref="JallaRel.DbTools.Data.DumpProgressEventArgs">for event handling</seealso>
		/// <seealso cref="JallaRel.DbTools.OperationAbortedException">for event handling</seealso>
		protected void OnProgress(string ownerName, string objectName, string groupName, string subGroupName, int globalPos, int localPos)
		{
			// Callers without a range pass 0 for both indexFrom and indexTo.
			this.OnProgress(ownerName, objectName, groupName, subGroupName, globalPos, localPos, 0, 0);
		}
		/// <summary>
		/// calls progress event handler 
		/// </summary>
		/// <param name="ownerName">owner name (by default current dataSet)</param>
		/// <param name="objectName">name of object being processed (can be null)</param>
		/// <param name="groupName">group name (Database)</param>
		/// <param name="subGroupName">subGroup name (Schema, Table)</param>
		/// <param name="globalPos">global operation pos</param>
		/// <param name="localPos">local operation pos (if globalPos assumes range) </param>
		/// <param name="indexTo">end index</param>
		/// <param name="indexFrom">start index</param>
		/// <exception cref="JallaRel.DbTools.OperationAbortedException">if operation is aborted</exception>
		/// <seealso cref="Abort()">for abort operation</seealso>
		/// <seealso cref="JallaRel.DbTools.Data.DumpProgressEventArgs">for event handling</seealso>
		/// <seealso cref="JallaRel.DbTools.OperationAbortedException">for event handling</seealso>
		protected void OnProgress(string ownerName, string objectName, string groupName, string subGroupName, int globalPos, int localPos, int indexFrom, int indexTo)
		{
			// An abort is checked before the no-listener return, so a stopped operation still ends
			// at its next progress point even when nobody listens.
			if (aborted)
			{
				throw new OperationAbortedException();
			}
			if (progressEvent == null)
			{
				return;
			}
			// Handlers run on the calling thread; an exception thrown from a handler goes straight
			// to the dump loop.
			progressEvent(this, new JallaRel.DbTools.Data.DumpProgressEventArgs(ownerName, objectName, groupName, subGroupName, globalPos, localPos, indexFrom, indexTo));
		}
		#endregion

		#region dump error handling
		/// <summary>
		/// dump error event handler
		/// </summary>
		private DumpErrorEventHandler dumpErrorEventHandler;
		/// <exclude/>
		public event DumpErrorEventHandler Error
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {this.dumpErrorEventHandler = (DumpErrorEventHandler)System.Delegate.Combine(this.dumpErrorEventHandler, value);}			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {this.dumpErrorEventHandler = (DumpErrorEventHandler)System.Delegate.Remove(this.dumpErrorEventHandler, value);}			
		}
		/// <summary>
		/// calls error event handler 
		/// </summary>
		/// <param name="e">dump error event arguments</param>
		/// <returns>dialog result</returns>
		/// <exception cref="JallaRel.DbTools.OperationAbortedException">if operation is aborted</exception>
		/// <seealso cref="DumpErrorEventArgs"></seealso>
		/// <seealso cref="DumpErrorEventHandler"></seealso>
		/// <seealso cref="Abort()">for abort operation</seealso>		
		protected JallaRel.DbTools.Wizards.DdlErrorDialogResult OnError(object sender, JallaRel.DbTools.Data.DumpErrorEventArgs e)
		{
			// An abort that reaches the error path is passed on as Abort without asking the user
			// or any handler.
			if (e.Exception is JallaRel.DbTools.OperationAbortedException)
			{
				return JallaRel.DbTools.Wizards.DdlErrorDialogResult.Abort;
			}
			if (dumpErrorEventHandler != null)
			{
				// A subscribed handler replaces the built-in message box and must set
				// e.DialogResult; if it does not, the value given when the args were built is
				// returned.
				dumpErrorEventHandler(sender, e);
				return e.DialogResult;
			}
			return InternalOnError(e);
		}
		/// <summary>
		/// Get localized operation
		/// </summary>
		/// <param name="operation">operation type</param>
		/// <param name="objectName">errored object name</param>
		/// <returns>localized operation string</returns>
		protected virtual string GetLocalizedOperation(string operation, string objectName)
		{
			switch (operation)
			{
				case "DataBackup":
					// Keys not listed here fall through and the raw operation key is shown in the
					// message.
					return String.Format("backinng up data for table {0}", objectName);
				case "Restore":
					return "running restore script";
			}
			return operation;
		}
		/// <summary>
		/// Called on dump error and show message box
		/// </summary>
		/// <param name="e">dump error event arguments</param>
		/// <returns>dialog result</returns>
		/// <seealso cref="DumpErrorEventArgs"></seealso>
		/// <seealso cref="JallaRel.DbTools.Wizards.DdlErrorDialogResult"></seealso>		
		private JallaRel.DbTools.Wizards.DdlErrorDialogResult InternalOnError(DumpErrorEventArgs e)
		{
			IMessageService messageService = ServiceManager.Messages;
			string message = String.Format("Error occured while {0} with message \r\n '{1}' \r\n Do you wish to ignore error and continue operation?",
				GetLocalizedOperation(e.Operation, e.ObjectName), e.Exception.Message);
			// Button indexes 0 to 3 map to Yes, No, Retry and Ignore all; the case labels below
			// depend on this order.
			int result = messageService.ShowCustomMessage(null, message, ServiceManager.Messages.DefaultCaption,
				new String[] { GlossaryRes.YesButton, GlossaryRes.NoButton, SR.RetryButton, SR.IgnoreAllErrors }, 0, 1, MessageBoxIcon.Warning);
			switch (result)
			{
				// Yes button
				case 0:
				{
					e.DialogResult = JallaRel.DbTools.Wizards.DdlErrorDialogResult.Ignore;
					break;
				}				
					// Retry
				case 2:
				{
					e.DialogResult = JallaRel.DbTools.Wizards.DdlErrorDialogResult.Retry;
					break;
				}
					// Ignore all
				case 3:
				{
					e.DialogResult = JallaRel.DbTools.Wizards.DdlErrorDialogResult.IgnoreAll;
					break;
				}
				// No (index 1), and any other result such as closing the box, is treated as Abort.
				default:
				{
					// Cancel
					e.DialogResult = JallaRel.DbTools.Wizards.DdlErrorDialogResult.Abort;
					break;
				}
			}
			// The result is also stored on the args, so the caller can read it from either place.
			return e.DialogResult;
		}
		/// <summary>
		/// corrects an error position
		/// </summary>
		/// <param name="row">initial row</param>
		/// <param name="col">initial col</param>
		protected virtual void CorrectErrorPos(ref int row, ref int col)
		{
		}
		#endregion

		#region [IErrorProvider Members]
		/// <summary>
		/// Add a new error to the data connection
		/// </summary>
		/// <param name="category">category of the error</param>
		/// <param name="description">description of the error</param>
		/// <param name="moniker">moniker for the file to which the error applies</param>
		/// <param name="line">line number</param>
		/// <param name="column">column</param>
		/// <param name="character">character at which the token begin</param>
		public IError AddError(JallaRel.DbTools.ErrorCategory category, string description, string moniker, int line, int column, int character)
		{
			// Once aborted, further errors are dropped, so no new prompts appear while the
			// operation unwinds.
			if (aborted)
			{
				return null;
			}
			// When no exception was recorded before this error, the description becomes the
			// message shown to the user.
			if (lastException == null)
			{
				lastException = new Exception(description);
			}
			// Subclasses can shift line and column here before they are used in the event args and
			// in the returned error.
			this.CorrectErrorPos(ref line, ref column);
			DumpErrorEventArgs eventArgs = new DumpErrorEventArgs("Restore", null, lastException,
				JallaRel.DbTools.Wizards.DdlErrorDialogResult.Ignore, line, column);
			OnError(this, eventArgs);
			// Cleared so that a stored exception belongs to one error only and is not shown again
			// for the next one.
			lastException = null;
			if (eventArgs.DialogResult == JallaRel.DbTools.Wizards.DdlErrorDialogResult.Abort)
			{
				// Abort throws OperationAbortedException, so on Abort nothing is returned to the
				// caller.
				this.Abort();
			}
			return new JallaRel.DbTools.Utils.Error(this, category, description, moniker, line, column, character);
		}
		/// <summary>
		/// Navigate to the specified error
		/// </summary>
		/// <param name="error">IError</param>
		public void NavigateToError(IError error)
		{
		}
		/// <summary>
		/// being called when error is removed
		/// </summary>
		/// <param name="error">removed IError</param>
		public void OnRemoveError(IError error)
		{
		}
		#endregion
	}

#region dump additional
	/// <summary>
	/// Argument for dump error handler
	/// </summary>
	internal class DumpErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Operation
		/// </summary>
		private string operation;
		/// <summary>
		/// ObjectName
		/// </summary>
		private string objectName;
		/// <summary>
		/// Exception
		/// </summary>
		private Exception exception;
		/// <summary>
		/// Dialog result
		/// </summary>
		private JallaRel.DbTools.Wizards.DdlErrorDialogResult dialogResult;
		/// <summary>
		/// LineNumber
		/// </summary>
		private int lineNumber;
		/// <summary>
		/// LinePosition
		/// </summary>
		private int linePosition;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="operation">operation</param>
		/// <param name="objectName">objectName</param>
		/// <param name="exception">exception</param>
		public DumpErrorEventArgs(string operation, string objectName, Exception exception)
			: this(operation, objectName, exception, JallaRel.DbTools.Wizards.DdlErrorDialogResult.Ignore)
		{}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="operation">operation</param>
		/// <param name="objectName">objectName</param>
		/// <param name="exception">exception</param>
		/// <param name="dialogResult">dialogResult</param>
		public DumpErrorEventArgs(string operation, string objectName, Exception exception, JallaRel.DbTools.Wizards.DdlErrorDialogResult dialogResult)
			: this(operation, objectName, exception, dialogResult, 0, 0)
		{}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="operation">operation</param>
		/// <param name="objectName">objectName</param>
		/// <param name="exception">exception</param>
		/// <param name="dialogResult">dialogResult</param>
		/// <param name="lineNumber">lineNumber</param>
		/// <param name="linePosition">linePosition</param>
		public DumpErrorEventArgs(string operation, string objectName, Exception exception, JallaRel.DbTools.Wizards.DdlErrorDialogResult dialogResult, int lineNumber, int linePosition)
		{
			this.operation = operation;
			this.objectName = objectName;
			this.exception = exception;
			this.dialogResult = dialogResult;
			this.lineNumber = lineNumber;
			this.linePosition = linePosition;
		}

		/// <summary>
		/// Operation
		/// </summary>
		public string Operation
		{
			get{ return operation;}
		}

		/// <summary>
		/// ObjectName
		/// </summary>
		public string ObjectName
		{
			get{ return objectName;}
		}

		/// <summary>
		/// Exception
		/// </summary>
		public Exception Exception
		{
			get { return exception; }
		}
		/// <summary>
		/// Dialog result
		/// </summary>
		public JallaRel.DbTools.Wizards.DdlErrorDialogResult DialogResult
		{
			get
			{
				return dialogResult;
			}
			set
			{
				dialogResult = value;
			}
		}

		/// <summary>
		/// LineNumber
		/// </summary>
		public int LineNumber
		{
			get
			{
				return lineNumber;
			}
			set
			{
				lineNumber = value;
			}
		}

		/// <summary>
		/// LinePosition
		/// </summary>
		public int LinePosition
		{
			get
			{
				return linePosition;
			}
			set
			{
				linePosition = value;
			}
		}
	}

	/// <summary>
	/// Argument for dump progress handler
	/// </summary>
	public class DumpProgressEventArgs : EventArgs
	{
		/// <summary>
		/// OwnerName
		/// </summary>
		private string ownerName;
		/// <summary>
		/// ObjectName
		/// </summary>
		private string objectName;
		/// <summary>
		/// GroupName
		/// </summary>
		private string groupName;
		/// <summary>
		/// SubGroupName
		/// </summary>
		private string subGroupName;
		/// <summary>
		/// GlobalProgress
		/// </summary>
		private int globalProgress;
		/// <summary>
		/// LocalProgress
		/// </summary>
		private int localProgress;
		/// <summary>
		/// IndexFrom
		/// </summary>
		private int indexFrom;
		/// <summary>
		/// IndexTo
		/// </summary>
		private int indexTo;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="ownerName">owner name</param>
		/// <param name="objectName">object name</param>
		/// <param name="groupName">group name</param>
		/// <param name="subGroupName">subGroup name</param>
		/// <param name="globalProgress">global operation pos</param>
		/// <param name="localProgress">local operation pos</param>
		/// <param name="indexFrom">start index</param>
		/// <param name="indexTo">end index</param>
		internal DumpProgressEventArgs(string ownerName, string objectName, string groupName, string subGroupName, int globalProgress, int localProgress, int indexFrom, int indexTo)
		{
			this.ownerName = ownerName;
			this.objectName = objectName;
			this.groupName = groupName;
			this.subGroupName = subGroupName;
			this.globalProgress = globalProgress;
			this.localProgress = localProgress;
			this.indexFrom = indexFrom;
			this.indexTo = indexTo;
		}

		/// <summary>
		/// OwnerName
		/// </summary>
		public string OwnerName
		{
			get { return ownerName; }
		}

		/// <summary>
		/// ObjectName
		/// </summary>
		public string ObjectName
		{
			get { return objectName; }
		}

		/// <summary>
		/// GroupName
		/// </summary>
		public string GroupName
		{
			get { return groupName; }
		}

		/// <summary>
		/// SubGroupName
		/// </summary>
		public string SubGroupName
		{
			get { return subGroupName; }
		}

		/// <summary>
		/// GlobalProgress
		/// </summary>
		public int GlobalProgress
		{
			get { return globalProgress; }
		}

		/// <summary>
		/// LocalProgress
		/// </summary>
		public int LocalProgress
		{
			get { return localProgress; }
		}

		/// <summary>
		/// IndexFrom
		/// </summary>
		public int IndexFrom
		{
			get { return indexFrom; }
		}

		/// <summary>
		/// IndexTo
		/// </summary>
		public int IndexTo
		{
			get { return indexTo; }
		}
	}
#endregion dump additional
}
