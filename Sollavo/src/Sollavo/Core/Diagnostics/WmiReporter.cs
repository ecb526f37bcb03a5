/*
 * Reads WMI class instances from the local machine's root\cimv2 namespace and returns each
 * instance as a dynamic object whose members are the instance's property names and values.
 * GetServicesForComputer runs a "select *" query for one class and copies every property of each
 * result into an ExpandoObject. The public methods call it with "." for the local computer, either
 * for one class or for several classes keyed by class name.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Management;

namespace Sollavo.Core.Diagnostics
{
    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/aa394598(v=vs.85).aspx
    /// http://msdn.microsoft.com/en-us/library/aa394155(v=vs.85).aspx
    /// </summary>
    /// <remarks>
    /// The root\CIMV2 namespace contains the generic data but might not contain model-specific extensions. 
    /// To probe for the model-specific extensions, enumerate subspaces in the Root\CIMV2 namespace 
    /// and then probe them for their instances. See the article WMIProbe for information about finding subspaces.
    /// </remarks>
    public class WmiReporter
    {
        private static ManagementScope CreateNewManagementScope(string server)
        {
            // For server "." this gives \\.\root\cimv2, the local machine.
            return new ManagementScope(@"\\" + server + @"\root\cimv2");
        }

        private static object GetObjectProperties(ManagementBaseObject obj)
        {
            IDictionary<string, object> propertyValues = new ExpandoObject();
            foreach (PropertyData data in obj.Properties)
            {
                propertyValues.Add(data.Name, data.Value);
            }

            return propertyValues;
        }

        private static IEnumerable<object> GetServicesForComputer(string computerName, string className)
        {
            List<object> objects = new List<object>();

            ManagementScope scope = CreateNewManagementScope(computerName);
            // The class name is inserted into the query text exactly as given.
            SelectQuery query = new SelectQuery(string.Format("select * from {0}", className));

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
                {
                    objects = searcher.
                        Get().
                            Cast<ManagementObject>().
                                Select(service => GetObjectProperties(service)).
                                    ToList();
                }
            }
            catch
            {
                // Every exception is caught, so a missing class, denied access or an unreachable
                // machine all look the same as a class with no instances.
                objects.Clear();
            }

            return objects;
        }

        public IEnumerable<object> GetWmiInfoForClass(string className)
        {
            return GetServicesForComputer(".", className);
        }

        public dynamic GetWmiInfoForClasses(params string[] classNames)
        {
            IDictionary<string, object> expando = new ExpandoObject();
            foreach (string clazz in classNames)
            {
                IEnumerable<dynamic> forComputer = GetServicesForComputer(".", clazz);
                expando[clazz] = forComputer;
            }

            return expando;
        }

        public static Guid GetComputerSystemProductUuid()
        {
            var wmiReporter = new WmiReporter();
            dynamic searcher = wmiReporter.GetWmiInfoForClass("Win32_ComputerSystemProduct");

            // Takes the UUID property of the first instance. If the query returned nothing,
            // indexing the empty list throws, and a UUID that is not in a valid GUID format makes
            // the Guid constructor throw.
            return new Guid(searcher[0].UUID);
        }
    }
}
