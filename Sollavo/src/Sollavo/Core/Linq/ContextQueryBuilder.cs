using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.Linq
{
    /// <summary>
    /// The order and page that a request's CustomQuery asks for, in the form dynamic LINQ takes:
    /// OrderByAndSort ("Name descending"), and Skip/PageSize for a 1-based Page.
    /// </summary>
    public class ContextQueryBuilder
    {
        public string OrderBy { get; set; }
        public SortDirection? SortDirection { get; set; }
        public int? Skip { get; set; }
        public int? PageSize { get; set; }

        public string OrderByAndSort
        {
            get
            {
                if (string.IsNullOrEmpty(OrderBy)) return null;
                return OrderBy + (SortDirection == Data.SortDirection.Descending ? " descending" : " ascending");
            }
        }

        public static ContextQueryBuilder ApplyContextQuery(ContextRequest contextRequest)
        {
            var result = new ContextQueryBuilder();
            CustomQuery query = contextRequest?.CustomQuery;
            if (query == null) return result;
            result.OrderBy = query.OrderBy;
            result.SortDirection = query.SortDirection;
            if (query.PageSize.HasValue && query.PageSize.Value > 0)
            {
                result.PageSize = query.PageSize;
                result.Skip = (System.Math.Max(query.Page ?? 1, 1) - 1) * query.PageSize.Value;
            }
            return result;
        }
    }
}
