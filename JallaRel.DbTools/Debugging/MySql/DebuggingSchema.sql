-- Server side of the stored routine debugger (schema cr_debug), for MariaDB and MySQL 5.0 or later.
-- The IDE sends this script as one batch with an empty sql_mode.
--
-- Two connections work together through the tables below:
--   the target connection calls DEBUG_ON, then runs the routine. The routine was compiled with
--   calls of ENTER_MODULE, TRACE and UPDATE_WATCH; TRACE stops (waits) when a step or a
--   breakpoint asks for it. At the end the target calls DEBUG_OFF.
--   the control connection calls ATTACH with the id DEBUG_ON gave, then CONTINUE to resume the
--   target and SYNCHRONIZE to learn where the target stopped; DETACH ends its part.
-- Both connections read with READ UNCOMMITTED, so each sees the rows of the other at once. A
-- function or trigger runs inside one statement of the target, whose row locks stay until that
-- statement ends; so each table row is written by one side only: debuggings by the target,
-- commands by the control connection.
--
-- Break reasons: 3 breakpoint, 6 entered a routine, 7 returned to a caller, 9 next line,
-- 25 the run is over. CONTINUE flags: 1 step into, 2 step out, 3 step over, 4 run to the
-- next breakpoint, 1100 terminate.

DROP DATABASE IF EXISTS cr_debug;
CREATE DATABASE cr_debug DEFAULT CHARACTER SET utf8;
-- One row per debug run, written by the target.
--   proc_id       connection id of the target
--   cur_depth     stack depth of the current stop
--   break_reason  reason of the current stop
--   break_command command_no the stop was made under; a stop is current while it equals the
--                 command_no of the run's commands row
--   status        1 running, 2 finished
--   detached      1 when the target found the control connection gone
CREATE TABLE cr_debug.debuggings (
  debug_id INT NOT NULL AUTO_INCREMENT,
  proc_id BIGINT NOT NULL,
  cur_depth INT NOT NULL DEFAULT 0,
  break_reason INT NOT NULL DEFAULT 0,
  break_command INT NOT NULL DEFAULT -1,
  status INT NOT NULL DEFAULT 1,
  detached INT NOT NULL DEFAULT 0,
  PRIMARY KEY (debug_id),
  KEY proc_id (proc_id)
) ENGINE=InnoDB;

-- One row per debug run, written by the control connection.
--   attached_id  connection id of the control connection, 0 while none is attached
--   step_kind    last CONTINUE flag; 0 lets the target run without stopping
--   step_depth   stack depth of the stop the last CONTINUE was given at
--   command_no   counts the CONTINUE calls; a waiting TRACE resumes when it changes
--   status       1 running, 3 terminated
CREATE TABLE cr_debug.commands (
  debug_id INT NOT NULL,
  attached_id BIGINT NOT NULL DEFAULT 0,
  step_kind INT NOT NULL DEFAULT 1,
  step_depth INT NOT NULL DEFAULT 0,
  command_no INT NOT NULL DEFAULT 0,
  status INT NOT NULL DEFAULT 1,
  PRIMARY KEY (debug_id),
  KEY attached_id (attached_id)
) ENGINE=InnoDB;

-- The routines of a run that are being executed, depth 1 being the outermost, with the range
-- of the statement each one is at (zero based lines and columns) and the number of the run's
-- TRACE call it was at.
CREATE TABLE cr_debug.callstack (
  debug_id INT NOT NULL,
  stack_depth INT NOT NULL,
  module_name VARCHAR(64) NOT NULL,
  module_owner VARCHAR(64) NOT NULL,
  module_type INT NOT NULL,
  line1 INT NOT NULL DEFAULT 0,
  line2 INT NOT NULL DEFAULT 0,
  col1 INT NOT NULL DEFAULT 0,
  col2 INT NOT NULL DEFAULT 0,
  trace_seq INT NOT NULL DEFAULT 0,
  PRIMARY KEY (debug_id, stack_depth)
) ENGINE=InnoDB;

