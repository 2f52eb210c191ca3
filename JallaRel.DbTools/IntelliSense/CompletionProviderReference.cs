/*
 * Wraps a database completion provider that is shared among connections with equivalent logins,
 * plus a static list of built-in functions loaded once from an embedded XML resource.
 * UpdateProvider finds or creates the shared DbCompletionProvider in a static list and attaches
 * this reference's connection to it. ReleaseProvider detaches the connection, and once no
 * connection is left it clears the provider and drops it from the list. Most members forward to
 * the attached provider and return null, empty or default values when none is attached. Search and
 * SearchCompletion fall back to the built-in provider when the database provider finds nothing,
 * and events from the attached provider are re-raised to this object's own subscribers.
 */
using System;
using System.IO;
using System.Xml;
using System.Threading;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using QWhale.Syntax;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.IntelliSense
{
	public class CompletionProviderReference : IDbCompletionProvider
	{

		#region Built-in completions definition

		/// <summary>
		/// Element and attribute names read from the built-in XML. Each Completion element inside a
		/// Completions group whose type attribute is "Function" becomes one function overload.
		/// </summary>
		private const string BuiltInCompletions    = "Completion" ;
		private const string BuiltInCompletionsXml = "Completions";
    private const string BuiltInParameter      = "Parameter"  ;
    private const string AttrName              = "name"       ;
    private const string AttrType              = "type"       ;
    private const string AttrDatatype          = "datatype"   ;
    private const string AttrOverload          = "overload"   ;
    private const string AttrQualifier         = "qualifier"  ;

    private const string BuiltInFalgs          = "Function"   ;
    private const string BuiltInReturnValue    = "ReturnValue";

		/// <summary>
		/// Built on the first read of BuiltInProvider and kept from then on; CreateFunctionEx and
		/// the Search fallbacks both use it.
		/// </summary>
		private static CompletionProvider builtInProvider;

    /// <summary>
    /// Gets reference to built-in completions database.
    /// </summary>
		public static CompletionProvider BuiltInProvider
		{
			get
			{
				if (builtInProvider == null)
					RefreshBuiltInProvider();
				return builtInProvider;
			}
		}

		/// <summary>
		/// Replaces builtInProvider with a fresh provider that holds one collection under key 1024,
		/// registered in Rules under key 1, and then fills it from the manifest resource. A missing
		/// resource still leaves a non-null provider with an empty collection.
		/// </summary>
		private static void RefreshBuiltInProvider()
		{
			// Initialize built-in ptovider
			builtInProvider = new CompletionProvider();
			DbListMemberCollection builtInFunctions = new DbListMemberCollection();
			builtInProvider.Rules.Add(1L, 1024L);
			builtInProvider.AddCollection(1024L, builtInFunctions);

			// Load completions from Documents.IntelliSense.BuiltInCompletions.xml
			Stream stream = typeof(CompletionProvider).Assembly.GetManifestResourceStream(
					"Documents.IntelliSense.BuiltInCompletions.xml");
			if (stream == null)
				return;
			XmlTextReader reader = new XmlTextReader(stream);
			// True only while the reader is inside a Completions group whose type attribute equals
			// Function; Completion elements in other groups are passed over.
			bool updateFunctions = false;
			try
			{
				while (!reader.EOF)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.Name == BuiltInCompletions && updateFunctions)
						{
							// CreateFunctionEx leaves the reader on the node that ended its loop.
							// That is either the closing Completion tag, or the next Completion
							// start tag when the element was self-closing. The continue skips the
							// Read below, so that start tag is examined here instead of being
							// stepped over.
							CreateFunctionEx(reader);
							continue;
						}
						if (reader.Name == BuiltInCompletionsXml)
						{
							if (reader.GetAttribute(AttrType) == BuiltInFalgs)
								updateFunctions = true;
							else
								updateFunctions = false;
						}
					}
					reader.Read();
				}
			}
			finally
			{
				// Closing in finally releases the reader even when parsing throws.
				reader.Close();
			}
		}

		/// <summary>
		/// Builds one overload from the Completion element under the reader. Without an overload
		/// attribute, a new group entry holding this overload is added. With one, the overload
		/// joins the existing entry that has the same name, owner "&lt;user&gt;" and type, or a new
		/// entry built from it when none is found. Parameter elements then fill the overload: the
		/// one named ReturnValue sets DataType, and the others become DbParameterMember entries in
		/// document order.
		/// </summary>
		private static void CreateFunctionEx(XmlTextReader xml)
		{
			CodeCompletion newFunction = new CodeCompletion(null, xml.GetAttribute(AttrName),
					1024L);
			newFunction.Provider = builtInProvider;
			newFunction.Overload = true;
			DbListMemberCollection builtInFunctions =
					(DbListMemberCollection)builtInProvider.ObjectsSet[1024L];
			ArrayList	functionParameters = null;
			string    fnOverload = xml.GetAttribute(AttrOverload);
			if (fnOverload != null)
			{		// another overload of the function
				CodeCompletion existingFunction = null;
				int index = builtInFunctions.IndexOf(newFunction.Name, "<user>", newFunction.Type);
				if (index < 0)
				{
					existingFunction = new CodeCompletion(newFunction);
					builtInFunctions.Add(existingFunction);
				}
				else
					existingFunction = (CodeCompletion)builtInFunctions[index];
				
				existingFunction.AddMember(newFunction);
			}
			else
			{			// first overload of the function
				CodeCompletion mainFunction =
						new CodeCompletion(null, newFunction.Name, 1024L); // add at least one overload
				mainFunction.Provider = builtInProvider;
				mainFunction.AddMember(newFunction);
				builtInFunctions.Add(mainFunction);
			}
			// Stops at the next node named Completion, whether opening or closing, or at the end
			// of input. Every Parameter element met before that point is read.
			while (xml.Read() && xml.Name != BuiltInCompletions)
			{
				if (xml.NodeType == XmlNodeType.Element && xml.Name == BuiltInParameter)
				{
					string paramName = xml.GetAttribute(AttrName);
					string paramType = xml.GetAttribute(AttrDatatype);
					if (paramName == BuiltInReturnValue)
						newFunction.DataType = paramType;
					else
					{
						DbParameterMember completion = new DbParameterMember(
								paramName, paramType, xml.GetAttribute(AttrQualifier));
						if (functionParameters == null)
							functionParameters = new ArrayList();
						functionParameters.Add(completion);
					}
				}
			}
			// An overload with no Parameter elements keeps Parameters as the constructor left it.
			if (functionParameters != null && functionParameters.Count > 0)
			{
				newFunction.Parameters = new IParameterMember[functionParameters.Count];
				functionParameters.CopyTo(newFunction.Parameters);
			}
		}

		#endregion

		#region Internal data

    /// <summary>
    /// provider stays null until UpdateProvider runs, and again after ReleaseProvider.
    /// connectionSupport is fixed at construction.
    /// </summary>
    private DbCompletionProvider  provider        = null ;
    private IDataConnectionSupport  connectionSupport = null;

    /// <summary>
    /// Shared by every reference: one DbCompletionProvider per login. It is found through
    /// LoginEquivalentTo against the connection string the provider was first attached with.
    /// </summary>
    private static ArrayList providers              = new ArrayList();

		#endregion

    #region Constructor

    public CompletionProviderReference(IDataConnectionSupport cs)
		{
			connectionSupport = cs;
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Returns the connection the attached provider currently loads from, which may belong to
    /// another reference sharing it. With no provider, it falls back to the connection given at
    /// construction.
    /// </summary>
    public IDataConnectionSupport ConnectionSupport
		{
      get
			{
        if (provider != null)
          return provider.ConnectionSupport;
        else
          return connectionSupport;
			}
		}

    public IDbCompletionProvider Reference
    {
      get
      {
        return provider;
			}
    }

    public string LocalDatabase
		{
			get
			{
        return (provider == null) ? null : provider.LocalDatabase;
			}
			set
			{
        if (provider != null)
          provider.LocalDatabase = value;
			}
		}

    public string CurrentDatabase
		{
			get
			{
        return (provider == null) ? null : provider.CurrentDatabase;
			}
			set
			{
        if (provider != null)
          provider.CurrentDatabase = value;
			}
		}

    public ICodeCompletion CurrentOwner
		{
			get
			{
        return (provider == null) ? null : provider.CurrentOwner;
			}
		}

    public bool Empty
    {
      get
      {
        return (provider == null) ? true : provider.Empty;
      }
    }

    /// <summary>
    /// With no provider, the getter returns a new empty table on each call, so entries added to it
    /// are not kept, and the setter does nothing.
    /// </summary>
    public Hashtable Rules
    {
      get
      {
        return (provider == null) ? new Hashtable() : provider.Rules;
      }
      set
      {
        if (provider != null)
          provider.Rules = value;
      }
    }

    public object SoleMember
    {
      get
      {
        return (provider == null) ? null : provider.SoleMember;
      }
    }

    #endregion

    #region Public routines

    /// <summary>
    /// Both pass this reference's own connection. The provider's StopCacheUpdate ignores a
    /// connection that is not the one the running load uses.
    /// </summary>
    public void StartCacheUpdate()
    {
      if (provider != null)
        provider.StartCacheUpdate(connectionSupport);
    }

		public void StopCacheUpdate()
		{
      if (provider != null)
				provider.StopCacheUpdate(connectionSupport);
		}

    /// <summary>
    /// Example: two references whose connections log in equivalently end up with the same provider
    /// instance. The second call finds it in providers and only attaches its connection. Calling
    /// again while the same provider is attached changes nothing, so the handlers are not
    /// subscribed twice.
    /// </summary>
    public void UpdateProvider()
		{
			DbCompletionProvider completionProvider = null;
			foreach (DbCompletionProvider cp in providers)
				if (connectionSupport.LoginEquivalentTo(cp.InitialConnectionString))
				{
					completionProvider = cp;
					break;
				}
			if (completionProvider == null)
			{
				// The cast requires connectionSupport to be a DataConnectionSupport. The new
				// provider is registered in the shared list before it is attached, so other
				// references can find it.
				completionProvider = (DbCompletionProvider)((DataConnectionSupport)connectionSupport)
						.CreateCompletionProvider();
				providers.Add(completionProvider);
			}
			if (completionProvider != this.provider)
			{
				// Detaches from any previously attached provider first, so this reference counts
				// on at most one provider.
				ReleaseProvider();
				this.provider = completionProvider;
				this.provider.AddConnection(connectionSupport);
				provider.CurrentDatabaseChanged += new EventHandler(provider_CurrentDatabaseChanged);
				provider.LoadError              += new ThreadExceptionEventHandler(provider_LoadError);
			}
		}

    /// <summary>
    /// Unsubscribes and detaches this connection. Loading is stopped, the cache cleared and the
    /// provider dropped from the shared list only when RemoveConnection reports that no connections
    /// are left. StopCacheUpdate must run before provider is set to null, because it does nothing
    /// without a provider.
    /// </summary>
    public void ReleaseProvider()
		{
			if (provider != null)
			{
        provider.CurrentDatabaseChanged -= new EventHandler(provider_CurrentDatabaseChanged);
        provider.LoadError              -= new ThreadExceptionEventHandler(provider_LoadError);
        if (provider.RemoveConnection(connectionSupport))
        {
          StopCacheUpdate();
          provider.Clear();
          providers.Remove(provider);
        }
        provider = null;
			}
		}

		#region AddCollection

		public void AddCollection(long collectionType, ICodeCompletionCollection collection)
    {
      if (provider != null)
        provider.AddCollection(collectionType, collection);
    }

		public void AddCompletion(long collectionType, ICodeCompletion completion)
		{
      if (provider != null)
        provider.AddCompletion(collectionType, completion);
    }

		#endregion

		public void AddDatabase(ref string name)
    {
      if (provider != null)
        provider.AddDatabase(ref name);
    }

		public void Clear()
    {
      if (provider != null)
        provider.Clear();
    }

		public ICodeCompletionCollection GetCodeCompletions(string fullName, long allowedTypes)
    {
      return (provider == null) ? null : provider.GetCodeCompletions(fullName, allowedTypes);
    }

		public ICodeCompletionCollection GetParameterInfo(string fullName)
    {
      return (provider == null) ? null : provider.GetParameterInfo(fullName);
    }

		public void AlterListMember(string name, string owner, string objectType)
		{
      if (provider != null)
        provider.AlterListMember(name, owner, objectType);
		}

		public void CreateListMember(string name, string owner, string objectType)
    {
      if (provider != null)
        provider.CreateListMember(name, owner, objectType);
    }

		public void DropListMember(string name, string owner, string objectType)
    {
      if (provider != null)
        provider.DropListMember(name, owner, objectType);
    }

		public ICodeCompletionCollection GetSchemas(bool showDefaultSchema)
    {
      return (provider == null) ? null : provider.GetSchemas(showDefaultSchema);
    }

		/// <summary>
		/// The built-in functions are searched only when there is no provider or the provider
		/// returns null, so any database result is returned without consulting the built-in list.
		/// </summary>
		public ICodeCompletionCollection Search(string pattern, long allowedTypes, bool fullSearch)
    {
      ICodeCompletionCollection result = null;
      if (provider != null)
        result = provider.Search(pattern, allowedTypes, fullSearch);
      if (result == null)
        result = BuiltInProvider.Search(pattern, allowedTypes, fullSearch);
      return result;
    }

		public ICodeCompletion SearchCompletion(string name, long allowedTypes)
    {
      ICodeCompletion result = null;
      if (provider != null)
        result = provider.SearchCompletion(name, allowedTypes);
      if (result == null)
        result = BuiltInProvider.SearchCompletion(name, allowedTypes);
      return result;
    }

		public void Validate()
    {
      if (provider != null)
        provider.Validate();
    }

    #endregion

		/// <summary>
		/// Subscribers attach to this reference rather than to the provider, so their handlers stay
		/// in place when UpdateProvider swaps providers. The provider_ handlers below re-raise each
		/// event with the provider's sender.
		/// </summary>
		public event EventHandler CurrentDatabaseChanged
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				currentDatabaseChanged += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				currentDatabaseChanged -= value;
			}
		}

		private void provider_LoadError(object sender, ThreadExceptionEventArgs e)
		{
			if (loadError != null)
				loadError(sender, e);
		}

		private void provider_CurrentDatabaseChanged(object sender, EventArgs e)
		{
			if (currentDatabaseChanged != null)
				currentDatabaseChanged(sender, e);
		}

		private EventHandler currentDatabaseChanged;

		public event ThreadExceptionEventHandler LoadError
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				loadError += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				loadError -= value;
			}
		}

		private ThreadExceptionEventHandler loadError;
	}

}
