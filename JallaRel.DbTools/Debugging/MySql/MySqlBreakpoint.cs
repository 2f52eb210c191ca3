/*
 * A breakpoint that forwards its binding to MySqlDebugEngine and tracks the result in a status and
 * a server-side number. Bind asks the engine to bind it and marks it Bound once a number of zero
 * or more has been set. Turning Enabled on or off while Bound binds or unbinds it again. Delete
 * always ends in Deleted.
 */
using System.Drawing;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Debugging.MySql
{
    // The MySQL-specific breakpoint.
    //
    public class MySqlBreakpoint : IBreakpoint
    {
        /// <summary>
        /// -1 means no number is assigned yet; Bind reads it after calling the engine to decide
        /// whether binding worked.
        /// </summary>
        private int m_breakpoint = -1;
        /// <summary>
        /// Starts as Deleted until Bind sets a status.
        /// </summary>
        private BreakpointStatus m_status = BreakpointStatus.Deleted;
        private BreakpointRequest m_request;
        private bool m_enabled = true;
        private MySqlDebugEngine m_engine;

        public MySqlBreakpoint(BreakpointRequest request, MySqlDebugEngine engine)
        {
            m_request = request;
            m_engine = engine;
        }

        public System.Drawing.Point Position
        {
            get { return m_request.Position; }
        }

        public BreakpointStatus Status
        {
            get { return m_status; }
            set { m_status = value; }
        }

        public bool Enabled
        {
            get { return m_enabled; }
            // Turning Enabled on or off only reaches the engine while the status is Bound;
            // otherwise only the flag changes.
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    if (m_status == BreakpointStatus.Bound)
                    {
                        if (m_enabled)
                            Bind();
                        else
                            m_engine.UnbindBreakpoint(this);
                    }
                }
            }
        }

        public int BreakpointNo
        {
            get { return m_breakpoint; }
            set { m_breakpoint = value; }
        }

        public BreakpointRequest BreakpointRequest
        {
            get { return m_request; }
        }

        /// <summary>
        /// When disabled, the engine is not called, but an already assigned number still sets
        /// Bound. A DebugException marks the breakpoint Invalid instead of passing the error on.
        /// </summary>
        public void Bind()
        {
            try
            {
                if (m_enabled)
                    m_engine.BindBreakpoint(this);

                if (m_breakpoint >= 0)
                    m_status = BreakpointStatus.Bound;
            }
            catch (DebugException)
            {
                m_status = BreakpointStatus.Invalid;
            }
        }

        /// <summary>
        /// The engine unbinds only a live, enabled breakpoint whose number is greater than zero.
        /// The finally block sets Deleted even if unbinding throws.
        /// </summary>
        public void Delete()
        {
            try
            {
                if (m_status != BreakpointStatus.Deleted
                 && m_enabled && m_breakpoint > 0
                 && m_status != BreakpointStatus.Invalid)
                {
                    m_engine.UnbindBreakpoint(this);
                }
            }
            finally
            {
                m_status = BreakpointStatus.Deleted;
            }
        }

        public override string ToString()
        {
            string[] monikerData = DocumentUtils.SplitMoniker(m_request.Document,
                MySqlNameConverter.Instance.IdentQuote);
            if (monikerData == null)
            {
                return string.Format("{0}, {1} {2}", m_request.Document, StringsRes.Line, Position.Y);
            }
            return string.Format("{0}, {1} {2}", monikerData[1], StringsRes.Line, Position.Y + 1);
        }
    }
}
