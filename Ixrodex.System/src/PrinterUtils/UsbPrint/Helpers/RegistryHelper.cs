/*
 * Maps a USB device's symbolic name to the USBPRINT port name Windows gave it, by walking the
 * registry in two steps. First it scans Enum\USB for the device instance whose Device
 * Parameters\SymbolicName starts with the given name. Then it takes that instance's ParentIdPrefix
 * and finds the Enum\USBPRINT child instance whose name begins with it. The final step reads
 * PortName from that child's Device Parameters. Every key is opened read-only and disposed by
 * using blocks.
 */
using System;
using Microsoft.Win32;

namespace Ixrodex.System.PrinterUtils.UsbPrint.Helpers
{
    internal static class RegistryHelper
    {
        internal static string FindDeviceSubKeyNameFromDeviceSymbolicName(string symbolicName)
        {
            // Rewrites the \\? prefix to \?? so it can be compared with the SymbolicName values
            // stored under Device Parameters.
            string dosSymbolicName = symbolicName.Replace(@"\\?", @"\??");

            using (RegistryKey devicesKey = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Enum\USB", false))
            {
                // A missing USB key yields null, while no match yields string.Empty.
                // FindPortNameByDeviceSymbolicName tests with IsNullOrEmpty, so both mean "not
                // found".
                if (devicesKey == null) return null;
                foreach (string subKeyName in devicesKey.GetSubKeyNames())
                    using (RegistryKey deviceKey = devicesKey.OpenSubKey(subKeyName, false))
                    {
                        if (deviceKey == null) continue;
                        foreach (string devicePortName in deviceKey.GetSubKeyNames())
                            using (RegistryKey devicePortKey = deviceKey.OpenSubKey(devicePortName, false))
                            {
                                if (devicePortKey == null) continue;
                                using (RegistryKey deviceParametersKey = devicePortKey.OpenSubKey("Device Parameters", false))
                                {
                                    if (deviceParametersKey == null) continue;
                                    string symName = (string)deviceParametersKey.GetValue("SymbolicName", string.Empty, RegistryValueOptions.DoNotExpandEnvironmentNames);
                                    // This is a prefix match, ignoring case, so a stored name
                                    // longer than the search name still matches. Stored names
                                    // shorter than it are skipped before Substring could throw.
                                    if (symName.Length < dosSymbolicName.Length) continue;
                                    symName = symName.Substring(0, dosSymbolicName.Length);
                                    // Returns the full path beginning with HKEY_LOCAL_MACHINE,
                                    // which Registry.GetValue needs in the next step.
                                    if (String.Compare(symName, dosSymbolicName, true) == 0)
                                        return devicePortKey.Name;
                                }
                            }
                    }
            }
            return string.Empty;
        }

        internal static string FindPrinterSubKeyNameFromDeviceSubKeyName(string deviceSubKeyName)
        {
            //Read the value of ParentIdPrefix on the device subkey; the value is present only if the device is USB
            string parentIdPrefix = (string)Registry.GetValue(deviceSubKeyName, "ParentIdPrefix", string.Empty);
            // An empty result means the instance has no ParentIdPrefix value, so no printer child
            // can be linked to it.
            if (parentIdPrefix.Length == 0) return string.Empty;

            using (RegistryKey printersKey = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Enum\USBPRINT", false))
            {
                if (printersKey == null) return string.Empty;
                foreach (string subKeyName in printersKey.GetSubKeyNames())
                    using (RegistryKey printerKey = printersKey.OpenSubKey(subKeyName, false))
                    {
                        if (printerKey == null) continue;
                        foreach (string printerSubKeyName in printerKey.GetSubKeyNames())
                        {
                            // Skips instance names shorter than the prefix, which keeps the
                            // Substring call in range.
                            if (parentIdPrefix.Length > printerSubKeyName.Length) continue;
                            string prefix = printerSubKeyName.Substring(0, parentIdPrefix.Length);
                            if (String.Compare(prefix, parentIdPrefix, true) == 0)
                                using (RegistryKey printerSubKey = printerKey.OpenSubKey(printerSubKeyName, false))
                                {
                                    // The first instance whose name starts with the prefix wins,
                                    // and its full registry path is returned.
                                    return printerSubKey.Name;
                                }
                        }
                    }
            }

            return string.Empty;
        }

        internal static string FindPortNameByDeviceSymbolicName(string symbolicName)
        {
            string deviceSubKeyName = FindDeviceSubKeyNameFromDeviceSymbolicName(symbolicName);
            if (string.IsNullOrEmpty(deviceSubKeyName)) return string.Empty;
            string printerSubKeyName = FindPrinterSubKeyNameFromDeviceSubKeyName(deviceSubKeyName);
            if (printerSubKeyName.Length == 0) return string.Empty;

            // Builds a full key path, so Registry.GetValue returns string.Empty when the PortName
            // value is absent.
            string printerParametersKeyName = string.Format("{0}\\Device Parameters", printerSubKeyName);
            return (string)Registry.GetValue(printerParametersKeyName, "PortName", string.Empty);
        }
    }
}