-- The last value of each variable and parameter of each routine on the stack. seq is the
-- trace_seq of the last TRACE before the value was written.
CREATE TABLE cr_debug.watches (
  debug_id INT NOT NULL,
  stack_depth INT NOT NULL,
  watch_name VARCHAR(64) NOT NULL,
  watch_value VARCHAR(1024) NULL,
  seq INT NOT NULL DEFAULT 0,
  PRIMARY KEY (debug_id, stack_depth, watch_name)
) ENGINE=InnoDB;

-- Breakpoints of a run: routine and zero based line.
CREATE TABLE cr_debug.breakpoints (
  id INT NOT NULL AUTO_INCREMENT,
  debug_id INT NOT NULL,
  module_name VARCHAR(64) NOT NULL,
  module_owner VARCHAR(64) NOT NULL,
  module_type INT NOT NULL,
  line INT NOT NULL,
  pos INT NOT NULL DEFAULT 0,
  PRIMARY KEY (id),
  KEY debug_id (debug_id)
) ENGINE=InnoDB;

-- Version of this schema; the IDE asks for 10022 or later.
CREATE FUNCTION cr_debug.GET_VERSION() RETURNS INT
  DETERMINISTIC
  NO SQL
  RETURN 10022;

-- Drops the rows of a run.
CREATE PROCEDURE cr_debug.CLEANUP(IN in_debug_id INT)
  MODIFIES SQL DATA
BEGIN
  DELETE FROM cr_debug.breakpoints WHERE debug_id = in_debug_id;
  DELETE FROM cr_debug.watches WHERE debug_id = in_debug_id;
  DELETE FROM cr_debug.callstack WHERE debug_id = in_debug_id;
  DELETE FROM cr_debug.debuggings WHERE debug_id = in_debug_id;
  DELETE FROM cr_debug.commands WHERE debug_id = in_debug_id;
END;

-- Target side: starts a run for this connection and gives its id. Runs whose target connection
-- no longer exists are dropped first.
CREATE PROCEDURE cr_debug.DEBUG_ON(OUT out_debug_id INT)
  MODIFIES SQL DATA
BEGIN
  DECLARE v_id INT;
  DECLARE v_done INT DEFAULT 0;
  DECLARE c_stale CURSOR FOR
    SELECT d.debug_id FROM cr_debug.debuggings d
    WHERE d.proc_id = CONNECTION_ID()
       OR NOT EXISTS (SELECT 1 FROM information_schema.PROCESSLIST p WHERE p.ID = d.proc_id);
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_done = 1;

  OPEN c_stale;
  stale_loop: LOOP
    FETCH c_stale INTO v_id;
    IF v_done = 1 THEN
      LEAVE stale_loop;
    END IF;
    CALL cr_debug.CLEANUP(v_id);
  END LOOP;
  CLOSE c_stale;

  INSERT INTO cr_debug.debuggings (proc_id) VALUES (CONNECTION_ID());
  SET out_debug_id = LAST_INSERT_ID();
  INSERT INTO cr_debug.commands (debug_id) VALUES (out_debug_id);
END;

-- Target side: the run is over. With a control connection attached the end is reported to it
-- as reason 25; otherwise the rows of the run are dropped.
CREATE PROCEDURE cr_debug.DEBUG_OFF()
  MODIFIES SQL DATA
BEGIN
  DECLARE v_id INT DEFAULT NULL;
  DECLARE v_attached BIGINT DEFAULT 0;
  DECLARE v_command_no INT DEFAULT 0;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_id = NULL;

  SELECT d.debug_id, c.attached_id, c.command_no INTO v_id, v_attached, v_command_no
    FROM cr_debug.debuggings d JOIN cr_debug.commands c ON c.debug_id = d.debug_id
    WHERE d.proc_id = CONNECTION_ID() ORDER BY d.debug_id DESC LIMIT 1;
  IF v_id IS NOT NULL THEN
    IF v_attached = 0 THEN
      CALL cr_debug.CLEANUP(v_id);
    ELSE
      UPDATE cr_debug.debuggings SET status = 2, break_reason = 25, break_command = v_command_no WHERE debug_id = v_id;
    END IF;
  END IF;
