/*
 * Maps SQL keyword text and single punctuation characters to integer token codes, and answers
 * category questions about those codes. A keyword code packs an ordinal into its low 16 bits and
 * category bits above them, so one int carries both identity and classification. Delimiter codes
 * are the plain values 100 to 109 and carry no category bits. A static constructor fills two
 * shared Hashtables, one keyed by uppercase string and one by char, before the first use of a
 * static method or property. The Is* predicates decode a code only by range and bit tests and
 * never read those tables.
 */
namespace JallaRel.DbTools
{
    using System;
    using System.Collections;

    /// <summary>
    /// Every member shown is static or const. Inside this class, simple names such as String,
    /// Boolean, Decimal, Double, Byte, Char, Enum, Convert, Action, Type and Version resolve to the
    /// int constants below, not to the System types. Code added here must therefore use the C#
    /// keywords (string, bool, double) or write System.String and the like in full.
    /// </summary>
    public class SqlKeywords
    {
        /// <summary>
        /// Category bits start at 0x10000, just above the 16-bit ordinal field. A code may carry
        /// several of them at once, so the predicates mask and compare instead of testing for
        /// equality. Each Is* method repeats its flag as a literal rather than naming this
        /// constant. A flag changed here must also be changed in its method, or the two will
        /// disagree.
        /// </summary>
        public const int CommandFlag = 0x10000;
        /// <summary>
        /// Bit 25, the highest flag used, so every code here stays positive in an int. Worked
        /// example: Begin is 0x2e0008c, which is 0x2000000 (Compound) plus 0x800000 (Start),
        /// 0x400000 (Reserved), 0x200000 (Program) and ordinal 0x8c.
        /// </summary>
        public const int CompoundFlag = 0x2000000;
        /// <summary>
        /// Bigint (0x420090) carries this bit together with Reserved. Set (0x1e20259) carries it as
        /// well, alongside Statement, Start, Reserved and Program.
        /// </summary>
        public const int DataTypeFlag = 0x20000;
        /// <summary>
        /// Abs (0x4006e) carries this bit and no other, so IsFunction(Abs) is true while
        /// IsReserved(Abs) is false.
        /// </summary>
        public const int FunctionFlag = 0x40000;
        /// <summary>
        /// Set on Function, Procedure, Table, View and Trigger (each 0x148xxxx), and together with
        /// the Function bit on Database, Schema and User.
        /// </summary>
        public const int ObjectFlag = 0x80000;
        public const int PlainTextFlag = 0x100000;
        /// <summary>
        /// Case (0xe000a4) and Continue (0x6000c9) carry this bit without Statement, so IsProgram
        /// is true for both while IsStatement is false.
        /// </summary>
        public const int ProgramFlag = 0x200000;
        /// <summary>
        /// Reserved and Function can appear together, as in Against (0x440077): 0x400000 plus
        /// 0x40000 plus ordinal 0x77.
        /// </summary>
        public const int ReservedFlag = 0x400000;
        /// <summary>
        /// Analyze (0x1c0007c) has Statement, Start and Reserved. Alter (0x1e0007b) adds Program to
        /// those three.
        /// </summary>
        public const int StartFlag = 0x800000;
        /// <summary>
        /// Coalesce (0x10000b3) carries Statement alone, so IsStatement is true for it while
        /// IsReserved is false.
        /// </summary>
        public const int StatementFlag = 0x1000000;
        /// <summary>
        /// The ten delimiter codes run from 100 to 0x6d (109) with no gaps. Initialize maps each
        /// one to its character in the same order, so a value added here must also be added there
        /// and must stay inside MinDelimiter..MaxDelimiter.
        /// </summary>
        public const int OpenBracket = 100;
        public const int CloseBracket = 0x65;
        public const int Asterisk = 0x66;
        public const int Comma = 0x67;
        public const int Dot = 0x68;
        public const int Slash = 0x69;
        public const int Colon = 0x6a;
        public const int Semicolon = 0x6b;
        public const int EqualsToken = 0x6c;
        public const int CommercialAt = 0x6d;
        /// <summary>
        /// IsDelimiter tests the literals 100 and 0x6d rather than these two names, and IsKeyword
        /// treats anything above 0x6d as a keyword. Widening this range means editing both methods
        /// and checking that no keyword ordinal starts at or below the new maximum.
        /// </summary>
        public const int MinDelimiter = 100;
        public const int MaxDelimiter = 0x6d;
        /// <summary>
        /// Keyword ordinals begin at 0x6e (110), one above MaxDelimiter, and rise in alphabetical
        /// order of the names. Worked example: Abs is 0x4006e, so (0x4006e &amp; 0xffff) gives 110
        /// and the category bits give Function.
        /// </summary>
        public const int Abs = 0x4006e;
        public const int Acos = 0x4006f;
        /// <summary>
        /// 0x1400070 splits into 0x1000000 (Statement), 0x400000 (Reserved) and ordinal 0x70 (112).
        /// The 0x14 prefix seen on many later codes always means exactly these two flags.
        /// </summary>
        public const int Action = 0x1400070;
        public const int Add = 0x1400071;
        public const int Adddate = 0x40072;
        public const int Addtime = 0x40073;
        public const int Aes_decrypt = 0x40074;
        public const int Aes_encrypt = 0x40075;
        public const int After = 0x1400076;
        /// <summary>
        /// Against is the first code to combine Reserved with Function. IsFunction and IsReserved
        /// both return true for it.
        /// </summary>
        public const int Against = 0x440077;
        public const int Aggregate = 0x1400078;
        public const int Algorithm = 0x1400079;
        public const int All = 0x140007a;
        /// <summary>
        /// 0x1e0007b is Statement, Start, Reserved and Program plus ordinal 0x7b (123). The 0x1e
        /// prefix recurs on Call, Create, Delete, Drop, Grant, Insert, Kill, Select and Update.
        /// </summary>
        public const int Alter = 0x1e0007b;
        public const int Analyze = 0x1c0007c;
        public const int And = 0x140007d;
        public const int Any = 0x140007e;
        public const int As = 0x140007f;
        public const int Asc = 0x1400080;
        public const int Ascii = 0x440081;
        public const int Asensitive = 0x1400082;
        public const int Asin = 0x40083;
        public const int Atan = 0x40084;
        public const int Atan2 = 0x40085;
        public const int Auto_increment = 0x1400086;
        public const int Avg = 0x440087;
        public const int Avg_row_length = 0x440088;
        public const int Backup = 0x1c00089;
        public const int Bdb = 0x140008a;
        public const int Before = 0x140008b;
        /// <summary>
        /// Compound appears only where the code shows a leading 0x2 or 0x3 digit, as on Begin, Do,
        /// Else, Loop, Repeat and Then. IsCompound reads just that bit.
        /// </summary>
        public const int Begin = 0x2e0008c;
        public const int Benchmark = 0x4008d;
        public const int Berkeleydb = 0x140008e;
        public const int Between = 0x140008f;
        /// <summary>
        /// 0x420090 is Reserved plus DataType, ordinal 0x90 (144). The same 0x42 prefix marks most
        /// of the type names below, for example Blob, Char, Int and Varchar.
        /// </summary>
        public const int Bigint = 0x420090;
        public const int Bin = 0x40091;
        public const int Binary = 0x420092;
        public const int Binlog = 0x1400093;
        public const int Bit = 0x420094;
        public const int Bit_and = 0x40095;
        public const int Bit_length = 0x40096;
        public const int Bit_or = 0x40097;
        public const int Bit_xor = 0x40098;
        public const int Blob = 0x420099;
        public const int Bool = 0x42009a;
        public const int Boolean = 0x42009b;
        public const int Both = 0x140009c;
        public const int Btree = 0x140009d;
        public const int By = 0x140009e;
        public const int Byte = 0x140009f;
        public const int Cache = 0x1c000a0;
        public const int Call = 0x1e000a1;
        public const int Cascade = 0x14000a2;
        public const int Cascaded = 0x14000a3;
        /// <summary>
        /// 0xe000a4 has Start, Reserved and Program but lacks Statement. IsStart(Case) is therefore
        /// true while IsStatement(Case) is false.
        /// </summary>
        public const int Case = 0xe000a4;
        public const int Cast = 0x400a5;
        public const int Ceil = 0x400a6;
        public const int Ceiling = 0x400a7;
        public const int Chain = 0x14000a8;
        public const int Change = 0x1c000a9;
        public const int Changed = 0x14000aa;
        public const int Char = 0x4200ab;
        public const int Character = 0x4200ac;
        public const int Charset = 0x4400ad;
        public const int Check = 0x1c000ae;
        public const int Checksum = 0x1c000af;
        public const int Cipher = 0x14000b0;
        public const int Client = 0x14000b1;
        public const int Close = 0xe000b2;
        /// <summary>
        /// Carries only the Statement bit, unlike Cast or Concat nearby, which carry only the
        /// Function bit.
        /// </summary>
        public const int Coalesce = 0x10000b3;
        public const int Coercibility = 0x400b4;
        public const int Collate = 0x14000b5;
        public const int Collation = 0x4400b6;
        public const int Column = 0x14000b7;
        public const int Columns = 0x14000b8;
        public const int Comment = 0x14000b9;
        public const int Commit = 0x1c000ba;
        public const int Committed = 0x14000bb;
        public const int Compact = 0x14000bc;
        public const int Completion = 0x10000bd;
        public const int Compress = 0x400be;
        public const int Compressed = 0x14000bf;
        public const int Concat = 0x400c0;
        public const int Concat_ws = 0x400c1;
        public const int Concurrent = 0x14000c2;
        public const int Condition = 0x14000c3;
        public const int Connection = 0x14000c4;
        public const int Connection_id = 0x400c5;
        public const int Consistent = 0x14000c6;
        public const int Constraint = 0x14000c7;
        public const int Contains = 0x14000c8;
        /// <summary>
        /// 0x6000c9 is Reserved plus Program. Each, End, Exit, Row, Undo, Until and When share the
        /// 0x6 prefix.
        /// </summary>
        public const int Continue = 0x6000c9;
        public const int Conv = 0x400ca;
        public const int Convert = 0x14000cb;
        public const int Convert_tz = 0x400cc;
        public const int Cos = 0x400cd;
        public const int Cot = 0x400ce;
        public const int Count = 0x400cf;
        public const int Crc32 = 0x400d0;
        public const int Create = 0x1e000d1;
        public const int Cross = 0x14000d2;
        public const int Cube = 0x14000d3;
        public const int Curdate = 0x400d4;
        public const int Current_date = 0x4400d5;
        public const int Current_time = 0x4400d6;
        public const int Current_timestamp = 0x4400d7;
        /// <summary>
        /// 0x14400d8 adds the Function bit to the usual 0x14 prefix. All three of IsStatement,
        /// IsReserved and IsFunction hold for it.
        /// </summary>
        public const int Current_user = 0x14400d8;
        public const int Cursor = 0x6000d9;
        public const int Curtime = 0x400da;
        public const int Data = 0x14000db;
        /// <summary>
        /// 0x4c00dc is Reserved, Object and Function. It has no Statement bit, unlike Schema, which
        /// carries Statement as well.
        /// </summary>
        public const int Database = 0x4c00dc;
        public const int Databases = 0x14000dd;
        public const int Date = 0x4200de;
        public const int Date_add = 0x400df;
        public const int Date_format = 0x400e0;
        public const int Date_sub = 0x400e1;
        /// <summary>
        /// Flags read as Reserved plus DataType, the same 0x42 prefix as Date and Datetime on
        /// either side.
        /// </summary>
        public const int Dateiff = 0x4200e2;
        public const int Datetime = 0x4200e3;
        public const int Day = 0x14000e4;
        public const int Day_hour = 0x14000e5;
        public const int Day_microsecond = 0x14000e6;
        public const int Day_minute = 0x14000e7;
        public const int Day_second = 0x14000e8;
        public const int Dayname = 0x400e9;
        public const int Dayofmonth = 0x400ea;
        public const int Dayofweek = 0x400eb;
        public const int Dayofyear = 0x400ec;
        public const int Deallocate = 0x1c000ed;
        public const int Dec = 0x4200ee;
        public const int Decimal = 0x4200ef;
        public const int Declare = 0xe000f0;
        public const int Decode = 0x400f1;
        public const int Decrypt = 0x400f2;
        public const int Default = 0x14400f3;
        public const int Definer = 0x14000f4;
        public const int Degrees = 0x400f5;
        public const int Delay_key_write = 0x14000f6;
        public const int Delayed = 0x14000f7;
        public const int Delete = 0x1e000f8;
        public const int Des_decrypt = 0x400f9;
        public const int Des_encrypt = 0x400fa;
        public const int Des_key_file = 0x14000fb;
        public const int Desc = 0x1c000fc;
        public const int Describe = 0x1c000fd;
        public const int Deterministic = 0x14000fe;
        public const int Directory = 0x14000ff;
        public const int Disable = 0x1400100;
        public const int Discard = 0x1400101;
        public const int Disk = 0x1000102;
        public const int Distinct = 0x1400103;
        public const int Distinctrow = 0x1400104;
        public const int Div = 0x1400105;
        /// <summary>
        /// 0x3e00106 sets Compound, Statement, Start, Reserved and Program together. Five flags at
        /// once is the most any code here carries without DataType or Function.
        /// </summary>
        public const int Do = 0x3e00106;
        public const int Double = 0x420107;
        public const int Drop = 0x1e00108;
        public const int Dual = 0x1400109;
        public const int Dumpfile = 0x140010a;
        public const int Duplicate = 0x140010b;
        public const int Dynamic = 0x140010c;
        public const int Each = 0x60010d;
        /// <summary>
        /// 0x260010e is Compound, Reserved and Program, without Statement or Start.
        /// IsCompound(Else) is true while IsStart(Else) is false.
        /// </summary>
        public const int Else = 0x260010e;
        public const int Elseif = 0x60010f;
        public const int Elt = 0x40110;
        public const int Enable = 0x1400111;
        public const int Enclosed = 0x1400112;
        public const int Encode = 0x40113;
        public const int Encrypt = 0x40114;
        public const int End = 0x600115;
        public const int Ends = 0x1000116;
        public const int Engine = 0x1400117;
        public const int Engines = 0x1400118;
        public const int Enum = 0x420119;
        public const int Errors = 0x140011a;
        public const int Escape = 0x140011b;
        public const int Escaped = 0x140011c;
        /// <summary>
        /// 0x108011d is Statement plus Object, with Reserved clear. Logfile (0x10801a1) has the
        /// same flag pattern.
        /// </summary>
        public const int Event = 0x108011d;
        public const int Events = 0x140011e;
        public const int Every = 0x100011f;
        public const int Execute = 0x1c00120;
        public const int Exists = 0x1400121;
        public const int Exit = 0x600122;
        public const int Exp = 0x40123;
        public const int Expansion = 0x1400124;
        public const int Explain = 0x1c00125;
        public const int Export_set = 0x40126;
        public const int Extended = 0x1400127;
        public const int Extract = 0x40128;
        public const int False = 0x1400129;
        public const int Fast = 0x140012a;
        public const int Fetch = 0xe0012b;
        public const int Field = 0x4012c;
        public const int Fields = 0x140012d;
        public const int File = 0x140012e;
        public const int Find_in_set = 0x4012f;
        public const int First = 0x1400130;
        public const int Fixed = 0x420131;
        public const int Float = 0x420132;
        public const int Float4 = 0x420133;
        public const int Float8 = 0x420134;
        public const int Floor = 0x40135;
        public const int Flush = 0x1c00136;
        public const int For = 0x600137;
        public const int Force = 0x1400138;
        public const int Foreign = 0x1400139;
        public const int Format = 0x4013a;
        public const int Found = 0x140013b;
        public const int Found_rows = 0x4013c;
        public const int Frac_second = 0x140013d;
        public const int From = 0x140013e;
        public const int From_days = 0x4013f;
        public const int From_unixtime = 0x40140;
        public const int Full = 0x1400141;
        public const int Fulltext = 0x1400142;
        /// <summary>
        /// 0x1480143 is Statement, Reserved and Object, ordinal 0x143 (323). The name Function is
        /// only this constant and is unrelated to FunctionFlag; IsFunction(Function) is false.
        /// </summary>
        public const int Function = 0x1480143;
        public const int Geometry = 0x1400144;
        public const int Geometrycollection = 0x1400145;
        public const int Get_format = 0x1400146;
        public const int Get_lock = 0x40147;
        public const int Global = 0x1400148;
        public const int Goto = 0x1400149;
        public const int Grant = 0x1e0014a;
        public const int Grants = 0x140014b;
        public const int Group = 0x148014c;
        public const int Group_concat = 0x4014d;
        public const int Handler = 0x1e0014e;
        public const int Hash = 0x140014f;
        public const int Having = 0x1400150;
        public const int Help = 0x1c00151;
        public const int Hex = 0x40152;
        public const int High_priority = 0x1400153;
        public const int Hosts = 0x1400154;
        public const int Hour = 0x440155;
        public const int Hour_microsecond = 0x1400156;
        public const int Hour_minute = 0x1400157;
        public const int Hour_second = 0x1400158;
        public const int Identified = 0x1400159;
        public const int If = 0xe0015a;
        public const int Ifnull = 0x4015b;
        public const int Ignore = 0x140015c;
        public const int Import = 0x140015d;
        public const int In = 0x144015e;
        public const int Index = 0x148015f;
        public const int Indexes = 0x1400160;
        public const int Inet_aton = 0x40161;
        public const int Inet_ntoa = 0x40162;
        public const int Infile = 0x1400163;
        public const int Initial_size = 0x1400164;
        public const int Inner = 0x1400165;
        public const int Innobase = 0x1400166;
        public const int Innodb = 0x1400167;
        public const int Inout = 0x1400168;
        public const int Insensitive = 0x1400169;
        public const int Insert = 0x1e0016a;
        public const int Insert_method = 0x140016b;
        public const int Instr = 0x4016c;
        public const int Int = 0x42016d;
        public const int Int1 = 0x42016e;
        public const int Int2 = 0x42016f;
        public const int Int3 = 0x420170;
        public const int Int4 = 0x420171;
        public const int Int8 = 0x420172;
        public const int Integer = 0x420173;
        public const int Interval = 0x1400174;
        public const int Into = 0x1400175;
        public const int Invoker = 0x1400176;
        public const int Io_thread = 0x1400177;
        public const int Is = 0x1400178;
        public const int Is_free_lock = 0x40179;
        public const int Is_used_lock = 0x4017a;
        public const int Isnull = 0x4017b;
        public const int Isolation = 0x140017c;
        public const int Issuer = 0x140017d;
        public const int Iterate = 0xe0017e;
        public const int Join = 0x140017f;
        public const int Key = 0x1400180;
        /// <summary>
        /// Carries only the Statement bit, while the neighbouring Key and Keys carry Statement and
        /// Reserved.
        /// </summary>
        public const int Key_block_size = 0x1000181;
        public const int Keys = 0x1400182;
        public const int Kill = 0x1e00183;
        public const int Label = 0x1400184;
        public const int Language = 0x1400185;
        public const int Last = 0x1400186;
        public const int Last_day = 0x40187;
        public const int Last_insert_id = 0x40188;
        public const int Leading = 0x1400189;
        public const int Leave = 0xe0018a;
        public const int Leaves = 0x140018b;
        public const int Left = 0x144018c;
        public const int Length = 0x4018d;
        public const int Less = 0x100018e;
        public const int Level = 0x140018f;
        public const int Like = 0x1400190;
        public const int Limit = 0x1400191;
        public const int Linear = 0x1000192;
        public const int Lines = 0x1400193;
        public const int Linestring = 0x1400194;
        public const int List = 0x1000195;
        public const int Ln = 0x40196;
        public const int Load = 0x1c00197;
        public const int Local = 0x1400198;
        public const int Localtime = 0x1400199;
        public const int Localtimestamp = 0x140019a;
        public const int Locate = 0x4019b;
        public const int Lock = 0x1c0019c;
        public const int Locks = 0x140019d;
        public const int Log = 0x4019e;
        public const int Log10 = 0x4019f;
        public const int Log2 = 0x401a0;
        public const int Logfile = 0x10801a1;
        public const int Logs = 0x14001a2;
        public const int Long = 0x4201a3;
        public const int Longblob = 0x4201a4;
        public const int Longtext = 0x4201a5;
        public const int Loop = 0x2e001a6;
        public const int Low_priority = 0x14001a7;
        public const int Lower = 0x401a8;
        public const int Lpad = 0x401a9;
        public const int Ltrim = 0x401aa;
        public const int Make_set = 0x401ab;
        public const int Makedate = 0x401ac;
        public const int Maketime = 0x401ad;
        public const int Master = 0x10001ae;
        public const int Master_connect_retry = 0x14001af;
        public const int Master_host = 0x14001b0;
        public const int Master_log_file = 0x14001b1;
        public const int Master_log_pos = 0x14001b2;
        public const int Master_password = 0x14001b3;
        public const int Master_port = 0x14001b4;
        public const int Master_pos_wait = 0x401b5;
        public const int Master_server_id = 0x14001b6;
        public const int Master_ssl = 0x14001b7;
        public const int Master_ssl_ca = 0x14001b8;
        public const int Master_ssl_capath = 0x14001b9;
        public const int Master_ssl_cert = 0x14001ba;
        public const int Master_ssl_cipher = 0x14001bb;
        public const int Master_ssl_key = 0x14001bc;
        public const int Master_user = 0x14001bd;
        public const int Match = 0x14401be;
        public const int Max = 0x401bf;
        public const int Max_connections_per_hour = 0x14001c0;
        public const int Max_queries_per_hour = 0x14001c1;
        public const int Max_rows = 0x14001c2;
        public const int Max_updates_per_hour = 0x14001c3;
        public const int Max_user_connections = 0x14001c4;
        public const int Md5 = 0x401c5;
        public const int Medium = 0x14001c6;
        public const int Mediumblob = 0x4201c7;
        public const int Mediumint = 0x4201c8;
        public const int Mediumtext = 0x4201c9;
        public const int Merge = 0x14001ca;
        public const int Microsecond = 0x4401cb;
        public const int Middleint = 0x4201cc;
        public const int Migrate = 0x14001cd;
        public const int Min = 0x401ce;
        public const int Min_rows = 0x14001cf;
        public const int Minute = 0x4401d0;
        public const int Minute_microsecond = 0x4401d1;
        public const int Minute_second = 0x14001d2;
        public const int Mod = 0x4401d3;
        public const int Mode = 0x14001d4;
        public const int Modifies = 0x14001d5;
        public const int Modify = 0x14001d6;
        public const int Month = 0x4401d7;
        public const int Monthname = 0x401d8;
        public const int Multilinestring = 0x14001d9;
        public const int Multipoint = 0x14001da;
        public const int Multipolygon = 0x14001db;
        public const int Mutex = 0x14001dc;
        public const int Names = 0x14001dd;
        public const int National = 0x14001de;
        public const int Natural = 0x14001df;
        public const int Nchar = 0x4201e0;
        public const int Ndb = 0x14001e1;
        public const int Ndbcluster = 0x14001e2;
        public const int New = 0x14001e3;
        public const int Next = 0x14001e4;
        public const int No = 0x14001e5;
        public const int No_write_to_binlog = 0x14001e6;
        public const int None = 0x14001e7;
        public const int Not = 0x14001e8;
        public const int Now = 0x401e9;
        public const int Null = 0x14001ea;
        public const int Nullif = 0x401eb;
        public const int Numeric = 0x4201ec;
        public const int Nvarchar = 0x4201ed;
        public const int Oct = 0x401ee;
        public const int Offset = 0x14001ef;
        public const int Old_password = 0x4401f0;
        public const int On = 0x14001f1;
        public const int One = 0x14001f2;
        public const int One_shot = 0x14001f3;
        public const int Open = 0xe001f4;
        public const int Optimize = 0x1c001f5;
        public const int Option = 0x14001f6;
        public const int Optionally = 0x14001f7;
        public const int Or = 0x14001f8;
        public const int Ord = 0x401f9;
        public const int Order = 0x14001fa;
        public const int Out = 0x14001fb;
        public const int Outer = 0x14001fc;
        public const int Outfile = 0x14001fd;
        public const int Pack_keys = 0x14001fe;
        public const int Parser = 0x10001ff;
        public const int Partial = 0x1400200;
        public const int Partition = 0x1000201;
        public const int Partitioning = 0x1000202;
        public const int Password = 0x440203;
        public const int Period_add = 0x40204;
        public const int Period_diff = 0x40205;
        public const int Phase = 0x1400206;
        public const int Pi = 0x40207;
        public const int Point = 0x1400208;
        public const int Polygon = 0x1400209;
        public const int Pow = 0x4020a;
        public const int Precision = 0x140020b;
        public const int Prepare = 0x1c0020c;
        public const int Prev = 0x140020d;
        public const int Primary = 0x140020e;
        public const int Privileges = 0x140020f;
        public const int Procedure = 0x1480210;
        public const int Processlist = 0x1400211;
        public const int Purge = 0x1c00212;
        public const int Quarter = 0x440213;
        public const int Query = 0x1400214;
        public const int Quick = 0x1400215;
        public const int Quote = 0x40216;
        public const int Radiance = 0x40217;
        public const int Raid0 = 0x1400218;
        public const int Raid_chunks = 0x1400219;
        public const int Raid_chunksize = 0x140021a;
        public const int Raid_type = 0x140021b;
        public const int Rand = 0x4021c;
        public const int Range = 0x100021d;
        public const int Read = 0x140021e;
        public const int Reads = 0x140021f;
        /// <summary>
        /// 0x1400220 carries Statement and Reserved but not DataType. IsDataType(Real) is false,
        /// unlike Double and Float.
        /// </summary>
        public const int Real = 0x1400220;
        public const int Rebuild = 0x1000221;
        public const int Recover = 0x1400222;
        public const int Redundant = 0x1400223;
        public const int References = 0x1400224;
        public const int Regexp = 0x1400225;
        public const int Relay_log_file = 0x1400226;
        public const int Relay_log_pos = 0x1400227;
        public const int Relay_thread = 0x1400228;
        public const int Release = 0x1c00229;
        public const int Release_lock = 0x4022a;
        public const int Reload = 0x140022b;
        public const int Remove = 0x100022c;
        public const int Rename = 0x1c0022d;
        public const int Reorganize = 0x100022e;
        public const int Repair = 0x1c0022f;
        /// <summary>
        /// 0x2e40230 is Compound, Start, Reserved, Program and Function. The Function bit makes
        /// IsFunction true on top of the 0x2e pattern it shares with Begin and Loop.
        /// </summary>
        public const int Repeat = 0x2e40230;
        public const int Repeatable = 0x1400231;
        /// <summary>
        /// 0x1e40232 combines the 0x1e statement pattern with the Function bit, ordinal 0x232
        /// (562).
        /// </summary>
        public const int Replace = 0x1e40232;
        public const int Replication = 0x1400233;
        public const int Require = 0x1400234;
        public const int Reset = 0x1c00235;
        public const int Restore = 0x1c00236;
        public const int Restrict = 0x1400237;
        public const int Resume = 0x1400238;
        public const int Return = 0xe00239;
        public const int Returns = 0x140023a;
        public const int Reverse = 0x4023b;
        public const int Revoke = 0x1c0023c;
        public const int Right = 0x144023d;
        public const int Rlike = 0x140023e;
        public const int Rollback = 0x1c0023f;
        public const int Rollup = 0x1400240;
        public const int Round = 0x40241;
        public const int Routine = 0x1400242;
        public const int Row = 0x600243;
        public const int Row_count = 0x40244;
        public const int Row_format = 0x1400245;
        public const int Rows = 0x1400246;
        public const int Rpad = 0x40247;
        public const int Rtree = 0x1400248;
        public const int Rtrim = 0x40249;
        public const int Savepoint = 0x1c0024a;
        public const int Schedule = 0x100024b;
        /// <summary>
        /// 0x14c024c is Statement, Reserved, Object and Function. User (0x14c02cf) has the same
        /// pattern.
        /// </summary>
        public const int Schema = 0x14c024c;
        public const int Schemas = 0x140024d;
        public const int Sec_to_time = 0x4024e;
        public const int Second = 0x44024f;
        public const int Second_microsecond = 0x1400250;
        public const int Security = 0x1400251;
        public const int Select = 0x1e00252;
        public const int Sensitive = 0x1400253;
        public const int Separator = 0x1400254;
        public const int Serial = 0x1400255;
        public const int Serializable = 0x1400256;
        public const int Session = 0x1400257;
        public const int Session_user = 0x40258;
        /// <summary>
        /// 0x1e20259 is the only value in this list with the DataType bit alongside the 0x1e
        /// statement pattern. IsDataType(Set) and IsStart(Set) are both true.
        /// </summary>
        public const int Set = 0x1e20259;
        public const int Sha = 0x4025a;
        public const int Sha1 = 0x4025b;
        public const int Share = 0x140025c;
        public const int Show = 0x1c0025d;
        public const int Shutdown = 0x140025e;
        public const int Sign = 0x4025f;
        public const int Signed = 0x1400260;
        public const int Simple = 0x1400261;
        public const int Sin = 0x40262;
        public const int Slave = 0x1400263;
        public const int Sleep = 0x40264;
        public const int Smallint = 0x420265;
        public const int Snapshot = 0x1400266;
        public const int Some = 0x1400267;
        public const int Soname = 0x1400268;
        public const int Soundex = 0x40269;
        public const int Sounds = 0x140026a;
        public const int Space = 0x4026b;
        public const int Spatial = 0x140026c;
        public const int Specific = 0x140026d;
        public const int Sql = 0x140026e;
        public const int Sql_big_result = 0x140026f;
        public const int Sql_buffer_result = 0x1400270;
        public const int Sql_cache = 0x1400271;
        public const int Sql_calc_found_rows = 0x1400272;
        public const int Sql_no_cache = 0x1400273;
        public const int Sql_small_result = 0x1400274;
        public const int Sql_thread = 0x1400275;
        public const int Sql_tsi_day = 0x1400276;
        public const int Sql_tsi_frac_second = 0x1400277;
        public const int Sql_tsi_hour = 0x1400278;
        public const int Sql_tsi_minute = 0x1400279;
        public const int Sql_tsi_month = 0x140027a;
        public const int Sql_tsi_quarter = 0x140027b;
        public const int Sql_tsi_second = 0x140027c;
        public const int Sql_tsi_week = 0x140027d;
        public const int Sql_tsi_year = 0x140027e;
        public const int Sqlexception = 0x140027f;
        public const int Sqlstate = 0x1400280;
        public const int Sqlwarning = 0x1400281;
        public const int Ssl = 0x1400282;
        public const int Start = 0x1c00283;
        public const int Starting = 0x1400284;
        public const int Starts = 0x1000285;
        public const int Status = 0x1400286;
        public const int Std = 0x40287;
        public const int Stddev = 0x40288;
        public const int Stddev_pop = 0x40289;
        public const int Stddev_samp = 0x4028a;
        public const int Stop = 0x1c0028b;
        public const int Storage = 0x140028c;
        public const int Str_to_date = 0x4028d;
        public const int Straight_join = 0x140028e;
        public const int Strcmp = 0x4028f;
        /// <summary>
        /// Inside this class, the bare name String means this int (0x420290, Reserved plus
        /// DataType), not System.String. Other members must use the string keyword for text.
        /// </summary>
        public const int String = 0x420290;
        public const int Striped = 0x1400291;
        public const int Subdate = 0x40292;
        public const int Subject = 0x1400293;
        public const int Subpartition = 0x1000294;
        public const int Substr = 0x40295;
        public const int Substring = 0x40296;
        public const int Substring_index = 0x40297;
        public const int Subtime = 0x40298;
        public const int Sum = 0x40299;
        public const int Super = 0x140029a;
        public const int Suspend = 0x140029b;
        public const int Sysdate = 0x4029c;
        public const int System_user = 0x4029d;
        public const int Table = 0x148029e;
        public const int Tables = 0x140029f;
        public const int Tablespace = 0x14802a0;
        public const int Tan = 0x402a1;
        public const int Temporary = 0x14002a2;
        public const int Temptable = 0x14002a3;
        public const int Terminated = 0x14002a4;
        public const int Text = 0x4202a5;
        public const int Than = 0x10002a6;
        public const int Then = 0x26002a7;
        public const int Time = 0x4202a8;
        public const int Time_format = 0x402a9;
        public const int Time_to_sec = 0x402aa;
        public const int Timediff = 0x402ab;
        public const int Timestamp = 0x4202ac;
        public const int Timestampadd = 0x4402ad;
        public const int Timestampdiff = 0x4402ae;
        public const int Tinyblob = 0x4202af;
        public const int Tinyint = 0x4202b0;
        public const int Tinytext = 0x4202b1;
        public const int To = 0x14002b2;
        public const int To_days = 0x402b3;
        public const int Trailing = 0x14002b4;
        public const int Transaction = 0x14002b5;
        public const int Trigger = 0x14802b6;
        public const int Triggers = 0x14002b7;
        public const int Trim = 0x402b8;
        public const int True = 0x14002b9;
        /// <summary>
        /// 0x1a402ba is Statement, Start, Program and Function but lacks Reserved, so
        /// IsReserved(Truncate) is false although IsStart is true.
        /// </summary>
        public const int Truncate = 0x1a402ba;
        public const int Type = 0x14002bb;
        public const int Types = 0x14002bc;
        public const int Uncommitted = 0x14002bd;
        public const int Uncompress = 0x402be;
        public const int Uncompressed_length = 0x402bf;
        public const int Undefined = 0x14002c0;
        public const int Undo = 0x6002c1;
        public const int Unhex = 0x402c2;
        public const int Unicode = 0x14002c3;
        public const int Union = 0x14002c4;
        public const int Unique = 0x14002c5;
        public const int Unix_timestamp = 0x402c6;
        public const int Unknown = 0x14002c7;
        public const int Unlock = 0x1c002c8;
        public const int Unsigned = 0x4202c9;
        public const int Until = 0x6002ca;
        public const int Update = 0x1e002cb;
        public const int Usage = 0x14002cc;
        public const int Use = 0x1c002cd;
        public const int Use_frm = 0x14002ce;
        /// <summary>
        /// 0x14c02cf is Statement, Reserved, Object and Function, ordinal 0x2cf (719).
        /// </summary>
        public const int User = 0x14c02cf;
        public const int User_resources = 0x14002d0;
        public const int Using = 0x14002d1;
        public const int Utc_date = 0x4402d2;
        public const int Utc_time = 0x4402d3;
        public const int Utc_timestamp = 0x4402d4;
        public const int Uuid = 0x402d5;
        public const int Value = 0x14002d6;
        public const int Values = 0x14002d7;
        public const int Var_pop = 0x402d8;
        public const int Var_samp = 0x402d9;
        public const int Varbinary = 0x4202da;
        public const int Varchar = 0x4202db;
        public const int Varcharacter = 0x4202dc;
        public const int Variables = 0x14002dd;
        public const int Variance = 0x402de;
        public const int Varying = 0x14002df;
        public const int Version = 0x402e0;
        public const int View = 0x14802e1;
        public const int Warnings = 0x14002e2;
        public const int Week = 0x402e3;
        public const int Weekday = 0x402e4;
        public const int Weekofyear = 0x402e5;
        public const int When = 0x6002e6;
        public const int Where = 0x14002e7;
        public const int While = 0xe002e8;
        public const int With = 0x14002e9;
        public const int Work = 0x14002ea;
        public const int Write = 0x14002eb;
        public const int X509 = 0x14002ec;
        public const int Xa = 0x14002ed;
        public const int Xor = 0x14002ee;
        public const int Year = 0x4202ef;
        public const int Year_month = 0x14002f0;
        public const int Yearweek = 0x402f1;
        /// <summary>
        /// Last keyword ordinal, 0x2f2 (754). The span 0x6e..0x2f2 holds 645 values, which matches
        /// the 0x285 capacity given to the keywords table in Initialize.
        /// </summary>
        public const int Zerofill = 0x4202f2;
        /// <summary>
        /// Maps uppercase keyword text (string) to its boxed int code. It is filled once by
        /// Initialize and handed out by the Keywords property.
        /// </summary>
        private static Hashtable keywords;
        /// <summary>
        /// Maps a single char to its boxed int delimiter code from 100 to 109. The keys are boxed
        /// chars, so a lookup with a one-character string does not match them.
        /// </summary>
        private static Hashtable delimiters;
        /// <summary>
        /// The runtime runs this once, before the first access to a static method, property or
        /// non-const field. That guarantees both tables are filled before Keywords or Delimiters
        /// return. Reading one of the const codes does not trigger it.
        /// </summary>
        static SqlKeywords()
        {
            Initialize();
        }

