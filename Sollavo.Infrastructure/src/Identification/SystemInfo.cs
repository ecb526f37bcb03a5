/*
 * Reads hardware identifiers from the local Windows machine: the system drive letter, the serial
 * number of physical drive 0 and the computer product UUID. Each WMI lookup runs a
 * ManagementObjectSearcher query, copies the first result's properties into a dynamic object and
 * returns the trimmed value. No match gives an empty string, and any exception is logged as a
 * warning and gives null. All members are virtual, so a subclass can replace them.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Management;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Gibraltar.Agent;


namespace Sollavo.Infrastructure.Identification
{
    public class SystemInfo
    {
        public virtual string GetPrimaryDriveLetter()
        {
            // For example, a system directory of C:\Windows\system32 has the root C:\, which is
            // cut to its first two characters, C:.
            return Path.GetPathRoot(Environment.SystemDirectory).Substring(0,2);
        }
      
        public virtual string GetDriveId()
        {
            try 
            {
                using (ManagementObjectSearcher sysInfo = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive  where DeviceID='\\\\\\\\.\\\\PHYSICALDRIVE0'"))
                {
                    // Only the first match is used; FirstOrDefault gives null when the query
                    // returns no disk.
                    dynamic sysInfoService = sysInfo.Get().Cast<ManagementObject>().Select(service => GetObjectProperties(service)).FirstOrDefault();
                    if (sysInfoService == null) 
                    {
                        return string.Empty;
                    }
                    return sysInfoService.SerialNumber.Trim();
                } 
            } 
            catch (Exception x) 
            {
                Log.Warning(x, "Sollavo.Infrastructure.Identification.SysemInfo.GetDriveId", null, null);
                // Failure returns null, which differs from the empty string returned when nothing
                // matches.
                return null;
            }
        }

        public virtual string GetComputerSystemProductUuid()
        {
            try 
            {
                using (ManagementObjectSearcher sysInfo = new ManagementObjectSearcher("SELECT UUID FROM Win32_ComputerSystemProduct"))
                {
                    dynamic sysInfoService = sysInfo.Get().Cast<ManagementObject>().Select(service => GetObjectProperties(service)).FirstOrDefault();
                    if (sysInfoService == null)
                    {
                            return string.Empty;
                    }
                    return sysInfoService.UUID.Trim();
                } 
            } 
            catch (Exception x) 
            {
                Log.Warning(x, "Sollavo.Infrastructure.Identification.SysemInfo.GetComputerSystemProductUuid", null, null);
                return null;
            }
        }

        private static dynamic GetObjectProperties(ManagementBaseObject obj)
        {
            // The ExpandoObject lets WMI property names be read as dynamic members, such as
            // SerialNumber or UUID above.
            dynamic dict = new ExpandoObject();
            var propertiesByName = (IDictionary<string, object>)dict;
            foreach (PropertyData prop in obj.Properties)
            {
                propertiesByName.Add(prop.Name, prop.Value);
            }
            return dict;
        }
    }
}
