using System;
using System.Collections;
using System.Drawing;
using System.Text;
using JallaRel.DbTools.IntelliSense;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A code completion item: an object name with its owner, kind (a CompletionType bit), data
	/// type, parameters and members, and where it is declared when it comes from the text.
	/// </summary>
	public class CodeCompletion : ICodeCompletion, IListMember, IComparable
	{
		#region Fields

		private string parent;
		private string name;
		private string displayText;
		private long type;
		private string dataType;
		private object syntaxNode;
		private Point position;
		private ICodeCompletionCollection members;
		private IParameterMember[] parameters;
		private IDbCompletionProvider provider;
		private IDataConnectionSupport connectionSupport;
		private bool overload;
		private object qualifier;
		private CodeCompletion parentCompletion;
		private CodeCompletion realCompletion;
		private int token = -1;

		#endregion

		#region Constructors

		public CodeCompletion(string parent, string name, long type, object syntaxNode)
		{
			this.parent = parent;
			this.name = name;
			this.type = type;
			this.syntaxNode = syntaxNode;
			if (name != null)
			{
				object keyword = SqlKeywords.Keywords[name.ToUpper()];
				if (keyword != null)
					token = (int)keyword;
			}
		}

		public CodeCompletion(string parent, string name, long type)
			: this(parent, name, type, null)
		{
		}

		/// <summary>
		/// A copy of source (name, owner, kind, data type, provider); members and parameters are
		/// not copied.
		/// </summary>
		public CodeCompletion(CodeCompletion source)
			: this(source.parent, source.name, source.type, source.syntaxNode)
		{
			displayText = source.displayText;
			dataType = source.dataType;
			position = source.position;
			provider = source.provider;
			connectionSupport = source.connectionSupport;
			qualifier = source.qualifier;
			parentCompletion = source.parentCompletion;
			realCompletion = source.realCompletion;
		}

		#endregion

		#region Properties

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Parent
		{
			get { return parent; }
			set { parent = value; }
		}

		/// <summary>
		/// The owner and name joined with a dot.
		/// </summary>
		public string FullName
		{
			get { return parent == null || parent.Length == 0 ? name : parent + "." + name; }
		}

		/// <summary>
		/// The text shown in lists; the name unless set.
		/// </summary>
		public string DisplayText
		{
			get { return displayText != null ? displayText : name; }
			set { displayText = value; }
		}

		public long Type
		{
			get { return type; }
			set { type = value; }
		}

		public string DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}

		public object SyntaxNode
		{
			get { return syntaxNode; }
			set { syntaxNode = value; }
		}

		/// <summary>
		/// Where the name is declared in the text (column, line).
		/// </summary>
		public Point Position
		{
			get { return position; }
			set { position = value; }
		}

		public ICodeCompletionCollection Members
		{
			get { return members; }
			set { members = value; }
		}

		public IParameterMember[] Parameters
		{
			get { return parameters; }
			set { parameters = value; }
		}

		/// <summary>
		/// The parameter list as text, in brackets, or an empty string without parameters.
		/// </summary>
		public string ParamText
		{
			get
			{
				if (parameters == null)
					return (type == 1024L || type == 2048L) && members == null ? "()" : string.Empty;
				string format = CompletionProvider.MethodParameterFormat;
				if (format == null)
					format = "{0} {2}";
				StringBuilder sb = new StringBuilder("(");
				for (int i = 0; i < parameters.Length; i++)
				{
					if (i > 0)
						sb.Append(", ");
					IParameterMember p = parameters[i];
					sb.Append(string.Format(format, p.Name, p.Qualifier, p.DataType).Trim());
				}
				sb.Append(")");
				return sb.ToString();
			}
		}

		public IDbCompletionProvider Provider
		{
			get { return provider; }
			set { provider = value; }
		}

		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set { connectionSupport = value; }
		}

		/// <summary>
		/// One of several overloads of a built-in function.
		/// </summary>
		public bool Overload
		{
			get { return overload; }
			set { overload = value; }
		}

		/// <summary>
		/// A mark set by the context that made the item (keywords: where they may appear).
		/// </summary>
		public object Qualifier
		{
			get { return qualifier; }
			set { qualifier = value; }
		}

		public CodeCompletion ParentCompletion
		{
			get { return parentCompletion; }
			set { parentCompletion = value; }
		}

		/// <summary>
		/// The object a synonym-like item stands for; the item itself otherwise.
		/// </summary>
		public CodeCompletion RealCompletion
		{
			get { return realCompletion != null ? realCompletion : this; }
			set { realCompletion = value; }
		}

		/// <summary>
		/// The keyword token of the name, or -1.
		/// </summary>
		public int Token
		{
			get { return token; }
			set { token = value; }
		}

		public int ImageIndex
		{
			get { return CompletionHelper.GetImageIndex(type); }
		}

		#endregion

		#region Methods

		public void AddMember(CodeCompletion member)
		{
			if (members == null)
				members = new DbListMemberCollection();
			members.Add(member);
		}

		/// <summary>
		/// The members of the given kinds, or null without members.
		/// </summary>
		internal DbListMemberCollection GetMembers(long types)
		{
			if (members == null)
				return null;
			DbListMemberCollection result = new DbListMemberCollection();
			foreach (ICodeCompletion member in members)
				if ((member.Type & types) != 0)
					result.Add(member);
			return result;
		}

		/// <summary>
		/// Appends a parameter (an IParameterMember) to the parameter list.
		/// </summary>
		public void AddParameter(object parameter)
		{
			IParameterMember member = parameter as IParameterMember;
			if (member == null)
				return;
			IParameterMember[] list = new IParameterMember[parameters == null ? 1 : parameters.Length + 1];
			if (parameters != null)
				parameters.CopyTo(list, 0);
			list[list.Length - 1] = member;
			parameters = list;
		}

		public bool CheckType(params long[] types)
		{
			foreach (long t in types)
				if ((type & t) != 0)
					return true;
			return false;
		}

		public int CompareTo(object obj)
		{
			return string.Compare(DisplayText, obj == null ? null : obj.ToString(), true);
		}

		public override string ToString()
		{
			return DisplayText;
		}

		#endregion
	}
}
