// Stand-in for a USB printer plugged into Windows: records it as Windows does when it connects one,
// for the stand-ins of setupapi.dll and the spooler, and in the registry (Mono's, under
// MONO_REGISTRY_PATH). Usage: UsbPrinter.exe VID PID SERIAL PORT, e.g. 08A6 0051 B0001 USB001.
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;

static class UsbPrinter
{
    private const string UsbDeviceInterface = "{a5dcbf10-6530-11d2-901f-00c04fb951ed}";

    static int Main(string[] args)
    {
        if (args.Length != 4)
        {
            Console.Error.WriteLine("usage: UsbPrinter.exe VID PID SERIAL PORT");
            return 1;
        }
        string device = string.Format("VID_{0}&PID_{1}", args[0], args[1]).ToUpperInvariant();
        string serial = args[2], port = args[3];
        string symbolicName = string.Format(@"USB#{0}#{1}#{2}", device, serial, UsbDeviceInterface);

        using (RegistryKey usb = Registry.LocalMachine.CreateSubKey(@"System\CurrentControlSet\Enum\USB"))
        {
            int devices = usb.GetSubKeyNames().Sum(name => usb.OpenSubKey(name).SubKeyCount);
            using (RegistryKey key = usb.CreateSubKey(device + @"\" + serial))
            {
                // The USB device and the prefix of its children's instance names.
                string prefix = (string)key.GetValue("ParentIdPrefix") ?? string.Format("7&{0:x8}&0", devices + 1);
                key.SetValue("ParentIdPrefix", prefix);
                key.CreateSubKey("Device Parameters").SetValue("SymbolicName", @"\??\" + symbolicName);
                // Its printer, on the port that the USB port monitor gave it.
                string printer = string.Format(@"System\CurrentControlSet\Enum\USBPRINT\{0}\{1}&{2}\Device Parameters", device, prefix, port);
                Registry.LocalMachine.CreateSubKey(printer).SetValue("PortName", port);
            }
        }
        string standin = Environment.GetEnvironmentVariable("STANDIN_DIR");
        AddLine(Path.Combine(standin, "devices"), (@"\\?\" + symbolicName).ToLowerInvariant());
        AddLine(Path.Combine(standin, "ports"), port);
        return 0;
    }

    private static void AddLine(string file, string line)
    {
        if (!File.Exists(file) || !File.ReadAllLines(file).Contains(line, StringComparer.OrdinalIgnoreCase))
            File.AppendAllText(file, line + "\n");
    }
}
