/*
 * Reads a per-module setting by module key and name key. It serves the setting from the global
 * cache when present and otherwise loads it through the security business rules. When nothing is
 * stored, it creates the setting definition, then a module-setting record holding the default, and
 * caches that record. The value returned is the linked list option's string when one is attached,
 * otherwise the typed field chosen by the data type name.
 */
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using System.Linq;
using SOLLAVO.Core.Cache;

namespace SOLLAVO.Core.Configuration
{
    public class ModuleAppSettings
    {
        /// <summary>
        /// Runs the full lookup but discards the resolved record and returns only the value.
        /// </summary>
        public static object GetValue(string nameKey, string moduleKey, string dataTypeName, object defaultValue, bool withlistOptions)
        {
            secModuleSetting moduleSettingType;
            return ModuleAppSettings.GetValue(nameKey, moduleKey, dataTypeName, defaultValue, withlistOptions, out moduleSettingType);
        }

        /// <summary>
        /// moduleSettingRef receives the record behind the value, whether it came from the cache,
        /// from the store, or was created just now.
        /// </summary>
        public static object GetValue(string nameKey, string moduleKey, string dataTypeName, object defaultValue, bool withlistOptions, out secModuleSetting moduleSettingRef)
        {
            object result = null;
            secModuleSetting moduleSettingGlobal = null;
            // The cache key joins the two keys with a hyphen; for example, moduleKey "Sales" and
            // nameKey "PageSize" give "Sales-PageSize". The same key is used by both SetToGlobal
            // calls below.
            string globalKey = moduleKey + "-" + nameKey;

