/*
 * Reads one company's value for a setting, identified by setting name and module key, with the
 * company cache checked before the data store. On a cache miss the full overload looks up the
 * company's link record for that setting. If there is none, it takes the parent company's value as
 * the default, finds or creates the setting definition and the company's module link, stores a new
 * link record seeded from the default, and caches it. For the key "SOLLAVOCoreSecurity", most
 * lookups also accept "VelvoBexFrameworkSecurity". The returned value is the linked
 * secSettingValue's ValueString when present, otherwise a typed field chosen by the data type
 * name.
 */
using SOLLAVO.Core.Cache;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Linq;

namespace SOLLAVO.Core.Configuration
{
    public class CompanyAppSettings
    {
        /// <summary>
        /// Same lookup as the overload below, with the resolved record discarded. A call with only
        /// three arguments binds to the three-parameter string overload, not to this one, because
        /// C# prefers a candidate that needs no omitted optional parameters.
        /// </summary>
        public static object GetValue(string nameKey, string moduleKey, Guid guidCompany, string dataTypeName = null, object defaultValue = null, bool withlistOptions = false)
        {
            secComModSetting comModSettingRef = null;
            return GetValue(nameKey, moduleKey, guidCompany, dataTypeName, defaultValue, withlistOptions, out comModSettingRef);
        }

