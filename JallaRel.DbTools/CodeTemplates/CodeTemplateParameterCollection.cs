/*
 * Holds code template parameters in a list, and the same object acts as both the snippet's literal
 * list and its declaration. Add, the indexer, AddRange and InsertLiteral lock the list's SyncRoot,
 * and AddLiteral appends through Add. The Objects collection is separate and is never filled here.
 */
using System.Collections;
using System.ComponentModel;
using QWhale.Syntax;

namespace JallaRel.DbTools.CodeTemplates
{
	internal class CodeTemplateParameterCollection : CollectionBase,
		ICodeSnippetLiterals, ICodeSnippetDeclaration
	{
		/// <summary>
		/// Separate from the parameter list; it is created once and returned as is by Objects.
		/// </summary>
		private CodeSnippetObjects objects = new CodeSnippetObjects();

		public int Add(CodeTemplateParameter item)
		{
			lock (List.SyncRoot)
				return base.InnerList.Add(item);
		}

		[Browsable(false)]
		public ICodeSnippetLiteral this[int index]
		{
			get
			{
				lock (List.SyncRoot)
					return (CodeTemplateParameter)base.InnerList[index];
			}
		}

		public void AddRange(CodeTemplateParameterCollection parameterCollection)
		{
			lock (List.SyncRoot)
				InnerList.AddRange(parameterCollection);
		}

		public ICodeSnippetLiteral AddLiteral()
		{
			// Add returns the new item's index, which is used here to fetch the item just
			// appended.
			return (ICodeSnippetLiteral)this.InnerList[this.Add(new CodeTemplateParameter())];
		}

		public ICodeSnippetLiteral InsertLiteral(int index)
		{
			lock (List.SyncRoot)
			{
				InnerList.Insert(index, new CodeTemplateParameter());
				// The new item now sits at index, so reading that slot returns it.
				return (ICodeSnippetLiteral)this.InnerList[index];
			}
		}

		[Browsable(false)]
		public ICodeSnippetLiterals Literals
		{
			get
			{
				// The collection is its own literal list, so literals added through the
				// declaration land in this list.
				return this;
			}
		}

		[Browsable(false)]
		public ICodeSnippetObjects Objects
		{
			get
			{
				return objects;
			}
		}
	}
}