END;

-- Called first in every compiled routine: puts the routine on the stack of the run of this
-- connection and gives its depth (0 when the connection is not being debugged).
CREATE FUNCTION cr_debug.ENTER_MODULE(in_module_name VARCHAR(64), in_module_owner VARCHAR(64), in_module_type INT)
  RETURNS INT
  MODIFIES SQL DATA
BEGIN
  DECLARE v_id INT DEFAULT NULL;
  DECLARE v_depth INT DEFAULT 0;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_id = NULL;

  SELECT debug_id INTO v_id FROM cr_debug.debuggings
    WHERE proc_id = CONNECTION_ID() AND status = 1 ORDER BY debug_id DESC LIMIT 1;
  IF v_id IS NULL THEN
    RETURN 0;
  END IF;

  SELECT COALESCE(MAX(stack_depth), 0) + 1 INTO v_depth FROM cr_debug.callstack WHERE debug_id = v_id;
  DELETE FROM cr_debug.watches WHERE debug_id = v_id AND stack_depth >= v_depth;
  INSERT INTO cr_debug.callstack (debug_id, stack_depth, module_name, module_owner, module_type)
    VALUES (v_id, v_depth, in_module_name, in_module_owner, in_module_type);
  RETURN v_depth;
END;

-- Called before every statement of a compiled routine with the range of the statement and the
-- depth ENTER_MODULE gave. Records the position and, when the last CONTINUE or a breakpoint
-- asks for it, stops: waits until the control connection calls CONTINUE again.
CREATE PROCEDURE cr_debug.TRACE(IN in_line1 INT, IN in_line2 INT, IN in_col1 INT, IN in_col2 INT, IN in_depth INT)
  MODIFIES SQL DATA