        /// <summary>
        /// Returns the shared table itself, not a copy, so every caller sees the same instance.
        /// Entries come back as object and need an (int) cast; a missing char yields null.
        /// </summary>
        public static Hashtable Delimiters
        {
            get
            {
                return delimiters;
            }
        }

        /// <summary>
        /// Returns the shared keyword table itself. Hashtable compares string keys by exact,
        /// case-sensitive equality, so callers must uppercase a word before lookup. Worked example:
        /// "select" finds nothing, while "SELECT" returns the boxed value of Select (0x1e00252).
        /// </summary>
        public static Hashtable Keywords
        {
            get
            {
                return keywords;
            }
        }

        /// <summary>
        /// The IsKeyword guard rejects delimiter codes and anything at or below 0x6d. The mask test
        /// then checks bit 0x10000.
        /// </summary>
        public static bool IsCommand(int token)
        {
            return (IsKeyword(token) && ((token & 0x10000) == 0x10000));
        }

        /// <summary>
        /// Worked example: Do (0x3e00106) &amp; 0x2000000 equals 0x2000000, so the result is true.
        /// Alter (0x1e0007b) &amp; 0x2000000 is 0, so the result is false.
        /// </summary>
        public static bool IsCompound(int token)
        {
            return (IsKeyword(token) && ((token & 0x2000000) == 0x2000000));
        }

