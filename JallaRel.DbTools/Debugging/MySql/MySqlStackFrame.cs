/*
 * Wraps a position inside a stored unit for the debugger UI. MySqlDocumentContext holds the unit's
 * name, owner, type, document moniker and current statement range, and follows the moniker when
 * the document is saved under a new one. MySqlStackFrame pairs such a context with the owning
 * program and a stack depth, builds the display name of the frame, and evaluates watches at its
 * own depth through the program.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Debugging.MySql
{
    #region MySqlDocumentContext

    public class MySqlDocumentContext : IDocumentContext
    {
		#region Fields

		private string document;
		private Guid provider;
        private System.Drawing.Rectangle sourceRange = System.Drawing.Rectangle.Empty;
        private System.Drawing.Rectangle statementRange = System.Drawing.Rectangle.Empty;
        private string name;
		private string owner;
        private NameSpace nameSpace = MySql.NameSpace.None;
        private UnitType unitType = MySql.UnitType.Unknown;

		#endregion


        public MySqlDocumentContext(string name, string owner, NameSpace nameSpace, UnitType UnitType, string document)
            : this(name, owner, nameSpace, UnitType)
        {
            this.document = document;
            // Only this constructor sets the document and provider; the shorter one leaves the
            // document null and the provider Guid.Empty.
            this.provider = MySqlProviderModule.Instance.Guid;
        }

        public MySqlDocumentContext(string name, string owner, NameSpace nameSpace, UnitType UnitType)
        {
            this.name = name;
            this.owner = owner;
            this.nameSpace = nameSpace;
            this.UnitType = UnitType;
            // Every context subscribes to the global DocumentSaved event here.
            ServiceManager.Documents.DocumentSaved += OnDocSaved;
		}

		#region IDocumentContext Implementation
		public System.Drawing.Rectangle SourceRange
		{
			get { return sourceRange; }
		}

		public System.Drawing.Rectangle StatementRange
		{
			get { return statementRange; }
			set	{ statementRange = value; }
		}

        public string UnitName
        {
            get { return name; }
            set { name = value; }
        }

        public string UnitOwner
        {
            get { return owner; }
            set { owner = value; }
        }

        public NameSpace NameSpace
        {
            get { return nameSpace; }
            set { nameSpace = value; }
        }

        public UnitType UnitType
        {
            get { return unitType; }
            set { unitType = value; }
        }

		public string Document
		{
			get { return document; }
		}

		public Guid Provider
		{
			get { return provider; }
		}
		#endregion
        /// <summary>
        /// Keeps the moniker current when the document is saved under a new one.
        /// </summary>
        private void OnDocSaved(object sender, DocumentSavedEventArgs e)
        {
            if (document == e.OldMoniker)
            {
                document = e.NewMoniker;
            }
        }
    }
    #endregion
	#region StackFrame
	public class MySqlStackFrame : IStackFrame
	{
        private MySqlDebugProgram program;
        private MySqlDocumentContext context;
        private int stackDepth;
        
		public MySqlStackFrame(MySqlDocumentContext document, MySqlDebugProgram program, int stackDepth)
			: this(document, program)
		{
			this.stackDepth = stackDepth;
		}

        public MySqlStackFrame(MySqlDocumentContext document, MySqlDebugProgram program)
		{
			this.program = program;
			context = document;
		}

		#region IStackFrame Implementation

		public IDocumentContext DocumentContext
		{
			get { return context; }
		}

		public int StackDepth
		{
			get { return stackDepth; }
			set { stackDepth = value; }
		}

		public IDebugProgram DebugProgram
		{
			get { return program; }
		}
		
		public string Name
		{
			get
            {
                string name = string.Empty;
                if (context.Document[context.Document.Length - 1] != ')')
                {
                    name = context.Document;
                }
                else
                {
                    name = context.UnitName;
                }
                return name + " Line " +  (context.StatementRange.Y + 1);
            }
        }

        /// <summary>
        /// A DebugException's message becomes the displayed value and the result is false; other
        /// exceptions propagate.
        /// </summary>
        public bool EvaluateExpression(string expression, out string value)
        {
            value = string.Empty;
            try
            {
                value = program.EvaluateExpression(expression, stackDepth);
            }
            catch (DebugException e)
            {
                value = e.Message;
                return false;
            }
            return true;
        }

		/// <summary>
		/// Changing variables is never supported: the user always gets an error message and the
		/// result is false.
		/// </summary>
		public bool ModifyVariable(string variable, string expression)
		{
            ServiceManager.Messages.ShowError(ServiceManager.MainWindow, JallaRel.DbTools.MySql.MySqlSR.ModifyNotSupported);
            return false;
		}
		#endregion
	}
	#endregion
}
