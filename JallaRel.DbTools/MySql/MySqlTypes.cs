/*
 * Declares MySQL helpers: delegates that move a service toward a status, refresh a list or select
 * a service, report a thread's end or exception, and an enum choosing status or system variables.
 */
namespace JallaRel.DbTools.MySql
{
    using System;
    using System.ServiceProcess;
    using System.Threading;

    internal delegate void ManipulateDelegate(MySqlServiceInfo service, ServiceControllerStatus status);

    internal delegate void RefreshListDelegate();

    internal enum ServerVariablesType
    {
        Status,
        System
    }

    internal delegate void SetSelectedObjectDelagate(MySqlServiceInfo service);

    internal delegate void ThreadEndHandler(Thread sender);

    internal delegate void ThreadExceptionHandler(Thread sender, Exception ex);
}