        /// <summary>
        /// Worked example: Bigint (0x420090) &amp; 0x20000 is 0x20000, giving true. Real
        /// (0x1400220) &amp; 0x20000 is 0, giving false.
        /// </summary>
        public static bool IsDataType(int token)
        {
            return (IsKeyword(token) && ((token & 0x20000) == 0x20000));
        }

        /// <summary>
        /// Worked example: Abs (0x4006e) &amp; 0x40000 is 0x40000, giving true. The constant
        /// Function (0x1480143) masks to 0, giving false.
        /// </summary>
        public static bool IsFunction(int token)
        {
            return (IsKeyword(token) && ((token & 0x40000) == 0x40000));
        }

        /// <summary>
        /// True for Database, Event, Function, Schema, Table, User and the other codes whose
        /// 0x80000 bit is set.
        /// </summary>
        public static bool IsObject(int token)
        {
            return (IsKeyword(token) && ((token & 0x80000) == 0x80000));
        }

        /// <summary>
        /// Same pattern as the other predicates, testing bit 0x100000. Any int above 0x6d with that
        /// bit set returns true, whether or not it appears in the keywords table.
        /// </summary>
        public static bool IsPlainText(int token)
        {
            return (IsKeyword(token) && ((token & 0x100000) == 0x100000));
        }

