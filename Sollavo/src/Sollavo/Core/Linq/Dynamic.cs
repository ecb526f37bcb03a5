/*
 * Holds one shared Dynamic LINQ filter string that keeps only rows whose IsDeleted flag is false
 * or null.
 */
using System;
using System.Linq.Expressions;
using System.Linq.Dynamic.Core;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using SOLLAVO.Core.Localization;
using Microsoft.AspNetCore.Http;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Security.BusinessObjects;
using System.Reflection.Emit;
using System.Collections.Concurrent;

namespace SOLLAVO.Core.Linq
{
    public class Dynamic
    {
        public static String IsNotDeleted = "IsDeleted = false OR IsDeleted = null";
    }
}
