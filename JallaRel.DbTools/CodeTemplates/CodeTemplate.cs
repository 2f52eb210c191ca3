/*
 * Loads and saves code snippet templates kept as XML ".snippet" files, and hands them to the
 * QWhale syntax editor through its snippet interfaces. A CodeTemplate is built from a file path,
 * takes its name from the file name, and reads the file in one or two stages: the header (format,
 * title, author, types, icon indices and so on), then optionally the snippet body (literal
 * declarations and code). Load records which stages finished so that repeated calls can skip work,
 * and it traces any error, leaving IsValid false and the code empty. Save writes the same
 * structure back and refuses to run without the required data. CodeTemplateParameter holds one
 * literal declaration.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Xml;
using QWhale.Syntax;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.CodeTemplates
{
	/// <summary>
	/// One object serves as snippet, header, code and member at once: the interface getters either
	/// return this, reuse the same fields, or return null for parts that are not supported.
	/// </summary>
	internal class CodeTemplate: ICodeTemplate, QWhale.Syntax.ICodeSnippetHeader,
		QWhale.Syntax.ICodeSnippetCode, QWhale.Syntax.ICodeSnippetMember, QWhale.Syntax.ICodeSnippet
	{			
		/// <summary>
		/// Messages for the ArgumentExceptions thrown while reading; Load catches them and sends
		/// them to Tracer.
		/// </summary>
		public const string Can_Not_Load = "Load: File does not Exist.";
		public const string XML_Root = "First Root element must be 'CodeSnippets'.";
		public const string XML_CodeSnippet = "Element must be 'CodeSnippet'.";
		public const string XML_Format = "Element 'CodeSnippet' must contain attribute 'Format'.";
		public const string XML_Header = "Element must be 'Header'.";
		public const string XML_Title_One = "Element 'Title' must be the only one.";
		public const string XML_SnippetTypes_Error = "Format error in element SnippetTypes.";
		public const string XML_SnippetType ="Loading error.There is bad data in 'SnippetType' element.";
		public const string XML_Header_Format = "Wrong Header format.";
		public const string XML_Snippet = "After 'Header' element 'Snippet' is required.";
		public const string XML_Literal = "Loading error: 'Literal' element has wrong subelement.";
		public const string XML_No_Literal = "If 'Declarations' element was declaration there shoud be 'Literal' element.";
		public const string XML_Language = "Code element shoud have 'Language' attribute.";
		public const string XML_Language_Bad = "Bad dataColumnValue of Language attribute.";
		public const string XML_Snippet_Format = "In 'Snippet' element can de only 'Declarations' and 'Code' elements.";
		public const string XML_Required = "XML reading: 'Format' attribute,'Code' element and 'Title' are required.";
		public const string XML_ID = "XML reading: Id does not exist in Literal element.";
		
		/// <summary>
		/// Messages for the ArgumentExceptions thrown by Save before it writes anything.
		/// </summary>
		public const string XML_Data_Save = "XML saving: not enough data for successful saving.";
		public const string XML_NO_ID = "XML saving: ID does not exict in Literal element.";
		
		private string _format;
		private string _title;
		private string _author;
		private string _description;
		private string _helpURL;
		private string _shortcut;
		private string _code;
		/// <summary>
		/// Filled from the SnippetType elements during Load, and exposed both as CodeTypes and as
		/// the QWhale Types collection.
		/// </summary>
		private CodeSnippetTypes _types = new CodeSnippetTypes();
		/// <summary>
		/// Load keeps exactly one declaration at index 0 and puts every Literal into it; Save also
		/// reads only index 0.
		/// </summary>
		private CodeSnippetDeclarations _declarations = new CodeSnippetDeclarations();

		private string _filePath;
		private string _name;
		
		/// <summary>
		/// Title starts as the file name so the template can be shown before Load runs; for example
		/// "C:\t\Select.snippet" gives Name and Title "Select" until a Title element replaces it.
		/// </summary>
		public CodeTemplate(string filePath)
		{
			Path = filePath;
			_title = Name;
		}
		
		[Browsable(true)]
		public string Path
		{
			get {return _filePath; }
			// Each new path recomputes Name from the file name without its extension, but Title is
			// left unchanged.
			set 
			{
				_filePath = value;
				Name = System.IO.Path.GetFileNameWithoutExtension(_filePath);
			}
		}

		[Browsable(false)]
		public string Name
		{
			get {return _name;}
			set {_name = value;}
		}
		
		[Browsable(false)]
		public string Code
		{
			get { return _code; }
			set { _code = value; }
		}
		
		[Browsable(false)]
		public CodeSnippetTypes CodeTypes
		{
			get { return _types; }
			set { _types = value; }
		}
		
		/// <summary>
		/// -1 means the Icon element was not read; Save writes Icon only when both indices differ
		/// from -1.
		/// </summary>
		int _largeImgIndex = -1;
		int _smallImageIndex = -1;
		[Browsable(false)]
		public int LargeIconIndex
		{
			get { return _largeImgIndex; }
		}
		
		[Browsable(false)]
		public int SmallIconIndex 
		{
			get { return _smallImageIndex; }
		}
		
		/// <summary>
		/// Cleared at the start of every Load that is not skipped, and set only in Load's catch
		/// block.
		/// </summary>
		bool _isError = false;
		[Browsable(false)]
		public bool IsValid 
		{
			get 
			{ 
				return !_isError; 
			}
		}
		
		[Browsable(false)]
		public string Format
		{
			get { return _format; }
			set { _format = value; }
		}

		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}
		
		[Browsable(false)]
		public string Author
		{
			get { return _author; }
			set { _author = value; }
		}
		
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
		
		[Browsable(false)]
		public string HelpUrl
		{
			get { return _helpURL; }
			set { _helpURL = value; }
		}
		
		[Browsable(true)]
		public string Shortcut
		{
			get { return _shortcut; }
			set { _shortcut = value; }
		}
		
		[Browsable(false)]
		string QWhale.Syntax.ICodeSnippetCode.Code
		{
			get { return _code; }
			set { _code = value; }
		}
		
		/// <summary>
		/// Cache flags for Load: the header flag lets a header-only call return at once, and the
		/// code flag lets a full call return at once.
		/// </summary>
		bool _headerLoadedAndValid = false;
		bool _codeLoaded = false;
		
		/// <summary>
		/// Lists and combo boxes that call ToString show the title rather than the type name.
		/// </summary>
		public override string ToString()
		{
			return Title;
		}

		/// <summary>
		/// Reads the file forward-only, so the elements must nest as CodeSnippets, CodeSnippet,
		/// Header, then Snippet; headerOnly stops after Header. A full load after a header-only
		/// load reads the header again from the start of the file.
		/// </summary>
		public void Load(bool headerOnly)
		{
			// Returns early when the requested stage has already loaded, leaving IsValid and every
			// field as they are.
			if((headerOnly && _headerLoadedAndValid) || ( !headerOnly && _codeLoaded))
				return;
			
			_isError = false;
			XmlTextReader xmlReader = null;
			
			try
			{	
				// The extension test is an ordinal, case-sensitive string comparison, so
				// "X.SNIPPET" is rejected along with missing files.
				if(!File.Exists(Path) || System.IO.Path.GetExtension(Path) != ".snippet")
					throw new ArgumentException(Can_Not_Load, Path);
				
				xmlReader = new XmlTextReader(Path);			
				// With no resolver, external DTDs and entities referenced by the file are not
				// fetched.
				xmlReader.XmlResolver = null;
					
				// Initialize reader.
				xmlReader.Normalization = false;
				// Whitespace handling default is to return whitespace.
				xmlReader.WhitespaceHandling = WhitespaceHandling.None; // VSs reads with None
			
				// Skips the XML declaration, comments and whitespace so the reader sits on the
				// root element.
				xmlReader.MoveToContent();
				
				//reading <CodeSnippets>
				if(xmlReader.Name != "CodeSnippets")
					throw new ArgumentException(XML_Root);
				// Because whitespace nodes are suppressed, the next node after the root start tag
				// has to be the CodeSnippet element.
				xmlReader.Read();
				
				//reading <CodeSnippet>
				if(xmlReader.Name != "CodeSnippet")
					throw new ArgumentException(XML_CodeSnippet);
				
				// The Format attribute is required, and its value is later checked again as
				// non-empty.
				if(xmlReader.GetAttribute("Format") == null)
					throw new ArgumentException(XML_Format);
				
				_format = xmlReader.GetAttribute("Format");
				xmlReader.Read();
				
				//reading <Header>
				if(xmlReader.Name != "Header")
					throw new ArgumentException(XML_Header);
				xmlReader.Read();
				
				//reading <Header>'s subelements:
				// <Author>
				// <SnippetTypes>:
				//			<SnippetType>
				// <Title> 
				// <Icon> 
				// <Description> 
				// <HelpUrl>
				// <Shortcut>
				
				while(xmlReader.Name != "Header" && xmlReader.NodeType != XmlNodeType.EndElement)
				{
					// Elements are handled by name and anything else is stepped over with Read;
					// each branch moves the reader past its element, so the loop ends on the
					// Header end tag.
					if(xmlReader.NodeType == XmlNodeType.Element)
					switch(xmlReader.Name)
					{								
						case "Title":
							// ReadElementString returns the text and moves past the end tag; it
							// throws if the element has child elements.
							_title = xmlReader.ReadElementString();
						break;
						case "Author":
							_author = xmlReader.ReadElementString();
						break;
						case "Description":
							_description = xmlReader.ReadElementString();
						break;
						case "HelpUrl":
							_helpURL = xmlReader.ReadElementString();
						break;
						case "Shortcut":
							_shortcut = xmlReader.ReadElementString();
						break;
						
						//reading <SnippetTypes>
						case "SnippetTypes":
							// Moves into SnippetTypes, where every child has to be a SnippetType
							// whose text names one of three types.
							xmlReader.Read();
							while(xmlReader.Name != "SnippetTypes" && xmlReader.NodeType != XmlNodeType.EndElement)
							{
								if(xmlReader.Name != "SnippetType")
									throw new ArgumentException(XML_SnippetTypes_Error, xmlReader.Name);
								//reading <SnippetType>
								switch(xmlReader.ReadElementString())
								{
									case "Expansion":
										// The value of an assignment expression is the assigned
										// value, so Add receives the SnippetType value itself.
										_types.Add(new CodeSnippetType().SnippetType = SnippetType.Expansion);
									break;
									case "SurroundsWith":
										_types.Add(new CodeSnippetType().SnippetType = SnippetType.SurroundsWith);
									break;
									case "Refactoring":
										_types.Add(new CodeSnippetType().SnippetType = SnippetType.Refactoring);
									break;
									default:
										throw new ArgumentException(XML_SnippetType, xmlReader.ReadElementString());
								}
							}
							// Steps past the SnippetTypes end tag.
							xmlReader.Read();
						break;
						
						//reading <Icon>
						case "Icon":
							// Icon may contain only Large and Small; their text goes through
							// Convert.ToInt32, so non-numeric text throws and the outer catch
							// handles it.
							xmlReader.Read();
							while(xmlReader.Name != "Icon" && xmlReader.NodeType != XmlNodeType.EndElement)
							{
								switch(xmlReader.Name)
								{
									case "Large":
										_largeImgIndex = Convert.ToInt32(xmlReader.ReadElementString());
									break;
									case "Small":
										_smallImageIndex = Convert.ToInt32(xmlReader.ReadElementString());
									break;
									default:
										throw new ArgumentException(XML_SnippetTypes_Error, xmlReader.Name);
								}
							}
							// Steps past the Icon end tag.
							xmlReader.Read();
						break;
						default:
							// Any other Header child aborts the whole load.
							throw new ArgumentException(XML_Header_Format,xmlReader.Name);
					}
					else
						xmlReader.Read();
				}
			
				// Steps past the Header end tag onto the element that follows it.
				xmlReader.Read();
				
				// Set before the header-only return, so the header counts as loaded even if
				// reading the body later fails.
				_headerLoadedAndValid = true;
				
				if(headerOnly) return;
				
				//reading <Snippet>
				if(xmlReader.Name != "Snippet")
					throw new ArgumentException(XML_Snippet);
				// Snippet may hold Declarations and then Code; Code has to come last, because the
				// loop ends on Code's end tag.
				xmlReader.Read();
				//reading <Snippet>'s subelements:		
				// <Declarations>
				// <Code>
				
				while(xmlReader.Name != "Snippet" && xmlReader.NodeType != XmlNodeType.EndElement)
				{
					switch(xmlReader.Name)
					{
						//reading <Declarations>
						case "Declarations":
							// Re-reading replaces earlier declarations: the list is cleared and
							// one empty declaration is added to collect the literals.
							xmlReader.Read();
							if(_declarations.Count!=0)
								_declarations.Clear();
							_declarations.AddDeclaration();	
							while(xmlReader.Name != "Declarations" && xmlReader.NodeType != XmlNodeType.EndElement)
							{
								//reading <Literal>
								if(xmlReader.Name == "Literal")
								{
									CodeTemplateParameter parameter = 
										new CodeTemplateParameter();
									
									// Editable defaults to true when the Literal has no
									// attributes; otherwise Convert.ToBoolean of a missing
									// Editable attribute (null) yields false.
									if(!xmlReader.HasAttributes)
										parameter.Editable = true;
									else
										parameter.Editable = 
											Convert.ToBoolean(
														xmlReader.GetAttribute("Editable"));
									xmlReader.Read();	
									
									// Each child of the Literal is read with ReadElementString,
									// which advances the reader, until the Literal end tag.
									while((xmlReader.Name != "Literal" && 
										      xmlReader.NodeType != XmlNodeType.EndElement)
										      || xmlReader.EOF)
									{
										switch(xmlReader.Name)
										{	
											case "ID":
												parameter.ID = xmlReader.ReadElementString();
											break;
											case "Type":
												parameter.Type = xmlReader.ReadElementString();
											break;
											case "ToolTip":
												parameter.ToolTip = xmlReader.ReadElementString();
											break;
											case "Default":
												parameter.Default = xmlReader.ReadElementString();
											break;
											case "Function":
												parameter.Function = xmlReader.ReadElementString();
											break;
											default:
												throw new ArgumentException(XML_Literal,xmlReader.Name);
										}
									}
									// The literal is added only once its end tag is reached, with
									// whichever of ID, Type, ToolTip, Default and Function were
									// present.
									_declarations[0].Literals.Add(parameter);
								}	else
									throw new ArgumentException(XML_No_Literal);
								// Steps past the Literal end tag to the next Literal or to the
								// Declarations end tag.
								xmlReader.Read();
							}
							// Steps past the Declarations end tag, normally onto the Code element.
							xmlReader.Read();
						break;
						//reading <Code>
						case "Code":

							// Code needs a Language attribute equal to the Language property,
							// ignoring case, for example "sql (jallarel)".
							if(!xmlReader.HasAttributes)
								throw new ArgumentException(XML_Language);
							
							if(String.Compare(xmlReader.GetAttribute("Language"), Language, true) != 0)
								throw new ArgumentException(XML_Language_Bad, 
															xmlReader.GetAttribute("Language").ToLower());
							// Reads into the Code element; MoveToContent lands on its text or
							// CDATA node, whose Value is the raw code, and Read then stops on the
							// Code end tag.
							xmlReader.Read();
							xmlReader.MoveToContent();
							_code = xmlReader.Value;
							xmlReader.Read();
						break;
						default:
							throw new ArgumentException(XML_Snippet_Format,xmlReader.Name);
					}
				}
				// Steps past the Code end tag, then ReadEndElement consumes the Snippet and
				// CodeSnippet end tags and throws XmlException if either is missing.
				xmlReader.Read();
				xmlReader.ReadEndElement();
				xmlReader.ReadEndElement();
				//Required elements check
				if( _format == null || _code == null || _title == null || 
					_format == "" || _code == "" || _title == "" )
						throw new ArgumentException(XML_Required);
				
				// ID exitance in literals check
				if(_declarations.Count>0)
					for(int i = 0; i<_declarations[0].Literals.Count; i++)
					{
						// Every literal needs an ID; a missing Type, Default or other field is
						// allowed.
						if(_declarations[0].Literals[i].ID == null)
							throw new ArgumentException(XML_ID);
					}
					
				// Set only after every check passes, so a failed load is tried again on the next
				// call.
				_codeLoaded = true;
			
			}
			catch (Exception ex)
			{
				// On any failure the code is emptied and IsValid becomes false, and the cache
				// flags set so far stay as they were.
				_code = "";
				_isError = true;
				string str = ex.Message;
				if (ex is ArgumentException && ((ArgumentException)ex).ParamName != null)
					str += " " + ((ArgumentException)ex).ParamName;
					
				Tracer.WriteException(ex);
			}
			finally
			{
				// Closes the reader whether the load succeeded, returned early after the header,
				// or threw.
				if(xmlReader!=null)
					xmlReader.Close();
			}
		}
		
		/// <summary>
		/// Writes the template in the layout Load reads, with a CDATA code block; it checks the
		/// required data first, traces any exception and then rethrows it.
		/// </summary>
		private void Save(string fileName)
		{
			XmlTextWriter xmlWriter = null;
			try
			{			
				if( _format == null || _code == null || _title == null || 
					_format == "" || _code == "" || _title == "" )
				throw new ArgumentException(XML_Data_Save);
				
				// ID exitance in literals check
				if(_declarations.Count>0)
					for(int i = 0; i<_declarations[0].Literals.Count; i++)
					{
						if(_declarations[0].Literals[i].ID == null)
							throw new ArgumentException(XML_NO_ID);
					}
			
				// Open the stream and write it back.
				xmlWriter = new XmlTextWriter(fileName, Encoding.UTF8);
				// Indented output keeps the saved file readable.
				xmlWriter.Formatting = Formatting.Indented;
	
				// start writing ...
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("CodeSnippets");
				xmlWriter.WriteAttributeString("xmlns", "http://schemas.microsoft.com/VisualStudio/2005/CodeSnippet");
					// open <CodeSnippet>
					xmlWriter.WriteStartElement("CodeSnippet");
						// Format is known to be non-empty here because of the check above.
						xmlWriter.WriteAttributeString("Format", Format);

						// Header
						xmlWriter.WriteStartElement("Header");
							// Title
							xmlWriter.WriteElementString("Title",Title);
							// Shortcut
							if(Shortcut != null)
								xmlWriter.WriteElementString("Shortcut",Shortcut);
							// Description 
							if(Description != null)
								xmlWriter.WriteElementString("Description",Description);
							// Author
							if(Author != null)
								xmlWriter.WriteElementString("Author",Author);
							// HelpURL
							if(HelpUrl != null)
									xmlWriter.WriteElementString("HelpUrl",HelpUrl);
							// SnippetTypes
							if(_types.Count>0)
							{
								xmlWriter.WriteStartElement("SnippetTypes");
								foreach(CodeSnippetType type in _types)
								{
									if(type.SnippetType == SnippetType.Expansion)
										xmlWriter.WriteElementString("SnippetType","Expansion");
									if(type.SnippetType == SnippetType.Refactoring)
										xmlWriter.WriteElementString("SnippetType","Refactoring");
									if(type.SnippetType == SnippetType.SurroundsWith)
										xmlWriter.WriteElementString("SnippetType","SurroundsWith");
								}
								xmlWriter.WriteEndElement();
							}
							
							// Both indices must be set, because Load only fills them from an Icon
							// element.
							if(_largeImgIndex != -1 && _smallImageIndex != -1)
							{
								xmlWriter.WriteStartElement("Icon");
								xmlWriter.WriteElementString("Large", _largeImgIndex.ToString());
								xmlWriter.WriteElementString("Small", _smallImageIndex.ToString());
								xmlWriter.WriteEndElement();
							}

						xmlWriter.WriteEndElement();
					//---------------------	
						xmlWriter.WriteStartElement("Snippet");
							{
								//CodeParameterCollection
								if(_declarations.Count>0 && _declarations[0].Literals.Count>0)
								{
									// Literals of the first declaration are written in their
									// stored order.
									CodeTemplateParameterCollection literals = 
										(CodeTemplateParameterCollection)_declarations[0];
									xmlWriter.WriteStartElement("Declarations");
										for(int i = 0; i<literals.Count; i++)
										{
											xmlWriter.WriteStartElement("Literal");
												// Editable is written only when it is false; Load
												// treats a Literal with no attributes as editable,
												// so the value comes back the same.
												if(!literals[i].Editable)
													xmlWriter.WriteAttributeString("Editable","false");
												xmlWriter.WriteElementString("ID",literals[i].ID);
													if(literals[i].Default != null)
												xmlWriter.WriteElementString("Default",literals[i].Default);
													if(literals[i].ToolTip != null)
												xmlWriter.WriteElementString("ToolTip",literals[i].ToolTip);
													if(((CodeTemplateParameter)literals[i]).Type != null)
												xmlWriter.WriteElementString("Type",((CodeTemplateParameter)literals[i]).Type);
													if(literals[i].Function != null)
												xmlWriter.WriteElementString("Function",
																			 literals[i].Function);
											xmlWriter.WriteEndElement();
										}
									xmlWriter.WriteEndElement();
								}
								
								// code					
								xmlWriter.WriteStartElement("Code");
									xmlWriter.WriteAttributeString("Language", Language);
									// CDATA keeps SQL containing "<" or "&" unescaped, and Load
									// reads it back through the node's Value.
									xmlWriter.WriteCData(_code);						
								xmlWriter.WriteEndElement();
							}
						xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();

				//finish writing
				xmlWriter.WriteEndDocument();
			}
			catch(Exception ex)
			{
				Tracer.WriteException(ex);
				throw;
			}
			finally
			{	
				if(xmlWriter!=null)
				{
					// Flushing before Close makes sure buffered output reaches the file even when
					// an exception left elements open.
					xmlWriter.Flush();
					xmlWriter.Close();
				}
			}	
		}
		
		// ICodeSnippet implementation.
		public int CompareTo(object obj)
		{
			// Gives no ordering: 0 only for the same instance and 1 for anything else, including
			// null.
			if(obj != this) { return 1; } else { return 0; }
		}
		
		/// <summary>
		/// Empty, so assigning through the Header setter changes nothing.
		/// </summary>
		public void Assign(QWhale.Syntax.ICodeSnippetHeader source)
		{
		}

		[Browsable(false)]
		public QWhale.Syntax.ICodeSnippetHeader Header
		{
			get { return this; }
			set { Assign(value); }
		}
		
		[Browsable(false)]
		public QWhale.Syntax.ICodeSnippetTypes Types
		{
			get { return _types; }
		}

		[Browsable(false)]
		public QWhale.Syntax.ICodeSnippetDeclarations Declarations
		{
			get { return _declarations; }
		}
		
		/// <summary>
		/// Imports and references are not supported and are reported as null.
		/// </summary>
		[Browsable(false)]
		public QWhale.Syntax.ICodeSnippetImports Imports
		{
			get { return null; }
		}

		[Browsable(false)]
		public QWhale.Syntax.ICodeSnippetReferences References
		{
			get { return null; }
		}

		[Browsable(false)]
		QWhale.Syntax.ICodeSnippetCode QWhale.Syntax.ICodeSnippet.Code
		{
			get { return this; }
			set { }
		}

		[Browsable(false)]
		public int ImageIndex
		{
			// Every template shows the same 16x16 snippet icon from the shared image repository;
			// the setter ignores values.
			get { return ServiceManager.ImageRepository.GetImageIndex( ImageEnum.CodeSnippetIcon16x16 ); }
			set { }
		}

		[Browsable(false)]
		public object CustomData
		{
			get { return null; }
			set { }
		}

		[Browsable(false)]
		QWhale.Syntax.ICodeSnippets QWhale.Syntax.ICodeSnippet.Parent
		{
			get { return null; }
			set { }
		}
		
		// ICodeSnippetCode implementation.
		public void Assign(QWhale.Syntax.ICodeSnippetCode source)
		{
		}

		[Browsable(false)]
		public string Delimiter
		{
			get { return QWhale.Syntax.SyntaxConsts.DefaultSnippetDelimiter; }
			set { }
		}

		[Browsable(false)]
		public string Kind
		{
			get { return null; }
			set { }
		}

		[Browsable(false)]
		public string Language
		{
			// Fixed language name: Load rejects Code elements with any other Language, and Save
			// always writes this value.
			get { return "SQL (JallaRel)"; }
			set { }
		}

		[Browsable(false)]
		public QWhale.Syntax.ICodeSnippetMembers Members
		{
			get { return null; }
		}
		
		// ICodeSnippetMember implementation.
		[Browsable(false)]
		QWhale.Syntax.ICodeSnippets QWhale.Syntax.ICodeSnippetMember.Snippets
		{
			get { return null; }
		}

		[Browsable(false)]
		string QWhale.Syntax.ICodeSnippetMember.Name
		{
			// The editor sees the template's title as its member name.
			get { return Title; }
			set { }
		}
		
		[Browsable(false)]
		QWhale.Syntax.ICodeSnippetMembers QWhale.Syntax.ICodeSnippetMember.Parent
		{
			get { return null; }
			set { }
		}

		// ICodeSnippet implementation.
		[Browsable(false)]
		public string EditPath
		{
			// Always a single space, never a real path.
			get { return " "; }
		}
		
		[Browsable(false)]
		public QWhale.Syntax.ICodeSnippetsProvider SnippetsAndMembers
		{
			get { return null; }
		}
	}	// end class CodeTemplate

	/// <summary>
	/// One Literal from a Declarations block: its ID, default value, type, tooltip, function and
	/// whether it can be edited.
	/// </summary>
	internal class CodeTemplateParameter: QWhale.Syntax.ICodeSnippetLiteral
	{
		private string _id;
		private string _default;
		private string _type;
		private string _toolTip;
		private string _function;
		
		public string ID
		{
			get { return _id; }
			set { _id = value; }
		}
		
		public string Default
		{
			get { return _default; }
			set { _default = value; }
		}
		
		public string Type
		{
			get { return _type; }
			set { _type = value; }
		}
		
		public string ToolTip
		{
			get { return _toolTip; }
			set { _toolTip = value; }
		}
		
		public string Function
		{
			get { return _function; }
			set { _function = value; }
		}
		
		/// <summary>
		/// Defaults to true, the same default Load gives a Literal that has no attributes.
		/// </summary>
		bool _editable = true;
		public bool Editable
		{
			get { return _editable; }
			set { _editable = value; }
		}
	}
}