            if (Caching.ExistInGlobal(globalKey))
            {
                moduleSettingGlobal = (secModuleSetting)Caching.GetFromGlobal(globalKey);
            }
            else
            {
                My.ContextRequest contextRequest = new My.ContextRequest();
                // For the SOLLAVOCoreSecurity key, the query also accepts a second fixed security
                // module key, so a setting stored under either module is found. FirstOrDefault
                // keeps one record if both match.
                if (moduleKey == "SOLLAVOCoreSecurity")
                {
                    moduleSettingGlobal = new secModuleSettingsBR(true).GetBy(p => p.secSetting.NameKey == nameKey && (p.secSetting.secModule.ModuleKey == moduleKey || p.secSetting.secModule.ModuleKey == "VelvoBexFrameworkSecurity"), contextRequest, p => p.secSettingValue).FirstOrDefault();
                }
                else
                {
                    moduleSettingGlobal = new secModuleSettingsBR(true).GetBy(p => p.secSetting.NameKey == nameKey && p.secSetting.secModule.ModuleKey == moduleKey, contextRequest, p => p.secSettingValue).FirstOrDefault();
                }

                // Only a found record is cached here; in the not-found case, the record created
                // below is cached instead.
                if (moduleSettingGlobal != null)
                {
                    Caching.SetToGlobal(moduleSettingGlobal, globalKey);
                }
                else    // if module setting does not exists creates group options and module setting if it's needed.
                {
                    // The module comes from the system-objects cache first. The direct module
                    // query further down runs only when this returns null and a definition has to
                    // be created.
                    secModule moduleSetting = Cache.Caching.SystemObjects.GetModuleByKey(moduleKey, contextRequest);

                    secSetting optionSetting = null;
                    if (moduleKey == "SOLLAVOCoreSecurity")
                    {
                        optionSetting = new secSettingsBR(true).GetBy(p => (p.secModule.ModuleKey == moduleKey || p.secModule.ModuleKey == "VelvoBexFrameworkSecurity") && p.NameKey == nameKey, contextRequest).FirstOrDefault();
                    }
                    else
                    {
                        optionSetting = new secSettingsBR(true).GetBy(p => p.secModule.ModuleKey == moduleKey && p.NameKey == nameKey, contextRequest).FirstOrDefault();
                    }
                    // No definition exists for this name key, so one is created with the name key
                    // doubling as its display name and dataTypeName recorded as its type.
                    if (optionSetting == null)
                    {
                        if (moduleSetting == null)
                        {
                            if (moduleKey == "SOLLAVOCoreSecurity")
                            {
                                moduleSetting = new secModulesBR(true).GetBy(p => p.ModuleKey == moduleKey || p.ModuleKey == "VelvoBexFrameworkSecurity", contextRequest).FirstOrDefault();
                            }
                            else
                            {
                                moduleSetting = new secModulesBR(true).GetBy(p => p.ModuleKey == moduleKey , contextRequest).FirstOrDefault();
                            }
                        }

                        optionSetting = new secSetting();
                        optionSetting.secModule = moduleSetting;
                        optionSetting.NameKey = nameKey;
                        optionSetting.Name = nameKey;
                        optionSetting.TypeDataOption = dataTypeName;
                        optionSetting = new secSettingsBR(true).Create(optionSetting, contextRequest);
                    }

                    moduleSettingGlobal = new secModuleSetting();
                    moduleSettingGlobal.secModule = moduleSetting;
                    moduleSettingGlobal.secSetting = optionSetting;

                    // With list options, defaultValue is ignored and the definition's
                    // secSettingValue is linked if it has one; otherwise no value at all is stored
                    // on the new record.
                    if (withlistOptions)
                    {
                        if (optionSetting.secSettingValue != null)
                        {
                            moduleSettingGlobal.secSettingValue = optionSetting.secSettingValue;
                        }
                    }

                    else if (!string.IsNullOrEmpty(dataTypeName))
                    {
                        // ToLower makes the match case-insensitive, so "Int32" and "int32" take
                        // the same case. An unknown type name stores nothing.
                        switch (dataTypeName.ToLower())
                        {
                            case "int":
                            case "integer":
                            case "int32":
                                if (defaultValue != null)
                                {
                                    // This is an unboxing cast, so defaultValue must be a boxed
                                    // int; a boxed long or a string throws InvalidCastException.
                                    // The decimal and bool cases below carry the same requirement.
                                    moduleSettingGlobal.ValueInt = (int)defaultValue;
                                }
                                break;
                            case "int64":
                                if (defaultValue != null)
                                {
                                    // Convert.ToInt32 accepts any convertible number, so a boxed
                                    // long 5 becomes 5. Values outside the Int32 range throw
                                    // OverflowException.
                                    moduleSettingGlobal.ValueInt = System.Convert.ToInt32(defaultValue);
                                }
                                break;
                            case "string":
                            case "text":
                                if (defaultValue != null)
                                {
                                    moduleSettingGlobal.ValueString = (string)defaultValue;
                                }
                                break;
                            case "dec":
                            case "decimal":
                                if (defaultValue != null)
                                {
                                    moduleSettingGlobal.ValueDecimal = (decimal)defaultValue;
                                }
                                break;
                            case "bool":
                            case "boolean":
                                if (defaultValue != null)
                                {
                                    moduleSettingGlobal.ValueBoolean = (bool)defaultValue;
                                }
                                break;
                        }
                    }

                    // The object returned by Create replaces the local one, so the cache holds
                    // what the business rule returned.
                    moduleSettingGlobal = new secModuleSettingsBR(true).Create(moduleSettingGlobal, contextRequest);

                    Caching.SetToGlobal(moduleSettingGlobal, globalKey);
                }
            }
            moduleSettingRef = moduleSettingGlobal;
            // An attached list option takes precedence over the typed fields: its ValueString is
            // returned whatever dataTypeName says.
            if (moduleSettingGlobal != null && moduleSettingGlobal.secSettingValue != null)
            {
                result = moduleSettingGlobal.secSettingValue.ValueString;
            }
            else if (!string.IsNullOrEmpty(dataTypeName))
            {
                // An unrecognized type name falls through every case and leaves result null, as
                // does an empty dataTypeName.
                switch (dataTypeName.ToLower())
                {
                    case "bool":
                    case "boolean":
                        // Only the boolean case falls back to defaultValue when nothing is stored;
                        // the numeric and string cases return the stored field as it is.
                        if (moduleSettingGlobal.ValueBoolean.HasValue)
                        {
                            result = moduleSettingGlobal.ValueBoolean;
                        }
                        else
                        {
                            result = defaultValue;
                        }
                        break;
                    case "int":
                    case "integer":
                    case "int64":
                    case "int32":
                        result = moduleSettingGlobal.ValueInt;
                        break;
                    case "dec":
                    case "decimal":
                        result = moduleSettingGlobal.ValueDecimal;
                        break;
                    case "string":
                    case "text":
                        result = moduleSettingGlobal.ValueString;
                        break;
                }
            }
            return result;
        }
    }
}