        /// <summary>
        /// settingsRef receives the record the value was read from, whether it came from the cache
        /// or was created here.
        /// </summary>
        public static object GetValue(string nameKey, string moduleKey, Guid guidCompany, string dataTypeName, object defaultValue, bool withlistOptions, out secComModSetting settingsRef)
        {
            object value = null;
            secComModSetting comModSetting = null;
            // A cached record is used as it is, so the parent fallback and the creation steps run
            // only on the first miss for this name, module and company.
            if (Caching.ExistInCompany(nameKey, moduleKey, guidCompany))
            {
                comModSetting = (secComModSetting)Caching.GetFromCompany(nameKey, moduleKey, guidCompany);
            }
            else
            {
                // One ContextRequest is shared by every business-rule call made on this miss.
                var context = new ContextRequest();
                secCompany secCompanyFather = null;
                // If the company is not found or has no Parent, there is no parent fallback and
                // defaultValue stays as passed.
                var company = new secCompaniesBR(true).GetBy(p => p.GuidCompany == guidCompany, context).FirstOrDefault();

                if (company != null && company.Parent != null)
                {
                    secCompanyFather = company.Parent;
                }

                // For the security key, both the setting's module and the company link's module
                // may carry either of the two security keys.
                if (moduleKey == "SOLLAVOCoreSecurity")
                {
                    // secSettingValue is loaded with the record because the final read depends on
                    // it.
                    comModSetting = new secComModSettingsBR(true).GetBy(p => p.secSetting.NameKey == nameKey && (p.secSetting.secModule.ModuleKey == moduleKey || p.secSetting.secModule.ModuleKey == "VelvoBexFrameworkSecurity") && (p.secCompanyModule.secModule.ModuleKey == moduleKey || p.secCompanyModule.secModule.ModuleKey == "VelvoBexFrameworkSecurity") && p.secCompanyModule.secCompany.GuidCompany == guidCompany, context, i => i.secSettingValue).FirstOrDefault();
                }
                else
                {
                    comModSetting = new secComModSettingsBR(true).GetBy(p => p.secSetting.NameKey == nameKey && p.secSetting.secModule.ModuleKey == moduleKey && p.secCompanyModule.secModule.ModuleKey == moduleKey && p.secCompanyModule.secCompany.GuidCompany == guidCompany, context, i => i.secSettingValue).FirstOrDefault();
                }

                if (comModSetting != null)
                {
                    // The record is cached under the requested name, module key and company, so
                    // later calls return at the cache check.
                    Caching.SetToCompany(comModSetting, nameKey, moduleKey, guidCompany);
                }
                else
                {
                    if (secCompanyFather != null)
                    {
                        // The recursion climbs the company's ancestors until it reaches a company
                        // with a stored record or one without a parent. Each level with no record
                        // runs this same miss path and creates and caches its own record. For
                        // example, if the parent holds ValueBoolean true for type "bool", the
                        // parent's call returns true, and the child's new record is seeded with
                        // true.
                        var subValue = GetValue(nameKey, moduleKey, secCompanyFather.GuidCompany, dataTypeName, defaultValue, withlistOptions);
                        if (subValue != null)
                        {
                            defaultValue = subValue;
                        }
                    }

                    secCompanyModule comModule = null;
                    secSetting setting = null;

                    if (moduleKey == "SOLLAVOCoreSecurity")
                    {
                        // Looks up the global setting definition, independent of any company.
                        setting = new secSettingsBR(true).GetBy(p => (p.secModule.ModuleKey == moduleKey || p.secModule.ModuleKey == "VelvoBexFrameworkSecurity") && p.NameKey == nameKey, context).FirstOrDefault();
                    }
                    else
                    {
                        setting = new secSettingsBR(true).GetBy(p => p.secModule.ModuleKey == moduleKey && p.NameKey == nameKey, context).FirstOrDefault();
                    }

                    // The definition exists: reuse the company's module link if there is one,
                    // otherwise create it.
                    if (setting != null)
                    {
                        if (moduleKey == "SOLLAVOCoreSecurity")
                        {
                            comModule = new secCompanyModulesBR(true).GetBy(p => p.GuidCompany == guidCompany && (p.secModule.ModuleKey == moduleKey || p.secModule.ModuleKey == "VelvoBexFrameworkSecurity"), context).FirstOrDefault();
                        }
                        else
                        {
                            comModule = new secCompanyModulesBR(true).GetBy(p => p.GuidCompany == guidCompany && p.secModule.ModuleKey == moduleKey, context).FirstOrDefault();
                        }

                        // When the company has no link to the module yet, one is created against
                        // the module resolved by key.
                        if (comModule == null)
                        {
                            //Create compModule
                            comModule = new secCompanyModule();
                            if (moduleKey == "SOLLAVOCoreSecurity")
                            {
                                comModule.secModule = new secModulesBR(true).GetBy(p => p.ModuleKey == moduleKey || p.ModuleKey == "VelvoBexFrameworkSecurity", context).FirstOrDefault();
                            }
                            else
                            {
                                comModule.secModule = new secModulesBR(true).GetBy(p => p.ModuleKey == moduleKey, context).FirstOrDefault();
                            }
                            // The company is referenced by a new secCompany that carries only its
                            // GuidCompany.
                            comModule.secCompany = new secCompany() { GuidCompany = guidCompany };
                            comModule = new secCompanyModulesBR(true).Create(comModule, context);
                        }
                    }
                    else
                    {
                        // There is no definition: resolve its module from the system-object cache
                        // first, then from the store by key, and for the security key finally by
                        // the alternate key.
                        var module = Caching.SystemObjects.GetModuleByKey(moduleKey, context);
                        if (module == null)
                        {
                            module = new secModulesBR(true).GetBy(p => p.ModuleKey == moduleKey, context).FirstOrDefault();
                            if (module == null && moduleKey == "SOLLAVOCoreSecurity")
                            {
                                module = new secModulesBR(true).GetBy(p => p.ModuleKey == "VelvoBexFrameworkSecurity", context).FirstOrDefault();
                            }
                        }

                        // The new definition uses nameKey as both its key and its display name,
                        // and records dataTypeName as its data type.
                        setting = new secSetting();
                        setting.secModule = module;
                        setting.NameKey = nameKey;
                        setting.Name = nameKey;
                        setting.TypeDataOption = dataTypeName;
                        setting = new secSettingsBR(true).Create(setting, context);



                        // This lookup also accepts the alternate security module key, like the
                        // two-key search above.
                        comModule = new secCompanyModulesBR(true).GetBy(p => p.GuidCompany == guidCompany && (p.secModule.ModuleKey == moduleKey || (moduleKey == "SOLLAVOCoreSecurity" && p.secModule.ModuleKey == "VelvoBexFrameworkSecurity")), context).FirstOrDefault();
                        // This creates the company's module link in the same way as the branch
                        // where the definition already exists.
                        if (comModule == null)
                        {
                            //Create compModule
                            comModule = new secCompanyModule();

                            if (moduleKey == "SOLLAVOCoreSecurity")
                            {
                                comModule.secModule = new secModulesBR(true).GetBy(p => p.ModuleKey == moduleKey || p.ModuleKey == "VelvoBexFrameworkSecurity", context).FirstOrDefault();
                            }
                            else
                            {
                                comModule.secModule = new secModulesBR(true).GetBy(p => p.ModuleKey == moduleKey, context).FirstOrDefault();
                            }
                            comModule.secCompany = new secCompany() { GuidCompany = guidCompany };
                            comModule = new secCompanyModulesBR(true).Create(comModule, context);
                        }
                    }

                    // The new link record ties this company's module link to the definition; its
                    // value is seeded below.
                    comModSetting = new secComModSetting();
                    comModSetting.secCompanyModule = comModule;
                    comModSetting.secSetting = setting;
                    // With withlistOptions, only the definition's secSettingValue is copied and no
                    // typed default is stored, so the value is later read as ValueString.
                    if (withlistOptions)
                    {
                        if (setting.secSettingValue != null)
                        {
                            comModSetting.secSettingValue = setting.secSettingValue;
                        }
                    }
                    else if (!string.IsNullOrEmpty(dataTypeName))
                    {
                        // ToLower makes the type name case-insensitive ("Bool" matches "bool").
                        switch (dataTypeName.ToLower())
                        {
                            // Each spelling read below also stores its default here.
                            case "int":
                            case "integer":
                            case "int32":
                                // The direct unbox cast requires a boxed int: a boxed long or a
                                // string here throws InvalidCastException.
                                if (defaultValue != null)
                                {
                                    comModSetting.ValueInt = (int)defaultValue;
                                }
                                break;
                            case "int64":
                                if (defaultValue != null)
                                {
                                    // Convert.ToInt32 narrows a 64-bit default and throws
                                    // OverflowException outside the Int32 range, for example for
                                    // 3000000000.
                                    comModSetting.ValueInt = Convert.ToInt32(defaultValue);
                                }
                                break;
                            case "string":
                            case "text":
                                if (defaultValue != null)
                                {
                                    comModSetting.ValueString = (string)defaultValue;
                                }
                                break;
                            case "dec":
                            case "decimal":
                                if (defaultValue != null)
                                {
                                    // The unbox cast requires a boxed decimal; a boxed double such
                                    // as 1.5 throws InvalidCastException.
                                    comModSetting.ValueDecimal = (decimal)defaultValue;
                                }
                                break;
                            case "bool":
                            case "boolean":
                                if (defaultValue != null)
                                {
                                    comModSetting.ValueBoolean = (bool)defaultValue;
                                }
                                break;
                            // Unrecognised type names store no value.
                            default:
                                break;
                        }
                    }

                    // The object returned by Create is what gets cached and handed back through
                    // settingsRef.
                    comModSetting = new secComModSettingsBR(true).Create(comModSetting, context);
                    Caching.SetToCompany(comModSetting, nameKey, moduleKey, guidCompany);
                }
            }

