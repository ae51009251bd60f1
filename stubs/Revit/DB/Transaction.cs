// A stand-in for Revit's transactions (not the real thing): changes to the model are only allowed
// while a transaction is open; a commit hands the failures posted meanwhile to the failures
// preprocessor set in its options, a rollback undoes the changes made in it.
namespace Autodesk.Revit.DB
{
    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        RolledBack,
        Committed
    }

    public enum FailureProcessingResult
    {
        Continue,
        ProceedWithCommit,
        WaitForUserInput,
        ProceedWithRollBack
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public partial class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }

        public void SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) => Preprocessor = preprocessor;
    }

    public partial class Transaction : IDisposable
    {
        private readonly Document _document;
        private readonly List<Action> _undo = [];
        private FailureHandlingOptions _failureHandlingOptions = new();

        public Transaction(Document document)
        {
            _document = document;
        }

        private TransactionStatus Status { get; set; } = TransactionStatus.Uninitialized;

        public TransactionStatus Start(string name)
        {
            if (_document.OpenTransaction != null)
            {
                throw new InvalidOperationException("A transaction is already open in this document");
            }

            _document.OpenTransaction = this;
            _document.PostedFailures.Clear();
            return Status = TransactionStatus.Started;
        }

        public FailureHandlingOptions GetFailureHandlingOptions() => _failureHandlingOptions;

        public void SetFailureHandlingOptions(FailureHandlingOptions options) => _failureHandlingOptions = options;

        /// <summary>
        /// The posted failures go to the preprocessor; ProceedWithRollBack from it rolls back.
        /// </summary>
        public TransactionStatus Commit()
        {
            EnsureStarted();
            var failures = _document.PostedFailures.ToList();
            if (failures.Count > 0 && _failureHandlingOptions.Preprocessor?.PreprocessFailures(new FailuresAccessor(_document, failures)) == FailureProcessingResult.ProceedWithRollBack)
            {
                return RollBack();
            }

            if (!FailuresAccessor.Process(_document, failures))
            {
                return RollBack();
            }

            _document.PostedFailures.Clear();
            _document.OpenTransaction = null;
            _document.OpenGroups.LastOrDefault()?.Undo.AddRange(_undo);
            return Status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            EnsureStarted();
            for (var i = _undo.Count - 1; i >= 0; i--)
            {
                _undo[i]();
            }

            _document.PostedFailures.Clear();
            _document.OpenTransaction = null;
            return Status = TransactionStatus.RolledBack;
        }

        internal void AddUndo(Action undo) => _undo.Add(undo);

        private void EnsureStarted()
        {
            if (Status != TransactionStatus.Started)
            {
                throw new InvalidOperationException("The transaction has not been started");
            }
        }

        /// <summary>
        /// A transaction still open is rolled back.
        /// </summary>
        public void Dispose()
        {
            if (Status == TransactionStatus.Started)
            {
                RollBack();
            }
        }
    }

    /// <summary>
    /// Groups the transactions made in it; RollBack undoes them all.
    /// </summary>
    public partial class TransactionGroup : IDisposable
    {
        private readonly Document _document;
        private TransactionStatus _status = TransactionStatus.Uninitialized;

        public TransactionGroup(Document document)
        {
            _document = document;
        }

        public TransactionStatus Start(string name)
        {
            _document.OpenGroups.Add(this);
            return _status = TransactionStatus.Started;
        }

        internal List<Action> Undo { get; } = [];

        public TransactionStatus Assimilate()
        {
            _document.OpenGroups.Remove(this);
            _document.OpenGroups.LastOrDefault()?.Undo.AddRange(Undo);
            return _status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            for (var i = Undo.Count - 1; i >= 0; i--)
            {
                Undo[i]();
            }

            _document.OpenGroups.Remove(this);
            return _status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (_status == TransactionStatus.Started)
            {
                RollBack();
            }
        }
    }

    public partial class Document
    {
        internal Transaction OpenTransaction { get; set; }
        internal List<TransactionGroup> OpenGroups { get; } = [];

        /// <summary>
        /// True while a transaction is open.
        /// </summary>
        public bool IsModifiable => OpenTransaction != null;

        /// <summary>
        /// Called by every change to the model: throws outside a transaction, otherwise keeps how to
        /// undo the change for a rollback of the transaction (or, once committed, of its group).
        /// </summary>
        internal void Modify(Action undo)
        {
            if (OpenTransaction == null)
            {
                throw new InvalidOperationException("Attempt to modify the model outside of transaction.");
            }

            OpenTransaction.AddUndo(undo);
        }
    }
}
