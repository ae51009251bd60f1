/*
 * Wraps work in a Revit Transaction or TransactionGroup on the active or given document.
 * Exceptions are logged and rolled back instead of reaching the caller, so callers cannot tell
 * success from failure.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using VelleVia.Utils;
using System;

namespace VelleVia.Commands.RevitAsync.Helpers
{
    public static class TransactionManager
    {
        public static void CreateTransaction(UIApplication uiApplication, string transactionName, Action action, Action postAction)
        {
            using Transaction tx = new Transaction(uiApplication.ActiveUIDocument.Document);
            tx.Start(transactionName);
            FailureHandlingOptions failureHandlingOptions = tx.GetFailureHandlingOptions();
            // Every transaction made here gets the logging failure preprocessor, so failures Revit
            // raises when committing are written to the log.
            failureHandlingOptions.SetFailuresPreprocessor(new CyvovioFailurePreprocessor(AssistData.Logger));
            tx.SetFailureHandlingOptions(failureHandlingOptions);
            
            try
            {
                action?.Invoke();
                tx.Commit();
                // The post action runs only after a successful commit, outside the open
                // transaction, so it sees the committed model.
                postAction?.Invoke();
            }
            catch (Exception e)
            {
                AssistData.Logger.Error(e, "Error in transaction...");
                tx.RollBack();
            }
        }

        /// <summary>
        /// Assimilate merges the transactions started inside action into one undo entry. Any
        /// exception is logged and rolls them all back.
        /// </summary>
        public static void CreateGroupTransaction(
            Document document,
            string transactionName,
            Action action
        )
        {
            using TransactionGroup tx = new TransactionGroup(document);
            tx.Start(transactionName);
            try
            {
                action?.Invoke();
                tx.Assimilate();
            }
            catch (Exception e)
            {
                AssistData.Logger.Error(e, "Error in transaction group...");
                tx.RollBack();
            }
        }
    }
}