BEGIN
  DECLARE v_id INT DEFAULT NULL;
  DECLARE v_step_kind INT DEFAULT 0;
  DECLARE v_step_depth INT DEFAULT 0;
  DECLARE v_command_no INT DEFAULT 0;
  DECLARE v_now_command INT DEFAULT 0;
  DECLARE v_status INT DEFAULT 1;
  DECLARE v_attached BIGINT DEFAULT 0;
  DECLARE v_detached INT DEFAULT 0;
  DECLARE v_reason INT DEFAULT 0;
  DECLARE v_waited INT DEFAULT 0;
  DECLARE v_name VARCHAR(64);
  DECLARE v_owner VARCHAR(64);
  DECLARE v_found INT DEFAULT 1;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_found = 0;

  IF in_depth IS NOT NULL AND in_depth > 0 THEN
    SELECT d.debug_id, c.step_kind, c.step_depth, c.command_no, c.status, c.attached_id, d.detached
      INTO v_id, v_step_kind, v_step_depth, v_command_no, v_status, v_attached, v_detached
      FROM cr_debug.debuggings d JOIN cr_debug.commands c ON c.debug_id = d.debug_id
      WHERE d.proc_id = CONNECTION_ID() ORDER BY d.debug_id DESC LIMIT 1;
    IF v_detached = 1 THEN
      SET v_step_kind = 0;
    END IF;
  END IF;

  IF v_found = 1 AND v_id IS NOT NULL THEN
    IF v_status = 3 THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The debugger ended the run (cr_debug_terminated)';
    END IF;

    -- Deeper rows belong to routines that have returned: values written since their last
    -- TRACE were written by this routine after the call.
    REPLACE INTO cr_debug.watches (debug_id, stack_depth, watch_name, watch_value, seq)
      SELECT w.debug_id, in_depth, w.watch_name, w.watch_value, w.seq
      FROM cr_debug.watches w JOIN cr_debug.callstack c ON c.debug_id = w.debug_id AND c.stack_depth = w.stack_depth
      WHERE w.debug_id = v_id AND w.stack_depth > in_depth AND w.seq >= c.trace_seq;
    -- The statement range of this routine.
    UPDATE cr_debug.callstack SET line1 = in_line1, line2 = in_line2, col1 = in_col1, col2 = in_col2,
      trace_seq = (SELECT seq FROM (SELECT MAX(trace_seq) + 1 AS seq FROM cr_debug.callstack WHERE debug_id = v_id) s)
      WHERE debug_id = v_id AND stack_depth = in_depth;
    DELETE FROM cr_debug.callstack WHERE debug_id = v_id AND stack_depth > in_depth;
    DELETE FROM cr_debug.watches WHERE debug_id = v_id AND stack_depth > in_depth;

    IF v_step_kind = 1 THEN
      IF in_depth > v_step_depth THEN
        SET v_reason = 6;
      ELSEIF in_depth < v_step_depth THEN
        SET v_reason = 7;
      ELSE
        SET v_reason = 9;
      END IF;
    ELSEIF v_step_kind = 3 AND in_depth <= v_step_depth THEN
      IF in_depth < v_step_depth THEN
        SET v_reason = 7;
      ELSE
        SET v_reason = 9;
      END IF;
    ELSEIF v_step_kind = 2 AND in_depth < v_step_depth THEN
      SET v_reason = 7;
    END IF;

    IF v_reason = 0 AND v_step_kind BETWEEN 1 AND 4 THEN
      SELECT module_name, module_owner INTO v_name, v_owner
        FROM cr_debug.callstack WHERE debug_id = v_id AND stack_depth = in_depth;
      IF v_found = 1 AND EXISTS (SELECT 1 FROM cr_debug.breakpoints b
            WHERE b.debug_id = v_id AND LOWER(b.module_name) = LOWER(v_name)
              AND LOWER(b.module_owner) = LOWER(v_owner)
              AND b.line = in_line1) THEN
        SET v_reason = 3;
      END IF;
      SET v_found = 1;
    END IF;

    IF v_reason > 0 THEN
      UPDATE cr_debug.debuggings SET break_reason = v_reason, cur_depth = in_depth, break_command = v_command_no
        WHERE debug_id = v_id;
      wait_loop: LOOP
        DO SLEEP(0.01);
        SET v_waited = v_waited + 1;
        SELECT command_no, status, attached_id INTO v_now_command, v_status, v_attached
          FROM cr_debug.commands WHERE debug_id = v_id;
        IF v_found = 0 THEN
          -- the run was dropped
          LEAVE wait_loop;
        END IF;
        IF v_status = 3 THEN
          SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The debugger ended the run (cr_debug_terminated)';
        END IF;
        IF v_now_command <> v_command_no THEN
          LEAVE wait_loop;
        END IF;
        -- Every 500 waits (about 5 s): without a living control connection the run goes on
        -- without stopping.
        IF v_waited MOD 500 = 0 THEN
          IF v_attached = 0 OR NOT EXISTS (SELECT 1 FROM information_schema.PROCESSLIST p WHERE p.ID = v_attached) THEN
            IF v_attached <> 0 OR v_waited >= 6000 THEN
              UPDATE cr_debug.debuggings SET detached = 1, break_reason = 0 WHERE debug_id = v_id;
              LEAVE wait_loop;
            END IF;
          END IF;
        END IF;
      END LOOP;
    END IF;
  END IF;
END;

-- Called by a compiled routine after a variable or parameter changed.
CREATE PROCEDURE cr_debug.UPDATE_WATCH(IN in_name VARCHAR(64), IN in_value LONGTEXT)
  MODIFIES SQL DATA
