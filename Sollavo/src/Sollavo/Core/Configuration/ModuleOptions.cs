/*
 * Reads and writes module options at two levels: a per-module definition carrying default values,
 * and a per-company record carrying that company's value. GetValue looks for the company record
 * first and falls back to the definition's default of the requested type. SetValue creates the
 * definition when it is missing, then creates or updates the company record, choosing the value
 * field from the runtime type of the value. Queries use the ContextRequest given to the
 * constructor, so after the parameterless constructor they receive null.
 */
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace SOLLAVO.Core.Configuration
{
    public class ModuleOptions
    {
        /// <summary>
        /// Passed to the business-rule calls; it is set only by the second constructor.
        /// </summary>
        private ContextRequest ContextRequest { get; set; }
        public ModuleOptions()
        {
        }
       
        public ModuleOptions(ContextRequest contextRequest)
        {
            this.ContextRequest = contextRequest;
        }

        /// <summary>
        /// Returns null when neither a company record nor a definition matches, or when type is not
        /// one of the five handled values. For example, a company with no record for an option gets
        /// the definition's DefaultValueInt when type is Int.
        /// </summary>
        public object GetValue(Guid guidModule, string optionKey, Guid guidCompany, OptionDataTypes type = OptionDataTypes.String)
        {
            object result = null;
            // The company record must match the module guid, option name key and company guid
            // together, so a record belonging to another company is never used.
            secModComOption moduleOption = secModComOptionsBR.Instance.GetBy(p => p.secModuleOption.secModule.GuidModule == guidModule && p.secModuleOption.NameKey == optionKey && p.secCompany.GuidCompany == guidCompany, ContextRequest).FirstOrDefault();
            if (moduleOption == null)
            {
                secModuleOption moduleDefaultOption = secModuleOptionsBR.Instance.GetBy(p => p.secModule.GuidModule == guidModule && p.NameKey == optionKey, ContextRequest).FirstOrDefault();
                // This if has no braces and guards the whole switch below, so a missing definition
                // leaves result null.
                if (moduleDefaultOption != null)
                switch (type)
                {
                    case OptionDataTypes.String:
                        result = moduleDefaultOption.DefaultValueString;
                        break;
                    case OptionDataTypes.Int:
                        result = moduleDefaultOption.DefaultValueInt;
                        break;
                    case OptionDataTypes.Decimal:
                        result = moduleDefaultOption.DefaultValueDecimal;
                        break;
                    case OptionDataTypes.Boolean:
                        result = moduleDefaultOption.DefaultValueBoolean;
                        break;
                    case OptionDataTypes.DateTime:
                        result = moduleDefaultOption.DefaultValueDateTime;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The requested type, not the stored OptionDataType, selects the field; asking for
                // Int on an option used as a string returns whatever ValueInt holds.
                switch (type)
                {
                    case OptionDataTypes.String:
                        result = moduleOption.ValueString;
                        break;
                    case OptionDataTypes.Int:
                        result = moduleOption.ValueInt;
                        break;
                    case OptionDataTypes.Decimal:
                        result = moduleOption.ValueDecimal;
                        break;
                    case OptionDataTypes.Boolean:
                        result = moduleOption.ValueBoolean;
                        break;
                    case OptionDataTypes.DateTime:
                        result = moduleOption.ValueDateTime;
                        break;

                    default:
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the existing definition for the module guid and name key, or creates one. A new
        /// definition references its module through a secModule carrying only GuidModule and
        /// records the type by its enum name, so OptionDataTypes.Int is stored as "Int".
        /// </summary>
        public secModuleOption SetDefaultValue(Guid guidModule, string optionKey, string title, OptionDataTypes type, object value)
        {
            ContextRequest contextRequest = new ContextRequest();

            secModuleOption moduleOption = null;
            moduleOption = secModuleOptionsBR.Instance.GetBy(p => p.NameKey == optionKey && p.secModule.GuidModule == guidModule,ContextRequest).FirstOrDefault();
            if (moduleOption == null)
            {
                moduleOption = new secModuleOption();
                moduleOption.secModule = new secModule() { GuidModule = guidModule };
                moduleOption.NameKey = optionKey;
                moduleOption.Name = title;
                moduleOption.OptionDataType = type.ToString();
                moduleOption = secModuleOptionsBR.Instance.Create(moduleOption,ContextRequest);
            }
            return moduleOption;
        }

        /// <summary>
        /// The same lookup-or-create, keyed by module key instead of guid. An existing definition
        /// is returned untouched, so title is used only when a definition is created.
        /// </summary>
        public secModuleOption SetDefaultValue(string moduleKey, string optionKey, string title, OptionDataTypes type, object value)
        {
            ContextRequest contextRequest = new ContextRequest();

            secModuleOption moduleOption = null;
            // SOLLAVOCoreSecurity also matches the VelvoBexFrameworkSecurity module, so options
            // stored under either key are found.
            if (moduleKey == "SOLLAVOCoreSecurity")
            {
                moduleOption = secModuleOptionsBR.Instance.GetBy(p => p.NameKey == optionKey && (p.secModule.ModuleKey == moduleKey || p.secModule.ModuleKey == "VelvoBexFrameworkSecurity"), ContextRequest).FirstOrDefault();
            }
            else
            {
                moduleOption = secModuleOptionsBR.Instance.GetBy(p => p.NameKey == optionKey && p.secModule.ModuleKey == moduleKey, ContextRequest).FirstOrDefault();
            }
            if (moduleOption == null)
            {
                moduleOption = new secModuleOption();
                if (moduleKey == "SOLLAVOCoreSecurity")
                {
                    moduleOption.secModule = secModulesBR.Instance.GetBy(p => (p.ModuleKey == moduleKey || p.ModuleKey == "VelvoBexFrameworkSecurity"), ContextRequest).FirstOrDefault(); ;
                }
                else
                {
                    // If no module matches the key, secModule stays null and the definition is
                    // created without a module.
                    moduleOption.secModule = secModulesBR.Instance.GetBy(p => p.ModuleKey == moduleKey, ContextRequest).FirstOrDefault();
                }
                moduleOption.NameKey = optionKey;
                moduleOption.Name = title;
                moduleOption = secModuleOptionsBR.Instance.Create(moduleOption, ContextRequest);
            }

            return moduleOption;
        }

        public void SetValue(string moduleKey, string optionKey, Guid guidCompany, object value)
        {
            if (moduleKey == "SOLLAVOCoreSecurity")
            {
                secModulesBR.Instance.GetBy(p => p.ModuleKey == moduleKey || p.ModuleKey == "VelvoBexFrameworkSecurity", ContextRequest).FirstOrDefault();
            }
            else
            {
                secModulesBR.Instance.GetBy(p => p.ModuleKey == moduleKey, ContextRequest).FirstOrDefault();
            }
        }

        /// <summary>
        /// Writes a company's value for an option, creating the option definition first if the
        /// module lacks one. value must not be null, because its runtime type name is read before
        /// anything is stored.
        /// </summary>
        public object SetValue(Guid guidModule, string optionKey, Guid guidCompany, object value)
        {
            object result = null;
            secModComOption moduleOption = secModComOptionsBR.Instance.GetBy(p => p.secModuleOption.secModule.GuidModule == guidModule && p.secCompany.GuidCompany == guidCompany && p.secModuleOption.NameKey == optionKey, ContextRequest).FirstOrDefault();

            if (moduleOption == null)
            {
                secModuleOption moduleOPtionCreated = secModuleOptionsBR.Instance.GetBy(p => p.secModule.GuidModule == guidModule && p.NameKey == optionKey, ContextRequest).FirstOrDefault();
                if(moduleOPtionCreated == null)
                {
                    // A definition created here always gets an empty title and the String data
                    // type, whatever the runtime type of value.
                    moduleOPtionCreated = SetDefaultValue(guidModule, optionKey, "", OptionDataTypes.String, value);
                }
                moduleOption = new secModComOption();
                // The CLR type name selects the field: 42 is "Int32" and goes to ValueInt, while a
                // long is "Int64" and goes through Convert.ToInt32, which throws OverflowException
                // beyond the Int32 range. Types with no case, such as Double, set no field, but
                // the record is still created.
                string typeName = value.GetType().Name;
                switch (typeName)
                {
                    case "String":
                        moduleOption.ValueString = value.ToString();
                        break;
                    case "Int32":
                    case "Int":
                    case "Int64":
                        moduleOption.ValueInt = Convert.ToInt32(value);
                        break;
                    case "Decimal":
                        moduleOption.ValueDecimal = (decimal)value;
                        break;
                    case "DateTime":
                        moduleOption.ValueDateTime = (DateTime)value;
                        break;
                    case "Boolean":
                        moduleOption.ValueBoolean = (bool)value;
                        break;
                    default:
                        break;
                }
                // The company is referenced through a stub holding only its guid, and the record
                // is linked to the definition found or created above.
                moduleOption.secCompany = new secCompany() { GuidCompany = guidCompany };
                moduleOption.secModuleOption = moduleOPtionCreated;
                moduleOption = secModComOptionsBR.Instance.Create(moduleOption, ContextRequest);
            }
            else
            {
                // Uses the same type dispatch as the create branch. Fields for other types keep
                // their earlier values, so storing a number where a string was stored leaves the
                // old ValueString in place.
                switch (value.GetType().Name)
                {
                    case "String":
                        moduleOption.ValueString = value.ToString();
                        break;
                    case "Int32":
                    case "Int":
                    case "Int64":
                        moduleOption.ValueInt= Convert.ToInt32(value);
                        break;
                    case "Decimal":
                        moduleOption.ValueDecimal = (decimal)value;
                        break;
                    case "DateTime":
                        moduleOption.ValueDateTime = (DateTime)value;
                        break;
                    case "Boolean":
                        moduleOption.ValueBoolean = (bool)value;
                        break;
                    default:
                        break;
                }
                secModComOptionsBR.Instance.Update(moduleOption, ContextRequest);
            }
            return result;
        }
    }
}
