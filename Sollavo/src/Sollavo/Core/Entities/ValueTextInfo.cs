/*
 * Serializable pair of strings, a value and its display text, each kept in a private backing field
 * behind a plain read-write property.
 */
using System;
using System.Linq.Dynamic.Core;
using SOLLAVO.Core.Common.Entities;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Entities
{
    [Serializable]
    public class ValueTextInfo
    {
        string _Value;
        string _Text;
        public string Value { get { return _Value; } set { _Value = value; } }
        public string Text { get { return _Text; } set { _Text = value; } }
    }
}
