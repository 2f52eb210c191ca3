/*
 * Gives named, culture-aware access to strings embedded as .NET resources, one read-only static
 * property per key. The keys match server system variable names such as max_connections or
 * innodb_buffer_pool_size. The static constructor captures a starting culture from ServiceManager,
 * and the ResourceManager property creates a single ResourceManager on first use. Every string
 * property then calls GetString on that shared manager with the shared culture. No string is
 * cached here, so a change to Culture takes effect on the next property read. A key with no entry
 * yields null rather than an exception.
 */
namespace JallaRel.DbTools.MySql
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using JallaRel.DbTools;

    /// <summary>
    /// Holds only static members. All state is in the two fields below, which every property reads,
    /// so one class-wide setting decides the culture for every caller in the process.
    /// </summary>
    internal class MySqlSystemVariablesSR
    {
        /// <summary>
        /// Stays null until the ResourceManager getter first runs. After that it keeps the one
        /// manager, whose resource-set cache is reused by every later lookup.
        /// </summary>
        private static ResourceManager resourceMan;
        /// <summary>
        /// Culture passed to each GetString call. A null value makes ResourceManager fall back to
        /// the calling thread's CurrentUICulture, so output can differ between threads when this is
        /// unset.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// Runs once, before the first access to any static member of the class.
        /// ServiceManager.CultureInfo is therefore read a single time, and later changes there are
        /// not seen unless Culture is assigned.
        /// </summary>
        static MySqlSystemVariablesSR()
        {
            resourceCulture = ServiceManager.CultureInfo;
        }

        /// <summary>
        /// EditorBrowsableState.Advanced only affects whether editors list this member. Code in the
        /// assembly can still call it freely.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            // Lazily builds the manager on first read. Reading any string property first also
            // lands here, because each one goes through this getter.
            get
            {
                // ReferenceEquals tests for null without calling any overloaded equality operator.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name comes from the type's full name,
                    // JallaRel.DbTools.MySql.MySqlSystemVariablesSR, and resources are looked up in
                    // the type's own assembly. The namespace differs from the folder path. The
                    // embedded .resources name must follow the namespace, or every lookup throws
                    // MissingManifestResourceException.
                    ResourceManager manager = new ResourceManager(typeof(MySqlSystemVariablesSR));
                    // Caching the instance keeps the manager's loaded resource sets, so lookups
                    // after the first do not search the assembly again.
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the culture for all later lookups through this class. It is static, so a set
        /// from one caller changes the strings every other caller receives.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            // Returns the value copied from ServiceManager at type initialisation until a setter
            // call replaces it.
            get
            {
                return resourceCulture;
            }
            // No validation is done: null is stored as is and, per the null rule on the field,
            // hands the choice to the current thread's UI culture. Already-returned strings are
            // unaffected; only later reads change.
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// The key is "new" while the property is _new, because new is a C# keyword and cannot name
        /// a member without escaping. Renaming this property does not rename the key; the literal
        /// must keep matching the resource entry.
        /// </summary>
        internal static string _new
        {
            // GetString looks for "new" in the satellite for resourceCulture, then its parent
            // cultures, then the neutral resources. For example fr-CA tries fr-CA, then fr, then
            // the neutral set, and returns null if none holds the key.
            get { return ResourceManager.GetString("new", resourceCulture); }
        }

        /// <summary>
        /// From here on each key is the property name spelled exactly. ResourceManager matches keys
        /// case-sensitively by default, so an entry named Auto_Increment_Increment would not be
        /// found and this would return null.
        /// </summary>
        internal static string auto_increment_increment
        {
            get { return ResourceManager.GetString("auto_increment_increment", resourceCulture); }
        }

        /// <summary>
        /// Each get performs a fresh lookup instead of storing the result. Two reads with a Culture
        /// change between them can return different text.
        /// </summary>
        internal static string auto_increment_offset
        {
            get { return ResourceManager.GetString("auto_increment_offset", resourceCulture); }
        }

        /// <summary>
        /// Returns the stored string unchanged. No trimming, formatting or null substitution
        /// happens here, so callers that display the value must handle a null result themselves.
        /// </summary>
        internal static string back_log
        {
            get { return ResourceManager.GetString("back_log", resourceCulture); }
        }

        /// <summary>
        /// A resource entry under this key that is not a string makes GetString throw
        /// InvalidOperationException rather than return null.
        /// </summary>
        internal static string basedir
        {
            get { return ResourceManager.GetString("basedir", resourceCulture); }
        }

        internal static string binlog_cache_size
        {
            get { return ResourceManager.GetString("binlog_cache_size", resourceCulture); }
        }

        internal static string bulk_insert_buffer_size
        {
            get { return ResourceManager.GetString("bulk_insert_buffer_size", resourceCulture); }
        }

        /// <summary>
        /// The character_set_ properties each need their own resource entry. GetString matches
        /// whole keys only, so a shared prefix does not let one entry serve several properties.
        /// </summary>
        internal static string character_set_client
        {
            get { return ResourceManager.GetString("character_set_client", resourceCulture); }
        }

        internal static string character_set_connection
        {
            get { return ResourceManager.GetString("character_set_connection", resourceCulture); }
        }

        internal static string character_set_database
        {
            get { return ResourceManager.GetString("character_set_database", resourceCulture); }
        }

        internal static string character_set_filesystem
        {
            get { return ResourceManager.GetString("character_set_filesystem", resourceCulture); }
        }

        internal static string character_set_results
        {
            get { return ResourceManager.GetString("character_set_results", resourceCulture); }
        }

        internal static string character_set_server
        {
            get { return ResourceManager.GetString("character_set_server", resourceCulture); }
        }

        internal static string character_set_system
        {
            get { return ResourceManager.GetString("character_set_system", resourceCulture); }
        }

        internal static string character_sets_dir
        {
            get { return ResourceManager.GetString("character_sets_dir", resourceCulture); }
        }

        /// <summary>
        /// The three collation_ keys are looked up independently, like the character_set_ group
        /// above. A missing translation for one falls back to the neutral text for that key alone.
        /// </summary>
        internal static string collation_connection
        {
            get { return ResourceManager.GetString("collation_connection", resourceCulture); }
        }

        internal static string collation_database
        {
            get { return ResourceManager.GetString("collation_database", resourceCulture); }
        }

        internal static string collation_server
        {
            get { return ResourceManager.GetString("collation_server", resourceCulture); }
        }

        /// <summary>
        /// Like every property here, this goes through the ResourceManager getter, so reading it
        /// first in a program run triggers creation of the manager.
        /// </summary>
        internal static string completion_type
        {
            get { return ResourceManager.GetString("completion_type", resourceCulture); }
        }

        internal static string concurrent_insert
        {
            get { return ResourceManager.GetString("concurrent_insert", resourceCulture); }
        }

        internal static string connect_timeout
        {
            get { return ResourceManager.GetString("connect_timeout", resourceCulture); }
        }

        internal static string datadir
        {
            get { return ResourceManager.GetString("datadir", resourceCulture); }
        }

        internal static string default_week_format
        {
            get { return ResourceManager.GetString("default_week_format", resourceCulture); }
        }

        internal static string delay_key_write
        {
            get { return ResourceManager.GetString("delay_key_write", resourceCulture); }
        }

        internal static string delayed_insert_limit
        {
            get { return ResourceManager.GetString("delayed_insert_limit", resourceCulture); }
        }

        internal static string delayed_insert_timeout
        {
            get { return ResourceManager.GetString("delayed_insert_timeout", resourceCulture); }
        }

        internal static string delayed_queue_size
        {
            get { return ResourceManager.GetString("delayed_queue_size", resourceCulture); }
        }

        internal static string div_precision_increment
        {
            get { return ResourceManager.GetString("div_precision_increment", resourceCulture); }
        }

        internal static string expire_logs_days
        {
            get { return ResourceManager.GetString("expire_logs_days", resourceCulture); }
        }

        /// <summary>
        /// flush and flush_time are distinct keys. A lookup for "flush" returns only an entry named
        /// exactly flush, never one that merely starts with it.
        /// </summary>
        internal static string flush
        {
            get { return ResourceManager.GetString("flush", resourceCulture); }
        }

        internal static string flush_time
        {
            get { return ResourceManager.GetString("flush_time", resourceCulture); }
        }

        /// <summary>
        /// Resource values may hold any characters. Whatever the entry holds is returned verbatim,
        /// and interpreting it is left to the caller.
        /// </summary>
        internal static string ft_boolean_syntax
        {
            get { return ResourceManager.GetString("ft_boolean_syntax", resourceCulture); }
        }

        internal static string ft_max_word_len
        {
            get { return ResourceManager.GetString("ft_max_word_len", resourceCulture); }
        }

        internal static string ft_min_word_len
        {
            get { return ResourceManager.GetString("ft_min_word_len", resourceCulture); }
        }

        internal static string ft_query_expansion_limit
        {
            get { return ResourceManager.GetString("ft_query_expansion_limit", resourceCulture); }
        }

        internal static string ft_stopword_file
        {
            get { return ResourceManager.GetString("ft_stopword_file", resourceCulture); }
        }

        internal static string group_concat_max_len
        {
            get { return ResourceManager.GetString("group_concat_max_len", resourceCulture); }
        }

        /// <summary>
        /// The have_ properties form a run of separate keys. Adding another follows the same
        /// pattern: a new resource entry plus a property whose literal key matches it exactly.
        /// </summary>
        internal static string have_archive
        {
            get { return ResourceManager.GetString("have_archive", resourceCulture); }
        }

        internal static string have_bdb
        {
            get { return ResourceManager.GetString("have_bdb", resourceCulture); }
        }

        internal static string have_blackhole_engine
        {
            get { return ResourceManager.GetString("have_blackhole_engine", resourceCulture); }
        }

        internal static string have_compress
        {
            get { return ResourceManager.GetString("have_compress", resourceCulture); }
        }

        internal static string have_crypt
        {
            get { return ResourceManager.GetString("have_crypt", resourceCulture); }
        }

        internal static string have_csv
        {
            get { return ResourceManager.GetString("have_csv", resourceCulture); }
        }

        internal static string have_example_engine
        {
            get { return ResourceManager.GetString("have_example_engine", resourceCulture); }
        }

        internal static string have_federated_engine
        {
            get { return ResourceManager.GetString("have_federated_engine", resourceCulture); }
        }

        internal static string have_geometry
        {
            get { return ResourceManager.GetString("have_geometry", resourceCulture); }
        }

        /// <summary>
        /// have_innodb is a separate key from the innodb_ properties that follow. Neither is
        /// derived from the other.
        /// </summary>
        internal static string have_innodb
        {
            get { return ResourceManager.GetString("have_innodb", resourceCulture); }
        }

        internal static string have_isam
        {
            get { return ResourceManager.GetString("have_isam", resourceCulture); }
        }

        internal static string have_merge_engine
        {
            get { return ResourceManager.GetString("have_merge_engine", resourceCulture); }
        }

        internal static string have_ndbcluster
        {
            get { return ResourceManager.GetString("have_ndbcluster", resourceCulture); }
        }

        internal static string have_openssl
        {
            get { return ResourceManager.GetString("have_openssl", resourceCulture); }
        }

        internal static string have_query_cache
        {
            get { return ResourceManager.GetString("have_query_cache", resourceCulture); }
        }

        internal static string have_raid
        {
            get { return ResourceManager.GetString("have_raid", resourceCulture); }
        }

        internal static string have_rtree_keys
        {
            get { return ResourceManager.GetString("have_rtree_keys", resourceCulture); }
        }

        internal static string have_symlink
        {
            get { return ResourceManager.GetString("have_symlink", resourceCulture); }
        }

        internal static string init_connect
        {
            get { return ResourceManager.GetString("init_connect", resourceCulture); }
        }

        internal static string init_file
        {
            get { return ResourceManager.GetString("init_file", resourceCulture); }
        }

        internal static string init_slave
        {
            get { return ResourceManager.GetString("init_slave", resourceCulture); }
        }

        /// <summary>
        /// innodb_ keys start here. Each is fetched with the shared resourceCulture, so they all
        /// switch language together when Culture changes.
        /// </summary>
        internal static string innodb_additional_mem_pool_size
        {
            get { return ResourceManager.GetString("innodb_additional_mem_pool_size", resourceCulture); }
        }

        internal static string innodb_autoextend_increment
        {
            get { return ResourceManager.GetString("innodb_autoextend_increment", resourceCulture); }
        }

        internal static string innodb_buffer_pool_awe_mem_mb
        {
            get { return ResourceManager.GetString("innodb_buffer_pool_awe_mem_mb", resourceCulture); }
        }

        internal static string innodb_buffer_pool_size
        {
            get { return ResourceManager.GetString("innodb_buffer_pool_size", resourceCulture); }
        }

        internal static string innodb_checksums
        {
            get { return ResourceManager.GetString("innodb_checksums", resourceCulture); }
        }

        internal static string innodb_commit_concurrency
        {
            get { return ResourceManager.GetString("innodb_commit_concurrency", resourceCulture); }
        }

        internal static string innodb_concurrency_tickets
        {
            get { return ResourceManager.GetString("innodb_concurrency_tickets", resourceCulture); }
        }

        /// <summary>
        /// Returns the resource text for this key, not anything read from a database connection.
        /// Nothing in this class contacts a server.
        /// </summary>
        internal static string innodb_data_file_path
        {
            get { return ResourceManager.GetString("innodb_data_file_path", resourceCulture); }
        }

        internal static string innodb_data_home_dir
        {
            get { return ResourceManager.GetString("innodb_data_home_dir", resourceCulture); }
        }

        internal static string innodb_doublewrite
        {
            get { return ResourceManager.GetString("innodb_doublewrite", resourceCulture); }
        }

        internal static string innodb_fast_shutdown
        {
            get { return ResourceManager.GetString("innodb_fast_shutdown", resourceCulture); }
        }

        internal static string innodb_file_io_threads
        {
            get { return ResourceManager.GetString("innodb_file_io_threads", resourceCulture); }
        }

        internal static string innodb_file_per_table
        {
            get { return ResourceManager.GetString("innodb_file_per_table", resourceCulture); }
        }

        internal static string innodb_force_recovery
        {
            get { return ResourceManager.GetString("innodb_force_recovery", resourceCulture); }
        }

        internal static string innodb_lock_wait_timeout
        {
            get { return ResourceManager.GetString("innodb_lock_wait_timeout", resourceCulture); }
        }

        internal static string innodb_locks_unsafe_for_binlog
        {
            get { return ResourceManager.GetString("innodb_locks_unsafe_for_binlog", resourceCulture); }
        }

        internal static string innodb_log_arch_dir
        {
            get { return ResourceManager.GetString("innodb_log_arch_dir", resourceCulture); }
        }

        internal static string innodb_log_archive
        {
            get { return ResourceManager.GetString("innodb_log_archive", resourceCulture); }
        }

        internal static string innodb_log_buffer_size
        {
            get { return ResourceManager.GetString("innodb_log_buffer_size", resourceCulture); }
        }

        internal static string innodb_log_file_size
        {
            get { return ResourceManager.GetString("innodb_log_file_size", resourceCulture); }
        }

        internal static string innodb_log_files_in_group
        {
            get { return ResourceManager.GetString("innodb_log_files_in_group", resourceCulture); }
        }

        internal static string innodb_log_group_home_dir
        {
            get { return ResourceManager.GetString("innodb_log_group_home_dir", resourceCulture); }
        }

        internal static string innodb_max_purge_lag
        {
            get { return ResourceManager.GetString("innodb_max_purge_lag", resourceCulture); }
        }

        internal static string innodb_mirrored_log_groups
        {
            get { return ResourceManager.GetString("innodb_mirrored_log_groups", resourceCulture); }
        }

        internal static string innodb_open_files
        {
            get { return ResourceManager.GetString("innodb_open_files", resourceCulture); }
        }

        internal static string innodb_support_xa
        {
            get { return ResourceManager.GetString("innodb_support_xa", resourceCulture); }
        }

        internal static string innodb_sync_spin_loops
        {
            get { return ResourceManager.GetString("innodb_sync_spin_loops", resourceCulture); }
        }

        internal static string innodb_thread_sleep_delay
        {
            get { return ResourceManager.GetString("innodb_thread_sleep_delay", resourceCulture); }
        }

        internal static string interactive_timeout
        {
            get { return ResourceManager.GetString("interactive_timeout", resourceCulture); }
        }

        internal static string join_buffer_size
        {
            get { return ResourceManager.GetString("join_buffer_size", resourceCulture); }
        }

        internal static string key_buffer_size
        {
            get { return ResourceManager.GetString("key_buffer_size", resourceCulture); }
        }

        internal static string key_cache_age_threshold
        {
            get { return ResourceManager.GetString("key_cache_age_threshold", resourceCulture); }
        }

        internal static string key_cache_block_size
        {
            get { return ResourceManager.GetString("key_cache_block_size", resourceCulture); }
        }

        internal static string key_cache_division_limit
        {
            get { return ResourceManager.GetString("key_cache_division_limit", resourceCulture); }
        }

        /// <summary>
        /// language is not a C# keyword, so unlike _new it needs no escaping and the property and
        /// key share the name.
        /// </summary>
        internal static string language
        {
            get { return ResourceManager.GetString("language", resourceCulture); }
        }

        internal static string large_file_support
        {
            get { return ResourceManager.GetString("large_file_support", resourceCulture); }
        }

        internal static string large_pages
        {
            get { return ResourceManager.GetString("large_pages", resourceCulture); }
        }

        internal static string license
        {
            get { return ResourceManager.GetString("license", resourceCulture); }
        }

        internal static string local_infile
        {
            get { return ResourceManager.GetString("local_infile", resourceCulture); }
        }

        internal static string locked_in_memory
        {
            get { return ResourceManager.GetString("locked_in_memory", resourceCulture); }
        }

        /// <summary>
        /// log is a plain identifier here. The key is the lowercase literal "log", which must not
        /// be confused with the longer log_ keys below.
        /// </summary>
        internal static string log
        {
            get { return ResourceManager.GetString("log", resourceCulture); }
        }

        internal static string log_bin
        {
            get { return ResourceManager.GetString("log_bin", resourceCulture); }
        }

        internal static string log_bin_trust_function_creators
        {
            get { return ResourceManager.GetString("log_bin_trust_function_creators", resourceCulture); }
        }

        internal static string log_error
        {
            get { return ResourceManager.GetString("log_error", resourceCulture); }
        }

        internal static string log_slave_updates
        {
            get { return ResourceManager.GetString("log_slave_updates", resourceCulture); }
        }

        internal static string log_slow_queries
        {
            get { return ResourceManager.GetString("log_slow_queries", resourceCulture); }
        }

        internal static string log_warnings
        {
            get { return ResourceManager.GetString("log_warnings", resourceCulture); }
        }

        internal static string long_query_time
        {
            get { return ResourceManager.GetString("long_query_time", resourceCulture); }
        }

        /// <summary>
        /// low_priority_updates and sql_low_priority_updates further down are two unrelated keys.
        /// Each must exist in the resources for its property to return text.
        /// </summary>
        internal static string low_priority_updates
        {
            get { return ResourceManager.GetString("low_priority_updates", resourceCulture); }
        }

        internal static string lower_case_file_system
        {
            get { return ResourceManager.GetString("lower_case_file_system", resourceCulture); }
        }

        internal static string lower_case_table_names
        {
            get { return ResourceManager.GetString("lower_case_table_names", resourceCulture); }
        }

        internal static string max_allowed_packet
        {
            get { return ResourceManager.GetString("max_allowed_packet", resourceCulture); }
        }

        internal static string max_binlog_cache_size
        {
            get { return ResourceManager.GetString("max_binlog_cache_size", resourceCulture); }
        }

        internal static string max_binlog_size
        {
            get { return ResourceManager.GetString("max_binlog_size", resourceCulture); }
        }

        internal static string max_connect_errors
        {
            get { return ResourceManager.GetString("max_connect_errors", resourceCulture); }
        }

        internal static string max_connections
        {
            get { return ResourceManager.GetString("max_connections", resourceCulture); }
        }

        internal static string max_delayed_threads
        {
            get { return ResourceManager.GetString("max_delayed_threads", resourceCulture); }
        }

        internal static string max_error_count
        {
            get { return ResourceManager.GetString("max_error_count", resourceCulture); }
        }

        internal static string max_heap_table_size
        {
            get { return ResourceManager.GetString("max_heap_table_size", resourceCulture); }
        }

        internal static string max_insert_delayed_threads
        {
            get { return ResourceManager.GetString("max_insert_delayed_threads", resourceCulture); }
        }

        internal static string max_join_size
        {
            get { return ResourceManager.GetString("max_join_size", resourceCulture); }
        }

        internal static string max_length_for_sort_data
        {
            get { return ResourceManager.GetString("max_length_for_sort_data", resourceCulture); }
        }

        /// <summary>
        /// max_prepared_stmt_count and prepared_stmt_count, further down, are looked up separately.
        /// Sharing most of a name has no effect on resolution.
        /// </summary>
        internal static string max_prepared_stmt_count
        {
            get { return ResourceManager.GetString("max_prepared_stmt_count", resourceCulture); }
        }

        internal static string max_relay_log_size
        {
            get { return ResourceManager.GetString("max_relay_log_size", resourceCulture); }
        }

        internal static string max_seeks_for_key
        {
            get { return ResourceManager.GetString("max_seeks_for_key", resourceCulture); }
        }

        internal static string max_sort_length
        {
            get { return ResourceManager.GetString("max_sort_length", resourceCulture); }
        }

        internal static string max_sp_recursion_depth
        {
            get { return ResourceManager.GetString("max_sp_recursion_depth", resourceCulture); }
        }

        internal static string max_tmp_tables
        {
            get { return ResourceManager.GetString("max_tmp_tables", resourceCulture); }
        }

        internal static string max_user_connections
        {
            get { return ResourceManager.GetString("max_user_connections", resourceCulture); }
        }

        internal static string max_write_lock_count
        {
            get { return ResourceManager.GetString("max_write_lock_count", resourceCulture); }
        }

        internal static string multi_read_range
        {
            get { return ResourceManager.GetString("multi_read_range", resourceCulture); }
        }

        /// <summary>
        /// myisam_ keys start here. For these, as for every key, satellite resources may supply a
        /// subset, and keys absent from a satellite come from the neutral resources.
        /// </summary>
        internal static string myisam_data_pointer_size
        {
            get { return ResourceManager.GetString("myisam_data_pointer_size", resourceCulture); }
        }

        internal static string myisam_max_sort_file_size
        {
            get { return ResourceManager.GetString("myisam_max_sort_file_size", resourceCulture); }
        }

        internal static string myisam_recover_options
        {
            get { return ResourceManager.GetString("myisam_recover_options", resourceCulture); }
        }

        internal static string myisam_repair_threads
        {
            get { return ResourceManager.GetString("myisam_repair_threads", resourceCulture); }
        }

        internal static string myisam_sort_buffer_size
        {
            get { return ResourceManager.GetString("myisam_sort_buffer_size", resourceCulture); }
        }

        internal static string myisam_stats_method
        {
            get { return ResourceManager.GetString("myisam_stats_method", resourceCulture); }
        }

        internal static string named_pipe
        {
            get { return ResourceManager.GetString("named_pipe", resourceCulture); }
        }

        internal static string net_buffer_length
        {
            get { return ResourceManager.GetString("net_buffer_length", resourceCulture); }
        }

        internal static string net_read_timeout
        {
            get { return ResourceManager.GetString("net_read_timeout", resourceCulture); }
        }

        internal static string net_retry_count
        {
            get { return ResourceManager.GetString("net_retry_count", resourceCulture); }
        }

        internal static string net_write_timeout
        {
            get { return ResourceManager.GetString("net_write_timeout", resourceCulture); }
        }

        internal static string old_passwords
        {
            get { return ResourceManager.GetString("old_passwords", resourceCulture); }
        }

        internal static string open_files_limit
        {
            get { return ResourceManager.GetString("open_files_limit", resourceCulture); }
        }

        internal static string optimizer_prune_level
        {
            get { return ResourceManager.GetString("optimizer_prune_level", resourceCulture); }
        }

        internal static string optimizer_search_depth
        {
            get { return ResourceManager.GetString("optimizer_search_depth", resourceCulture); }
        }

        internal static string pid_file
        {
            get { return ResourceManager.GetString("pid_file", resourceCulture); }
        }

        /// <summary>
        /// The value is returned as a string even if the text looks numeric. No parsing is done
        /// here.
        /// </summary>
        internal static string port
        {
            get { return ResourceManager.GetString("port", resourceCulture); }
        }

        internal static string preload_buffer_size
        {
            get { return ResourceManager.GetString("preload_buffer_size", resourceCulture); }
        }

        internal static string prepared_stmt_count
        {
            get { return ResourceManager.GetString("prepared_stmt_count", resourceCulture); }
        }

        internal static string protocol_version
        {
            get { return ResourceManager.GetString("protocol_version", resourceCulture); }
        }

        internal static string query_alloc_block_size
        {
            get { return ResourceManager.GetString("query_alloc_block_size", resourceCulture); }
        }

        internal static string query_cache_limit
        {
            get { return ResourceManager.GetString("query_cache_limit", resourceCulture); }
        }

        internal static string query_cache_min_res_unit
        {
            get { return ResourceManager.GetString("query_cache_min_res_unit", resourceCulture); }
        }

        internal static string query_cache_size
        {
            get { return ResourceManager.GetString("query_cache_size", resourceCulture); }
        }

        internal static string query_cache_type
        {
            get { return ResourceManager.GetString("query_cache_type", resourceCulture); }
        }

        internal static string query_prealloc_size
        {
            get { return ResourceManager.GetString("query_prealloc_size", resourceCulture); }
        }

        internal static string range_alloc_block_size
        {
            get { return ResourceManager.GetString("range_alloc_block_size", resourceCulture); }
        }

        internal static string read_buffer_size
        {
            get { return ResourceManager.GetString("read_buffer_size", resourceCulture); }
        }

        internal static string read_only
        {
            get { return ResourceManager.GetString("read_only", resourceCulture); }
        }

        internal static string relay_log_purge
        {
            get { return ResourceManager.GetString("relay_log_purge", resourceCulture); }
        }

        internal static string rpl_recovery_rank
        {
            get { return ResourceManager.GetString("rpl_recovery_rank", resourceCulture); }
        }

        internal static string secure_auth
        {
            get { return ResourceManager.GetString("secure_auth", resourceCulture); }
        }

        /// <summary>
        /// Lookups do not synchronise. A concurrent Culture set may apply to this read or the next
        /// one, depending on timing.
        /// </summary>
        internal static string server_id
        {
            get { return ResourceManager.GetString("server_id", resourceCulture); }
        }

        internal static string shared_memory
        {
            get { return ResourceManager.GetString("shared_memory", resourceCulture); }
        }

        internal static string shared_memory_base_name
        {
            get { return ResourceManager.GetString("shared_memory_base_name", resourceCulture); }
        }

        internal static string skip_external_locking
        {
            get { return ResourceManager.GetString("skip_external_locking", resourceCulture); }
        }

        internal static string skip_networking
        {
            get { return ResourceManager.GetString("skip_networking", resourceCulture); }
        }

        internal static string skip_show_database
        {
            get { return ResourceManager.GetString("skip_show_database", resourceCulture); }
        }

        internal static string slave_compressed_protocol
        {
            get { return ResourceManager.GetString("slave_compressed_protocol", resourceCulture); }
        }

        internal static string slave_load_tmpdir
        {
            get { return ResourceManager.GetString("slave_load_tmpdir", resourceCulture); }
        }

        internal static string slave_net_timeout
        {
            get { return ResourceManager.GetString("slave_net_timeout", resourceCulture); }
        }

        internal static string slave_skip_errors
        {
            get { return ResourceManager.GetString("slave_skip_errors", resourceCulture); }
        }

        internal static string slow_launch_time
        {
            get { return ResourceManager.GetString("slow_launch_time", resourceCulture); }
        }

        internal static string socket
        {
            get { return ResourceManager.GetString("socket", resourceCulture); }
        }

        internal static string sort_buffer_size
        {
            get { return ResourceManager.GetString("sort_buffer_size", resourceCulture); }
        }

        /// <summary>
        /// This property and low_priority_updates each hit their own resource entry. Editing the
        /// text of one does not change the other.
        /// </summary>
        internal static string sql_low_priority_updates
        {
            get { return ResourceManager.GetString("sql_low_priority_updates", resourceCulture); }
        }

        internal static string sql_mode
        {
            get { return ResourceManager.GetString("sql_mode", resourceCulture); }
        }

        internal static string sql_slave_skip_counter
        {
            get { return ResourceManager.GetString("sql_slave_skip_counter", resourceCulture); }
        }

        internal static string ssl_ca
        {
            get { return ResourceManager.GetString("ssl_ca", resourceCulture); }
        }

        internal static string ssl_capath
        {
            get { return ResourceManager.GetString("ssl_capath", resourceCulture); }
        }

        internal static string ssl_cert
        {
            get { return ResourceManager.GetString("ssl_cert", resourceCulture); }
        }

        internal static string ssl_cipher
        {
            get { return ResourceManager.GetString("ssl_cipher", resourceCulture); }
        }

        internal static string ssl_key
        {
            get { return ResourceManager.GetString("ssl_key", resourceCulture); }
        }

        /// <summary>
        /// storage_engine and table_type further down are independent entries, so their texts can
        /// differ in each culture.
        /// </summary>
        internal static string storage_engine
        {
            get { return ResourceManager.GetString("storage_engine", resourceCulture); }
        }

        internal static string sync_binlog
        {
            get { return ResourceManager.GetString("sync_binlog", resourceCulture); }
        }

        internal static string sync_frm
        {
            get { return ResourceManager.GetString("sync_frm", resourceCulture); }
        }

        internal static string system_time_zone
        {
            get { return ResourceManager.GetString("system_time_zone", resourceCulture); }
        }

        internal static string table_cache
        {
            get { return ResourceManager.GetString("table_cache", resourceCulture); }
        }

        internal static string table_type
        {
            get { return ResourceManager.GetString("table_type", resourceCulture); }
        }

        internal static string thread_cache_size
        {
            get { return ResourceManager.GetString("thread_cache_size", resourceCulture); }
        }

        internal static string thread_concurrency
        {
            get { return ResourceManager.GetString("thread_concurrency", resourceCulture); }
        }

        internal static string thread_stack
        {
            get { return ResourceManager.GetString("thread_stack", resourceCulture); }
        }

        /// <summary>
        /// time_zone and system_time_zone are separate keys with exact matching, as for the other
        /// prefix-sharing pairs.
        /// </summary>
        internal static string time_zone
        {
            get { return ResourceManager.GetString("time_zone", resourceCulture); }
        }

        internal static string tmp_table_size
        {
            get { return ResourceManager.GetString("tmp_table_size", resourceCulture); }
        }

        internal static string tmpdir
        {
            get { return ResourceManager.GetString("tmpdir", resourceCulture); }
        }

        internal static string transaction_alloc_block_size
        {
            get { return ResourceManager.GetString("transaction_alloc_block_size", resourceCulture); }
        }

        internal static string transaction_prealloc_size
        {
            get { return ResourceManager.GetString("transaction_prealloc_size", resourceCulture); }
        }


        internal static string tx_isolation
        {
            get { return ResourceManager.GetString("tx_isolation", resourceCulture); }
        }

        internal static string updatable_views_with_limit
        {
            get { return ResourceManager.GetString("updatable_views_with_limit", resourceCulture); }
        }

        /// <summary>
        /// version is followed by several version_ keys. Each resolves on its own, and "version"
        /// matches only the exact entry with that name.
        /// </summary>
        internal static string version
        {
            get { return ResourceManager.GetString("version", resourceCulture); }
        }

        internal static string version_bdb
        {
            get { return ResourceManager.GetString("version_bdb", resourceCulture); }
        }

        internal static string version_comment
        {
            get { return ResourceManager.GetString("version_comment", resourceCulture); }
        }

        internal static string version_compile_machine
        {
            get { return ResourceManager.GetString("version_compile_machine", resourceCulture); }
        }

        internal static string version_compile_os
        {
            get { return ResourceManager.GetString("version_compile_os", resourceCulture); }
        }

        /// <summary>
        /// Last accessor in the class, resolved through the same shared manager and culture as all
        /// the others.
        /// </summary>
        internal static string wait_timeout
        {
            get { return ResourceManager.GetString("wait_timeout", resourceCulture); }
        }
    }
}
