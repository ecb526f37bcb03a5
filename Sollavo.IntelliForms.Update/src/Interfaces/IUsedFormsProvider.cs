/*
 * Asynchronous contract for recording form master identifiers in batches and reading the recorded
 * set back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Update.Interfaces
{
   public interface IUsedFormsProvider
   {
      Task AddUsedFormsAsync(IEnumerable<FormMasterId> forms);
      Task<IEnumerable<FormMasterId>> GetUsedFormsAsync();
   }
}
