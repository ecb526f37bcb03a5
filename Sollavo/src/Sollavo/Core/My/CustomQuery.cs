using System.Collections.Generic;
using System.Linq;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Data;

namespace SOLLAVO.Core.My
{
    /// <summary>
    /// What one query asks for beyond its filter: the fields, the order and page, the selected
    /// (projected) fields that a BR's QueryBuild fills, and whether deleted rows and the rows of
    /// all companies are included.
    /// </summary>
    public class CustomQuery
    {
        public CustomQuery()
        {
            SpecificProperties = new List<string>();
            SelectedFields = new List<SelectedField>();
            CustomParams = new List<CustomParam>();
            Filters = new List<string>();
        }

        public List<string> SpecificProperties { get; set; }
        public List<SelectedField> SelectedFields { get; set; }
        public string FilterExpressionString { get; set; }
        public List<string> Filters { get; set; }
        public string OrderBy { get; set; }
        public SortDirection? SortDirection { get; set; }
        public int? Page { get; set; }
        public int? PageSize { get; set; }
        public bool IsByKey { get; set; }
        public bool IncludeAllCompanies { get; set; }
        public bool IncludeDeleted { get; set; }
        public bool? IncludeForeignKeyPaths { get; set; }
        public bool GetAComputedFields { get; set; }
        public object[] ExtraParams { get; set; }
        public List<CustomParam> CustomParams { get; set; }

        public void SetParam<T>(string name, T value)
        {
            CustomParam param = CustomParams.FirstOrDefault(p => p.Name == name);
            if (param == null)
                CustomParams.Add(new CustomParam() { Name = name, Value = value });
            else
                param.Value = value;
        }
    }
}
