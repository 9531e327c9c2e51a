// Stand-in for the Revit API (Autodesk.Revit.DB.Transaction): opens the document for changes until it is committed or rolled back.
using System;

namespace Autodesk.Revit.DB
{
    public class Transaction : IDisposable
    {
        private readonly Document _document;

        public Transaction(Document document, string name)
        {
            _document = document;
        }

        public Transaction(Document document) : this(document, null) { }

        public TransactionStatus Start(string transactionName) => Start();

        public TransactionStatus Start()
        {
            if (_document.IsModifiable) throw new InvalidOperationException("A transaction is already open.");
            _document.IsModifiable = true;
            return TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            _document.IsModifiable = false;
            return TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            _document.IsModifiable = false;
            return TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            _document.IsModifiable = false;
        }
    }
}
