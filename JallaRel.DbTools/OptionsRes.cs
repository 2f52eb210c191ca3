/*
 * Holds the fixed English captions for the controls of the option pages, one string constant per
 * control, grouped by page through the part of each name before the first underscore. The class
 * has no state and cannot be instantiated, so callers only read the constants. Because these are
 * const fields, each value is compiled into the code that uses it, and a changed text reaches
 * another assembly only once that assembly is rebuilt.
 */
using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Texts of the option pages.
	/// </summary>
	internal sealed class OptionsRes
	{
		/// <summary>
		/// With only this private constructor, and the class sealed, no instance or subclass can be
		/// made, so the class serves purely as a container of constants.
		/// </summary>
		private OptionsRes()
		{
		}

		/// <summary>
		/// Each key joins the page name, the control name and the word Text, and the list is kept
		/// in ordinal order of those keys, so a new entry belongs beside the other entries of its
		/// page.
		/// </summary>
		public const string CodeFormattingGeneralOptions_chkSmartIdentifiersText = "Smart identifiers";
		public const string CodeFormattingGeneralOptions_chkSmartKeywordsText = "Smart keywords";
		public const string CodeFormattingGeneralOptions_lbIdentifierCaseText = "Identifier case:";
		public const string CodeFormattingGeneralOptions_lbKeywordCaseText = "Keyword case:";
		/// <summary>
		/// The text "Settings" recurs under a separate key for each page, so rewording one page's
		/// heading leaves the other pages unchanged.
		/// </summary>
		public const string CodeFormattingGeneralOptions_lbSettingsText = "Settings";
		public const string CodeFormattingGeneralOptions_lbSmartFormattingText = "Smart formatting:";
		public const string DataEditorColorsOptions_label17Text = "Colors";
		/// <summary>
		/// Captions that label an input carry their trailing colon inside the constant, so code
		/// that shows them must not add another one; headings and check box texts have none.
		/// </summary>
		public const string DataEditorColorsOptions_lbBackColorText = "Back color:";
		public const string DataEditorColorsOptions_lbForeColorText = "Fore color:";
		/// <summary>
		/// A sample string rather than a caption: it holds upper- and lower-case letter pairs and
		/// all ten digits, so both letters and figures can be seen in a chosen style.
		/// </summary>
		public const string DataEditorColorsOptions_lbItemSampleText = "AaBbCcXxYyZz 0123456789";
		public const string DataEditorColorsOptions_lbSampleTextText = "Sample:";
		public const string DataEditorColorsOptions_lbStyleText = "Style:";
		/// <summary>
		/// Captions of the data editor's date format page: one heading and the labels of three
		/// inputs.
		/// </summary>
		public const string DataEditorFormatOptions_lbDateFormatSettingsText = "Date format settings:";
		public const string DataEditorFormatOptions_lbEditFormatText = "Edit format:";
		public const string DataEditorFormatOptions_lbPredefinedFormatsText = "Predefined formats:";
		public const string DataEditorFormatOptions_lbTestInputText = "Test input:";
		/// <summary>
		/// Check box texts are whole phrases, while the two labels that follow them in this group
		/// end in a colon because each stands before a control.
		/// </summary>
		public const string DataEditorGeneralOptions_chkActivateDataText = "Activate the data window after execution";
		public const string DataEditorGeneralOptions_chkAutoSearchModeText = "Auto search mode";
		public const string DataEditorGeneralOptions_chkBestFitColumnsText = "Best fit columns";
		public const string DataEditorGeneralOptions_chkCachedModeText = "Cached updates mode";
		public const string DataEditorGeneralOptions_chkRedirectDataText = "Redirect results to the data window";
		public const string DataEditorGeneralOptions_chkShowDataViewText = "Show data view in SQL editor";
		public const string DataEditorGeneralOptions_chkShowTableDataViewText = "Show data view in table editor";
		public const string DataEditorGeneralOptions_chkUsePaginalModeText = "Use paginal mode";
		public const string DataEditorGeneralOptions_lbDataViewText = "Data view:";
		public const string DataEditorGeneralOptions_lbPageSizeText = "Page size:";
		public const string DataEditorGeneralOptions_lbSettingsText = "Settings";
		/// <summary>
		/// Print page texts: eight check box captions, followed by three headings whose keys do not
		/// state their text, so the wording must be read from the values.
		/// </summary>
		public const string DataEditorPrintOptions_chkAutoWidthText = "Auto width";
		public const string DataEditorPrintOptions_chkPrintCaptionsText = "Print card captions";
		public const string DataEditorPrintOptions_chkPrintEmptyFiledsText = "Print empty fields";
		public const string DataEditorPrintOptions_chkPrintFooterText = "Print footer";
		public const string DataEditorPrintOptions_chkPrintHeaderText = "Print header";
		public const string DataEditorPrintOptions_chkPrintHorLinesText = "Print horizontal lines";
		public const string DataEditorPrintOptions_chkPrintSelectedCardsText = "Print selected cards only";
		public const string DataEditorPrintOptions_chkPrintVertLinesText = "Print vertical lines";
		public const string DataEditorPrintOptions_label17Text = "Grid";
		public const string DataEditorPrintOptions_label1Text = "Layout";
		public const string DataEditorPrintOptions_label3Text = "Cards";
		/// <summary>
		/// "Open object editor" appears under two keys, one per group of double-click choices, so
		/// each group's choice can be reworded on its own.
		/// </summary>
		public const string DbExplorerGeneralOptions_chkShowColumnDetailsText = "Show column details";
		public const string DbExplorerGeneralOptions_gbProcedureFunctionText = "Procedures and functions";
		public const string DbExplorerGeneralOptions_gbTableViewText = "Tables and views";
		public const string DbExplorerGeneralOptions_lbDefaultActionText = "Default double-click action";
		public const string DbExplorerGeneralOptions_lbSettingsText = "Settings";
		public const string DbExplorerGeneralOptions_rbProcedureFunctionExecuteText = "Execute";
		public const string DbExplorerGeneralOptions_rbProcedureFunctionOpenObjectEditorText = "Open object editor";
		public const string DbExplorerGeneralOptions_rbTableViewOpenObjectEditorText = "Open object editor";
		public const string DbExplorerGeneralOptions_rbTableViewRetrieveDataText = "Retrieve data";
		/// <summary>
		/// Environment pages begin here; each of them keeps its own "Settings" heading key.
		/// </summary>
		public const string EnvGeneralOptions_chkPinDocumentsByDefaultText = "Pin documents by default";
		public const string EnvGeneralOptions_chkPinDocumentsDbSourceObjectText = "Pin documents of database source objects";
		public const string EnvGeneralOptions_chkStopOnErrorText = "Stop on error";
		public const string EnvGeneralOptions_label6Text = "Settings";
		public const string EnvHelpOptions_cbDynamicHelpEnabledText = "Enable dynamic help";
		public const string EnvHelpOptions_lbSettingsText = "Settings";
		/// <summary>
		/// The output page splits into check boxes for what the SQL log records and one for showing
		/// event times.
		/// </summary>
		public const string EnvOutputOptions_chkInternalOperationsText = "Internal operations";
		public const string EnvOutputOptions_chkSchemaObjectsText = "Schema objects";
		public const string EnvOutputOptions_chkShowEventTimeText = "Show event time";
		public const string EnvOutputOptions_chkSqlDocumentText = "SQL document";
		public const string EnvOutputOptions_chkTextDataViewText = "Text data view";
		public const string EnvOutputOptions_lbSettingsText = "Settings";
		public const string EnvOutputOptions_lbSqlLogText = "SQL log:";
		/// <summary>
		/// Shortcut page: three button captions, then labels that each end in a colon.
		/// </summary>
		public const string EnvShortcutOptions_btAssignText = "Assign";
		public const string EnvShortcutOptions_btRemoveText = "Remove";
		public const string EnvShortcutOptions_btResetText = "Reset";
		public const string EnvShortcutOptions_lbCommandSearchText = "Show commands containing:";
		public const string EnvShortcutOptions_lbContextText = "Use new shortcut in:";
		public const string EnvShortcutOptions_lbSchemeTextText = "Keyboard mapping scheme:";
		public const string EnvShortcutOptions_lbSelectedText = "Shortcuts for selected command:";
		public const string EnvShortcutOptions_lbShortCutText = "Press shortcut keys:";
		public const string EnvShortcutOptions_lbUsedByText = "Shortcut currently used by:";
		public const string GenerateDdlGeneralOptions_lbSettingsText = "Settings";
		/// <summary>
		/// This key has no control part, unlike its neighbours: it is the caption of the value
		/// editor itself, followed by the texts of its two buttons.
		/// </summary>
		public const string OptionValueEditor_Text = "Edit Value";
		public const string OptionValueEditor_btCancelText = "Cancel";
		public const string OptionValueEditor_btOkText = "OK";
		/// <summary>
		/// The whole text of the path selection button is an ellipsis; the label beside it names
		/// the location being chosen.
		/// </summary>
		public const string ProjectOptions_btSelectPathText = "...";
		public const string ProjectOptions_lbLocationText = "Default projects location:";
		public const string ProjectOptions_lbSettings1Text = "Settings";
		public const string TextEditorCompletionOptions_chkBreakLineText = "Break line after commit";
		public const string TextEditorCompletionOptions_chkLoadDbCompletionsText = "Load database object completions";
		public const string TextEditorCompletionOptions_chkSortColumnsText = "Sort columns";
		public const string TextEditorCompletionOptions_chkSpaceCommitText = "Commit by pressing the space bar";
		public const string TextEditorCompletionOptions_lbInsertOptionsText = "Insert options:";
		public const string TextEditorCompletionOptions_lbSettingsText = "Settings";
		/// <summary>
		/// Font and colors page: the "Sample:" caption and the sample string have separate keys,
		/// and this sample has letters only, unlike the data editor's sample with digits.
		/// </summary>
		public const string TextEditorFontColorsOptions_btDefaultsText = "Defaults";
		public const string TextEditorFontColorsOptions_chkBoldText = "Bold";
		public const string TextEditorFontColorsOptions_chkItalicText = "Italic";
		public const string TextEditorFontColorsOptions_lbBackColorText = "Back color:";
		public const string TextEditorFontColorsOptions_lbDisplayItemsText = "Display items:";
		public const string TextEditorFontColorsOptions_lbFontNameText = "Font name:";
		public const string TextEditorFontColorsOptions_lbFontSampleSignatureText = "Sample:";
		public const string TextEditorFontColorsOptions_lbFontSampleText = "AaBbCcXxYyZz";
		public const string TextEditorFontColorsOptions_lbFontSizeText = "Font size:";
		public const string TextEditorFontColorsOptions_lbForeColorText = "Fore color:";
		/// <summary>
		/// Text editor format page: three check boxes, then the labels of their two groups.
		/// </summary>
		public const string TextEditorFormatOptions_cbCollapseRegionsOnOpenText = "Collapse regions when files open";
		public const string TextEditorFormatOptions_cbHighlightSelectsText = "Highlight SELECT statements";
		public const string TextEditorFormatOptions_cbOuliningOnOpenText = "Enter outlining mode when files open";
		public const string TextEditorFormatOptions_lbOutliningText = "Outlining:";
		public const string TextEditorFormatOptions_lbSyntaxText = "Syntax:";
		/// <summary>
		/// General text editor page: check boxes for the display and statement completion groups,
		/// then the group labels.
		/// </summary>
		public const string TextEditorGeneralOptions_chkAutoListText = "Auto list members";
		public const string TextEditorGeneralOptions_chkBracketMatchingText = "Bracket matching";
		public const string TextEditorGeneralOptions_chkCharTypedText = "Show list after the first typed character";
		public const string TextEditorGeneralOptions_chkHScrollText = "Horizontal scroll bar";
		public const string TextEditorGeneralOptions_chkIndicatorMarginText = "Indicator margin";
		public const string TextEditorGeneralOptions_chkLineNumbersText = "Line numbers";
		public const string TextEditorGeneralOptions_chkParameterInfoText = "Parameter info";
		public const string TextEditorGeneralOptions_chkQuickInfoText = "Quick info";
		public const string TextEditorGeneralOptions_chkVScrollText = "Vertical scroll bar";
		public const string TextEditorGeneralOptions_chkVirtualWhitespaceText = "Virtual whitespace";
		public const string TextEditorGeneralOptions_lbDisplayText = "Display:";
		public const string TextEditorGeneralOptions_lbSettingsText = "Settings";
		public const string TextEditorGeneralOptions_lbStatementCompletionText = "Statement completion:";
		/// <summary>
		/// Tabs page: two group headings, then radio button texts for the indenting choice and the
		/// tab handling choice.
		/// </summary>
		public const string TextEditorTabsOptions_label2Text = "Indenting";
		public const string TextEditorTabsOptions_label4Text = "Tabs";
		public const string TextEditorTabsOptions_lbTabSizeText = "Tab size:";
		public const string TextEditorTabsOptions_rbBlockIndentText = "Block indent";
		public const string TextEditorTabsOptions_rbInsertSpacesText = "Insert spaces";
		public const string TextEditorTabsOptions_rbKeepTabsText = "Keep tabs";
		public const string TextEditorTabsOptions_rbNoneIndentText = "None indent";
		public const string TextEditorTabsOptions_rbSmartIndentText = "Smart indent";
	}
}
