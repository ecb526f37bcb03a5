using System.Linq.Dynamic.Core;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Data.UnitsOfWork;
using SOLLAVO.Core.Exceptions;
using SOLLAVO.Core.Data.Entity;
using EFCore.BulkExtensions;
using SOLLAVO.Core.Linq.Exceptions.SetRelation;

namespace SOLLAVO.Core.Linq
{
    /// <summary>
    /// Limited to IMyEntity types; has no members beyond an empty constructor.
    /// </summary>
    public class SaveHelper<TEntity> where TEntity : IMyEntity
    {
        public SaveHelper()
        {
        }
    }
}
