/*
 * Identifies a form by a name and an instance number, and builds a table file name from them.
 * Equality, ordering and hashing use only that table name. The constructor falls back to the name
 * when no original table name is given and then builds the table name. Parse splits a table file
 * name back into its parts. The static UseTaxformRules switch changes how instance-1 keys whose
 * original table name starts with an underscore are named, and which keys count as signature
 * forms.
 */
namespace Sollavo.Runtime.Structure.Forms.Common
{
  using System.Text.RegularExpressions;

  using Sollavo.Core;

  using System;
  using System.Diagnostics;
  using System.Runtime.Serialization;

  [DataContract]
  [DebuggerDisplay("FormKey(Name:{Name}, InstanceId:{InstanceId})")]
  [SollavoImmutable]
  public struct FormKey : IComparable<FormKey>, IEquatable<FormKey>, IComparable
  {
    [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance" )]
    public static bool UseTaxformRules = true;
    /// <summary>
    /// The empty name and the Int32.MinValue instance go through the formatted branch and give the
    /// table name "__-2147483648.VTS".
    /// </summary>
    public static readonly FormKey Null = new FormKey( string.Empty, string.Empty, Int32.MinValue );

    [DataMember]
    private readonly string _name;

    [DataMember]
    private readonly string _originalTableName;

    [DataMember]
    private readonly int _instanceId;

    [DataMember]
    private readonly string _tableName;

    public string Name
    {
      get
      {
        return _name;
      }
    }

    public int InstanceId
    {
      get
      {
        return _instanceId;
      }
    }

    public FormKey( string name, int instanceId ) : this(name, null, instanceId) { }

    public FormKey( string name, string originalTableName, int instanceId )
    {
      _name = name;
      _originalTableName = originalTableName;
      _instanceId = instanceId;

      // A null, empty or whitespace original table name falls back to the name.
      if ( string.IsNullOrWhiteSpace(originalTableName) )
        _originalTableName = name;

      // Instance 1 gets no numeric suffix. For example, "1120" becomes "1120.VTS", and with
      // taxform rules "_INF" becomes "$TAXFORM.VTS".
      if ( _instanceId == 1 )
      {
        _tableName = UseTaxformRules && _originalTableName.StartsWith("_") ? "$TAXFORM.VTS" :  _originalTableName + ".VTS";
      }
      else
      {
        // Other instances get a suffix of at least two digits: "1120" with instance 3 gives
        // "1120__03.VTS", and with instance 12 gives "1120__12.VTS".
        _tableName = string.Format(  "{0}__{1:D2}.VTS", _originalTableName, _instanceId );
      }
    }

    /// <summary>
    /// Only the table name is compared, ignoring case. Under taxform rules, "_INF" and "_TYPE" at
    /// instance 1 both map to "$TAXFORM.VTS", so they sort and compare as equal.
    /// </summary>
    public int CompareTo( FormKey other )
    {
      return string.Compare(TableName, other.TableName, StringComparison.OrdinalIgnoreCase);
    }

    public bool Equals( FormKey other )
    {
      return string.Equals(TableName, other.TableName, StringComparison.OrdinalIgnoreCase);
    }

    public override string ToString()
    {
      return string.Format("FormKey(Name:{0}, InstanceId:{1})", _name, _instanceId);
    }

    public override bool Equals( object obj )
    {
      if ( obj == null )
        return false;

      if ( obj.GetType() != typeof(FormKey) )
        return false;

      return Equals((FormKey) obj);
    }

    /// <summary>
    /// Form key for special forms such as _TYPE and _INF.  Note that in the .VTSV - these files have filenames like _INF__01.VTS
    /// TAXFORM is different because this form doesn't logically have an instance but does have a form number. physically the filename is $TAXFORM.VTS
    /// </summary>
    [ReviewDesign("Runtime/Apps: Remove this once formulas are altered to understand formKey and the vestiges of TableName are removed.")]
    public string TableName
    {
      get
      {
        return _tableName;
      }
    }

    /// <summary>
    /// Useful for shorthand typecasting, for writing filenames in VTV's, and for debugging
    /// 1120, 1120__01, $TAXFORM, etc
    /// </summary>
    public string OriginalTableName
    {
      get
      {
        return this._originalTableName;
      }
    }

    /// <summary>
    /// With taxform rules, only instance 1 with a name starting with "_" or "$" qualifies. Without
    /// them, any name starting with "_" qualifies at any instance. Both checks use Name, not the
    /// original table name.
    /// </summary>
    public bool IsSignatureForm
    {
      get
      {
        if (UseTaxformRules)
          return _instanceId==1 && (Name.StartsWith("_") || Name.StartsWith("$"));
        
        return Name.StartsWith("_");
      }
    }

    public static FormKey Create( string name, int instance )
    {
      return new FormKey(name, instance);
    }

    public static FormKey Create( string name, string originalTableName, int instance )
    {
      return new FormKey(name, originalTableName, instance);
    }

    /// <summary>
    /// Group 1 lazily takes the base name, group 3 takes the optional digits after "__", and the
    /// ".vts" extension is optional in any case. For example, "1120__03.VTS" gives "1120" and 3.
    /// </summary>
    private static readonly Regex InstanceRegEx = new Regex("^(.+?)(__(\\d+))?(\\.vts)?$", RegexOptions.Compiled | RegexOptions.IgnoreCase, Constants.RegexTimeout);

    /// <summary>
    /// The master name, with an upper-case ".VTS" removed, becomes the name, and a missing suffix
    /// means instance 1. The table name is rebuilt, so Parse("1120.VTS", "1120__01.VTS") gives
    /// instance 1 and the table name "1120.VTS". An empty table name does not match and throws
    /// ArgumentException.
    /// </summary>
    public static FormKey Parse( string masterName, string tableName )
    {
      var match = InstanceRegEx.Match(tableName);
      if (match.Success)
      {
        var  originalTableName = match.Groups[1].Captures[0].Value;
        var instance = 1;
        if (match.Groups[3].Success)
          instance = Int32.Parse(match.Groups[3].Captures[0].Value);

        return new FormKey(masterName.Replace(".VTS", string.Empty), originalTableName, instance);
      }

      throw new ArgumentException("Unable to parse tableName '{0}'".FormatWith(tableName), "tableName");
    }

    public int CompareTo( object obj )
    {
      if (!(obj is FormKey))
        throw new Exception("Attempt to compare {0} against a FormKey".FormatWith(obj.GetType().Name));

      return CompareTo((FormKey) obj);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations" )]
    public override int GetHashCode()
    {
      // The hash is taken from the table name ignoring case, matching Equals, so keys that differ
      // only in letter case hash the same.
      return StringComparer.OrdinalIgnoreCase.GetHashCode(TableName) * 397;
    }

    public static bool operator ==( FormKey left, FormKey right )
    {
      return left.Equals(right);
    }

    public static bool operator !=( FormKey left, FormKey right )
    {
      return !left.Equals(right);
    }
  }
}