BEGIN
  DECLARE v_id INT DEFAULT NULL;
  DECLARE v_depth INT DEFAULT NULL;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_id = NULL;

  SELECT debug_id INTO v_id FROM cr_debug.debuggings
    WHERE proc_id = CONNECTION_ID() AND status = 1 ORDER BY debug_id DESC LIMIT 1;
  IF v_id IS NOT NULL THEN
    SELECT MAX(stack_depth) INTO v_depth FROM cr_debug.callstack WHERE debug_id = v_id;
    IF v_depth IS NOT NULL THEN
      REPLACE INTO cr_debug.watches (debug_id, stack_depth, watch_name, watch_value, seq)
        SELECT v_id, v_depth, in_name, LEFT(in_value, 1024), MAX(trace_seq) FROM cr_debug.callstack WHERE debug_id = v_id;
    END IF;
  END IF;
END;

-- Control side: takes over the run with the id DEBUG_ON gave. The id is also kept in the
-- session variable debug_id, which the IDE reads the call stack and the watches with.
CREATE PROCEDURE cr_debug.ATTACH(IN in_debug_id INT)
  MODIFIES SQL DATA
BEGIN
  UPDATE cr_debug.commands SET attached_id = CONNECTION_ID() WHERE debug_id = in_debug_id;
  SET @debug_id = in_debug_id;
END;

-- Control side: leaves the run. A finished run is dropped; a running one goes on without
-- stopping.
CREATE PROCEDURE cr_debug.DETACH()
  MODIFIES SQL DATA
BEGIN
  DECLARE v_id INT DEFAULT NULL;
  DECLARE v_status INT DEFAULT 0;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_id = NULL;

  SELECT d.debug_id, d.status INTO v_id, v_status
    FROM cr_debug.commands c JOIN cr_debug.debuggings d ON d.debug_id = c.debug_id
    WHERE c.attached_id = CONNECTION_ID() ORDER BY c.debug_id DESC LIMIT 1;
  IF v_id IS NOT NULL THEN
    IF v_status = 1 THEN
      UPDATE cr_debug.commands SET attached_id = 0, step_kind = 0,
        command_no = command_no + 1 WHERE debug_id = v_id;
    ELSE
      CALL cr_debug.CLEANUP(v_id);
    END IF;
  END IF;
  SET @debug_id = NULL;
END;

-- Control side: resumes the stopped target. in_flag: 1 step into, 2 step out, 3 step over,
-- 4 run to the next breakpoint, 1100 terminate.
CREATE PROCEDURE cr_debug.CONTINUE(IN in_flag INT)
  MODIFIES SQL DATA
BEGIN
  DECLARE v_depth INT DEFAULT 0;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_depth = 0;

  IF in_flag = 1100 THEN
    UPDATE cr_debug.commands SET status = 3, command_no = command_no + 1
      WHERE attached_id = CONNECTION_ID() AND status = 1;
  ELSE
    SELECT d.cur_depth INTO v_depth
      FROM cr_debug.commands c JOIN cr_debug.debuggings d ON d.debug_id = c.debug_id
      WHERE c.attached_id = CONNECTION_ID() ORDER BY c.debug_id DESC LIMIT 1;
    UPDATE cr_debug.commands SET step_kind = in_flag, step_depth = v_depth, command_no = command_no + 1
      WHERE attached_id = CONNECTION_ID() AND status = 1;
  END IF;
END;

-- Control side: where the target stands. out_break_reason is 0 while it runs; otherwise the
-- reason of the stop with the routine and statement range at the top of the stack (25 when the
-- run is over).
CREATE PROCEDURE cr_debug.SYNCHRONIZE(OUT out_break_reason INT, OUT out_stack_depth INT,
  OUT out_module_name VARCHAR(64), OUT out_module_owner VARCHAR(64), OUT out_module_type INT,
  OUT out_line1 INT, OUT out_line2 INT, OUT out_col1 INT, OUT out_col2 INT)
  READS SQL DATA
