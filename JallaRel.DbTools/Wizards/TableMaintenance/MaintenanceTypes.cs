/*
 * Declares the table maintenance options: which operation to run, how deep a check goes, and its
 * check criteria.
 */
namespace JallaRel.DbTools.Wizards.TableMaintenance
{
    internal enum CheckCriteria
    {
        All,
        Fast,
        Changed
    }

    internal enum CheckMode
    {
        Quick,
        Medium,
        Extended
    }

    internal enum MaintenanceOperation
    {
        Analyse,
        Optimize,
        Check,
        Repair
    }
}