        /// <summary>
        /// Worked example: Case (0xe000a4) &amp; 0x200000 is 0x200000, giving true. Action
        /// (0x1400070) masks to 0, giving false.
        /// </summary>
        public static bool IsProgram(int token)
        {
            return (IsKeyword(token) && ((token & 0x200000) == 0x200000));
        }

        /// <summary>
        /// Worked example: Against (0x440077) &amp; 0x400000 is 0x400000, giving true. Coalesce
        /// (0x10000b3) masks to 0, giving false.
        /// </summary>
        public static bool IsReserved(int token)
        {
            return (IsKeyword(token) && ((token & 0x400000) == 0x400000));
        }

        /// <summary>
        /// Worked example: Truncate (0x1a402ba) &amp; 0x800000 is 0x800000, giving true. Else
        /// (0x260010e) masks to 0, giving false.
        /// </summary>
        public static bool IsStart(int token)
        {
            return (IsKeyword(token) && ((token & 0x800000) == 0x800000));
        }

        /// <summary>
        /// Worked example: Event (0x108011d) &amp; 0x1000000 is 0x1000000, giving true. Case
        /// (0xe000a4) masks to 0, giving false.
        /// </summary>
        public static bool IsStatement(int token)
        {
            return (IsKeyword(token) && ((token & 0x1000000) == 0x1000000));
        }

