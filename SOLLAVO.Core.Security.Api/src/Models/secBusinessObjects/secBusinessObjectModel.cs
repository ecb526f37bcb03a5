/*
 * Converts a secBusinessObject entity into a flat API model and back again.
 * Bind(secBusinessObject) fills the model from an entity. It copies only the values that are set
 * and turns the secModule, secParent and storage navigation objects into pairs of an Fk key and a
 * display text. GetBusinessObject builds a fresh entity, trimming strings and rebuilding those
 * navigations as stubs that carry only a key. Each boolean or numeric value also has a Text
 * property, which returns a caller-set override string when one exists and otherwise formats the
 * typed value. Bind(secBusinessObjectModel) copies data values between two models but leaves the
 * Text overrides, the Fk fields and the base entity reference as they were.
 */
using System;
using System.ComponentModel.DataAnnotations;

using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.Api.Models.secBusinessObjects
{
    /// <summary>
    /// Model for one business-object record. Id reads and writes GuidBusinessObject, so the two
    /// always agree.
    /// </summary>
    public class secBusinessObjectModel : ModelBase
    {
        #region Initializes
        /// <summary>
        /// Override strings read by the matching Text properties. While one is null or empty, its
        /// property formats the typed value instead. These are public fields, so any code can write
        /// them directly, and setting a Text property stores the string here without changing the
        /// typed value.
        /// </summary>
        public string _SyncableText = null;
        public string _IsUICustomText = null;
        public string _HideFromNavigationText = null;
        public string _DisabledForNavigationText = null;
        public string _BytesText = null;
        public string _IsCustomText = null;
        public string _SQLRowsText = null;
        public string _NoSQLRowsText = null;
        public string _HideForPermissionsText = null;
        public string _CosmosDBRowsText = null;
        public string _TableStorageRowsText = null;
        public string _SQLEnabledText = null;
        public string _CosmosDBEnabledText = null;
        public string _TableStorageEnabledText = null;
        public string _CanReadText = null;
        public string _CanCreateText = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Wraps an entity. Bind dereferences resultObj right after storing it as the base entity,
        /// so a null argument ends in a NullReferenceException.
        /// </summary>
        public secBusinessObjectModel(secBusinessObject resultObj)
        {
            Bind(resultObj);
        }

        /// <summary>
        /// Leaves every property at its default: bools are false, and nullable values and strings
        /// are null.
        /// </summary>
        public secBusinessObjectModel() : base()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Getting the Id throws if GuidBusinessObject is null, since ToString on an empty nullable
        /// returns an empty string only for the string form. Null or empty text clears
        /// GuidBusinessObject; Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id
        {
            get
            {
                // When GuidBusinessObject is null this yields an empty string, because ToString on
                // a Nullable without a value returns empty; otherwise it gives the Guid's default
                // hyphenated form.
                return GuidBusinessObject.ToString();
            }
            set
            {
                // Example: "" clears the key to null, while "abc" makes Guid.Parse throw
                // FormatException and leaves the previous key in place.
                GuidBusinessObject = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }

        /// <summary>
        /// Returns the Name unchanged, or an empty string, so callers never receive null.
        /// </summary>
        public override string ToString()
        {
            if (Name != null)
                return Name.ToString();
            else
                return "";
        }

        public string BusinessObjectKey { get; set; }

        public string Name { get; set; }

        public string EntitySetName { get; set; }

        public string TableName { get; set; }

        /// <summary>
        /// JsonIgnore makes Newtonsoft.Json neither write nor read this property, so it never
        /// travels in JSON bodies.
        /// </summary>
        [IsVisible(false)]
        [JsonIgnore]
        public string ExtensibleInfo { get; set; }

        public Guid? GuidModule { get; set; }

        [SystemProperty]
        public Guid? GuidBusinessObject { get; set; }

        public string Name_ES { get; set; }

        public string Name_EN { get; set; }

        [Required]
        public bool Syncable { get; set; }

        /// <summary>
        /// Example: with Syncable true and no override, the getter gives "True". After SyncableText
        /// = "Yes" it gives "Yes" while Syncable stays true, and assigning null or "" brings back
        /// "True". The Text properties of the other required bools follow the same pattern.
        /// </summary>
        public string SyncableText
        {
            get
            {
                if (string.IsNullOrEmpty(_SyncableText))
                {
                    return Syncable.ToString();
                }
                else
                {
                    return _SyncableText;
                }
            }
            set
            {
                _SyncableText = value;
            }
        }

        public string Usemode { get; set; }

        public Guid? UsemodeFrom { get; set; }

        [Required]
        public bool IsUICustom { get; set; }

        public string IsUICustomText
        {
            get
            {
                if (string.IsNullOrEmpty(_IsUICustomText))
                {
                    return IsUICustom.ToString();
                }
                else
                {
                    return _IsUICustomText;
                }
            }
            set
            {
                _IsUICustomText = value;
            }
        }

        public string TypeId { get; set; }

        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Date-only text in the current culture's short date pattern, so the time of day is lost
        /// in this view. The setter parses with Convert.ToDateTime under the current culture and
        /// throws FormatException on text it cannot parse. It ignores null or empty text instead of
        /// clearing CreatedDate.
        /// </summary>
        public string CreatedDateText
        {
            get
            {
                if (CreatedDate != null)
                    return CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    CreatedDate = Convert.ToDateTime(value);
            }
        }

        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Unlike CreatedDateText, this uses the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), which
        /// keeps the time and does not depend on culture. The setter still parses with the current
        /// culture and ignores empty input, so it cannot clear UpdatedDate.
        /// </summary>
        public string UpdatedDateText
        {
            get
            {
                if (UpdatedDate != null)
                    return UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            }
        }

        public Guid? UpdatedBy { get; set; }

        [Required]
        public bool HideFromNavigation { get; set; }

        public string HideFromNavigationText
        {
            get
            {
                if (string.IsNullOrEmpty(_HideFromNavigationText))
                {
                    return HideFromNavigation.ToString();
                }
                else
                {
                    return _HideFromNavigationText;
                }
            }
            set
            {
                _HideFromNavigationText = value;
            }
        }

        public bool? DisabledForNavigation { get; set; }

        /// <summary>
        /// For nullable values the getter has three outcomes: the override if present, the
        /// formatted value if set, and an empty string when both are missing. Example: with
        /// DisabledForNavigation null and no override it gives "", and with true it gives "True".
        /// Bytes, the row counts and the remaining nullable flags work the same way.
        /// </summary>
        public string DisabledForNavigationText
        {
            get
            {
                if (string.IsNullOrEmpty(_DisabledForNavigationText))
                {
                    if (DisabledForNavigation != null)
                        return DisabledForNavigation.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _DisabledForNavigationText;
                }
            }
            set
            {
                _DisabledForNavigationText = value;
            }
        }

        public string UseModeQuery { get; set; }

        public int? Bytes { get; set; }

        public string BytesText
        {
            get
            {
                if (string.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes != null)
                        return Bytes.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _BytesText;
                }
            }
            set
            {
                _BytesText = value;
            }
        }

        [Required]
        public bool IsCustom { get; set; }

        public string IsCustomText
        {
            get
            {
                if (string.IsNullOrEmpty(_IsCustomText))
                {
                    return IsCustom.ToString();
                }
                else
                {
                    return _IsCustomText;
                }
            }
            set
            {
                _IsCustomText = value;
            }
        }

        public long? SQLRows { get; set; }

        public string SQLRowsText
        {
            get
            {
                if (string.IsNullOrEmpty(_SQLRowsText))
                {
                    if (SQLRows != null)
                        return SQLRows.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _SQLRowsText;
                }
            }
            set
            {
                _SQLRowsText = value;
            }
        }

        public long? NoSQLRows { get; set; }

        public string NoSQLRowsText
        {
            get
            {
                if (string.IsNullOrEmpty(_NoSQLRowsText))
                {
                    if (NoSQLRows != null)
                        return NoSQLRows.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _NoSQLRowsText;
                }
            }
            set
            {
                _NoSQLRowsText = value;
            }
        }

        public bool? HideForPermissions { get; set; }

        public string HideForPermissionsText
        {
            get
            {
                if (string.IsNullOrEmpty(_HideForPermissionsText))
                {
                    if (HideForPermissions != null)
                        return HideForPermissions.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _HideForPermissionsText;
                }
            }
            set
            {
                _HideForPermissionsText = value;
            }
        }

        public long? CosmosDBRows { get; set; }

        public string CosmosDBRowsText
        {
            get
            {
                if (string.IsNullOrEmpty(_CosmosDBRowsText))
                {
                    if (CosmosDBRows != null)
                        return CosmosDBRows.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _CosmosDBRowsText;
                }
            }
            set
            {
                _CosmosDBRowsText = value;
            }
        }

        public long? TableStorageRows { get; set; }

        public string TableStorageRowsText
        {
            get
            {
                if (string.IsNullOrEmpty(_TableStorageRowsText))
                {
                    if (TableStorageRows != null)
                        return TableStorageRows.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _TableStorageRowsText;
                }
            }
            set
            {
                _TableStorageRowsText = value;
            }
        }

        public bool? SQLEnabled { get; set; }

        public string SQLEnabledText
        {
            get
            {
                if (string.IsNullOrEmpty(_SQLEnabledText))
                {
                    if (SQLEnabled != null)
                        return SQLEnabled.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _SQLEnabledText;
                }
            }
            set
            {
                _SQLEnabledText = value;
            }
        }

        public bool? CosmosDBEnabled { get; set; }

        public string CosmosDBEnabledText
        {
            get
            {
                if (string.IsNullOrEmpty(_CosmosDBEnabledText))
                {
                    if (CosmosDBEnabled != null)
                        return CosmosDBEnabled.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _CosmosDBEnabledText;
                }
            }
            set
            {
                _CosmosDBEnabledText = value;
            }
        }

        public bool? TableStorageEnabled { get; set; }

        public string TableStorageEnabledText
        {
            get
            {
                if (string.IsNullOrEmpty(_TableStorageEnabledText))
                {
                    if (TableStorageEnabled != null)
                        return TableStorageEnabled.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _TableStorageEnabledText;
                }
            }
            set
            {
                _TableStorageEnabledText = value;
            }
        }

        public Guid? GuidReusableStoragePrimary { get; set; }

        public Guid? GuidReusableStorageForGet { get; set; }

        public Guid? GuidReusableStorageType { get; set; }

        public Guid? GuidReusableNoSQLGetDefault { get; set; }


        /// <summary>
        /// Key and display text of the module navigation. Bind(secBusinessObject) fills both from
        /// secModule. GetBusinessObject reads FksecModule first and falls back to GuidModule when
        /// it is null.
        /// </summary>
        public Guid? FksecModule { get; set; }
        public string FksecModuleText { get; set; }

        /// <summary>
        /// Key and display text of the parent navigation. When building an entity, the key falls
        /// back to UsemodeFrom because there is no separate parent Guid field.
        /// </summary>
        public Guid? FksecParent { get; set; }
        public string FksecParentText { get; set; }

        /// <summary>
        /// Key pairs for the two catalog-value navigations, whose fallbacks are
        /// GuidReusableStoragePrimary and GuidReusableStorageForGet. GuidReusableStorageType and
        /// GuidReusableNoSQLGetDefault have no such pair.
        /// </summary>
        public Guid? FksecReusableStoragePrimary { get; set; }
        public string FksecReusableStoragePrimaryText { get; set; }
        public Guid? FksecReusableStorageForGet { get; set; }
        public string FksecReusableStorageForGetText { get; set; }


        public string PluralName { get; set; }

        public bool? CanRead { get; set; }

        public string CanReadText
        {
            get
            {
                if (string.IsNullOrEmpty(_CanReadText))
                {
                    if (CanRead != null)
                        return CanRead.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _CanReadText;
                }
            }
            set
            {
                _CanReadText = value;
            }
        }

        public bool? CanCreate { get; set; }

        public string CanCreateText
        {
            get
            {
                if (string.IsNullOrEmpty(_CanCreateText))
                {
                    if (CanCreate != null)
                        return CanCreate.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _CanCreateText;
                }
            }
            set
            {
                _CanCreateText = value;
            }
        }

        #endregion
        /// <summary>
        /// Copies data values from another model, nulls included, so every listed value here is
        /// overwritten. The override strings behind the Text properties, the four Fk key and text
        /// pairs and the base entity reference are not copied. A copy can therefore show different
        /// Text values, or rebuild different navigations in GetBusinessObject, than its source.
        /// </summary>
        public void Bind(secBusinessObjectModel model)
        {

            this.BusinessObjectKey = model.BusinessObjectKey;
            this.Name = model.Name;
            this.EntitySetName = model.EntitySetName;
            this.TableName = model.TableName;
            this.ExtensibleInfo = model.ExtensibleInfo;
            this.GuidModule = model.GuidModule;
            this.GuidBusinessObject = model.GuidBusinessObject;
            this.Name_ES = model.Name_ES;
            this.Name_EN = model.Name_EN;
            this.Syncable = model.Syncable;
            this.Usemode = model.Usemode;
            this.UsemodeFrom = model.UsemodeFrom;
            this.IsUICustom = model.IsUICustom;
            this.TypeId = model.TypeId;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
            this.UpdatedBy = model.UpdatedBy;
            this.HideFromNavigation = model.HideFromNavigation;
            this.DisabledForNavigation = model.DisabledForNavigation;
            this.UseModeQuery = model.UseModeQuery;
            this.Bytes = model.Bytes;
            this.IsCustom = model.IsCustom;
            this.SQLRows = model.SQLRows;
            this.NoSQLRows = model.NoSQLRows;
            this.HideForPermissions = model.HideForPermissions;
            this.CosmosDBRows = model.CosmosDBRows;
            this.TableStorageRows = model.TableStorageRows;
            this.SQLEnabled = model.SQLEnabled;
            this.CosmosDBEnabled = model.CosmosDBEnabled;
            this.TableStorageEnabled = model.TableStorageEnabled;
            this.GuidReusableStoragePrimary = model.GuidReusableStoragePrimary;
            this.GuidReusableStorageForGet = model.GuidReusableStorageForGet;
            this.GuidReusableStorageType = model.GuidReusableStorageType;
            this.GuidReusableNoSQLGetDefault = model.GuidReusableNoSQLGetDefault;
            this.PluralName = model.PluralName;
            this.CanRead = model.CanRead;
            this.CanCreate = model.CanCreate;
        }

        /// <summary>
        /// Builds a new entity from the model. Strings are trimmed and stripped of every tab,
        /// nullable values are copied only when they hold a value, and required bools are copied as
        /// they are. Anything left unset keeps the default that secBusinessObject gives it. The Fk
        /// fallback steps write into this model's own Fk fields, so calling this method also
        /// changes the model.
        /// </summary>
        public secBusinessObject GetBusinessObject()
        {
            secBusinessObject resultObj = new secBusinessObject();


            // Trim removes leading and trailing whitespace and Replace drops inner tabs, so "
            // Sales\tOrders " becomes "SalesOrders".
            if (BusinessObjectKey != null)
                resultObj.BusinessObjectKey = BusinessObjectKey.Trim().Replace("\t", string.Empty);

            if (Name != null)
                resultObj.Name = Name.Trim().Replace("\t", string.Empty);

            if (EntitySetName != null)
                resultObj.EntitySetName = EntitySetName.Trim().Replace("\t", string.Empty);

            if (TableName != null)
                resultObj.TableName = TableName.Trim().Replace("\t", string.Empty);
            // Copied without trimming and even when null. Because of JsonIgnore, a model
            // deserialised from JSON has this null unless code sets it afterwards.
            resultObj.ExtensibleInfo = ExtensibleInfo;

            if (GuidModule.HasValue)
                resultObj.GuidModule = GuidModule;

            // Only the Value is assigned, so an unset key leaves the new entity's own default in
            // place instead of copying null.
            if (GuidBusinessObject.HasValue)
                resultObj.GuidBusinessObject = GuidBusinessObject.Value;

            if (Name_ES != null)
                resultObj.Name_ES = Name_ES.Trim().Replace("\t", string.Empty);

            if (Name_EN != null)
                resultObj.Name_EN = Name_EN.Trim().Replace("\t", string.Empty);

            // Required bools have no unset state, so they are always copied, false included.
            resultObj.Syncable = Syncable;

            if (Usemode != null)
                resultObj.Usemode = Usemode.Trim().Replace("\t", string.Empty);

            if (UsemodeFrom.HasValue)
                resultObj.UsemodeFrom = UsemodeFrom;

            resultObj.IsUICustom = IsUICustom;

            if (TypeId != null)
                resultObj.TypeId = TypeId.Trim().Replace("\t", string.Empty);

            // For a Nullable the null check and HasValue are the same test, so the date is copied
            // only when present.
            if (CreatedDate != null)
                if (CreatedDate.HasValue)
                    resultObj.CreatedDate = CreatedDate.Value;

            if (UpdatedDate != null)
                if (UpdatedDate.HasValue)
                    resultObj.UpdatedDate = UpdatedDate.Value;

            if (UpdatedBy.HasValue)
                resultObj.UpdatedBy = UpdatedBy;

            resultObj.HideFromNavigation = HideFromNavigation;

            if (DisabledForNavigation.HasValue)
                resultObj.DisabledForNavigation = DisabledForNavigation;

            if (UseModeQuery != null)
                resultObj.UseModeQuery = UseModeQuery.Trim().Replace("\t", string.Empty);

            if (Bytes.HasValue)
                resultObj.Bytes = Bytes;

            resultObj.IsCustom = IsCustom;

            if (SQLRows.HasValue)
                resultObj.SQLRows = SQLRows;

            if (NoSQLRows.HasValue)
                resultObj.NoSQLRows = NoSQLRows;

            if (HideForPermissions.HasValue)
                resultObj.HideForPermissions = HideForPermissions;

            if (CosmosDBRows.HasValue)
                resultObj.CosmosDBRows = CosmosDBRows;

            if (TableStorageRows.HasValue)
                resultObj.TableStorageRows = TableStorageRows;

            if (SQLEnabled.HasValue)
                resultObj.SQLEnabled = SQLEnabled;

            if (CosmosDBEnabled.HasValue)
                resultObj.CosmosDBEnabled = CosmosDBEnabled;

            if (TableStorageEnabled.HasValue)
                resultObj.TableStorageEnabled = TableStorageEnabled;

            if (GuidReusableStoragePrimary.HasValue)
                resultObj.GuidReusableStoragePrimary = GuidReusableStoragePrimary.Value;

            if (GuidReusableStorageForGet.HasValue)
                resultObj.GuidReusableStorageForGet = GuidReusableStorageForGet.Value;

            if (GuidReusableStorageType.HasValue)
                resultObj.GuidReusableStorageType = GuidReusableStorageType.Value;

            if (GuidReusableNoSQLGetDefault.HasValue)
                resultObj.GuidReusableNoSQLGetDefault = GuidReusableNoSQLGetDefault.Value;

            // Rebuilds the module navigation as a stub holding only its key. An explicit
            // FksecModule wins, and GuidModule fills it only when it is null. Example: FksecModule
            // null and GuidModule G give FksecModule = G and secModule.GuidModule = G; FksecModule
            // F and GuidModule G give F.
            if ( (FksecModule != null) || GuidModule.HasValue)
            {
                if( GuidModule != null )
                    if( GuidModule.HasValue)
                        if( FksecModule == null )
                            FksecModule = GuidModule;

                resultObj.secModule = new secModule();

                // The cast cannot fail here. The branch is entered only when FksecModule or
                // GuidModule has a value, and the step above copies GuidModule into FksecModule
                // when FksecModule is empty.
                resultObj.secModule.GuidModule = (Guid)(FksecModule);
            }

            // The parent uses the same precedence: FksecParent wins, and UsemodeFrom fills it only
            // when FksecParent is null. The stub secBusinessObject carries nothing but its
            // GuidBusinessObject.
            if ((FksecParent != null) || (UsemodeFrom != null))
            {
                if (UsemodeFrom != null)
                    if ((UsemodeFrom.HasValue) && (FksecParent == null))
                        FksecParent = UsemodeFrom;

                resultObj.secParent = new secBusinessObject();

                resultObj.secParent.GuidBusinessObject = (Guid)FksecParent;
            }

            // Both storage navigations follow the same rule and build secReusableCatalogValue
            // stubs keyed by GuidReusableCatalogValue. As with the module, the branch condition
            // plus the fallback guarantees a value before the cast.
            if ((FksecReusableStoragePrimary != null) || (GuidReusableStoragePrimary != null))
            {
                if (GuidReusableStoragePrimary != null)
                    if ((GuidReusableStoragePrimary.HasValue) && (FksecReusableStoragePrimary == null))
                        FksecReusableStoragePrimary = GuidReusableStoragePrimary;

                resultObj.secReusableStoragePrimary = new secReusableCatalogValue();

                resultObj.secReusableStoragePrimary.GuidReusableCatalogValue = (Guid)FksecReusableStoragePrimary;
            }

            if ((FksecReusableStorageForGet != null) || (GuidReusableStorageForGet != null))
            {
                if (GuidReusableStorageForGet != null)
                    if ((GuidReusableStorageForGet.HasValue) && (FksecReusableStorageForGet == null))
                        FksecReusableStorageForGet = GuidReusableStorageForGet;

                resultObj.secReusableStorageForGet = new secReusableCatalogValue();

                resultObj.secReusableStorageForGet.GuidReusableCatalogValue = (Guid)FksecReusableStorageForGet;
            }


            if (PluralName != null)
                resultObj.PluralName = PluralName.Trim().Replace("\t", string.Empty);

            if (CanRead != null)
                resultObj.CanRead = CanRead;

            if (CanCreate != null)
                resultObj.CanCreate = CanCreate;


            return resultObj;
        }

        /// <summary>
        /// Fills this model from an entity and keeps the entity as base.BusinessObjectObject. Most
        /// values are copied only when the entity has them, so binding a model that already holds
        /// data merges the two: a null on the entity leaves the model's earlier value.
        /// GuidBusinessObject and the four required bools are always overwritten.
        /// </summary>
        public void Bind(secBusinessObject businessObject)
        {
            base.BusinessObjectObject = businessObject;
            // Null strings are skipped, but empty strings are copied.
            if (businessObject.BusinessObjectKey != null)
                BusinessObjectKey = businessObject.BusinessObjectKey;

            if (businessObject.Name != null)
                Name = businessObject.Name;

            if (businessObject.EntitySetName != null)
                EntitySetName = businessObject.EntitySetName;

            if (businessObject.TableName != null)
                TableName = businessObject.TableName;

            if (businessObject.ExtensibleInfo != null)
                ExtensibleInfo = businessObject.ExtensibleInfo;

            if (businessObject.GuidModule.HasValue)
                GuidModule = businessObject.GuidModule.Value;
            // Copied even when null, so binding always replaces the key, and with it Id.
            GuidBusinessObject = businessObject.GuidBusinessObject;

            if (businessObject.Name_ES != null)
                Name_ES = businessObject.Name_ES;

            if (businessObject.Name_EN != null)
                Name_EN = businessObject.Name_EN;

            Syncable = businessObject.Syncable;

            if (businessObject.Usemode != null)
                Usemode = businessObject.Usemode;

            if (businessObject.UsemodeFrom.HasValue)
                UsemodeFrom = businessObject.UsemodeFrom.Value;

            IsUICustom = businessObject.IsUICustom;

            if (businessObject.TypeId != null)
                TypeId = businessObject.TypeId;

            if (businessObject.CreatedDate.HasValue)
                CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.UpdatedDate.HasValue)
                UpdatedDate = businessObject.UpdatedDate.Value;

            if (businessObject.UpdatedBy.HasValue)
                UpdatedBy = businessObject.UpdatedBy.Value;

            HideFromNavigation = businessObject.HideFromNavigation;

            if (businessObject.DisabledForNavigation.HasValue)
                DisabledForNavigation = businessObject.DisabledForNavigation;

            if (businessObject.UseModeQuery != null)
                UseModeQuery = businessObject.UseModeQuery;

            if (businessObject.Bytes.HasValue)
                Bytes = businessObject.Bytes;

            IsCustom = businessObject.IsCustom;

            if (businessObject.SQLRows.HasValue)
                SQLRows = businessObject.SQLRows;

            if (businessObject.NoSQLRows.HasValue)
                NoSQLRows = businessObject.NoSQLRows;

            if (businessObject.HideForPermissions.HasValue)
                HideForPermissions = businessObject.HideForPermissions;

            if (businessObject.CosmosDBRows.HasValue)
                CosmosDBRows = businessObject.CosmosDBRows;

            if (businessObject.TableStorageRows.HasValue)
                TableStorageRows = businessObject.TableStorageRows;

            if (businessObject.SQLEnabled.HasValue)
                SQLEnabled = businessObject.SQLEnabled;

            if (businessObject.CosmosDBEnabled.HasValue)
                CosmosDBEnabled = businessObject.CosmosDBEnabled;

            if (businessObject.TableStorageEnabled.HasValue)
                TableStorageEnabled = businessObject.TableStorageEnabled;

            if (businessObject.GuidReusableStoragePrimary.HasValue)
                GuidReusableStoragePrimary = businessObject.GuidReusableStoragePrimary.Value;

            if (businessObject.GuidReusableStorageForGet.HasValue)
                GuidReusableStorageForGet = businessObject.GuidReusableStorageForGet.Value;

            if (businessObject.GuidReusableStorageType.HasValue)
                GuidReusableStorageType = businessObject.GuidReusableStorageType.Value;

            if (businessObject.GuidReusableNoSQLGetDefault.HasValue)
                GuidReusableNoSQLGetDefault = businessObject.GuidReusableNoSQLGetDefault.Value;

            if (businessObject.PluralName != null)
                PluralName = businessObject.PluralName;

            if (businessObject.CanRead.HasValue)
                CanRead = businessObject.CanRead;

            if (businessObject.CanCreate.HasValue)
                CanCreate = businessObject.CanCreate;


            // Each navigation becomes a key plus display text: Name for the module and parent,
            // Title for the catalog values, and an empty string when that name or title is null.
            // When a navigation is null, its Fk pair keeps whatever value it had before.
            if (businessObject.secModule != null)
            {
                FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
                // The key comes from the navigation object, so it can differ from the GuidModule
                // copied above if the entity's two values disagree.
                FksecModule = businessObject.secModule.GuidModule;
            }

            if (businessObject.secParent != null)
            {
                FksecParentText = businessObject.secParent.Name != null ? businessObject.secParent.Name.ToString() : "";
                FksecParent = businessObject.secParent.GuidBusinessObject;
            }

            // Catalog values are shown by their Title rather than by a Name.
            if (businessObject.secReusableStoragePrimary != null)
            {
                FksecReusableStoragePrimaryText = businessObject.secReusableStoragePrimary.Title != null ? businessObject.secReusableStoragePrimary.Title.ToString() : "";
                FksecReusableStoragePrimary = businessObject.secReusableStoragePrimary.GuidReusableCatalogValue;
            }

            if (businessObject.secReusableStorageForGet != null)
            {
                FksecReusableStorageForGetText = businessObject.secReusableStorageForGet.Title != null ? businessObject.secReusableStorageForGet.Title.ToString() : "";
                FksecReusableStorageForGet = businessObject.secReusableStorageForGet.GuidReusableCatalogValue;
            }
        }
    }
}
