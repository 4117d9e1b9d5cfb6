/*
 * Checks the undo stack of the transaction manager. Steps pushed with optional arguments run in
 * reverse order when the manager is disposed with rollback enabled, and nothing runs when
 * EnableRollback is false. A step that throws either aborts the rollback or, with the constructor
 * flag set, is passed over.
 */
using System;
using System.Collections.Generic;
using NortaVio.DSS.Common.Utils;
using Xunit;

namespace NortaVio.DSS.Common.Tests
{
    public class TransactionManagerTests
    {
        [Fact]
        public void UndoStepsRunInReverseOrderWithTheirArguments()
        {
            var done = new List<string>();
            using (var transaction = new DSSTransactionManager())
            {
                transaction.Push(() => done.Add("login"));
                transaction.Push(p => done.Add("user " + p[0]), "db");
                transaction.Push(p => done.Add("role " + p[0] + " " + p[1]), "db", "Operators");
            }

            // Dispose undoes the last pushed step first, and each step receives its own arguments
            // in p.
            Assert.Equal(new[] { "role db Operators", "user db", "login" }, done);

            var committed = new DSSTransactionManager { EnableRollback = false };
            committed.Push(() => done.Add("never"));
            committed.Dispose();
            Assert.Equal(3, done.Count);
        }

        [Fact]
        public void FailedUndoStepStopsRollbackUnlessToldToContinue()
        {
            var done = new List<string>();
            var strict = new DSSTransactionManager();
            strict.Push(() => done.Add("first"));
            strict.Push(() => throw new InvalidOperationException("undo failed"));
            Assert.Throws<InvalidOperationException>(() => strict.Dispose());
            // The second step runs first and throws, so the first step never runs and done stays
            // empty.
            Assert.Empty(done);

            var tolerant = new DSSTransactionManager(true);
            tolerant.Push(() => done.Add("first"));
            tolerant.Push(() => throw new InvalidOperationException("undo failed"));
            tolerant.Dispose();
            // With true passed to the constructor, the failure is swallowed and the earlier step
            // still runs.
            Assert.Equal(new[] { "first" }, done);
        }
    }
}
