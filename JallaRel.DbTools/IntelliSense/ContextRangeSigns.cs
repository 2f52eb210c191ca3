/*
 * Keeps a sorted list of signs, each an int array of token ids, plus the completion keywords
 * gathered while building them. Add turns sign text and group names into these arrays and sorts
 * them by first token. CheckSign then matches incoming tokens against the list one token at a
 * time, with the caller carrying the chosen sign and position between calls. Start lists keep
 * every word of a sign, while other lists keep only the first word unless the sign is bracketed.
 * Clone copies the flags and lists so the same signs can back another range.
 */
namespace JallaRel.DbTools.IntelliSense
{
    using JallaRel.DbTools;
    using System;
    using System.Collections;

    internal class ContextRangeSigns : ArrayList
    {
        /// <summary>
        /// Completion entries from keyword-only signs and named groups; stays null when Add finds
        /// none.
        /// </summary>
        private DbListMemberCollection keywords = null;
        /// <summary>
        /// First token of the first sign after sorting; the value 1 (Identifier) turns on the
        /// identifier fallback in CheckSign.
        /// </summary>
        private int firstToken = 0;
        private bool useParentSigns = false;
        private bool useParentKeywords = false;
        /// <summary>
        /// Start signs keep every word and never add keywords; other signs keep only their first
        /// word unless bracketed.
        /// </summary>
        private bool isStart = false;
        private static IComparer comparer = new SignComparer();

        public ContextRangeSigns(bool start)
        {
            this.isStart = start;
        }

        /// <summary>
        /// Runs only the first matching step, so it returns the sign whose first token matches,
        /// possibly longer than one token, or null when none does.
        /// </summary>
        public int[] CheckSign(int token)
        {
            int sign = -1;
            int start = 0;
            this.CheckSign(token, ref sign, ref start);
            if (sign > -1)
            {
                return (base[sign] as int[]);
            }
            return null;
        }

        /// <summary>
        /// The caller passes sign -1 to begin and keeps sign and start between calls. Returns true
        /// when token is the last one of the sign, otherwise advances start. E.g. with stored sign
        /// {A,B}: a call with A finds it, sets start to 1 and returns false; a next call with B
        /// returns true, while C instead resets sign to -1.
        /// </summary>
        public bool CheckSign(int token, ref int sign, ref int start)
        {
            if (base.Count == 0)
            {
                return false;
            }
            if (sign < 0)
            {
                start = 0;
                // ArrayList.BinarySearch hands each stored array as x and the bare token as y to
                // SignComparer; a negative result means no sign starts with this token.
                sign = base.BinarySearch(token, comparer);
                // When the lowest sign starts with Identifier, any identifier token falls back to
                // sign 0.
                if ((sign < 0) && ((this.firstToken == 1) && SqlSyntaxScheme.IsIdentifier(token, true)))
                {
                    sign = 0;
                }
            }
            else if (((int[]) base[sign])[start] != token)
            {
                sign = -1;
            }
            if (sign < 0)
            {
                return false;
            }
            if (((int[]) base[sign]).Length == (start + 1))
            {
                return true;
            }
            start++;
            return false;
        }

        /// <summary>
        /// The sign arrays and keyword entries are shared with the original; only the lists holding
        /// them are new.
        /// </summary>
        public override object Clone()
        {
            // The constructor argument is replaced once isStart is copied below.
            ContextRangeSigns signs = new ContextRangeSigns(this.keywords == null);
            signs.firstToken = this.firstToken;
            signs.useParentSigns = this.useParentSigns;
            signs.useParentKeywords = this.useParentKeywords;
            signs.isStart = this.isStart;
            foreach (int[] tokenIds in this)
            {
                signs.Add(tokenIds);
            }
            if (this.keywords != null)
            {
                signs.keywords = new DbListMemberCollection(false, false);
                signs.keywords.AddRange(this.keywords);
            }
            return signs;
        }

