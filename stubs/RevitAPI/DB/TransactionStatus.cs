// Stand-in for the Revit API (Autodesk.Revit.DB.TransactionStatus): the state of a transaction.
namespace Autodesk.Revit.DB
{
    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        RolledBack,
        Committed
    }
}
