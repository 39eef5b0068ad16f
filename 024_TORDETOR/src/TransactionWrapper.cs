/*
 * Wraps a SQLite transaction behind the ITransaction interface and rolls it back on disposal
 * unless it was already committed or rolled back. Callers commit or roll back through the wrapper,
 * and a using block ends it with Dispose. Commit and Rollback both log failures, but only Commit
 * rethrows.
 */
using daldaTia.iwObjects;
using System;
using System.Data.SQLite;
using daldaTia.Utilities;

namespace TORDETOR
{
    public class TransactionWrapper : ITransaction, IDisposable
    {
        private readonly SQLiteTransaction m_oTransaction;
        /// <summary>
        /// Marks the transaction as finished by Commit or Rollback, so Dispose does not roll it
        /// back again.
        /// </summary>
        private bool bCommitted = false;
        private bool bDisposed = false;

        public TransactionWrapper(SQLiteTransaction oTransaction)
        {
            m_oTransaction = oTransaction;
        }

        #region ITransaction Members

        public object Transaction
        {
            get
            {
                return m_oTransaction;
            }
        }

        public void Rollback()
        {
            try
            {
                m_oTransaction?.Rollback();
            }
            catch (Exception exp)
            {
                WProdCloudLog.PublishException(ExceptionType.ExceptionError, exp, exp.Message);
            }
            // This is set even when the rollback threw, so a later Dispose does not retry it.
            bCommitted = true;
        }

        public void Commit()
        {
            try
            {
                m_oTransaction?.Commit();
            }
            catch (Exception exp)
            {
                WProdCloudLog.PublishException(ExceptionType.ExceptionError, exp, exp.Message);
                throw;
            }
            // Set only when Commit succeeds, so Dispose rolls back a failed commit.
            bCommitted = true;
        }

        #endregion
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool bDispose)
        {
            // On a repeat call, or when bDispose is false, the transaction is left alone.
            if (bDispose && !bDisposed)
            {
                if (!bCommitted)
                {
                    Rollback();
                }
                if (null != m_oTransaction)
                {
                    try
                    {
                        // Errors while disposing are swallowed, so Dispose does not throw.
                        m_oTransaction.Dispose();
                    }
                    catch { }
                }
            }
            bDisposed = true;
        }
    }
}
