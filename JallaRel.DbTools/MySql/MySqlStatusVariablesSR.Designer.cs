namespace JallaRel.DbTools.MySql {
    internal class MySqlStatusVariablesSR {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        static MySqlStatusVariablesSR() {
            resourceCulture = ServiceManager.CultureInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager(typeof(MySqlStatusVariablesSR));
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Aborted_clients {
            get {
                return ResourceManager.GetString("Aborted_clients", resourceCulture);
            }
        }
        
        internal static string Aborted_connects {
            get {
                return ResourceManager.GetString("Aborted_connects", resourceCulture);
            }
        }
        
        internal static string Binlog_cache_disk_use {
            get {
                return ResourceManager.GetString("Binlog_cache_disk_use", resourceCulture);
            }
        }
        
        internal static string Binlog_cache_use {
            get {
                return ResourceManager.GetString("Binlog_cache_use", resourceCulture);
            }
        }
        
        internal static string Bytes_received {
            get {
                return ResourceManager.GetString("Bytes_received", resourceCulture);
            }
        }
        
        internal static string Bytes_sent {
            get {
                return ResourceManager.GetString("Bytes_sent", resourceCulture);
            }
        }
        
        internal static string Com_alter_db {
            get {
                return ResourceManager.GetString("Com_alter_db", resourceCulture);
            }
        }
        
        internal static string Com_alter_table {
            get {
                return ResourceManager.GetString("Com_alter_table", resourceCulture);
            }
        }
        
        internal static string Com_analyze {
            get {
                return ResourceManager.GetString("Com_analyze", resourceCulture);
            }
        }
        
        internal static string Com_backup_table {
            get {
                return ResourceManager.GetString("Com_backup_table", resourceCulture);
            }
        }
        
        internal static string Com_begin {
            get {
                return ResourceManager.GetString("Com_begin", resourceCulture);
            }
        }
        
        internal static string Com_change_db {
            get {
                return ResourceManager.GetString("Com_change_db", resourceCulture);
            }
        }
        
        internal static string Com_change_master {
            get {
                return ResourceManager.GetString("Com_change_master", resourceCulture);
            }
        }
        
        internal static string Com_check {
            get {
                return ResourceManager.GetString("Com_check", resourceCulture);
            }
        }
        
        internal static string Com_checksum {
            get {
                return ResourceManager.GetString("Com_checksum", resourceCulture);
            }
        }
        
        internal static string Com_commit {
            get {
                return ResourceManager.GetString("Com_commit", resourceCulture);
            }
        }
        
        internal static string Com_create_db {
            get {
                return ResourceManager.GetString("Com_create_db", resourceCulture);
            }
        }
        
        internal static string Com_create_index {
            get {
                return ResourceManager.GetString("Com_create_index", resourceCulture);
            }
        }
        
        internal static string Com_create_table {
            get {
                return ResourceManager.GetString("Com_create_table", resourceCulture);
            }
        }
        
        internal static string Com_delete {
            get {
                return ResourceManager.GetString("Com_delete", resourceCulture);
            }
        }
        
        internal static string Com_delete_multi {
            get {
                return ResourceManager.GetString("Com_delete_multi", resourceCulture);
            }
        }
        
        internal static string Com_do {
            get {
                return ResourceManager.GetString("Com_do", resourceCulture);
            }
        }
        
        internal static string Com_drop_db {
            get {
                return ResourceManager.GetString("Com_drop_db", resourceCulture);
            }
        }
        
        internal static string Com_drop_function {
            get {
                return ResourceManager.GetString("Com_drop_function", resourceCulture);
            }
        }
        
        internal static string Com_drop_index {
            get {
                return ResourceManager.GetString("Com_drop_index", resourceCulture);
            }
        }
        
        internal static string Com_drop_table {
            get {
                return ResourceManager.GetString("Com_drop_table", resourceCulture);
            }
        }
        
        internal static string Com_drop_user {
            get {
                return ResourceManager.GetString("Com_drop_user", resourceCulture);
            }
        }
        
        internal static string Com_flush {
            get {
                return ResourceManager.GetString("Com_flush", resourceCulture);
            }
        }
        
        internal static string Com_grant {
            get {
                return ResourceManager.GetString("Com_grant", resourceCulture);
            }
        }
        
        internal static string Com_help {
            get {
                return ResourceManager.GetString("Com_help", resourceCulture);
            }
        }
        
        internal static string Com_insert {
            get {
                return ResourceManager.GetString("Com_insert", resourceCulture);
            }
        }
        
        internal static string Com_insert_select {
            get {
                return ResourceManager.GetString("Com_insert_select", resourceCulture);
            }
        }
        
        internal static string Com_kill {
            get {
                return ResourceManager.GetString("Com_kill", resourceCulture);
            }
        }
        
        internal static string Com_load {
            get {
                return ResourceManager.GetString("Com_load", resourceCulture);
            }
        }
        
        internal static string Com_load_master_data {
            get {
                return ResourceManager.GetString("Com_load_master_data", resourceCulture);
            }
        }
        
        internal static string Com_load_master_table {
            get {
                return ResourceManager.GetString("Com_load_master_table", resourceCulture);
            }
        }
        
        internal static string Com_lock_tables {
            get {
                return ResourceManager.GetString("Com_lock_tables", resourceCulture);
            }
        }
        
        internal static string Com_optimize {
            get {
                return ResourceManager.GetString("Com_optimize", resourceCulture);
            }
        }
        
        internal static string Com_rename_table {
            get {
                return ResourceManager.GetString("Com_rename_table", resourceCulture);
            }
        }
        
        internal static string Com_repair {
            get {
                return ResourceManager.GetString("Com_repair", resourceCulture);
            }
        }
        
        internal static string Com_replace {
            get {
                return ResourceManager.GetString("Com_replace", resourceCulture);
            }
        }
        
        internal static string Com_replace_select {
            get {
                return ResourceManager.GetString("Com_replace_select", resourceCulture);
            }
        }
        
        internal static string Com_reset {
            get {
                return ResourceManager.GetString("Com_reset", resourceCulture);
            }
        }
        
        internal static string Com_restore_table {
            get {
                return ResourceManager.GetString("Com_restore_table", resourceCulture);
            }
        }
        
        internal static string Com_revoke {
            get {
                return ResourceManager.GetString("Com_revoke", resourceCulture);
            }
        }
        
        internal static string Com_revoke_all {
            get {
                return ResourceManager.GetString("Com_revoke_all", resourceCulture);
            }
        }
        
        internal static string Com_rollback {
            get {
                return ResourceManager.GetString("Com_rollback", resourceCulture);
            }
        }
        
        internal static string Com_select {
            get {
                return ResourceManager.GetString("Com_select", resourceCulture);
            }
        }
        
        internal static string Com_set_option {
            get {
                return ResourceManager.GetString("Com_set_option", resourceCulture);
            }
        }
        
        internal static string Com_show_binlog_events {
            get {
                return ResourceManager.GetString("Com_show_binlog_events", resourceCulture);
            }
        }
        
        internal static string Com_show_charsets {
            get {
                return ResourceManager.GetString("Com_show_charsets", resourceCulture);
            }
        }
        
        internal static string Com_show_collations {
            get {
                return ResourceManager.GetString("Com_show_collations", resourceCulture);
            }
        }
        
        internal static string Com_show_create_db {
            get {
                return ResourceManager.GetString("Com_show_create_db", resourceCulture);
            }
        }
        
        internal static string Com_show_create_table {
            get {
                return ResourceManager.GetString("Com_show_create_table", resourceCulture);
            }
        }
        
        internal static string Com_show_databases {
            get {
                return ResourceManager.GetString("Com_show_databases", resourceCulture);
            }
        }
        
        internal static string Com_show_errors {
            get {
                return ResourceManager.GetString("Com_show_errors", resourceCulture);
            }
        }
        
        internal static string Com_show_fields {
            get {
                return ResourceManager.GetString("Com_show_fields", resourceCulture);
            }
        }
        
        internal static string Com_show_grants {
            get {
                return ResourceManager.GetString("Com_show_grants", resourceCulture);
            }
        }
        
        internal static string Com_show_innodb_status {
            get {
                return ResourceManager.GetString("Com_show_innodb_status", resourceCulture);
            }
        }
        
        internal static string Com_show_keys {
            get {
                return ResourceManager.GetString("Com_show_keys", resourceCulture);
            }
        }
        
        internal static string Com_show_logs {
            get {
                return ResourceManager.GetString("Com_show_logs", resourceCulture);
            }
        }
        
        internal static string Com_show_master_status {
            get {
                return ResourceManager.GetString("Com_show_master_status", resourceCulture);
            }
        }
        
        internal static string Com_show_open_tables {
            get {
                return ResourceManager.GetString("Com_show_open_tables", resourceCulture);
            }
        }
        
        internal static string Com_show_privileges {
            get {
                return ResourceManager.GetString("Com_show_privileges", resourceCulture);
            }
        }
        
        internal static string Com_show_processlist {
            get {
                return ResourceManager.GetString("Com_show_processlist", resourceCulture);
            }
        }
        
        internal static string Com_show_slave_hosts {
            get {
                return ResourceManager.GetString("Com_show_slave_hosts", resourceCulture);
            }
        }
        
        internal static string Com_show_slave_status {
            get {
                return ResourceManager.GetString("Com_show_slave_status", resourceCulture);
            }
        }
        
        internal static string Com_show_status {
            get {
                return ResourceManager.GetString("Com_show_status", resourceCulture);
            }
        }
        
        internal static string Com_show_storage_engines {
            get {
                return ResourceManager.GetString("Com_show_storage_engines", resourceCulture);
            }
        }
        
        internal static string Com_show_tables {
            get {
                return ResourceManager.GetString("Com_show_tables", resourceCulture);
            }
        }
        
        internal static string Com_show_variables {
            get {
                return ResourceManager.GetString("Com_show_variables", resourceCulture);
            }
        }
        
        internal static string Com_show_warnings {
            get {
                return ResourceManager.GetString("Com_show_warnings", resourceCulture);
            }
        }
        
        internal static string Com_slave_start {
            get {
                return ResourceManager.GetString("Com_slave_start", resourceCulture);
            }
        }
        
        internal static string Com_slave_stop {
            get {
                return ResourceManager.GetString("Com_slave_stop", resourceCulture);
            }
        }
        
        internal static string Com_truncate {
            get {
                return ResourceManager.GetString("Com_truncate", resourceCulture);
            }
        }
        
        internal static string Com_unlock_tables {
            get {
                return ResourceManager.GetString("Com_unlock_tables", resourceCulture);
            }
        }
        
        internal static string Com_update {
            get {
                return ResourceManager.GetString("Com_update", resourceCulture);
            }
        }
        
        internal static string Com_update_multi {
            get {
                return ResourceManager.GetString("Com_update_multi", resourceCulture);
            }
        }
        
        internal static string Compression {
            get {
                return ResourceManager.GetString("Compression", resourceCulture);
            }
        }
        
        internal static string Connections {
            get {
                return ResourceManager.GetString("Connections", resourceCulture);
            }
        }
        
        internal static string Created_tmp_disk_tables {
            get {
                return ResourceManager.GetString("Created_tmp_disk_tables", resourceCulture);
            }
        }
        
        internal static string Created_tmp_files {
            get {
                return ResourceManager.GetString("Created_tmp_files", resourceCulture);
            }
        }
        
        internal static string Created_tmp_tables {
            get {
                return ResourceManager.GetString("Created_tmp_tables", resourceCulture);
            }
        }
        
        internal static string Delayed_errors {
            get {
                return ResourceManager.GetString("Delayed_errors", resourceCulture);
            }
        }
        
        internal static string Delayed_insert_threads {
            get {
                return ResourceManager.GetString("Delayed_insert_threads", resourceCulture);
            }
        }
        
        internal static string Delayed_writes {
            get {
                return ResourceManager.GetString("Delayed_writes", resourceCulture);
            }
        }
        
        internal static string Flush_commands {
            get {
                return ResourceManager.GetString("Flush_commands", resourceCulture);
            }
        }
        
        internal static string Handler_commit {
            get {
                return ResourceManager.GetString("Handler_commit", resourceCulture);
            }
        }
        
        internal static string Handler_delete {
            get {
                return ResourceManager.GetString("Handler_delete", resourceCulture);
            }
        }
        
        internal static string Handler_prepare {
            get {
                return ResourceManager.GetString("Handler_prepare", resourceCulture);
            }
        }
        
        internal static string Handler_read_first {
            get {
                return ResourceManager.GetString("Handler_read_first", resourceCulture);
            }
        }
        
        internal static string Handler_read_key {
            get {
                return ResourceManager.GetString("Handler_read_key", resourceCulture);
            }
        }
        
        internal static string Handler_read_next {
            get {
                return ResourceManager.GetString("Handler_read_next", resourceCulture);
            }
        }
        
        internal static string Handler_read_prev {
            get {
                return ResourceManager.GetString("Handler_read_prev", resourceCulture);
            }
        }
        
        internal static string Handler_read_rnd {
            get {
                return ResourceManager.GetString("Handler_read_rnd", resourceCulture);
            }
        }
        
        internal static string Handler_read_rnd_next {
            get {
                return ResourceManager.GetString("Handler_read_rnd_next", resourceCulture);
            }
        }
        
        internal static string Handler_rollback {
            get {
                return ResourceManager.GetString("Handler_rollback", resourceCulture);
            }
        }
        
        internal static string Handler_savepoint {
            get {
                return ResourceManager.GetString("Handler_savepoint", resourceCulture);
            }
        }
        
        internal static string Handler_savepoint_rollback {
            get {
                return ResourceManager.GetString("Handler_savepoint_rollback", resourceCulture);
            }
        }
        
        internal static string Handler_update {
            get {
                return ResourceManager.GetString("Handler_update", resourceCulture);
            }
        }
        
        internal static string Handler_write {
            get {
                return ResourceManager.GetString("Handler_write", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_pages_data {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_pages_data", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_pages_dirty {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_pages_dirty", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_pages_flushed {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_pages_flushed", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_pages_free {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_pages_free", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_pages_latched {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_pages_latched", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_pages_misc {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_pages_misc", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_pages_total {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_pages_total", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_read_ahead_rnd {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_read_ahead_rnd", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_read_ahead_seq {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_read_ahead_seq", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_read_requests {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_read_requests", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_reads {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_reads", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_wait_free {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_wait_free", resourceCulture);
            }
        }
        
        internal static string Innodb_buffer_pool_write_requests {
            get {
                return ResourceManager.GetString("Innodb_buffer_pool_write_requests", resourceCulture);
            }
        }
        
        internal static string Innodb_data_fsyncs {
            get {
                return ResourceManager.GetString("Innodb_data_fsyncs", resourceCulture);
            }
        }
        
        internal static string Innodb_data_pending_fsyncs {
            get {
                return ResourceManager.GetString("Innodb_data_pending_fsyncs", resourceCulture);
            }
        }
        
        internal static string Innodb_data_pending_reads {
            get {
                return ResourceManager.GetString("Innodb_data_pending_reads", resourceCulture);
            }
        }
        
        internal static string Innodb_data_pending_writes {
            get {
                return ResourceManager.GetString("Innodb_data_pending_writes", resourceCulture);
            }
        }
        
        internal static string Innodb_data_read {
            get {
                return ResourceManager.GetString("Innodb_data_read", resourceCulture);
            }
        }
        
        internal static string Innodb_data_reads {
            get {
                return ResourceManager.GetString("Innodb_data_reads", resourceCulture);
            }
        }
        
        internal static string Innodb_data_writes {
            get {
                return ResourceManager.GetString("Innodb_data_writes", resourceCulture);
            }
        }
        
        internal static string Innodb_data_written {
            get {
                return ResourceManager.GetString("Innodb_data_written", resourceCulture);
            }
        }
        
        internal static string Innodb_dblwr_pages_written {
            get {
                return ResourceManager.GetString("Innodb_dblwr_pages_written", resourceCulture);
            }
        }
        
        internal static string Innodb_dblwr_writes {
            get {
                return ResourceManager.GetString("Innodb_dblwr_writes", resourceCulture);
            }
        }
        
        internal static string Innodb_log_waits {
            get {
                return ResourceManager.GetString("Innodb_log_waits", resourceCulture);
            }
        }
        
        internal static string Innodb_log_write_requests {
            get {
                return ResourceManager.GetString("Innodb_log_write_requests", resourceCulture);
            }
        }
        
        internal static string Innodb_log_writes {
            get {
                return ResourceManager.GetString("Innodb_log_writes", resourceCulture);
            }
        }
        
        internal static string Innodb_os_log_fsyncs {
            get {
                return ResourceManager.GetString("Innodb_os_log_fsyncs", resourceCulture);
            }
        }
        
        internal static string Innodb_os_log_pending_fsyncs {
            get {
                return ResourceManager.GetString("Innodb_os_log_pending_fsyncs", resourceCulture);
            }
        }
        
        internal static string Innodb_os_log_pending_writes {
            get {
                return ResourceManager.GetString("Innodb_os_log_pending_writes", resourceCulture);
            }
        }
        
        internal static string Innodb_os_log_written {
            get {
                return ResourceManager.GetString("Innodb_os_log_written", resourceCulture);
            }
        }
        
        internal static string Innodb_page_size {
            get {
                return ResourceManager.GetString("Innodb_page_size", resourceCulture);
            }
        }
        
        internal static string Innodb_pages_created {
            get {
                return ResourceManager.GetString("Innodb_pages_created", resourceCulture);
            }
        }
        
        internal static string Innodb_pages_read {
            get {
                return ResourceManager.GetString("Innodb_pages_read", resourceCulture);
            }
        }
        
        internal static string Innodb_pages_written {
            get {
                return ResourceManager.GetString("Innodb_pages_written", resourceCulture);
            }
        }
        
        internal static string Innodb_row_lock_current_waits {
            get {
                return ResourceManager.GetString("Innodb_row_lock_current_waits", resourceCulture);
            }
        }
        
        internal static string Innodb_row_lock_time {
            get {
                return ResourceManager.GetString("Innodb_row_lock_time", resourceCulture);
            }
        }
        
        internal static string Innodb_row_lock_time_avg {
            get {
                return ResourceManager.GetString("Innodb_row_lock_time_avg", resourceCulture);
            }
        }
        
        internal static string Innodb_row_lock_time_max {
            get {
                return ResourceManager.GetString("Innodb_row_lock_time_max", resourceCulture);
            }
        }
        
        internal static string Innodb_row_lock_waits {
            get {
                return ResourceManager.GetString("Innodb_row_lock_waits", resourceCulture);
            }
        }
        
        internal static string Innodb_rows_deleted {
            get {
                return ResourceManager.GetString("Innodb_rows_deleted", resourceCulture);
            }
        }
        
        internal static string Innodb_rows_inserted {
            get {
                return ResourceManager.GetString("Innodb_rows_inserted", resourceCulture);
            }
        }
        
        internal static string Innodb_rows_read {
            get {
                return ResourceManager.GetString("Innodb_rows_read", resourceCulture);
            }
        }
        
        internal static string Innodb_rows_updated {
            get {
                return ResourceManager.GetString("Innodb_rows_updated", resourceCulture);
            }
        }
        
        internal static string Key_blocks_not_flushed {
            get {
                return ResourceManager.GetString("Key_blocks_not_flushed", resourceCulture);
            }
        }
        
        internal static string Key_blocks_unused {
            get {
                return ResourceManager.GetString("Key_blocks_unused", resourceCulture);
            }
        }
        
        internal static string Key_blocks_used {
            get {
                return ResourceManager.GetString("Key_blocks_used", resourceCulture);
            }
        }
        
        internal static string Key_read_requests {
            get {
                return ResourceManager.GetString("Key_read_requests", resourceCulture);
            }
        }
        
        internal static string Key_reads {
            get {
                return ResourceManager.GetString("Key_reads", resourceCulture);
            }
        }
        
        internal static string Key_write_requests {
            get {
                return ResourceManager.GetString("Key_write_requests", resourceCulture);
            }
        }
        
        internal static string Key_writes {
            get {
                return ResourceManager.GetString("Key_writes", resourceCulture);
            }
        }
        
        internal static string Last_query_cost {
            get {
                return ResourceManager.GetString("Last_query_cost", resourceCulture);
            }
        }
        
        internal static string Max_used_connections {
            get {
                return ResourceManager.GetString("Max_used_connections", resourceCulture);
            }
        }
        
        internal static string Not_flushed_delayed_rows {
            get {
                return ResourceManager.GetString("Not_flushed_delayed_rows", resourceCulture);
            }
        }
        
        internal static string Open_files {
            get {
                return ResourceManager.GetString("Open_files", resourceCulture);
            }
        }
        
        internal static string Open_streams {
            get {
                return ResourceManager.GetString("Open_streams", resourceCulture);
            }
        }
        
        internal static string Open_tables {
            get {
                return ResourceManager.GetString("Open_tables", resourceCulture);
            }
        }
        
        internal static string Opened_tables {
            get {
                return ResourceManager.GetString("Opened_tables", resourceCulture);
            }
        }
        
        internal static string Qcache_free_blocks {
            get {
                return ResourceManager.GetString("Qcache_free_blocks", resourceCulture);
            }
        }
        
        internal static string Qcache_free_memory {
            get {
                return ResourceManager.GetString("Qcache_free_memory", resourceCulture);
            }
        }
        
        internal static string Qcache_hits {
            get {
                return ResourceManager.GetString("Qcache_hits", resourceCulture);
            }
        }
        
        internal static string Qcache_inserts {
            get {
                return ResourceManager.GetString("Qcache_inserts", resourceCulture);
            }
        }
        
        internal static string Qcache_lowmem_prunes {
            get {
                return ResourceManager.GetString("Qcache_lowmem_prunes", resourceCulture);
            }
        }
        
        internal static string Qcache_not_cached {
            get {
                return ResourceManager.GetString("Qcache_not_cached", resourceCulture);
            }
        }
        
        internal static string Qcache_queries_in_cache {
            get {
                return ResourceManager.GetString("Qcache_queries_in_cache", resourceCulture);
            }
        }
        
        internal static string Qcache_total_blocks {
            get {
                return ResourceManager.GetString("Qcache_total_blocks", resourceCulture);
            }
        }
        
        internal static string Questions {
            get {
                return ResourceManager.GetString("Questions", resourceCulture);
            }
        }
        
        internal static string Rpl_status {
            get {
                return ResourceManager.GetString("Rpl_status", resourceCulture);
            }
        }
        
        internal static string Select_full_join {
            get {
                return ResourceManager.GetString("Select_full_join", resourceCulture);
            }
        }
        
        internal static string Select_full_range_join {
            get {
                return ResourceManager.GetString("Select_full_range_join", resourceCulture);
            }
        }
        
        internal static string Select_range {
            get {
                return ResourceManager.GetString("Select_range", resourceCulture);
            }
        }
        
        internal static string Select_range_check {
            get {
                return ResourceManager.GetString("Select_range_check", resourceCulture);
            }
        }
        
        internal static string Select_scan {
            get {
                return ResourceManager.GetString("Select_scan", resourceCulture);
            }
        }
        
        internal static string Slave_open_temp_tables {
            get {
                return ResourceManager.GetString("Slave_open_temp_tables", resourceCulture);
            }
        }
        
        internal static string Slave_retried_transactions {
            get {
                return ResourceManager.GetString("Slave_retried_transactions", resourceCulture);
            }
        }
        
        internal static string Slave_running {
            get {
                return ResourceManager.GetString("Slave_running", resourceCulture);
            }
        }
        
        internal static string Slow_launch_threads {
            get {
                return ResourceManager.GetString("Slow_launch_threads", resourceCulture);
            }
        }
        
        internal static string Slow_queries {
            get {
                return ResourceManager.GetString("Slow_queries", resourceCulture);
            }
        }
        
        internal static string Sort_merge_passes {
            get {
                return ResourceManager.GetString("Sort_merge_passes", resourceCulture);
            }
        }
        
        internal static string Sort_range {
            get {
                return ResourceManager.GetString("Sort_range", resourceCulture);
            }
        }
        
        internal static string Sort_rows {
            get {
                return ResourceManager.GetString("Sort_rows", resourceCulture);
            }
        }
        
        internal static string Sort_scan {
            get {
                return ResourceManager.GetString("Sort_scan", resourceCulture);
            }
        }
        
        internal static string Ssl_cipher {
            get {
                return ResourceManager.GetString("Ssl_cipher", resourceCulture);
            }
        }
        
        internal static string Table_locks_immediate {
            get {
                return ResourceManager.GetString("Table_locks_immediate", resourceCulture);
            }
        }
        
        internal static string Table_locks_waited {
            get {
                return ResourceManager.GetString("Table_locks_waited", resourceCulture);
            }
        }
        
        internal static string Tc_log_max_pages_used {
            get {
                return ResourceManager.GetString("Tc_log_max_pages_used", resourceCulture);
            }
        }
        
        internal static string Tc_log_page_size {
            get {
                return ResourceManager.GetString("Tc_log_page_size", resourceCulture);
            }
        }
        
        internal static string Tc_log_page_waits {
            get {
                return ResourceManager.GetString("Tc_log_page_waits", resourceCulture);
            }
        }
        
        internal static string Threads_cached {
            get {
                return ResourceManager.GetString("Threads_cached", resourceCulture);
            }
        }
        
        internal static string Threads_connected {
            get {
                return ResourceManager.GetString("Threads_connected", resourceCulture);
            }
        }
        
        internal static string Threads_created {
            get {
                return ResourceManager.GetString("Threads_created", resourceCulture);
            }
        }
        
        internal static string Threads_running {
            get {
                return ResourceManager.GetString("Threads_running", resourceCulture);
            }
        }
        
        internal static string Uptime {
            get {
                return ResourceManager.GetString("Uptime", resourceCulture);
            }
        }
    }
}
