/*
 * Sets an IBatchable's Batch flag for the lifetime of a using block, then clears it and calls
 * Update once on dispose; a null batchable makes both steps no-ops.
 */
using System;

namespace Sollavo.Core.Storage
{
    public class BatchController:IDisposable
    {
        private readonly IBatchable _batchable; 
        
        public BatchController(IBatchable batchable)
        {
            _batchable = batchable;
            if (_batchable != null)
            {
                _batchable.Batch = true;
            }
        }
        
        public void Dispose()
        {
            if (_batchable != null)
            {
                _batchable.Batch = false;
                _batchable.Update();
            }
        }
    }
}
