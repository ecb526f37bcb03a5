/*
 * Turns a profile export file into metadata records, one per recognized form. A proxy first
 * converts the file to XML. If that XML cannot be parsed or reports an error, STFConversion runs a
 * second conversion using map files from the root "Maps" directory. The resulting XML is split
 * into forms under a client root, each form is typed by its id attribute, and its page fields
 * become values under keys registered with a type-specific prefix. Finally, every key of the
 * matching metadata class that received no value is given its default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MELRILIX.SuperformsConversion;
using CommonServiceLocator;
using Sollavo.Core.IO;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.ProfileImports.Metadata;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports.SfProfileConvert
{
    public class SuperFormsConverter
    {
        public IList<IMetadata> Convert(string path)
        {
            IList<IMetadata> data = new List<IMetadata>();

            var xml = SuperFormsConvertProxy.ConvertSuperformsFile(path);

            // The proxy result is used only when IsValid accepts it; otherwise the conversion
            // below produces the XML.
            if (IsValid(xml))
            {
                data = Process2010AndNewerProfiles(xml);
            }
            else
            {
                var converter = new STFConversion();

                // The map directory is resolved through the service locator, so a PathProvider
                // must be registered before Convert runs.
                DirectoryInfo mapDirectory = ServiceLocator.Current.GetInstance<PathProvider>().GetPath(new PathDescriptor
                (PathClassifications.Root, "Maps"));
                converter.Initialize(mapDirectory.FullName);
                converter.Year = 2008;
                xml = converter.ConvertFormToXMLString(path, "");
                // A null or empty result from this conversion leaves data as the empty list, so
                // the default-filling step below does nothing.
                if (!string.IsNullOrEmpty(xml))
                {
                    data = Process2010AndNewerProfiles(xml);
                }
            }

            // Each record already carries its profile type from ConvertToProfile. Keys of the
            // matching metadata class that the file did not supply are set to the key's
            // DefaultValue, so every record of a type ends up holding that class's full key set.
            // Forms of unknown type never reach this point because ConvertToProfile returns null
            // for them and they are filtered out.
            data.ForEach(metadata =>
                {
                    var profileType = metadata.GetValue<ProfileTypes>(ProfileDescriptor.ProfileTypeKey);
                    switch (profileType)
                    {
                        case ProfileTypes.Individual:
                            MetadataImportHelper.GetAllKeys(typeof(SuperFormsIndividualMetadata))
                                .ForEach(k =>
                                    {
                                        if (!metadata.HasValue(k))
                                        {
                                            metadata.SetValue(k, k.DefaultValue);
                                        }
                                });
                            break;
                        case ProfileTypes.Business:
                            MetadataImportHelper.GetAllKeys(typeof(SuperFormsBusinessMetadata))
                                .ForEach(k =>
                                    {
                                        if (!metadata.HasValue(k))
                                        {
                                            metadata.SetValue(k, k.DefaultValue);
                                        }
                                });
                            break;
                        case ProfileTypes.Preparer:
                            MetadataImportHelper.GetAllKeys(typeof(SuperFormsPreparerMetadata))
                                .ForEach(k =>
                                    {
                                        if (!metadata.HasValue(k))
                                        {
                                            metadata.SetValue(k, k.DefaultValue);
                                        }
                                });
                            break;
                    }
                });

            return data;
        }

        /// <summary>
        /// Returns false when the text cannot be parsed. Otherwise it returns true unless a client
        /// root holds a form whose direct child is an error element. A missing client or form
        /// element makes the lookup null, so XML with a different root still counts as valid.
        /// Element("client") matches only the unqualified name, unlike the LocalName match used in
        /// Process2010AndNewerProfiles.
        /// </summary>
        static bool IsValid(string xml)
        {
            var result = false;
            try
            {
                XDocument xDocument = XDocument.Parse(xml);
                XElement client = xDocument.Element("client");
                XElement form = client == null ? null : client.Element("form");
                result= (form == null ? null : form.Element("error")) == null;
            }
            catch (Exception)
            {

            }
            return result;
        }
        /// <summary>
        /// Processes 2010 and newer profiles.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <returns></returns>
        private IList<IMetadata> Process2010AndNewerProfiles(string xml)
        {
            var metaData = new List<IMetadata>();

            try
            {
                // Only the first top-level element whose local name is client is used, whatever
                // its namespace, and each of its child elements is treated as one form.
                var rootElement = XDocument.Parse(xml).Elements()
                    .FirstOrDefault(e => e.Name.LocalName.Equals("client"));

                if (rootElement == null)
                {
                    // Unparsable XML also ends with an empty list, through the catch below.
                    return metaData;
                }
                // Forms whose type cannot be determined come back as null and are dropped here.
                metaData.AddRange(rootElement.Elements().Select(ConvertToProfile)
                    .Where(row => row != null));
            }
            catch (Exception)
            {

            }

            return metaData;
        }

        /// <summary>
        /// Compares the form's trimmed id attribute against three fixed values to pick a profile
        /// type. A missing attribute or any other value gives ProfileTypes.Unknown.
        /// </summary>
        public ProfileTypes DetermineProfileType(XElement element)
        {
            var types = ProfileTypes.Unknown;

            try
            {
                XAttribute xAttribute = element.Attributes()
                    .FirstOrDefault(a => a.Name == "id");

                if (xAttribute != null)
                {
                    string value = xAttribute.Value.Trim();

                    if (value == "0b013e318002b067")
                    {
                        types = ProfileTypes.Individual;
                    }
                    else if (value == "0b013e318002b05e")
                    {
                        types = ProfileTypes.Business;
                    }
                    else if (value == "0b013e318002b07a")
                    {
                        types = ProfileTypes.Preparer;
                    }
                }
            }
            catch (Exception)
            {

            }

            return types;
        }
        /// <summary>
        /// Builds one record per form. The profile type is stored first. Then each field under a
        /// page element is looked up by the type's prefix plus the field's trimmed id; for example,
        /// a Business field with id " abc " becomes "SuperFormsBusiness_abc". The field's text
        /// content is stored as the value. Returns null only when the type is unknown.
        /// </summary>
        public MetadataCollection ConvertToProfile(XElement form)
        {
            var profileTypes = DetermineProfileType(form);
            if (profileTypes == ProfileTypes.Unknown) return null;

            var row = new MetadataCollection();
            row[ProfileDescriptor.ProfileTypeKey] = profileTypes;

            // An exception while reading fields ends the scan, and the record is returned with the
            // values gathered so far.
            try
            {
                foreach (XElement page in form.Elements().Where(e => e.Name.LocalName == "page"))
                {
                    foreach (XElement field in page.Elements().Where(e => e.Name.LocalName == "field"))
                    {
                        XAttribute xAttribute = field.Attribute("id");
                        // A field without an id gives a null name, so the lookup uses the bare
                        // prefix.
                        var name = xAttribute == null ? null : xAttribute.Value.Trim();

                        string namePrefix;
                        Type type;
                        GetTypeInfo(profileTypes, out namePrefix, out type);

                        // The type here is never Unknown, because that case returned above, so
                        // this guard does not skip fields for the three handled types.
                        if (namePrefix.IsNullOrEmpty() || ((Type) null == type)) continue;

                        var key = MetadataKeyRegistry.FindRegisteredKey(namePrefix + name);

                        // Field names that are not registered keys are skipped.
                        if (key == null) continue;
                        // A later field with the same registered name overwrites the earlier
                        // value.
                        row[key] = field.Value;
                    }
                }
            }
            catch (Exception)
            {
                
            }
            return row;
        }

        /// <summary>
        /// Supplies the key-name prefix and metadata class for the Individual, Business and
        /// Preparer types. Any other type gets an empty prefix and a null type, which
        /// ConvertToProfile treats as a reason to skip.
        /// </summary>
        static void GetTypeInfo(ProfileTypes profileType, out string namePrefix, out Type type)
        {
            if (profileType == ProfileTypes.Individual)
            {
                namePrefix = "SuperFormsIndividual_";
                type = typeof(SuperFormsIndividualMetadata);
            }
            else if (ProfileTypes.Business == profileType)
            {
                namePrefix = "SuperFormsBusiness_";
                type = typeof(SuperFormsBusinessMetadata);
            }
            else if (ProfileTypes.Preparer == profileType)
            {
                namePrefix = "SuperFormsPreparer_";
                type = typeof(SuperFormsPreparerMetadata);
            }
            else
            {
                namePrefix = "";
                type = null;
            }
        }	
    }
}
