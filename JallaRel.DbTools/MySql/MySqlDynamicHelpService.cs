/*
 * Gives SQL context help from the MySQL server's help tables (help_category, help_topic,
 * help_keyword, help_relation), which it keeps in memory in m_databaseHelp and caches in an XML
 * file under the user's application data folder. UpdateHelp reads the cache header and compares
 * the stored server version with the connection's. When the cache is outdated or unreadable, it
 * pulls the four tables from the server, writes them to the file, drops the in-memory copy and
 * reloads it from that file. GetHelpTopics resolves a keyword through the keyword, relation, topic
 * and category tables. GetShortDescription and ShowDatabaseHelpWindow then read a topic's text for
 * a tooltip-sized summary or for a tool window with highlighted keywords. Several failure paths
 * set m_databaseHelp back to null, so lookups depend on a successful UpdateHelp first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using JallaRel.MySql;


using JallaRel.DbTools;
using JallaRel.DbTools.QueryBuilder;
using JallaRel.DbTools.Utils;

using JallaRel.Common;

namespace JallaRel.DbTools.MySql
{
    /// <summary>
    /// Shared through the static Instance property; the constructor is protected, so outside code
    /// goes through that property.
    /// </summary>
    class MySqlDynamicHelpService : IDatabaseHelpService
    {
        /// <summary>
        /// File name only; GetCacheFileStream combines it with the application data folder and the
        /// configured ConfigFolder.
        /// </summary>
        const string cm_CacheFileName = "DynamicHelp.xml";
        /// <summary>
        /// Used twice: ShowDatabaseHelpWindow writes it as the label before the example text, and
        /// HighlightTextOnContentHelp bolds every token equal to it.
        /// </summary>
        const string cm_ExampleLabel = "Example";
        /// <summary>
        /// Newline threshold for GetShortDescription: a description is shortened only when it has
        /// more than this many newlines.
        /// </summary>
        const int cm_MaxDescriptionStringCount = 8;

        /// <summary>
        /// Created on the first read of Instance and kept for the life of the process.
        /// </summary>
        static MySqlDynamicHelpService instance;

        /// <summary>
        /// Holds the four help tables plus the cache header (server and format version); null means
        /// no help is available until UpdateHelp loads it again.
        /// </summary>
        DynamicHelpServiceCache m_databaseHelp;
        /// <summary>
        /// Sentinel returned by GetHelpTopics when nothing matches; its TopicId of ulong.MaxValue
        /// is how GetShortDescription recognises it and returns null.
        /// </summary>
        HelpTopic m_help_noResults;
        Font m_defaultFont;
        Font m_codeFont;
        Font m_exampleLabelFont;

        public static IDatabaseHelpService Instance
        {
            get
            {
                if (instance == null)
                    instance = new MySqlDynamicHelpService();
                return instance;
            }
        }

        /// <summary>
        /// Only creates the sentinel topic and fonts; no help data is loaded here, so
        /// m_databaseHelp stays null until UpdateHelp runs.
        /// </summary>
        protected MySqlDynamicHelpService()
        {
            m_help_noResults = new HelpTopic();
            m_help_noResults.TopicId = ulong.MaxValue;

            WinUtils.FixFPU();
            m_defaultFont = new Font("Verdana", 8);
            WinUtils.FixFPU();
            m_codeFont = new Font("Verdana", 8);
            WinUtils.FixFPU();
            m_exampleLabelFont = new Font("Verdana", 8, FontStyle.Bold);
        }

        /// <summary>
        /// Looks up the topic and returns its description, cut short when it is long. It returns
        /// null for the sentinel, for unknown ids and for an empty description. Example: a
        /// description with 10 newlines whose first blank line starts at index 40 is cut to its
        /// first 40 characters. With no blank line, it is cut just before the 8th newline.
        /// </summary>
        public string GetShortDescription(HelpTopic topic)
        {
            string description = null;
            
            if (topic.TopicId == ulong.MaxValue)
                return description;

            // The id is boxed as int for the lookup, and Hashtable matches keys by type and value.
            // After a database refresh UpdateHelp reloads from the file, so the keys here are the
            // ints parsed by ReadHelp_Top.
            if (m_databaseHelp.help_topic.ContainsKey((int)topic.TopicId))
            {
                HelpTopicData hlptopic = 
                    (HelpTopicData)m_databaseHelp.help_topic[(int)topic.TopicId];
                if (hlptopic != null)
                {
                    description = hlptopic.Description.ToString();
                    
                    if (description != null && description != string.Empty)
                    {
                        int nNewLines = 0;
                        int nMaxNewLines = -1;
                        int nDoubleNewLines = -1;

                        // Stops one character early so that description[i + 1] stays in range; a
                        // newline in the last position is therefore not counted.
                        for (int i = 0; i < description.Length - 1; i++)
                        {
                            if (description[i] == '\n')
                            {
                                nNewLines++;
                                // Remembers where the 8th newline sits, used as the cut point when
                                // the text has no blank line.
                                if (nNewLines == cm_MaxDescriptionStringCount)
                                    nMaxNewLines = i;
                                // Only the first "\n\n" is kept, so the summary ends at the first
                                // paragraph break.
                                if (description[i + 1] == '\n' && nDoubleNewLines == -1)
                                    nDoubleNewLines = i;
                            }
                        }

                        // Exactly 8 newlines leaves the text whole. A blank line at index 0 fails
                        // the "> 0" test, so the cut falls back to the 8th-newline position.
                        if (nNewLines > cm_MaxDescriptionStringCount)
                        {
                            description = description.Substring(0, nDoubleNewLines > 0 ?
                                nDoubleNewLines : nMaxNewLines);
                        }
                    }
                }
            }
            return description;
        }
        
        /// <summary>
        /// Fills the rich text box of the dynamic help tool window with the topic's description,
        /// followed by the example when there is one, and highlights it. The window is activated
        /// even when the topic has no data, leaving the previous text in place.
        /// </summary>
        public void ShowDatabaseHelpWindow(HelpTopic topic)
        {
            IToolWindow win = ServiceManager.Windows.FindToolWindow(ConfigRes.DynamicHelpWindowId);
            if (win != null)
            {
                RichTextBox editor = (win.HostedControl as DatabaseHelpControl).Editor;
                if (editor != null)
                {
                    // The Hashtable indexer yields null for a missing key, so an unknown topic
                    // skips the text update instead of throwing.
                    HelpTopicData hlptopic = 
                        (HelpTopicData)m_databaseHelp.help_topic[(int)topic.TopicId];
                    if (hlptopic != null && hlptopic.Description != null)
                    {
                        editor.ReadOnly = false;
                        string example = hlptopic.Example.ToString();
                        if (example != null && example != string.Empty)
                        {
                            // Resulting layout is "description\nExample:\nexample"; the label line
                            // is what HighlightTextOnContentHelp later bolds.
                            editor.Text = string.Format("{0}\n{1}:\n{2}",
                                hlptopic.Description.ToString(), cm_ExampleLabel,
                                hlptopic.Example != null ? example : (string.Empty));
                        }
                        else
                            editor.Text = hlptopic.Description.ToString();
                        editor.ReadOnly = true;

                        // The whole text gets the default font first, so only the selections
                        // changed during highlighting differ from it.
                        editor.Font = m_defaultFont;
                        HighlightTextOnContentHelp(editor, hlptopic.Description.ToString().Length - 1);
                    }
                    win.Activate();
                }
            }
        }

        /// <summary>
        /// Runs the SQL lexer over the editor's current text and recolours it in place by selecting
        /// each token's range. Known SQL keywords turn blue; the "Example" label and a leading
        /// "Syntax" word become bold. The SendMessage calls with message 11 are sent with 0 before
        /// the loop and 1 after it, and the control is invalidated at the end.
        /// </summary>
        void HighlightTextOnContentHelp(RichTextBox editor, int nLenght)
        {
            Lexer lexer = new Lexer(editor.Text, LexerBehavior.ParseStrings | LexerBehavior.ParseQuotedIdentifiers);
            Token token = null;
            UnsafeNativeMethods.SendMessage(editor.Handle, 11, 0, 0);
            do
            {
                token = lexer.GetNextToken();
                // Token text is compared directly with the SqlKeywords.Keywords set, so matching
                // follows that collection's own comparison.
                if (SqlKeywords.Keywords.Contains((token.Value).ToString()))
                {
                    editor.SelectionStart = token.StartPosition;
                    editor.SelectionLength = token.EndPosition - token.StartPosition;
                    editor.SelectionColor = Color.Blue;
                }
                // Any token equal to "Example" is bolded, including one that happens to appear
                // inside the description text.
                if ((token.Value).ToString() == cm_ExampleLabel)
                {
                    editor.SelectionStart = token.StartPosition;
                    editor.SelectionLength = token.EndPosition - token.StartPosition;
                    editor.SelectionFont = m_exampleLabelFont;
                }
                // "Syntax" is bolded only at position 0, the start of the description.
                if ((token.Value).ToString() == "Syntax" && token.StartPosition == 0)
                {
                    editor.SelectionStart = token.StartPosition;
                    editor.SelectionLength = token.EndPosition - token.StartPosition;
                    editor.SelectionFont = m_exampleLabelFont;
                }
            } while (token.Type != TokenType.EndOfText);

            // Clears the selection so that no highlighted range is left selected and the caret is
            // at the start.
            editor.SelectionStart = 0;
            editor.SelectionLength = 0;
            UnsafeNativeMethods.SendMessage(editor.Handle, 11, 1, 0);
            editor.Invalidate();
        }

        /// <summary>
        /// Reads the four help tables from the mysql system database into m_databaseHelp, reusing
        /// one DataSet, adapter and command by changing CommandText between queries. It expects
        /// m_databaseHelp to be non-null on entry, which UpdateHelp ensures. It returns true only
        /// after all four tables are loaded. On any exception the cache is set to null.
        /// MySqlExceptions are swallowed and return false, and every other exception is rethrown
        /// after the connection is unlocked.
        /// </summary>
        private bool UpdateHelpFromDatabase(IDataConnectionSupport connectionSupport)
        {

            // The server version is recorded before any query; on failure the whole cache is
            // dropped, so a stale version never survives alone.
            m_databaseHelp.info.ServerVersion = connectionSupport.ServerVersionNumber;

            IDbConnection connection = null;
            IDbCommandWrapper cmd = null;
            bool isFatalError = false;
            bool isExistMySqlDatabase = false;
            bool bResult = false;
            try
            {
                // The help tables live in the mysql system database; when the account cannot see
                // it there is nothing to load: the cache is dropped, as on a failure below, and
                // false is returned.
                string[] databases = connectionSupport.GetDatabaseNames(true);
                foreach (string dbName in databases)
                {
                    if (String.Compare(dbName, "mysql", true) == 0)
                    {
                        isExistMySqlDatabase = true;
                        break;
                    }
                }

                if (!isExistMySqlDatabase)
                {
                    m_databaseHelp = null;
                    return false;
                }

                // Locked here and released in finally; the fatal-error flag tells
                // UnlockIDbConnection how the connection ended.
                connection = connectionSupport.LockIDbConnection();
                DataSet udt = new DataSet();
                IDbDataAdapterWrapper adapter = connectionSupport.CreateDataAdapter();
                cmd = connectionSupport.CreateCommand("SELECT * FROM mysql.help_category");
                cmd.Connection = connection;

                // Existing tables are cleared rather than replaced, so a refresh leaves no stale
                // entries from an older server.
                if (m_databaseHelp.help_category == null)
                    m_databaseHelp.help_category = new Hashtable();
                else
                    m_databaseHelp.help_category.Clear();

                adapter.Fill(udt, "help_category", cmd.ExecuteReader());

                foreach (DataRow row in udt.Tables["help_category"].Rows)
                {
                    // Argument order is name, url, id, parent id, which is the same order
                    // ReadHelp_Cat uses when rebuilding from the file.
                    HelpCategoryData data = new HelpCategoryData(
                        row["name"], row["url"], row["help_category_id"], row["parent_category_id"]);
                    // Keyed by the raw column value; the XML round trip turns these keys into
                    // ints.
                    m_databaseHelp.help_category[row["help_category_id"]] = data;
                }

                cmd.CommandText = "SELECT * FROM mysql.help_topic";
                if (m_databaseHelp.help_topic == null)
                    m_databaseHelp.help_topic = new Hashtable();
                else
                    m_databaseHelp.help_topic.Clear();
                adapter.Fill(udt, "help_topic", cmd.ExecuteReader());
                foreach (DataRow row in udt.Tables["help_topic"].Rows)
                {
                    // Argument order is id, category id, url, name, description, example, matching
                    // the constructor call in ReadHelp_Top.
                    HelpTopicData data = new HelpTopicData(
                        row["help_topic_id"], row["help_category_id"], row["url"],
                        row["name"], row["description"], row["example"]);
                    m_databaseHelp.help_topic[row["help_topic_id"]] = data;
                }

                cmd.CommandText = "SELECT * FROM mysql.help_keyword";
                if (m_databaseHelp.help_keyword == null)
                    m_databaseHelp.help_keyword = new Hashtable();
                else
                    m_databaseHelp.help_keyword.Clear();
                adapter.Fill(udt, "help_keyword", cmd.ExecuteReader());
                foreach (DataRow row in udt.Tables["help_keyword"].Rows)
                {
                    // Maps keyword name to keyword id; GetHelpTopics upper-cases the search word,
                    // so it only finds names stored in upper case.
                    m_databaseHelp.help_keyword[row["name"]] = row["help_keyword_id"];
                }

                cmd.CommandText = "SELECT * FROM mysql.help_relation";
                if (m_databaseHelp.help_relation == null)
                    m_databaseHelp.help_relation = new Hashtable();
                else
                    m_databaseHelp.help_relation.Clear();
                adapter.Fill(udt, "help_relation", cmd.ExecuteReader());
                // Groups topic ids per keyword. Example: rows (5, 10) and (5, 12) give
                // help_relation[5] = [10, 12]. A keyword can therefore lead to several topics.
                foreach (DataRow row in udt.Tables["help_relation"].Rows)
                {
                    object keywordId = row["help_keyword_id"];
                    if (!m_databaseHelp.help_relation.ContainsKey(keywordId))
                    {
                        m_databaseHelp.help_relation[keywordId] =
                            new ArrayList();
                    }
                    ((IList)m_databaseHelp.help_relation[keywordId]).Add(
                        row["help_topic_id"]);
                }

                // Reached only when all four tables were filled without an exception.
                bResult = true;
            }
            catch (Exception ex)
            {
                m_databaseHelp = null;
                if (!(ex is MySqlException))
                    throw;

                // Decides whether the connection is handed back as broken in the finally block.
                isFatalError = connectionSupport.IsFatalError(ex);
            }
            finally
            {
                if (connection != null)
                    connectionSupport.UnlockIDbConnection(connection, isFatalError);

                if (cmd != null)
                    cmd.Dispose();
            }
            return bResult;
        }

        /// <summary>
        /// Picks between the cache file and the server. Help is refreshed from the server when the
        /// cache header is missing, unreadable or in another format, or when the stored server
        /// version is lower than the connection's. Otherwise the file is loaded, but only when the
        /// cache object was just created here. An existing in-memory copy with a current header is
        /// left as it is. Exceptions from writing or loading the file propagate to the caller.
        /// </summary>
        public void UpdateHelp(IDataConnectionSupport connectionSupport)
        {
            bool needUpdateHelp = false;
            bool cacheReadError = false;
            bool cacheEmpty = true;
            if (m_databaseHelp == null)
            {
                m_databaseHelp = new DynamicHelpServiceCache();
                // Despite its name, cacheEmpty ends false only when the cache object is new, which
                // is the signal at the end to load it from the file.
                cacheEmpty = false;
            }

            // ReadCacheInfo returns null for a missing file, missing attributes or a different
            // format version. A DynamicHelpServiceException (no ConfigFolder, or file access
            // failure) is handled the same way, and each of these cases forces a refresh.
            if (m_databaseHelp.info == null)
            {
                try
                {
                    m_databaseHelp.info = ReadCacheInfo();
                }
                catch (DynamicHelpServiceException)
                {
                    m_databaseHelp.info = null;
                }
                if (m_databaseHelp.info == null)
                {
                    m_databaseHelp.info = new DynamicHelpServiceCacheInfo();
                    cacheReadError = true;
                }
            }

            // Example: cached version 50045 and server 50051 means the server has newer help, so
            // the tables are fetched again.
            needUpdateHelp = (m_databaseHelp.info.ServerVersion < connectionSupport.ServerVersionNumber);

            if (needUpdateHelp || cacheReadError)
            {
                // Without an open connection nothing can be fetched, so the help is dropped and
                // lookups return nothing until a later call succeeds.
                if (connectionSupport != null && connectionSupport.IsOpen)
                {
                    // After writing the file, the in-memory copy is discarded and read back.
                    // Lookups then use the int and ulong key types produced by the XML readers.
                    if (UpdateHelpFromDatabase(connectionSupport) && m_databaseHelp != null)
                    {
                        WriteDatabaseHelpCache();
                        m_databaseHelp = null;
                        LoadDatabaseHelp();
                    }
                }
                else
                {
                    m_databaseHelp = null;
                    return;
                }
            }
            else if (!cacheEmpty)
            {
                LoadDatabaseHelp();
            }
        }

        /// <summary>
        /// Returns the topics linked to a keyword, each filled with its id, name and category name.
        /// The result is empty when the help is not fully loaded. It holds only the sentinel when
        /// the help is loaded but nothing matches. Topics whose id or category is not found are
        /// skipped.
        /// </summary>
        public IList GetHelpTopics(string keyword, string context)
        {
            ArrayList help = new ArrayList();
            // All four tables must exist, since the lookup chains keyword to relation to topic to
            // category.
            bool helpIsValid =
                m_databaseHelp != null &&
                m_databaseHelp.help_category != null &&
                m_databaseHelp.help_keyword != null &&
                m_databaseHelp.help_relation != null &&
                m_databaseHelp.help_topic != null;

            if (helpIsValid)
            {
                // Upper-cased to match the keyword names as stored.
                string kw = keyword.ToUpper();
                
                if (m_databaseHelp.help_keyword.ContainsKey(kw))
                {
                    object keywordId = m_databaseHelp.help_keyword[kw];
                    if (m_databaseHelp.help_relation.ContainsKey(keywordId))
                    {
                        // Unboxes each id as ulong, which is the type ReadHelp_Rel stores in the
                        // relation lists.
                        foreach (ulong helpTopicId in (IList)m_databaseHelp.help_relation[keywordId])
                        {
                            if (m_databaseHelp.help_topic.ContainsKey((int)helpTopicId))
                            {
                                HelpTopicData hlptopic = (HelpTopicData)m_databaseHelp.help_topic[(int)helpTopicId];
                                HelpTopic help_topic = new HelpTopic();
                                help_topic.TopicId = helpTopicId;
                                object categoryId = hlptopic.CategoryId;
                                // ReadHelp_Top stores the category id as an int and ReadHelp_Cat
                                // uses int keys, so this lookup matches on data loaded from the
                                // file.
                                if (m_databaseHelp.help_category.ContainsKey(categoryId))
                                {
                                    help_topic.Category = ((HelpCategoryData)m_databaseHelp.help_category[categoryId]).Name.ToString();
                                    help_topic.Name = hlptopic.Name.ToString();
                                    help.Add(help_topic);
                                }
                            }
                        }
                    }
                }
                
                if (help.Count == 0)
                    help.Add(m_help_noResults);
            }
            return help;
        }

        /// <summary>
        /// The FormatVersion written here is compared with cm_CacheFormatVersion by ReadCacheInfo,
        /// so changing that constant makes older files count as unreadable and triggers a refresh.
        /// </summary>
        private void WriteCacheInfo(XmlTextWriter writer)
        {
            writer.WriteStartElement("CacheInfo");
            writer.WriteAttributeString("ServerVersion", m_databaseHelp.info.ServerVersion.ToString());
            writer.WriteAttributeString("FormatVersion", cm_CacheFormatVersion);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Section and attribute names here must match the names ReadCache and ReadHelp_Cat look
        /// for, since the reader dispatches on them.
        /// </summary>
        void WriteHelp_Cat(XmlTextWriter writer)
        {
            writer.WriteStartElement("help_categories");
            foreach (object key in m_databaseHelp.help_category.Keys)
            {
                writer.WriteStartElement("Item");
                writer.WriteAttributeString("Key", key.ToString());
                HelpCategoryData catData = (HelpCategoryData)m_databaseHelp.help_category[key];
                writer.WriteAttributeString("Name", catData.Name.ToString());
                writer.WriteAttributeString("ParentId", catData.ParentId.ToString());
                writer.WriteAttributeString("Url", catData.Url.ToString());
                writer.WriteAttributeString("Id", catData.Id.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Joins each keyword's topic ids with commas and removes the trailing comma. Example: [10,
        /// 12] becomes "10,12".
        /// </summary>
        void WriteHelp_Rel(XmlTextWriter writer)
        {
            writer.WriteStartElement("help_relation");
            foreach (object key in m_databaseHelp.help_relation.Keys)
            {
                writer.WriteStartElement("Item");
                writer.WriteAttributeString("Key", key.ToString());
                StringBuilder sb = new StringBuilder();
                foreach (object value in (IList)m_databaseHelp.help_relation[key])
                {
                    sb.Append(value.ToString());
                    sb.Append(',');
                }
                string ss = sb.ToString();
                string ss2 = ss.Remove(ss.Length - 1, 1);
                writer.WriteAttributeString("Value", ss2);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// One Item per keyword, with the name as Key and the keyword id as Value.
        /// </summary>
        void WriteHelp_Key(XmlTextWriter writer)
        {
            writer.WriteStartElement("help_keyword");
            foreach (object key in m_databaseHelp.help_keyword.Keys)
            {
                writer.WriteStartElement("Item");
                writer.WriteAttributeString("Key", key.ToString());
                writer.WriteAttributeString("Value",
                    m_databaseHelp.help_keyword[key].ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Url is written only when it is non-empty. Description and Example go in child elements
        /// rather than attributes, and ReadHelp_Top reads them back with ReadString.
        /// </summary>
        void WriteHelp_Top(XmlTextWriter writer)
        {
            writer.WriteStartElement("help_topic");
            foreach (object key in m_databaseHelp.help_topic.Keys)
            {
                writer.WriteStartElement("Item");
                writer.WriteAttributeString("Key", key.ToString());
                HelpTopicData topData = (HelpTopicData)m_databaseHelp.help_topic[key];
                writer.WriteAttributeString("Name", topData.Name.ToString());
                
                
                writer.WriteAttributeString("CategoryId", topData.CategoryId.ToString());
                if (topData.Url != null && topData.Url.ToString() != String.Empty)
                {
                    writer.WriteAttributeString("Url", topData.Url.ToString());
                }
                writer.WriteAttributeString("Id", topData.Id.ToString());
                writer.WriteElementString("Description", topData.Description.ToString());
                writer.WriteElementString("Example", topData.Example.ToString());
                
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes the root DatabaseHelpCache element with the header first, then the category,
        /// relation, keyword and topic sections. XmlTextWriter.Close also closes the stream,
        /// including on an exception.
        /// </summary>
        private void WriteCache(Stream stream)
        {
            XmlTextWriter writer = null;

            try
            {
                writer = new XmlTextWriter(stream, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 3;
                writer.IndentChar = ' ';
                writer.WriteStartDocument();
                writer.WriteStartElement("DatabaseHelpCache");

                // Write cache information
                WriteCacheInfo(writer);

                // Write help data
                WriteHelp_Cat(writer);
                WriteHelp_Rel(writer);
                WriteHelp_Key(writer);
                WriteHelp_Top(writer);

                writer.WriteEndElement();
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }

        /// <summary>
        /// Entered with the reader on the help_categories start element. It reads nodes until that
        /// element's end tag and adds one HelpCategoryData per Item, keyed by the parsed int Key.
        /// The Key attribute is read without checking that it exists.
        /// </summary>
        private void ReadHelp_Cat(XmlTextReader reader)
        {
            if (m_databaseHelp.help_category == null)
                m_databaseHelp.help_category = new Hashtable();
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Item")
                {
                    reader.MoveToAttribute("Key");
                    reader.ReadAttributeValue();
                    int key = int.Parse(reader.Value);

                    object Name = (object)(null);
                    object Id = (object)(null);
                    // Url defaults to an empty string when the attribute is absent, while the
                    // other fields default to null.
                    object Url = (object)string.Empty;
                    object ParentId = (object)(null);

                    if (reader.MoveToAttribute("Name"))
                        Name = reader.Value;
                    if (reader.MoveToAttribute("Url"))
                        Url = reader.Value;
                    if (reader.MoveToAttribute("ParentId"))
                        ParentId = int.Parse(reader.Value);
                    if (reader.MoveToAttribute("Id"))
                        Id = int.Parse(reader.Value);


                    m_databaseHelp.help_category[(object)key] = new HelpCategoryData(Name, Url, Id, ParentId);
                }


                // Advances past the current node; the end tag of the section stops the loop and
                // leaves the reader there for ReadCache.
                reader.Read();
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "help_categories")
                    break;
            }
        }
        /// <summary>
        /// Rebuilds the keyword-to-topic lists from the comma-joined Value attribute. Keys are
        /// ints, matching the int keyword ids that ReadHelp_Key stores as values.
        /// </summary>
        private void ReadHelp_Rel(XmlTextReader reader)
        {
            if (m_databaseHelp.help_relation == null)
                m_databaseHelp.help_relation = new Hashtable();
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Item")
                {
                    // Without a Key attribute, the entry is stored under -1.
                    int key = -1;
                    ArrayList value = null;

                    if (reader.MoveToAttribute("Key"))
                    {
                        reader.ReadAttributeValue();
                        key = int.Parse(reader.Value);
                    }

                    if (reader.MoveToAttribute("Value"))
                    {
                        string[] items = reader.Value.Split(',');
                        value = new ArrayList();
                        // Each id is parsed as ulong because GetHelpTopics unboxes the list items
                        // as ulong.
                        foreach (string item in items)
                            value.Add(ulong.Parse(item));
                    }

                    m_databaseHelp.help_relation[key] = value;
                }


                reader.Read();
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "help_relation")
                    break;
            }
        }
        /// <summary>
        /// Keyword names stay strings and their ids become ints, so a value from this table can
        /// serve directly as a key into help_relation.
        /// </summary>
        private void ReadHelp_Key(XmlTextReader reader)
        {
            if (m_databaseHelp.help_keyword == null)
                m_databaseHelp.help_keyword = new Hashtable();
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Item")
                {
                    string key = string.Empty;
                    object Value = (object)(null);

                    if (reader.MoveToAttribute("Key"))
                        key = reader.Value;
                    if (reader.MoveToAttribute("Value"))
                        Value = int.Parse(reader.Value);


                    m_databaseHelp.help_keyword[(object)key] = Value;
                }


                reader.Read();
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "help_keyword")
                    break;
            }
        }
        /// <summary>
        /// Reads each Item's attributes, then walks its children for the Description and Example
        /// text until the Item's end tag. Items without a Key, or with a Key of 0 or less, are
        /// skipped.
        /// </summary>
        private void ReadHelp_Top(XmlTextReader reader)
        {
            if (m_databaseHelp.help_topic == null)
                m_databaseHelp.help_topic = new Hashtable();
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Item")
                {
                    int key = -1;

                    if (reader.MoveToAttribute("Key"))
                    {
                        reader.ReadAttributeValue();
                        key = int.Parse(reader.Value);
                    }
                    if (key > 0)
                    {
                        object Name = (object)(null);
                        object Id = (object)(null);
                        object Url = (object)(null);
                        object CategoryId = (object)(null);
                        object Description = (object)(null);
                        object Example = (object)(null);

                        if (reader.MoveToAttribute("Name"))
                            Name = reader.Value;
                        if (reader.MoveToAttribute("Url"))
                            Url = reader.Value;
                        if (reader.MoveToAttribute("CategoryId"))
                            CategoryId = int.Parse(reader.Value);
                        if (reader.MoveToAttribute("Id"))
                            Id = int.Parse(reader.Value);

                        // Inner loop over the Item's children. ReadString leaves the reader on the
                        // child's end tag, and the following Read moves past it.
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                switch (reader.Name)
                                {
                                    case "Description":
                                        Description = reader.ReadString();
                                        break;
                                    case "Example":
                                        Example = reader.ReadString();
                                        break;
                                }

                            }

                            reader.Read();
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Item")
                            {
                                break;
                            }


                        }

                        // Same argument order as the database path in UpdateHelpFromDatabase.
                        m_databaseHelp.help_topic[(object)key] = new HelpTopicData(Id,
                            CategoryId, Url, Name, Description, Example);
                    }
                }


                // After an Item's end tag this moves to the next sibling, or to the section's end
                // tag, which ends the loop.
                reader.Read();
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "help_topic")
                    break;
            }
        }
        /// <summary>
        /// Fills m_databaseHelp from the XML file by handing each known section to its reader. A
        /// null stream, which is what GetCacheFileStream returns for a missing file, leaves
        /// everything unchanged. Tables that already exist are added to, not cleared first.
        /// </summary>
        private void ReadCache(Stream stream)
        {
            if (stream == null)
                return;
            XmlTextReader reader = null;
            try
            {
                reader = new XmlTextReader(stream);
                // With no resolver, the reader does not fetch external resources referenced by the
                // document.
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                
                if (m_databaseHelp == null)
                    m_databaseHelp = new DynamicHelpServiceCache();
                
                // Unknown elements such as CacheInfo are passed over. After each section reader
                // returns, this Read moves past the section's end tag.
                while (!reader.EOF)
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "help_categories":
                                ReadHelp_Cat(reader);
                                break;
                            case "help_relation":
                                ReadHelp_Rel(reader);
                                break;
                            case "help_keyword":
                                ReadHelp_Key(reader);
                                break;
                            case "help_topic":
                                ReadHelp_Top(reader);
                                break;
                        }
                    }
                    reader.Read();
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Returns the cache header. It returns null when the file is missing, when ServerVersion
        /// or FormatVersion is absent, when the format differs, or when parsing throws (the
        /// exception is traced). If the file has no CacheInfo element, a header with default values
        /// is returned. Errors from GetCacheFileStream are not caught here.
        /// </summary>
        private DynamicHelpServiceCacheInfo ReadCacheInfo()
        {
            DynamicHelpServiceCacheInfo help_info = new DynamicHelpServiceCacheInfo();
            Stream stream = GetCacheFileStream(FileMode.Open);
            XmlTextReader reader = null;
            if (stream != null)
            {
                try
                {
                    reader = new XmlTextReader(stream);
                    reader.XmlResolver = null;
                    reader.WhitespaceHandling = WhitespaceHandling.Significant;
                    while (!reader.EOF)
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == "CacheInfo")
                            {
                                // MoveToAttribute returns false when the attribute is absent; a
                                // header without a server version counts as unreadable.
                                if (!reader.MoveToAttribute("ServerVersion"))
                                    return null;
                                help_info.ServerVersion = int.Parse(reader.Value);

                                if (!reader.MoveToAttribute("FormatVersion"))
                                    return null;
                                if (cm_CacheFormatVersion != reader.Value)
                                    return null;
                                return help_info;
                            }
                        }
                        reader.Read();
                    }
                    return help_info;
                }
                catch (Exception ex)
                {
                    Tracer.WriteException(ex);
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// Opens the application data folder combined with ConfigFolder and DynamicHelp.xml, with
        /// read and write access. In Open mode a missing file gives null; Create makes the file or
        /// truncates it. The folder itself is not created. Every failure, including an unset
        /// ConfigFolder, reaches the caller as a DynamicHelpServiceException.
        /// </summary>
        private Stream GetCacheFileStream(FileMode mode)
        {
            try
            {
                string Folder = ServiceManager.Globals[ConfigRes.ConfigFolder] as string;
                if (Folder != null)
                {
                    Folder = System.IO.Path.Combine(System.Environment.GetFolderPath(
                        Environment.SpecialFolder.ApplicationData), Folder);
                    string FilePath = Path.Combine(Folder, cm_CacheFileName);
                    if ((File.Exists(FilePath)) || (mode == FileMode.Create))
                        return new FileStream(FilePath, mode, FileAccess.ReadWrite);
                }
                else
                {
                    throw new DynamicHelpServiceException("Set ConfigFolder value");
                }
            }
            catch (Exception ex)
            {
                // A DynamicHelpServiceException raised above keeps its own message; any other
                // error is replaced by a generic access error.
                DynamicHelpServiceException resultingException = null;

                if (ex is DynamicHelpServiceException)
                    resultingException = ex as DynamicHelpServiceException;
                else
                    resultingException = new DynamicHelpServiceException("Database help cache accessing error");

                if (resultingException != null)
                    throw resultingException;
            }
            return null;
        }

        /// <summary>
        /// Truncates or creates the cache file and writes the whole in-memory help to it;
        /// exceptions propagate to UpdateHelp.
        /// </summary>
        private void WriteDatabaseHelpCache()
        {
            using (Stream stream = GetCacheFileStream(FileMode.Create))
            {
                WriteCache(stream);
            }
        }

        /// <summary>
        /// Only malformed XML is handled here, by tracing it and dropping the help. Other
        /// exceptions, such as a FormatException from int.Parse or a DynamicHelpServiceException,
        /// propagate to the caller.
        /// </summary>
        private void LoadDatabaseHelp()
        {
            try
            {
                using (Stream stream = GetCacheFileStream(FileMode.Open))
                {
                    ReadCache(stream);
                }
            }
            catch (XmlException xe)
            {
                ServiceManager.TraceException(null, xe);
                
                m_databaseHelp = null;
            }
        }

        /// <summary>
        /// Must equal the FormatVersion attribute of an existing file for that file to be used.
        /// </summary>
        static string cm_CacheFormatVersion = "1.1";

        /// <summary>
        /// RichTextBox variant whose PreProcessMessage returns false for Return key-down and key-up
        /// messages. The base preprocessing is skipped for that key, so it is dispatched to the
        /// control as a normal key message.
        /// </summary>
        public sealed class RichEdit : RichTextBox
        {
            const int WM_KEYDOWN = 0x100;
            const int WM_KEYUP = 0x101;

            public RichEdit()
            {
            }

            public override bool PreProcessMessage(ref Message msg)
            {
                if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_KEYUP)
                {
                    if (msg.WParam.ToInt32() == (int)Keys.Return)
                        return false;
                }
                return base.PreProcessMessage(ref msg);
            }
        }
    }
}
