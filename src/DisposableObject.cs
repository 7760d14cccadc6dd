/*
 * Implements the dispose pattern: Dispose(true) releases managed resources once and suppresses
 * finalization, while finalizers calling Dispose(false) only set the flag.
 */
using System;

namespace Dynamo.Translation.Base
{
   public abstract class DisposableObject : IDisposable
    {
        protected bool disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    ReleaseManagedResources();
                }
                disposed = true;
            }
        }
        protected abstract void ReleaseManagedResources();
    }
}
