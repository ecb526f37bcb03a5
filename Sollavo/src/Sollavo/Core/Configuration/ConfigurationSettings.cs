/*
 * Resolves a named connection string from a chain of sources and remembers hits for later calls.
 * GetConnectionString first asks the application's ConfigurationManager, then
 * GetConnectionStringFromCache checks the process-wide list and, during an HTTP request, the list
 * held in Caching under "sollavoConnectionStrings". As a last step it opens matching module config
 * files from the application base directory. Each value found on disk goes through
 * SetConnectionStringInCache, so a later call for that name is answered from memory without
 * opening files. Plain configuration keys are passed on to My.Configuration.
 */
using SOLLAVO.Core.Cache;
using SOLLAVO.Core.My;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace SOLLAVO.Core.Configuration
{
    /// <summary>
    /// Resolves connection strings from the application config, then from an in-process list and
    /// the shared cache, and finally by scanning module config files on disk.
    /// </summary>
    public class ConfigurationSettings
    {
        /// <summary>
        /// Process-wide list, filled only by SetConnectionStringInCache; it is not locked.
        /// </summary>
        static private List<ConnectionStringSettings> InmediateConnectionStrings { get; set; }

        /// <summary>
        /// The in-process list always wins over the cached list, and names are compared with
        /// case-sensitive equality; null means neither source holds the name.
        /// </summary>
        private static string GetConnectionStringFromCache(string connectionStringName, ContextRequest contextRequest)
        {
            string connectionString = null;

            if (InmediateConnectionStrings != null)
            {
                var immediateSetting = InmediateConnectionStrings.FirstOrDefault(p => p.Name == connectionStringName);
                if (immediateSetting != null)
                {
                    connectionString = immediateSetting.ConnectionString;
                }
            }

            if (connectionString != null)
            {
                return connectionString;
            }
            else
            {
                // The shared cache is consulted only during an HTTP request.
                if (contextRequest != null && contextRequest.HttpContext != null)
                {
                    // The cached object is cast to a list of ConnectionStringSettings, so a value
                    // of any other type stored under this key throws InvalidCastException.
                    var objConnectionStrings = Caching.Get("sollavoConnectionStrings");

                    if (objConnectionStrings != null)
                    {
                        var cachedSetting = ((List<ConnectionStringSettings>)objConnectionStrings).Where(p => p.Name == connectionStringName).FirstOrDefault();
                        if (cachedSetting != null)
                        {
                            connectionString = cachedSetting.ConnectionString;
                        }
                    }
                }
            }

            return connectionString;
        }

        /// <summary>
        /// Builds a search path, checks it for a SOLLAVOCoreSecurity.Config file and returns null
        /// whatever it finds.
        /// </summary>
        private static string GetAppSettingsFromCache(string nameKey, ContextRequest contextRequest)
        {
            var path = "";
            if (contextRequest.HttpContext != null)
            {
                // During an HTTP request the path is the request path plus "/bin/", provided the
                // application base directory exists; otherwise the path stays empty.
                if (Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory))
                {
                    path = contextRequest.HttpContext.Request.Path + "/bin/";
                }
            }
            else if (contextRequest.HttpContext != null)
            {
                path = contextRequest.HttpContext.Request.Path + "/bin/";
            }
            else
            {
                if (System.AppDomain.CurrentDomain.BaseDirectory.EndsWith("\\Debug"))
                {
                    path = System.AppDomain.CurrentDomain.BaseDirectory;
                }
                else
                {
                    // Path.Combine with an empty second part returns the first part unchanged, so
                    // the path is the base directory followed by \bin\.
                    path = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory + "\\bin\\", "");
                }
            }
            // Only the top directory is searched, and only for this one file name.
            var configFiles = Directory.GetFiles(path, "SOLLAVOCoreSecurity.Config", SearchOption.TopDirectoryOnly);
            int ccount = configFiles.Count();

            return null;
        }

        /// <summary>
        /// Records a connection string found in a config file so that the memory lookups can answer
        /// later requests for it.
        /// </summary>
        public static void SetConnectionStringInCache(string connectionStringName, string connectionString)
        {
            // Created lazily on the first found connection string.
            if (InmediateConnectionStrings == null)
            {
                InmediateConnectionStrings = new List<ConnectionStringSettings>();
            }

            // The first value stored for a name is kept; later values for the same name are
            // ignored.
            if (!InmediateConnectionStrings.Exists(p => p.Name == connectionStringName))
            {
                InmediateConnectionStrings.Add(new ConnectionStringSettings()
                {
                    Name = connectionStringName,
                    ConnectionString = connectionString
                });
            }

            // The entry is appended to the list returned by the cache with no check for the name,
            // so each call adds one more entry.
            var objConnectionStrings = Caching.Get("sollavoConnectionStrings");
            if (objConnectionStrings == null)
            {
                objConnectionStrings = new List<ConnectionStringSettings>();
            }
            ((List<ConnectionStringSettings>)objConnectionStrings).Add(new System.Configuration.ConnectionStringSettings(connectionStringName, connectionString));
        }

        /// <summary>
        /// Order of lookup: application ConnectionStrings, the in-memory lists, then config files
        /// named after the module.
        /// </summary>
        public static string GetConnectionString(string connectionString, string applicationModule, ContextRequest contextRequest)
        {
            string connectionStringCache = null;

            // The ConnectionStrings indexer returns null for an unknown name, so it is checked
            // before ConnectionString is read.
            if(System.Configuration.ConfigurationManager.ConnectionStrings[connectionString]!=null)
            {
                connectionStringCache = System.Configuration.ConfigurationManager.ConnectionStrings[connectionString].ConnectionString;
            }

            if (connectionStringCache == null)
            {
                // This fallback runs only when the application config has no entry under this
                // name.
                connectionStringCache = GetConnectionStringFromCache(connectionString, contextRequest);
            }

            if (connectionStringCache == null)
            {
                // During an HTTP request the base directory is used only when it exists on disk;
                // outside a request the base directory is used directly.
                var path = "";
                if (contextRequest != null && contextRequest.HttpContext != null)
                {
                    if (Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory))
                    {
                        // The application base directory holds the module config files.
                        path = System.AppDomain.CurrentDomain.BaseDirectory;
                    }
                }
                else if (contextRequest != null && contextRequest.HttpContext != null)
                {
                    path = contextRequest.HttpContext.Request.Path + "";
                }
                else
                {
                    path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "");
                }

                // Dots are removed from the module name, so "A.B" matches files like "AB*.Config";
                // packages, Debug and Release config files are skipped.
                var configFiles = Directory.GetFiles(path, applicationModule.Replace(".", "") + "*.Config", SearchOption.TopDirectoryOnly).Where(p => !p.EndsWith("packages.config")).Where(p => !p.EndsWith("Debug.config") && !p.EndsWith("Release.config"));

                // Files are read in the order Directory.GetFiles returns them, and each file is
                // opened fully to read its connectionStrings section.
                foreach (var configFile in configFiles)
                {
                    var newConfig = GetConfiguration(configFile);
                    // GetSection returns null when the file has no such section, and that case is
                    // skipped below.
                    var connectionStringsSection = (ConnectionStringsSection)newConfig.GetSection("connectionStrings");

                    if (connectionStringsSection != null)
                    {
                        foreach (ConnectionStringSettings setting in connectionStringsSection.ConnectionStrings)
                        {
                            // When several files define the name, the last one read supplies the
                            // returned value.
                            if (setting.Name == connectionString)
                            {
                                connectionStringCache = setting.ConnectionString;

                                // Each match is stored as well. When two files define the name,
                                // the in-process list keeps the first file's value, but this call
                                // returns the second.
                                SetConnectionStringInCache(connectionString, connectionStringCache);
                            }
                        }
                    }
                }
            }

            return connectionStringCache;
        }

        private static System.Configuration.Configuration GetConfiguration(string configFilePath)
        {
            return GetConfigurationForCustomFile(configFilePath);
        }

        /// <summary>
        /// The key is passed on unchanged; the application config is not read here.
        /// </summary>
        public static string GetValue(string configurationKey)
        {
            return My.Configuration.GetValue(configurationKey);
        }

        static System.Configuration.Configuration GetConfigurationForCustomFile(string fileName)
        {
            var map = new System.Configuration.ExeConfigurationFileMap();
            // The file is mapped as the exe configuration, so OpenMappedExeConfiguration reads its
            // sections as if it were the application's own config.
            map.ExeConfigFilename = fileName;

            // Clears attributes such as read-only before the file is opened as a configuration.
            File.SetAttributes(map.ExeConfigFilename, FileAttributes.Normal);

            // ConfigurationUserLevel.None opens only the mapped file and merges no per-user config
            // into it.
            return System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None);
        }
    }
}
