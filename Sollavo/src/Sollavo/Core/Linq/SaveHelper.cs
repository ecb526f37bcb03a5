/*
 * A generic class limited to IMyEntity types, with only an empty constructor and no other members.
 */
using System.Linq.Dynamic.Core;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Data.Entity;
using EFCore.BulkExtensions;

namespace SOLLAVO.Core.Linq
{
    public class SaveHelper<TEntity> where TEntity : IMyEntity
    {
        public SaveHelper()
        {
        }
    }
}
