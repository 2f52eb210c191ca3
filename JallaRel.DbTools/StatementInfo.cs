/*
 * Holds the outcome of one executed SQL statement and turns it into a status message. Assigning
 * StatementText classifies the statement by its leading keywords through a lexer, picks a status
 * string and resets the per-run results. The executor then sets IsQuery, Records, HasError or
 * UserBreak and brackets its work with StartTiming and FinishTiming. StatusText picks a message
 * from those flags, and ToString adds the timing, the row count and any extra text set by
 * AppendStatusText.
 */
using System;
using System.Text;
using System.Drawing;
using JallaRel.Common;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class StatementInfo
	{
		#region Private Fields

		#region StatementText
		string statementText = "";
		#endregion StatementText

		#region AutoFormatStatementStatus
		/// <summary>
		/// When false, setting StatementText keeps the previous status text instead of classifying
		/// the new statement.
		/// </summary>
		bool autoFormat = true;
		#endregion AutoFormatStatementStatus

		#region StatementStatusText
		string statementStatusText = "";
		#endregion StatementStatusText

		#region AdditionalInfoText
		string additionalInfoText = "";
		#endregion AdditionalInfoText

		#region Timing
		private long startTime;
		#endregion Timing

		#region SimpleQuery
		bool simpleQuery = true;
		#endregion

		#region Misc
		bool isDmlStatement = false;
		bool isQuery = false;
		double executeTime = 0;
		double fetchTime = 0;
		int records = 0;
		bool hasError = false;
		bool userBreak = false;
		Point scriptPosition;
		int sqlStatementIndex;
		SqlStatement sqlStatement;
		#endregion Misc

		#endregion Private Fields

		#region Public Properties
		public string StatementText
		{
			get
			{
				return statementText;
			}
			set
			{
				// Setting the same text again does nothing, so the results of the current run are
				// kept; any change resets the per-run fields below.
				if(statementText != value)
				{
					statementText = value;
					if(statementText != "")
					{
						// With auto-format off the old status text stays, and the DML test below
						// is then made against that old text.
						if(autoFormat)
							statementStatusText = GetStatusText();
						// Only the insert, update and delete messages count as DML; StatusText
						// uses this to fill in the row count.
						isDmlStatement = statementStatusText == SR.StatementInfo_InsertSucceeded || 
							statementStatusText == SR.StatementInfo_UpdateSucceeded || 
							statementStatusText == SR.StatementInfo_DeleteSucceeded;
					}
					else
					{
						statementStatusText = "";
						isDmlStatement = false;
					}
					isQuery = false;
					executeTime = 0;
					fetchTime = 0;
					records = 0;
					userBreak = false;
					hasError = false;
					// ScriptPosition and SqlStatement are not reset here.
					sqlStatementIndex = 0;
				}
			}
		}

		public bool AutoFormatStatementStatus
		{
			get
			{
				return autoFormat;
			}
			set
			{
				autoFormat = value;
			}
		}

		public Point ScriptPosition
		{
			get
			{
				return scriptPosition;
			}
			set
			{
				scriptPosition = value;
			}
		}

		public SqlStatement SqlStatement
		{
			get
			{
				return sqlStatement;
			}
			set
			{
				sqlStatement = value;
				// A new statement object discards extra text that AppendStatusText set for the
				// previous one.
				additionalInfoText = "";
			}
		}

		public int SqlStatementIndex
		{
			get
			{
				return sqlStatementIndex;
			}
			set
			{
				sqlStatementIndex = value;
			}
		}

		public bool SimpleQuery
		{
			get
			{
				return simpleQuery;
			}
			set
			{
				simpleQuery = value;
			}
		}
		#endregion 
		
		#region Public Properties
		/// <summary>
		/// Checks in priority order: user break, error, open query, classified status text, then a
		/// generic DML or success message.
		/// </summary>
		public string StatusText
		{
			get
			{
				if(userBreak)
					return SR.StatementInfo_UserBreak;
				if(hasError)
					return SR.StatementInfo_ExecuteFailed;
				if(isQuery)
					return SR.StatementInfo_QueryOpened;
				if(statementStatusText != "")
				{
					if(isDmlStatement)
					{
						// For DML the status text is a format string taking the record count and a
						// row word; records 1 gives the singular word, and records 0 or 5 give the
						// plural.
						string rows = (records == 1) ? SR.StatementInfo_Row : SR.StatementInfo_Rows;
						return string.Format(statementStatusText, records, rows);
					}
					else 
						return statementStatusText;
				}
				if(isDmlStatement)
					return SR.StatementInfo_DmlSucceded;
				else
					return SR.StatementInfo_StatementSucceded;
			}
		}

		public bool HasError
		{
			get
			{
				return hasError;
			}
			set
			{
				hasError = value;
			}
		}

		public bool IsQuery
		{
			get
			{
				return isQuery;
			}
			set
			{
				isQuery = value;
			}
		}

		public double ExecuteTime
		{
			get
			{
				return executeTime;
			}
		}

		public double FetchTime
		{
			get
			{
				return fetchTime;
			}
		}

		public int Records
		{
			get
			{
				return records;
			}
			set
			{
				records = value;
			}
		}

		public bool UserBreak
		{
			get
			{
				return userBreak;
			}
			set
			{
				userBreak = value;
			}
		}
		#endregion 

		#region Public Methods

		public void StartTiming()
		{
			// The value from MiscUtils is kept until FinishTiming turns it into an elapsed value.
			startTime = MiscUtils.StartTiming();
		}

		public void FinishTiming(TimingMode mode)
		{
			// Rounded to three decimals, so ToString prints anything under 0.001 as unknown; modes
			// other than Execute and Fetch discard the measurement.
			double finishTime = Math.Round(MiscUtils.FinishTiming(startTime), 3);
			switch(mode)
			{
				case TimingMode.Execute:
					executeTime = finishTime; break;
				case TimingMode.Fetch:
					fetchTime = finishTime; break;
			}
		}

		public void AppendStatusText(string text)
		{
			// Replaces, rather than adds to, any earlier extra text; ToString prints it after the
			// execute time for statements that are not queries.
			additionalInfoText = text;
		}

		public override string ToString()
		{
			StringBuilder info = new StringBuilder(256);
			info.Append(StatusText);
			info.Append(' ');
			if(isQuery)
			{
				// The total is execute plus fetch time, and each of the three values prints as
				// unknown when below 0.001, so a fetch time of 0 shows as unknown while the total
				// can still show a number.
				double d = executeTime + fetchTime;
				info.AppendFormat(SR.StatementInfo_QueryTime, 
					(d < 0.001) ? SR.StatementInfo_UnknownTime : (object)d,
					(executeTime < 0.001) ? SR.StatementInfo_UnknownTime : (object)executeTime,
					(fetchTime < 0.001) ? SR.StatementInfo_UnknownTime : (object)fetchTime);
				// The record count is appended only when it is not negative, on a new line after
				// the times.
				if(records >= 0)
				{
					info.Append("\r\n");
					info.AppendFormat(SR.StatementInfo_RecordsSelected, records);
				}
			}
			else
			{
				info.AppendFormat(SR.StatementInfo_ExecuteTime, (executeTime < 0.001) ? SR.StatementInfo_UnknownTime : (object)executeTime);
				info.Append(additionalInfoText);
			}
			return info.ToString();
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Reads the first token with Oracle lexing rules and maps the leading keywords to a status
		/// message. An empty string means no specific message, and StatusText then falls back to a
		/// generic one. A first token that is not a keyword also gives an empty string.
		/// </summary>
		private string GetStatusText()
		{
			Lexer lexer = new Lexer(statementText, LexerBehavior.Oracle);
			Token token = lexer.GetNextToken();
			if(token.Type == TokenType.Keyword)
			{
				Token token2;

				string keyword = token.Value.ToString();
				if(keyword == "SELECT")
					return SR.StatementInfo_QueryOpened;
				else if(keyword == "INSERT")
					return SR.StatementInfo_InsertSucceeded;
				else if(keyword == "UPDATE")
					return SR.StatementInfo_UpdateSucceeded;
				else if(keyword == "DELETE")
					return SR.StatementInfo_DeleteSucceeded;
				else if(keyword == "CREATE")
				{
					token2 = lexer.GetNextToken();
					if(token2.Type == TokenType.Keyword)
					{
						keyword = token2.Value.ToString();
						// For CREATE OR REPLACE, the token after REPLACE becomes the keyword
						// without a keyword-type check, so CREATE OR REPLACE PACKAGE BODY p yields
						// the package-body message; CREATE OR followed by anything else yields an
						// empty string.
						if(keyword == "OR")
						{
							token2 = lexer.GetNextToken();
							if(token2.Value.ToString() == "REPLACE")
								keyword = lexer.GetNextToken().Value.ToString();
							else
								return "";
						}
						// Known object kinds get their own message; any other keyword after CREATE
						// gets the generic object-created message.
						if(keyword == "TABLE")
							return SR.StatementInfo_TableCreated;
						else if(keyword == "INDEX")
							return SR.StatementInfo_IndexCreated;
						else if(keyword == "VIEW")
							return SR.StatementInfo_ViewCreated;
						else if(keyword == "PROCEDURE")
							return SR.StatementInfo_ProcedureCreated;
						else if(keyword == "FUNCTION")
							return SR.StatementInfo_FunctionCreated;
						else if(keyword == "DATABASE")
							return SR.StatementInfo_DatabaseCreated;
						else if(keyword == "TRIGGER")
							return SR.StatementInfo_TriggerCreated;
						else if(keyword == "TYPE")
						{
							// One more token decides between type and type body, as in CREATE TYPE
							// BODY t.
							if(lexer.GetNextToken().Value.ToString() == "BODY")
								return SR.StatementInfo_TypeBodyCreated;
							else
								return SR.StatementInfo_TypeCreated;
						}
						else if(keyword == "PACKAGE")
						{
							if(lexer.GetNextToken().Value.ToString() == "BODY")
								return SR.StatementInfo_PackageBodyCreated;
							else
								return SR.StatementInfo_PackageCreated;
						}
						else
							return SR.StatementInfo_ObjectCreated;
					}
					else
						return "";
				}
				else if(token.Value.ToString() == "ALTER")
				{
					token2 = lexer.GetNextToken();
					if(token2.Type == TokenType.Keyword)
					{
						keyword = token2.Value.ToString();
						// Object kinds not listed here fall back to a generic altered message.
						if(keyword == "TABLE")
							return SR.StatementInfo_TableAltered;
						else if(keyword == "VIEW")
							return SR.StatementInfo_ViewAltered;
						else if(keyword == "PROCEDURE")
							return SR.StatementInfo_ProcedureAltered;
						else if(keyword == "FUNCTION")
							return SR.StatementInfo_FunctionAltered;
						else
							return SR.StatementInfo_ObjectAltered;
					}
					else
						return "";
				}
				else if(keyword == "DROP")
				{
					token2 = lexer.GetNextToken();
					if(token2.Type == TokenType.Keyword)
					{
						keyword = token2.Value.ToString();
						if(keyword == "TABLE")
							return SR.StatementInfo_TableDropped;
						else if(keyword == "VIEW")
							return SR.StatementInfo_ViewDropped;
						else if(keyword == "PROCEDURE")
							return SR.StatementInfo_ProcedureDropped;
						else if(keyword == "FUNCTION")
							return SR.StatementInfo_FunctionDropped;
						else if(keyword == "DATABASE")
							return SR.StatementInfo_DatabaseDropped;
						else if(keyword == "TRIGGER")
							return SR.StatementInfo_TriggerDropped;
						else if(keyword == "TYPE")
						{
							if(lexer.GetNextToken().Value.ToString() == "BODY")
								return SR.StatementInfo_TypeBodyDropped;
							else
								return SR.StatementInfo_TypeDropped;
						}
						else if(keyword == "PACKAGE")
						{
							if(lexer.GetNextToken().Value.ToString() == "BODY")
								return SR.StatementInfo_PackageBodyDropped;
							else
								return SR.StatementInfo_PackageDropped;
						}
					}
					// Unlike CREATE and ALTER, DROP of an unlisted kind, or DROP followed by a
					// non-keyword, returns an empty string.
					return "";
				}
				else if(keyword == "GRANT")
					return SR.StatementInfo_GrantSucceeded;
				else if(keyword == "REVOKE")
					return SR.StatementInfo_RevokeSucceeded;
				if(keyword == "CALL")
					return "";
				return "";
			}
			return "";
		}
		#endregion Private Methods
	}
}