        /// <summary>
        /// Pure range check with literal bounds equal to MinDelimiter and MaxDelimiter. Worked
        /// example: 0x65 (CloseBracket) gives true; 99 and 110 both give false. It never consults
        /// the delimiters table.
        /// </summary>
        public static bool IsDelimiter(int token)
        {
            return ((token >= 100) && (token <= 0x6d));
        }

        /// <summary>
        /// Anything greater than 0x6d counts, including ints never assigned to a keyword, so this
        /// answers whether a value is in the keyword range rather than whether a name was found.
        /// Zero, negative values and delimiter codes all give false. That in turn makes every Is*
        /// flag test false for them.
        /// </summary>
        public static bool IsKeyword(int token)
        {
            return (token > 0x6d);
        }

        /// <summary>
        /// Called only from the static constructor. Both tables are built here, and every later
        /// lookup depends on the keys written below.
        /// </summary>
        private static void Initialize()
        {
            // Ten entries, so the initial capacity of 10 covers them.
            delimiters = new Hashtable(10);
            // Keys are char literals and values are int literals equal to OpenBracket through
            // CommercialAt. A code changed in the constant list must be changed here as well.
            delimiters['('] = 100;
            delimiters[')'] = 0x65;
            delimiters['*'] = 0x66;
            delimiters[','] = 0x67;
            delimiters['.'] = 0x68;
            delimiters['/'] = 0x69;
            delimiters[':'] = 0x6a;
            delimiters[';'] = 0x6b;
            delimiters['='] = 0x6c;
            delimiters['@'] = 0x6d;
            // The capacity 0x285 (645) matches the number of ordinals from Abs to Zerofill, so
            // filling the table needs no early regrowth.
            keywords = new Hashtable(0x285);
            // Each key is the uppercase spelling of the constant's name, and each value is boxed
            // as an int. The indexer setter replaces an existing key instead of throwing, so a
            // repeated key would keep only the last value.
            keywords["ABS"] = Abs;
            keywords["ACOS"] = Acos;
            keywords["ACTION"] = Action;
            keywords["ADD"] = Add;
            keywords["ADDDATE"] = Adddate;
            keywords["ADDTIME"] = Addtime;
            keywords["AES_DECRYPT"] = Aes_decrypt;
            keywords["AES_ENCRYPT"] = Aes_encrypt;
            keywords["AFTER"] = After;
            keywords["AGAINST"] = Against;
            keywords["AGGREGATE"] = Aggregate;
            keywords["ALGORITHM"] = Algorithm;
            keywords["ALL"] = All;
            keywords["ALTER"] = Alter;
            keywords["ANALYZE"] = Analyze;
            keywords["AND"] = And;
            keywords["ANY"] = Any;
            keywords["AS"] = As;
            keywords["ASC"] = Asc;
            keywords["ASCII"] = Ascii;
            keywords["ASENSITIVE"] = Asensitive;
            keywords["ASIN"] = Asin;
            keywords["ATAN"] = Atan;
            keywords["ATAN2"] = Atan2;
            keywords["AUTO_INCREMENT"] = Auto_increment;
            keywords["AVG"] = Avg;
            keywords["AVG_ROW_LENGTH"] = Avg_row_length;
            keywords["BACKUP"] = Backup;
            keywords["BDB"] = Bdb;
            keywords["BEFORE"] = Before;
            keywords["BEGIN"] = Begin;
            keywords["BENCHMARK"] = Benchmark;
            keywords["BERKELEYDB"] = Berkeleydb;
            keywords["BETWEEN"] = Between;
            keywords["BIGINT"] = Bigint;
            keywords["BIN"] = Bin;
            keywords["BINARY"] = Binary;
            keywords["BINLOG"] = Binlog;
            keywords["BIT"] = Bit;
            keywords["BIT_AND"] = Bit_and;
            keywords["BIT_LENGTH"] = Bit_length;
            keywords["BIT_OR"] = Bit_or;
            keywords["BIT_XOR"] = Bit_xor;
            keywords["BLOB"] = Blob;
            keywords["BOOL"] = Bool;
            keywords["BOOLEAN"] = Boolean;
            keywords["BOTH"] = Both;
            keywords["BTREE"] = Btree;
            keywords["BY"] = By;
            keywords["BYTE"] = Byte;
            keywords["CACHE"] = Cache;
            keywords["CALL"] = Call;
            keywords["CASCADE"] = Cascade;
            keywords["CASCADED"] = Cascaded;
            keywords["CASE"] = Case;
            keywords["CAST"] = Cast;
            keywords["CEIL"] = Ceil;
            keywords["CEILING"] = Ceiling;
            keywords["CHAIN"] = Chain;
            keywords["CHANGE"] = Change;
            keywords["CHANGED"] = Changed;
            keywords["CHAR"] = Char;
            keywords["CHARACTER"] = Character;
            keywords["CHARSET"] = Charset;
            keywords["CHECK"] = Check;
            keywords["CHECKSUM"] = Checksum;
            keywords["CIPHER"] = Cipher;
            keywords["CLIENT"] = Client;
            keywords["CLOSE"] = Close;
            keywords["COALESCE"] = Coalesce;
            keywords["COERCIBILITY"] = Coercibility;
            keywords["COLLATE"] = Collate;
            keywords["COLLATION"] = Collation;
            keywords["COLUMN"] = Column;
            keywords["COLUMNS"] = Columns;
            keywords["COMMENT"] = Comment;
            keywords["COMMIT"] = Commit;
            keywords["COMMITTED"] = Committed;
            keywords["COMPACT"] = Compact;
            keywords["COMPLETION"] = Completion;
            keywords["COMPRESS"] = Compress;
            keywords["COMPRESSED"] = Compressed;
            keywords["CONCAT"] = Concat;
            keywords["CONCAT_WS"] = Concat_ws;
            keywords["CONCURRENT"] = Concurrent;
            keywords["CONDITION"] = Condition;
            keywords["CONNECTION"] = Connection;
            keywords["CONNECTION_ID"] = Connection_id;
            keywords["CONSISTENT"] = Consistent;
            keywords["CONSTRAINT"] = Constraint;
            keywords["CONTAINS"] = Contains;
            keywords["CONTINUE"] = Continue;
            keywords["CONV"] = Conv;
            keywords["CONVERT"] = Convert;
            keywords["CONVERT_TZ"] = Convert_tz;
            keywords["COS"] = Cos;
            keywords["COT"] = Cot;
            keywords["COUNT"] = Count;
            keywords["CRC32"] = Crc32;
            keywords["CREATE"] = Create;
            keywords["CROSS"] = Cross;
            keywords["CUBE"] = Cube;
            keywords["CURDATE"] = Curdate;
            keywords["CURRENT_DATE"] = Current_date;
            keywords["CURRENT_TIME"] = Current_time;
            keywords["CURRENT_TIMESTAMP"] = Current_timestamp;
            keywords["CURRENT_USER"] = Current_user;
            keywords["CURSOR"] = Cursor;
            keywords["CURTIME"] = Curtime;
            // The explicit SqlKeywords prefix names this class's Data constant, whose value is
            // 0x14000db.
            keywords["DATA"] = SqlKeywords.Data;
            keywords["DATABASE"] = Database;
            keywords["DATABASES"] = Databases;
            keywords["DATE"] = Date;
            keywords["DATE_ADD"] = Date_add;
            keywords["DATE_FORMAT"] = Date_format;
            keywords["DATE_SUB"] = Date_sub;
            keywords["DATEIFF"] = Dateiff;
            keywords["DATETIME"] = Datetime;
            keywords["DAY"] = Day;
            keywords["DAY_HOUR"] = Day_hour;
            keywords["DAY_MICROSECOND"] = Day_microsecond;
            keywords["DAY_MINUTE"] = Day_minute;
            keywords["DAY_SECOND"] = Day_second;
            keywords["DAYNAME"] = Dayname;
            keywords["DAYOFMONTH"] = Dayofmonth;
            keywords["DAYOFWEEK"] = Dayofweek;
            keywords["DAYOFYEAR"] = Dayofyear;
            keywords["DEALLOCATE"] = Deallocate;
            keywords["DEC"] = Dec;
            keywords["DECIMAL"] = Decimal;
            keywords["DECLARE"] = Declare;
            keywords["DECODE"] = Decode;
            keywords["DECRYPT"] = Decrypt;
            keywords["DEFAULT"] = Default;
            keywords["DEFINER"] = Definer;
            keywords["DEGREES"] = Degrees;
            keywords["DELAY_KEY_WRITE"] = Delay_key_write;
            keywords["DELAYED"] = Delayed;
            keywords["DELETE"] = Delete;
            keywords["DES_DECRYPT"] = Des_decrypt;
            keywords["DES_ENCRYPT"] = Des_encrypt;
            keywords["DES_KEY_FILE"] = Des_key_file;
            keywords["DESC"] = Desc;
            keywords["DESCRIBE"] = Describe;
            keywords["DETERMINISTIC"] = Deterministic;
            keywords["DIRECTORY"] = Directory;
            keywords["DISABLE"] = Disable;
            keywords["DISCARD"] = Discard;
            keywords["DISK"] = Disk;
            keywords["DISTINCT"] = Distinct;
            keywords["DISTINCTROW"] = Distinctrow;
            keywords["DIV"] = Div;
            keywords["DO"] = Do;
            keywords["DOUBLE"] = Double;
            keywords["DROP"] = Drop;
            keywords["DUAL"] = Dual;
            keywords["DUMPFILE"] = Dumpfile;
            keywords["DUPLICATE"] = Duplicate;
            keywords["DYNAMIC"] = Dynamic;
            keywords["EACH"] = Each;
            keywords["ELSE"] = Else;
            keywords["ELSEIF"] = Elseif;
            keywords["ELT"] = Elt;
            keywords["ENABLE"] = Enable;
            keywords["ENCLOSED"] = Enclosed;
            keywords["ENCODE"] = Encode;
            keywords["ENCRYPT"] = Encrypt;
            keywords["END"] = End;
            keywords["ENDS"] = Ends;
            keywords["ENGINE"] = Engine;
            keywords["ENGINES"] = Engines;
            keywords["ENUM"] = Enum;
            keywords["ERRORS"] = Errors;
            keywords["ESCAPE"] = Escape;
            keywords["ESCAPED"] = Escaped;
            keywords["EVENT"] = Event;
            keywords["EVENTS"] = Events;
            keywords["EVERY"] = Every;
            keywords["EXECUTE"] = Execute;
            keywords["EXISTS"] = Exists;
            keywords["EXIT"] = Exit;
            keywords["EXP"] = Exp;
            keywords["EXPANSION"] = Expansion;
            keywords["EXPLAIN"] = Explain;
            keywords["EXPORT_SET"] = Export_set;
            keywords["EXTENDED"] = Extended;
            keywords["EXTRACT"] = Extract;
            keywords["FALSE"] = False;
            keywords["FAST"] = Fast;
            keywords["FETCH"] = Fetch;
            keywords["FIELD"] = Field;
            keywords["FIELDS"] = Fields;
            keywords["FILE"] = File;
            keywords["FIND_IN_SET"] = Find_in_set;
            keywords["FIRST"] = First;
            keywords["FIXED"] = Fixed;
            keywords["FLOAT"] = Float;
            keywords["FLOAT4"] = Float4;
            keywords["FLOAT8"] = Float8;
            keywords["FLOOR"] = Floor;
            keywords["FLUSH"] = Flush;
            keywords["FOR"] = For;
            keywords["FORCE"] = Force;
            keywords["FOREIGN"] = Foreign;
            keywords["FORMAT"] = Format;
            keywords["FOUND"] = Found;
            keywords["FOUND_ROWS"] = Found_rows;
            keywords["FRAC_SECOND"] = Frac_second;
            keywords["FROM"] = From;
            keywords["FROM_DAYS"] = From_days;
            keywords["FROM_UNIXTIME"] = From_unixtime;
            keywords["FULL"] = Full;
            keywords["FULLTEXT"] = Fulltext;
            keywords["FUNCTION"] = Function;
            keywords["GEOMETRY"] = Geometry;
            keywords["GEOMETRYCOLLECTION"] = Geometrycollection;
            keywords["GET_FORMAT"] = Get_format;
            keywords["GET_LOCK"] = Get_lock;
            keywords["GLOBAL"] = Global;
            keywords["GOTO"] = Goto;
            keywords["GRANT"] = Grant;
            keywords["GRANTS"] = Grants;
            keywords["GROUP"] = Group;
            keywords["GROUP_CONCAT"] = Group_concat;
            keywords["HANDLER"] = Handler;
            keywords["HASH"] = Hash;
            keywords["HAVING"] = Having;
            keywords["HELP"] = Help;
            keywords["HEX"] = Hex;
            keywords["HIGH_PRIORITY"] = High_priority;
            keywords["HOSTS"] = Hosts;
            keywords["HOUR"] = Hour;
            keywords["HOUR_MICROSECOND"] = Hour_microsecond;
            keywords["HOUR_MINUTE"] = Hour_minute;
            keywords["HOUR_SECOND"] = Hour_second;
            keywords["IDENTIFIED"] = Identified;
            keywords["IF"] = If;
            keywords["IFNULL"] = Ifnull;
            keywords["IGNORE"] = Ignore;
            keywords["IMPORT"] = Import;
            // Stores 0x144015e, which is Statement, Reserved and Function, so a lookup of "IN"
            // yields a code for which IsFunction is true.
            keywords["IN"] = In;
            keywords["INDEX"] = Index;
            keywords["INDEXES"] = Indexes;
            keywords["INET_ATON"] = Inet_aton;
            keywords["INET_NTOA"] = Inet_ntoa;
            keywords["INFILE"] = Infile;
            keywords["INITIAL_SIZE"] = Initial_size;
            keywords["INNER"] = Inner;
            keywords["INNOBASE"] = Innobase;
            keywords["INNODB"] = Innodb;
            keywords["INOUT"] = Inout;
            keywords["INSENSITIVE"] = Insensitive;
            keywords["INSERT"] = Insert;
            keywords["INSERT_METHOD"] = Insert_method;
            keywords["INSTR"] = Instr;
            keywords["INT"] = Int;
            keywords["INT1"] = Int1;
            keywords["INT2"] = Int2;
            keywords["INT3"] = Int3;
            keywords["INT4"] = Int4;
            keywords["INT8"] = Int8;
            keywords["INTEGER"] = Integer;
            keywords["INTERVAL"] = Interval;
            keywords["INTO"] = Into;
            keywords["INVOKER"] = Invoker;
            keywords["IO_THREAD"] = Io_thread;
            keywords["IS"] = Is;
            keywords["IS_FREE_LOCK"] = Is_free_lock;
            keywords["IS_USED_LOCK"] = Is_used_lock;
            keywords["ISNULL"] = Isnull;
            keywords["ISOLATION"] = Isolation;
            keywords["ISSUER"] = Issuer;
            keywords["ITERATE"] = Iterate;
            keywords["JOIN"] = Join;
            keywords["KEY"] = Key;
            keywords["KEY_BLOCK_SIZE"] = Key_block_size;
            keywords["KEYS"] = Keys;
            keywords["KILL"] = Kill;
            keywords["LABEL"] = Label;
            keywords["LANGUAGE"] = Language;
            keywords["LAST"] = Last;
            keywords["LAST_DAY"] = Last_day;
            keywords["LAST_INSERT_ID"] = Last_insert_id;
            keywords["LEADING"] = Leading;
            keywords["LEAVE"] = Leave;
            keywords["LEAVES"] = Leaves;
            keywords["LEFT"] = Left;
            keywords["LENGTH"] = Length;
            keywords["LESS"] = Less;
            keywords["LEVEL"] = Level;
            keywords["LIKE"] = Like;
            keywords["LIMIT"] = Limit;
            keywords["LINEAR"] = Linear;
            keywords["LINES"] = Lines;
            keywords["LINESTRING"] = Linestring;
            keywords["LIST"] = List;
            keywords["LN"] = Ln;
            keywords["LOAD"] = Load;
            keywords["LOCAL"] = Local;
            keywords["LOCALTIME"] = Localtime;
            keywords["LOCALTIMESTAMP"] = Localtimestamp;
            keywords["LOCATE"] = Locate;
            keywords["LOCK"] = Lock;
            keywords["LOCKS"] = Locks;
            keywords["LOG"] = Log;
            keywords["LOG10"] = Log10;
            keywords["LOG2"] = Log2;
            keywords["LOGFILE"] = Logfile;
            keywords["LOGS"] = Logs;
            keywords["LONG"] = Long;
            keywords["LONGBLOB"] = Longblob;
            keywords["LONGTEXT"] = Longtext;
            keywords["LOOP"] = Loop;
            keywords["LOW_PRIORITY"] = Low_priority;
            keywords["LOWER"] = Lower;
            keywords["LPAD"] = Lpad;
            keywords["LTRIM"] = Ltrim;
            keywords["MAKE_SET"] = Make_set;
            keywords["MAKEDATE"] = Makedate;
            keywords["MAKETIME"] = Maketime;
            keywords["MASTER"] = Master;
            keywords["MASTER_CONNECT_RETRY"] = Master_connect_retry;
            keywords["MASTER_HOST"] = Master_host;
            keywords["MASTER_LOG_FILE"] = Master_log_file;
            keywords["MASTER_LOG_POS"] = Master_log_pos;
            keywords["MASTER_PASSWORD"] = Master_password;
            keywords["MASTER_PORT"] = Master_port;
            keywords["MASTER_POS_WAIT"] = Master_pos_wait;
            keywords["MASTER_SERVER_ID"] = Master_server_id;
            keywords["MASTER_SSL"] = Master_ssl;
            keywords["MASTER_SSL_CA"] = Master_ssl_ca;
            keywords["MASTER_SSL_CAPATH"] = Master_ssl_capath;
            keywords["MASTER_SSL_CERT"] = Master_ssl_cert;
            keywords["MASTER_SSL_CIPHER"] = Master_ssl_cipher;
            keywords["MASTER_SSL_KEY"] = Master_ssl_key;
            keywords["MASTER_USER"] = Master_user;
            keywords["MATCH"] = Match;
            keywords["MAX"] = Max;
            keywords["MAX_CONNECTIONS_PER_HOUR"] = Max_connections_per_hour;
            keywords["MAX_QUERIES_PER_HOUR"] = Max_queries_per_hour;
            keywords["MAX_ROWS"] = Max_rows;
            keywords["MAX_UPDATES_PER_HOUR"] = Max_updates_per_hour;
            keywords["MAX_USER_CONNECTIONS"] = Max_user_connections;
            keywords["MD5"] = Md5;
            keywords["MEDIUM"] = Medium;
            keywords["MEDIUMBLOB"] = Mediumblob;
            keywords["MEDIUMINT"] = Mediumint;
            keywords["MEDIUMTEXT"] = Mediumtext;
            keywords["MERGE"] = Merge;
            keywords["MICROSECOND"] = Microsecond;
            keywords["MIDDLEINT"] = Middleint;
            keywords["MIGRATE"] = Migrate;
            keywords["MIN"] = Min;
            keywords["MIN_ROWS"] = Min_rows;
            keywords["MINUTE"] = Minute;
            keywords["MINUTE_MICROSECOND"] = Minute_microsecond;
            keywords["MINUTE_SECOND"] = Minute_second;
            keywords["MOD"] = Mod;
            keywords["MODE"] = Mode;
            keywords["MODIFIES"] = Modifies;
            keywords["MODIFY"] = Modify;
            keywords["MONTH"] = Month;
            keywords["MONTHNAME"] = Monthname;
            keywords["MULTILINESTRING"] = Multilinestring;
            keywords["MULTIPOINT"] = Multipoint;
            keywords["MULTIPOLYGON"] = Multipolygon;
            keywords["MUTEX"] = Mutex;
            keywords["NAMES"] = Names;
            keywords["NATIONAL"] = National;
            keywords["NATURAL"] = Natural;
            keywords["NCHAR"] = Nchar;
            keywords["NDB"] = Ndb;
            keywords["NDBCLUSTER"] = Ndbcluster;
            keywords["NEW"] = New;
            keywords["NEXT"] = Next;
            keywords["NO"] = No;
            keywords["NO_WRITE_TO_BINLOG"] = No_write_to_binlog;
            keywords["NONE"] = None;
            keywords["NOT"] = Not;
            keywords["NOW"] = Now;
            keywords["NULL"] = Null;
            keywords["NULLIF"] = Nullif;
            keywords["NUMERIC"] = Numeric;
            keywords["NVARCHAR"] = Nvarchar;
            keywords["OCT"] = Oct;
            keywords["OFFSET"] = Offset;
            keywords["OLD_PASSWORD"] = Old_password;
            keywords["ON"] = On;
            keywords["ONE"] = One;
            keywords["ONE_SHOT"] = One_shot;
            keywords["OPEN"] = Open;
            keywords["OPTIMIZE"] = Optimize;
            keywords["OPTION"] = Option;
            keywords["OPTIONALLY"] = Optionally;
            keywords["OR"] = Or;
            keywords["ORD"] = Ord;
            keywords["ORDER"] = Order;
            keywords["OUT"] = Out;
            keywords["OUTER"] = Outer;
            keywords["OUTFILE"] = Outfile;
            keywords["PACK_KEYS"] = Pack_keys;
            // Stores SqlKeywords.Parser, 0x10001ff, which is Statement only.
            keywords["PARSER"] = SqlKeywords.Parser;
            keywords["PARTIAL"] = Partial;
            keywords["PARTITION"] = Partition;
            keywords["PARTITIONING"] = Partitioning;
            keywords["PASSWORD"] = Password;
            keywords["PERIOD_ADD"] = Period_add;
            keywords["PERIOD_DIFF"] = Period_diff;
            keywords["PHASE"] = Phase;
            keywords["PI"] = Pi;
            keywords["POINT"] = Point;
            keywords["POLYGON"] = Polygon;
            keywords["POW"] = Pow;
            keywords["PRECISION"] = Precision;
            keywords["PREPARE"] = Prepare;
            keywords["PREV"] = Prev;
            keywords["PRIMARY"] = Primary;
            keywords["PRIVILEGES"] = Privileges;
            keywords["PROCEDURE"] = Procedure;
            keywords["PROCESSLIST"] = Processlist;
            keywords["PURGE"] = Purge;
            keywords["QUARTER"] = Quarter;
            keywords["QUERY"] = Query;
            keywords["QUICK"] = Quick;
            keywords["QUOTE"] = Quote;
            keywords["RADIANCE"] = Radiance;
            keywords["RAID0"] = Raid0;
            keywords["RAID_CHUNKS"] = Raid_chunks;
            keywords["RAID_CHUNKSIZE"] = Raid_chunksize;
            keywords["RAID_TYPE"] = Raid_type;
            keywords["RAND"] = Rand;
            keywords["RANGE"] = Range;
            keywords["READ"] = Read;
            keywords["READS"] = Reads;
            keywords["REAL"] = Real;
            keywords["REBUILD"] = Rebuild;
            keywords["RECOVER"] = Recover;
            keywords["REDUNDANT"] = Redundant;
            keywords["REFERENCES"] = References;
            keywords["REGEXP"] = Regexp;
            keywords["RELAY_LOG_FILE"] = Relay_log_file;
            keywords["RELAY_LOG_POS"] = Relay_log_pos;
            keywords["RELAY_THREAD"] = Relay_thread;
            keywords["RELEASE"] = Release;
            keywords["RELEASE_LOCK"] = Release_lock;
            keywords["RELOAD"] = Reload;
            keywords["REMOVE"] = Remove;
            keywords["RENAME"] = Rename;
            keywords["REORGANIZE"] = Reorganize;
            keywords["REPAIR"] = Repair;
            keywords["REPEAT"] = Repeat;
            keywords["REPEATABLE"] = Repeatable;
            keywords["REPLACE"] = Replace;
            keywords["REPLICATION"] = Replication;
            keywords["REQUIRE"] = Require;
            keywords["RESET"] = Reset;
            keywords["RESTORE"] = Restore;
            keywords["RESTRICT"] = Restrict;
            keywords["RESUME"] = Resume;
            keywords["RETURN"] = Return;
            keywords["RETURNS"] = Returns;
            keywords["REVERSE"] = Reverse;
            keywords["REVOKE"] = Revoke;
            keywords["RIGHT"] = Right;
            keywords["RLIKE"] = Rlike;
            keywords["ROLLBACK"] = Rollback;
            keywords["ROLLUP"] = Rollup;
            keywords["ROUND"] = Round;
            keywords["ROUTINE"] = Routine;
            keywords["ROW"] = Row;
            keywords["ROW_COUNT"] = Row_count;
            keywords["ROW_FORMAT"] = Row_format;
            keywords["ROWS"] = Rows;
            keywords["RPAD"] = Rpad;
            keywords["RTREE"] = Rtree;
            keywords["RTRIM"] = Rtrim;
            keywords["SAVEPOINT"] = Savepoint;
            keywords["SCHEDULE"] = Schedule;
            keywords["SCHEMA"] = Schema;
            keywords["SCHEMAS"] = Schemas;
            keywords["SEC_TO_TIME"] = Sec_to_time;
            keywords["SECOND"] = Second;
            keywords["SECOND_MICROSECOND"] = Second_microsecond;
            // Stores SqlKeywords.Security, 0x1400251, which is Statement and Reserved.
            keywords["SECURITY"] = SqlKeywords.Security;
            keywords["SELECT"] = Select;
            keywords["SENSITIVE"] = Sensitive;
            keywords["SEPARATOR"] = Separator;
            keywords["SERIAL"] = Serial;
            keywords["SERIALIZABLE"] = Serializable;
            keywords["SESSION"] = Session;
            keywords["SESSION_USER"] = Session_user;
            keywords["SET"] = Set;
            keywords["SHA"] = Sha;
            keywords["SHA1"] = Sha1;
            keywords["SHARE"] = Share;
            keywords["SHOW"] = Show;
            keywords["SHUTDOWN"] = Shutdown;
            keywords["SIGN"] = Sign;
            keywords["SIGNED"] = Signed;
            keywords["SIMPLE"] = Simple;
            keywords["SIN"] = Sin;
            keywords["SLAVE"] = Slave;
            keywords["SLEEP"] = Sleep;
            keywords["SMALLINT"] = Smallint;
            keywords["SNAPSHOT"] = Snapshot;
            keywords["SOME"] = Some;
            keywords["SONAME"] = Soname;
            keywords["SOUNDEX"] = Soundex;
            keywords["SOUNDS"] = Sounds;
            keywords["SPACE"] = Space;
            keywords["SPATIAL"] = Spatial;
            keywords["SPECIFIC"] = Specific;
            keywords["SQL"] = Sql;
            keywords["SQL_BIG_RESULT"] = Sql_big_result;
            keywords["SQL_BUFFER_RESULT"] = Sql_buffer_result;
            keywords["SQL_CACHE"] = Sql_cache;
            keywords["SQL_CALC_FOUND_ROWS"] = Sql_calc_found_rows;
            keywords["SQL_NO_CACHE"] = Sql_no_cache;
            keywords["SQL_SMALL_RESULT"] = Sql_small_result;
            keywords["SQL_THREAD"] = Sql_thread;
            keywords["SQL_TSI_DAY"] = Sql_tsi_day;
            keywords["SQL_TSI_FRAC_SECOND"] = Sql_tsi_frac_second;
            keywords["SQL_TSI_HOUR"] = Sql_tsi_hour;
            keywords["SQL_TSI_MINUTE"] = Sql_tsi_minute;
            keywords["SQL_TSI_MONTH"] = Sql_tsi_month;
            keywords["SQL_TSI_QUARTER"] = Sql_tsi_quarter;
            keywords["SQL_TSI_SECOND"] = Sql_tsi_second;
            keywords["SQL_TSI_WEEK"] = Sql_tsi_week;
            keywords["SQL_TSI_YEAR"] = Sql_tsi_year;
            keywords["SQLEXCEPTION"] = Sqlexception;
            keywords["SQLSTATE"] = Sqlstate;
            keywords["SQLWARNING"] = Sqlwarning;
            keywords["SSL"] = Ssl;
            keywords["START"] = Start;
            keywords["STARTING"] = Starting;
            keywords["STARTS"] = Starts;
            keywords["STATUS"] = Status;
            keywords["STD"] = Std;
            keywords["STDDEV"] = Stddev;
            keywords["STDDEV_POP"] = Stddev_pop;
            keywords["STDDEV_SAMP"] = Stddev_samp;
            keywords["STOP"] = Stop;
            keywords["STORAGE"] = Storage;
            keywords["STR_TO_DATE"] = Str_to_date;
            keywords["STRAIGHT_JOIN"] = Straight_join;
            keywords["STRCMP"] = Strcmp;
            keywords["STRING"] = String;
            keywords["STRIPED"] = Striped;
            keywords["SUBDATE"] = Subdate;
            keywords["SUBJECT"] = Subject;
            keywords["SUBPARTITION"] = Subpartition;
            keywords["SUBSTR"] = Substr;
            keywords["SUBSTRING"] = Substring;
            keywords["SUBSTRING_INDEX"] = Substring_index;
            keywords["SUBTIME"] = Subtime;
            keywords["SUM"] = Sum;
            keywords["SUPER"] = Super;
            keywords["SUSPEND"] = Suspend;
            keywords["SYSDATE"] = Sysdate;
            keywords["SYSTEM_USER"] = System_user;
            keywords["TABLE"] = Table;
            keywords["TABLES"] = Tables;
            keywords["TABLESPACE"] = Tablespace;
            keywords["TAN"] = Tan;
            keywords["TEMPORARY"] = Temporary;
            keywords["TEMPTABLE"] = Temptable;
            keywords["TERMINATED"] = Terminated;
            keywords["TEXT"] = Text;
            keywords["THAN"] = Than;
            keywords["THEN"] = Then;
            keywords["TIME"] = Time;
            keywords["TIME_FORMAT"] = Time_format;
            keywords["TIME_TO_SEC"] = Time_to_sec;
            keywords["TIMEDIFF"] = Timediff;
            keywords["TIMESTAMP"] = Timestamp;
            keywords["TIMESTAMPADD"] = Timestampadd;
            keywords["TIMESTAMPDIFF"] = Timestampdiff;
            keywords["TINYBLOB"] = Tinyblob;
            keywords["TINYINT"] = Tinyint;
            keywords["TINYTEXT"] = Tinytext;
            keywords["TO"] = To;
            keywords["TO_DAYS"] = To_days;
            keywords["TRAILING"] = Trailing;
            keywords["TRANSACTION"] = Transaction;
            keywords["TRIGGER"] = Trigger;
            keywords["TRIGGERS"] = Triggers;
            keywords["TRIM"] = Trim;
            keywords["TRUE"] = True;
            // Stores 0x1a402ba. Through this entry, "TRUNCATE" is one of the keywords in the table
            // that is not Reserved.
            keywords["TRUNCATE"] = Truncate;
            keywords["TYPE"] = Type;
            keywords["TYPES"] = Types;
            keywords["UNCOMMITTED"] = Uncommitted;
            keywords["UNCOMPRESS"] = Uncompress;
            keywords["UNCOMPRESSED_LENGTH"] = Uncompressed_length;
            keywords["UNDEFINED"] = Undefined;
            keywords["UNDO"] = Undo;
            keywords["UNHEX"] = Unhex;
            keywords["UNICODE"] = Unicode;
            keywords["UNION"] = Union;
            keywords["UNIQUE"] = Unique;
            keywords["UNIX_TIMESTAMP"] = Unix_timestamp;
            keywords["UNKNOWN"] = Unknown;
            keywords["UNLOCK"] = Unlock;
            keywords["UNSIGNED"] = Unsigned;
            keywords["UNTIL"] = Until;
            keywords["UPDATE"] = Update;
            keywords["USAGE"] = Usage;
            keywords["USE"] = Use;
            keywords["USE_FRM"] = Use_frm;
            keywords["USER"] = User;
            keywords["USER_RESOURCES"] = User_resources;
            keywords["USING"] = Using;
            keywords["UTC_DATE"] = Utc_date;
            keywords["UTC_TIME"] = Utc_time;
            keywords["UTC_TIMESTAMP"] = Utc_timestamp;
            keywords["UUID"] = Uuid;
            keywords["VALUE"] = Value;
            keywords["VALUES"] = Values;
            keywords["VAR_POP"] = Var_pop;
            keywords["VAR_SAMP"] = Var_samp;
            keywords["VARBINARY"] = Varbinary;
            keywords["VARCHAR"] = Varchar;
            keywords["VARCHARACTER"] = Varcharacter;
            keywords["VARIABLES"] = Variables;
            keywords["VARIANCE"] = Variance;
            keywords["VARYING"] = Varying;
            keywords["VERSION"] = Version;
            keywords["VIEW"] = View;
            keywords["WARNINGS"] = Warnings;
            keywords["WEEK"] = Week;
            keywords["WEEKDAY"] = Weekday;
            keywords["WEEKOFYEAR"] = Weekofyear;
            keywords["WHEN"] = When;
            keywords["WHERE"] = Where;
            keywords["WHILE"] = While;
            keywords["WITH"] = With;
            keywords["WORK"] = Work;
            keywords["WRITE"] = Write;
            keywords["X509"] = X509;
            keywords["XA"] = Xa;
            keywords["XOR"] = Xor;
            keywords["YEAR"] = Year;
            keywords["YEAR_MONTH"] = Year_month;
            keywords["YEARWEEK"] = Yearweek;
            // Last entry, ordinal 0x2f2 (754). Keys are added in the same alphabetical order as
            // the ordinals, though Hashtable enumeration does not preserve that order.
            keywords["ZEROFILL"] = Zerofill;
        }
    }
}
