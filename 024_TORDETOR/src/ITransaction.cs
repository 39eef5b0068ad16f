/*
 * A transaction with Commit and Rollback that is disposable, so it fits a using block.
 */
using System;

namespace TORDETOR
{
    public interface ITransaction : IDisposable
    {
        void Rollback();
        void Commit();
    }
}