        /// <summary>
        /// Signs are '/'-separated, each a space-separated word list, optionally bracketed; groups
        /// are comma-separated names. E.g. "[A B]" yields the ids of A and B and, if both are
        /// keywords in a non-start list, the completion "A B"; unbracketed "A B" in a non-start
        /// list yields only A.
        /// </summary>
        public void Add(string signs, string groups)
        {
            if (signs != null)
            {
                foreach (string sign in signs.Split(new char[] { '/' }))
                {
                    string[] tokens = this.SplitSign(sign);
                    int[] tokenIds = new int[tokens.Length];
                    // Start lists begin with false, so their signs never become completion
                    // keywords.
                    bool allKeywords = !this.isStart;
                    for (int i = 0; i < tokenIds.Length; i++)
                    {
                        int tokenId = GetTokenId(tokens[i]);
                        tokenIds[i] = tokenId;
                        allKeywords = allKeywords && SqlKeywords.IsKeyword(tokenId);
                    }
                    this.Add(tokenIds);
                    if (allKeywords)
                    {
                        if (this.keywords == null)
                        {
                            this.keywords = new DbListMemberCollection(false, false);
                        }
                        // Brackets are removed so the completion text is the plain phrase.
                        string keyword = sign.TrimStart(new char[] { '[' }).TrimEnd(new char[] { ']' });
                        this.keywords.Add(new CodeCompletion(null, keyword, 0x40L, null));
                    }
                }
            }
            if (groups != null)
            {
                foreach (string group in groups.Split(new char[] { ',' }))
                {
                    DbListMemberCollection groupKeywords = null;
                    // ParentSigns and ParentKeywords only set flags; they add no keywords or
                    // signs.
                    if (group == "ParentSigns")
                    {
                        this.useParentSigns = true;
                    }
                    else if (group == "ParentKeywords")
                    {
                        this.useParentKeywords = true;
                    }
                    else
                    {
                        groupKeywords = CompletionContext.GetListMembers(group);
                    }
                    if (groupKeywords != null)
                    {
                        if (this.keywords == null)
                        {
                            this.keywords = new DbListMemberCollection(false, false);
                        }
                        this.keywords.AddRange(groupKeywords);
                        // BuiltInTypes adds one sign, 0x20000, instead of one per member;
                        // SignComparer lets that first token match any token carrying the same
                        // bits.
                        if (group == "BuiltInTypes")
                        {
                            this.Add(new int[] { 0x20000 });
                        }
                        else
                        {
                            foreach (CodeCompletion completion in groupKeywords)
                            {
                                // Each group member adds a one-token sign built from the first
                                // word of its name.
                                this.Add(new int[] { GetTokenId(completion.Name.Split(new char[] { ' ' })[0]) });
                            }
                        }
                    }
                }
            }
            // Sorting after each Add keeps BinarySearch valid and puts the lowest first token,
            // such as Identifier (1), at index 0.
            this.Sort(comparer);
            if (base.Count > 0)
            {
                this.firstToken = ((int[]) base[0])[0];
            }
        }

        private string[] SplitSign(string sign)
        {
            bool bracketed = sign.StartsWith("[") && sign.EndsWith("]");
            if (bracketed)
            {
                sign = sign.TrimStart(new char[] { '[' }).TrimEnd(new char[] { ']' });
            }
            if (this.isStart || bracketed)
            {
                return sign.Split(new char[] { ' ' });
            }
            return new string[] { sign.Split(" ".ToCharArray(), 2)[0] };
        }

        /// <summary>
        /// Identifier maps to 1, a one-character delimiter to its delimiter table value, anything
        /// else to its keyword table entry.
        /// </summary>
        public static int GetTokenId(string token)
        {
            try
            {
                if (token == "Identifier")
                {
                    return 1;
                }
                if ((token.Length == 1) && SqlKeywords.Delimiters.Contains(token[0]))
                {
                    return (int) SqlKeywords.Delimiters[token[0]];
                }
                return (int) SqlKeywords.Keywords[token];
            }
            catch (NullReferenceException)
            {
                // The NullReferenceException reaches the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Reads 0 until Add has stored a sign.
        /// </summary>
        public int FirstToken
        {
            get
            {
                return this.firstToken;
            }
        }

        /// <summary>
        /// Null when no keyword-only sign or keyword group has been added.
        /// </summary>
        public DbListMemberCollection Keywords
        {
            get
            {
                return this.keywords;
            }
        }

        public bool UseParentKeywords
        {
            get
            {
                return this.useParentKeywords;
            }
        }

        /// <summary>
        /// Unlike the other flags, this one can be changed after Add.
        /// </summary>
        public bool UseParentSigns
        {
            get
            {
                return this.useParentSigns;
            }
            set
            {
                this.useParentSigns = value;
            }
        }

        private class SignComparer : IComparer
        {
            /// <summary>
            /// x is a stored sign; y is another sign when sorting or a bare token when searching.
            /// They are equal when both start with Identifier (1), or when x's first token has zero
            /// low 16 bits and all its bits are set in y, e.g. x 0x20000 and y 0x20005; otherwise
            /// the difference orders by token id.
            /// </summary>
            public int Compare(object x, object y)
            {
                int num = ((int[]) x)[0];
                int num2 = (y is int[]) ? ((int[]) y)[0] : ((int) y);
                if (((num == 1) && (num2 == 1)) || (((num & 0xffff) == 0) && ((num2 & num) == num)))
                {
                    return 0;
                }
                return (num - num2);
            }
        }
    }
}