            settingsRef = comModSetting;

            // A linked secSettingValue takes priority over the type name, so the result is then a
            // string whatever dataTypeName says.
            if (comModSetting != null && comModSetting.secSettingValue != null)
            {
                value = comModSetting.secSettingValue.ValueString;
            }
            else if (!string.IsNullOrEmpty(dataTypeName))
            {
                // Only the boolean case falls back to defaultValue. That may be the parent's
                // value, for example null ValueBoolean with default false gives false. The int,
                // decimal and string cases return the stored field even when it was never set.
                switch (dataTypeName.ToLower())
                {
                    case "boolean":
                    case "bool":
                        if (comModSetting.ValueBoolean != null)
                        {
                            value = comModSetting.ValueBoolean;
                        }
                        else
                        {
                            value = defaultValue;
                        }
                        break;
                    case "int":
                    case "integer":
                    case "int64":
                    case "int32":
                        value = comModSetting.ValueInt;
                        break;
                    case "dec":
                    case "decimal":
                        value = comModSetting.ValueDecimal;
                        break;
                    case "string":
                    case "text":
                        value = comModSetting.ValueString;
                        break;
                    // With an unknown type name, or an empty one, the result stays null.
                    default:
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// This lighter overload uses the singleton business-rule instances and never consults the
        /// parent company. It creates a link record only when the setting definition already
        /// exists, so a missing definition yields null and nothing is cached, and every later call
        /// queries the store again.
        /// </summary>
        public static string GetValue(string nameKey, string moduleKey, Guid guidCompany)
        {
            string value = null;
            secComModSetting comModSetting = null;
            if (Caching.ExistInCompany(nameKey, moduleKey, guidCompany))
            {
                comModSetting = (secComModSetting)Caching.GetFromCompany(nameKey, moduleKey, guidCompany);
            }
            else
            {
                // This first lookup also accepts the alternate key for the security module, so a
                // security setting stored under either key is found here.
                comModSetting = secComModSettingsBR.Instance.GetBy(p => p.secSetting.NameKey == nameKey && (p.secSetting.secModule.ModuleKey == moduleKey || (moduleKey == "SOLLAVOCoreSecurity" && p.secSetting.secModule.ModuleKey == "VelvoBexFrameworkSecurity")) && (p.secCompanyModule.secModule.ModuleKey == moduleKey || (moduleKey == "SOLLAVOCoreSecurity" && p.secCompanyModule.secModule.ModuleKey == "VelvoBexFrameworkSecurity")) && p.secCompanyModule.secCompany.GuidCompany == guidCompany, i => i.secSettingValue).FirstOrDefault();
                // A found record is cached under the requested key, so later calls skip the store.
                if (comModSetting != null)
                {
                    Caching.SetToCompany(comModSetting, nameKey, moduleKey, guidCompany);
                }
                else
                {
                    secSetting setting = null;

                    if (moduleKey == "SOLLAVOCoreSecurity")
                    {
                        setting = secSettingsBR.Instance.GetBy(p => (p.secModule.ModuleKey == moduleKey || p.secModule.ModuleKey == "VelvoBexFrameworkSecurity") && p.NameKey == nameKey).FirstOrDefault();
                    }
                    else
                    {
                        setting = secSettingsBR.Instance.GetBy(p => p.secModule.ModuleKey == moduleKey && p.NameKey == nameKey).FirstOrDefault();
                    }

                    // With no definition, comModSetting stays null and the method returns null.
                    if (setting != null)
                    {
                        secCompanyModule comModule = null;
                        if (moduleKey == "SOLLAVOCoreSecurity")
                        {
                            comModule = secCompanyModulesBR.Instance.GetBy(p => p.GuidCompany == guidCompany && (p.secModule.ModuleKey == moduleKey || p.secModule.ModuleKey == "VelvoBexFrameworkSecurity")).FirstOrDefault();
                        }
                        else
                        {
                            comModule = secCompanyModulesBR.Instance.GetBy(p => p.GuidCompany == guidCompany && p.secModule.ModuleKey == moduleKey).FirstOrDefault();
                        }

                        if (comModule == null)
                        {
                            //Create compModule
                            comModule = new secCompanyModule();

                            if (moduleKey == "SOLLAVOCoreSecurity")
                            {
                                comModule.secModule = secModulesBR.Instance.GetBy(p => p.ModuleKey == moduleKey || p.ModuleKey == "VelvoBexFrameworkSecurity").FirstOrDefault();
                            }
                            else
                            {
                                comModule.secModule = secModulesBR.Instance.GetBy(p => p.ModuleKey == moduleKey).FirstOrDefault();
                            }
                            comModule.secCompany = new secCompany() { GuidCompany = guidCompany };
                            comModule = secCompanyModulesBR.Instance.Create(comModule);
                        }

                        comModSetting = new secComModSetting();
                        comModSetting.secCompanyModule = comModule;
                        comModSetting.secSetting = setting;
                        // Copies the definition's list value so the new record exposes the same
                        // ValueString.
                        if (setting.secSettingValue != null)
                        {
                            comModSetting.secSettingValue = setting.secSettingValue;
                        }

                        comModSetting = secComModSettingsBR.Instance.Create(comModSetting);
                        Caching.SetToCompany(comModSetting, nameKey, moduleKey, guidCompany);
                    }
                }
            }

            // Only the list value's string is read here; typed fields such as ValueInt or
            // ValueBoolean are ignored, so a record without secSettingValue returns null.
            if (comModSetting != null && comModSetting.secSettingValue != null)
            {
                value = comModSetting.secSettingValue.ValueString;
            }

            return value;
        }
    }
}