BEGIN
  DECLARE v_id INT DEFAULT NULL;
  DECLARE v_reason INT DEFAULT 0;
  DECLARE v_depth INT DEFAULT 0;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_id = NULL;

  SET out_break_reason = 0;
  SET out_stack_depth = 0;
  SET out_module_name = '';
  SET out_module_owner = '';
  SET out_module_type = -1;
  SET out_line1 = 0;
  SET out_line2 = 0;
  SET out_col1 = 0;
  SET out_col2 = 0;

  SELECT d.debug_id, IF(d.break_command = c.command_no, d.break_reason, 0), d.cur_depth INTO v_id, v_reason, v_depth
    FROM cr_debug.commands c JOIN cr_debug.debuggings d ON d.debug_id = c.debug_id
    WHERE c.attached_id = CONNECTION_ID() ORDER BY c.debug_id DESC LIMIT 1;
  IF v_id IS NULL THEN
    -- no run is attached: it is over
    SET out_break_reason = 25;
  ELSEIF v_reason > 0 THEN
    SET out_break_reason = v_reason;
    SET out_stack_depth = v_depth;
    IF v_reason <> 25 THEN
      SELECT module_name, module_owner, module_type, line1, line2, col1, col2
        INTO out_module_name, out_module_owner, out_module_type, out_line1, out_line2, out_col1, out_col2
        FROM cr_debug.callstack WHERE debug_id = v_id AND stack_depth = v_depth;
    END IF;
  END IF;
END;

-- Control side: a breakpoint in a routine at a zero based line; gives its number. The line is
-- kept as the first line of the innermost statement that holds it, read from the TRACE calls of
-- the compiled routine, so a line in the body of an IF or a loop stops at its own statement.
CREATE PROCEDURE cr_debug.SET_BREAKPOINT(IN in_module_name VARCHAR(64), IN in_module_owner VARCHAR(64),
  IN in_module_type INT, IN in_line INT, IN in_pos INT, OUT out_br_no INT)
  MODIFIES SQL DATA
BEGIN
  DECLARE v_id INT DEFAULT NULL;
  DECLARE v_text LONGTEXT;
  DECLARE v_at INT DEFAULT 0;
  DECLARE v_args VARCHAR(64);
  DECLARE v_line1 INT;
  DECLARE v_inner INT DEFAULT -1;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_id = NULL;

  SELECT debug_id INTO v_id FROM cr_debug.commands
    WHERE attached_id = CONNECTION_ID() ORDER BY debug_id DESC LIMIT 1;
  IF v_id IS NULL THEN
    SET out_br_no = -1;
  ELSE
    SET v_text = COALESCE(
      (SELECT ROUTINE_DEFINITION FROM information_schema.ROUTINES
        WHERE ROUTINE_SCHEMA = in_module_owner AND ROUTINE_NAME = in_module_name LIMIT 1),
      (SELECT ACTION_STATEMENT FROM information_schema.TRIGGERS
        WHERE TRIGGER_SCHEMA = in_module_owner AND TRIGGER_NAME = in_module_name LIMIT 1), '');
    SET v_at = LOCATE('cr_debug.TRACE(', v_text);
    WHILE v_at > 0 DO
      SET v_args = SUBSTRING(v_text, v_at + 15, 64);
      SET v_line1 = TRIM(SUBSTRING_INDEX(v_args, ',', 1));
      IF in_line BETWEEN v_line1 AND TRIM(SUBSTRING_INDEX(SUBSTRING_INDEX(v_args, ',', 2), ',', -1))
          AND v_line1 > v_inner THEN
        SET v_inner = v_line1;
      END IF;
      SET v_at = LOCATE('cr_debug.TRACE(', v_text, v_at + 15);
    END WHILE;
    INSERT INTO cr_debug.breakpoints (debug_id, module_name, module_owner, module_type, line, pos)
      VALUES (v_id, in_module_name, in_module_owner, in_module_type, IF(v_inner < 0, in_line, v_inner), in_pos);
    SET out_br_no = LAST_INSERT_ID();
  END IF;
END;
