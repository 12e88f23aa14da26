using Ixrodex.System.PrinterUtils.UsbPrint.Helpers;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ixrodex.System.PrinterUtils.UsbPrint
{
    /// <summary>
    /// Gestore base delle stampanti.
    /// Enumera, installa e rimuove le stampanti.
    /// </summary>
    public static class PrinterManager
    {
        /// <summary>
        /// Confronta due elementi sulla base del loro nome (uguale a quello unico di Windows)
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private static int CompareItemsByName(Printer item1, Printer item2)
        {
            // A culture-sensitive, case-sensitive compare; null names sort before any non-null
            // name, so GetAll never throws on a printer with no name.
            return string.Compare(item1.Name, item2.Name);
        }

        /// <summary>
        /// Enumera le stampanti installate sul computer
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<Printer> Enumerate()
        {
            //Inizializzazione
            Win32.PrinterEnumFlags flags = Win32.PrinterEnumFlags.PRINTER_ENUM_NAME;
            uint cbNeeded = 0;
            uint cReturned = 0;

            //Prima lettura per ottenere la dimensione del buffer
            if (Win32.EnumPrinters(flags, null, 2, IntPtr.Zero, 0, ref cbNeeded, ref cReturned))
            {
                //Riesce senza buffer solo se non c'è nessuna stampante installata
                yield break;
            }
            // The first call passes no buffer, so the only expected failure is
            // ERROR_INSUFFICIENT_BUFFER with cbNeeded set; any other error ends the sequence with
            // no items.
            int lastError = Marshal.GetLastWin32Error();
            if (lastError != Win32.ERROR_INSUFFICIENT_BUFFER)
                yield break;

            //Se sono qui vuol dire che il buffer non era sufficiente (normale)
            //Allora rileggo con la dimensione corretta
            IntPtr pAddr = Marshal.AllocHGlobal((int)cbNeeded);
            try
            {
                // The second call reuses cbNeeded as both the buffer size and the out value; if
                // printers were added between the two calls this call can fail again and the loop is
                // skipped.
                if (Win32.EnumPrinters(flags, null, 2, pAddr, cbNeeded, ref cbNeeded, ref cReturned))
                {
                    IntPtr currentItemPtr = pAddr;

                    //Elementi letti
                    Type type = typeof(Win32.PRINTER_INFO_2);
                    // PRINTER_INFO_2 records are laid out back to back, so each item sits size bytes
                    // after the previous one; the strings they point to live later in the same buffer.
                    int size = Marshal.SizeOf(type);

                    //Per ogni elemento...
                    for (int i = 0; i < (int)cReturned; i++)
                    {
                        //Parsa l'informazione
                        Win32.PRINTER_INFO_2 info = (Win32.PRINTER_INFO_2)Marshal.PtrToStructure(currentItemPtr, type);
                        // The strings are copied into managed memory by PtrToStructure before the
                        // buffer is freed, so the returned Printer stays valid after FreeHGlobal.
                        yield return new Printer(info.pPrinterName, info.pPortName, info.pShareName);

                        // ToInt64 keeps the pointer arithmetic correct on both 32- and 64-bit
                        // processes.
                        currentItemPtr = new IntPtr(currentItemPtr.ToInt64() + size);
                    }

                    //Elenco completo: l'errore qui sotto vale solo se la seconda lettura fallisce
                    yield break;
                }

                lastError = Marshal.GetLastWin32Error();
                if (lastError != Win32.ERROR_SUCCESS)
                    throw new Exception(lastError.ToString());
            }
            finally
            {
                //Libera il buffer, anche se il chiamante smette prima della fine
                Marshal.FreeHGlobal(pAddr);
            }
        }

        /// <summary>
        /// Ottiene le stampanti installate
        /// </summary>
        /// <returns></returns>
        public static Printer[] GetAll()
        {
            List<Printer> l = new List<Printer>();
            foreach (var item in Enumerate())
            {
                l.Add(item);
            }
            // Sorting needs the whole list, so Enumerate is fully consumed here.
            l.Sort(CompareItemsByName);
            return l.ToArray();
        }

        /// <summary>
        /// Installa una stampante
        /// </summary>
        /// <param name="printerName"></param>
        /// <param name="shareName"></param>
        /// <param name="portName"></param>
        /// <param name="driverName"></param>
        /// <returns></returns>
        public static bool Install(string printerName, string shareName, string portName, string driverName)
        {
            Win32.PRINTER_INFO_2 pi2 = new Win32.PRINTER_INFO_2();
            pi2.pPrinterName = printerName;
            pi2.pShareName = shareName;
            pi2.pPortName = portName;
            pi2.pDriverName = driverName;
            // The printer is always created as shared, so shareName must be a valid share name.
            pi2.Attributes = Win32.PRINTER_ATTRIBUTE_SHARED;
            pi2.pPrintProcessor = "WinPrint";

            // An empty server name targets the local spooler; the returned handle must be closed
            // even though it is not used.
            IntPtr result = Win32.AddPrinter("", 2, ref pi2);
            if (result == IntPtr.Zero)
            {
                return false;
            }
            Win32.ClosePrinter(result);
            return true;
        }

        /// <summary>
        /// Rimuove i doppi apici da un argomento della riga di comando
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string StripQuotes(string value)
        {
            // Printer, port and driver names go inside double quotes on the printui command line,
            // so an embedded quote would split the argument.
            return value == null ? null : value.Replace("\"", string.Empty);
        }

        /// <summary>
        /// Uso la printui. Ci sta che sia il modo migliore
        /// </summary>
        /// <param name="printerName">Nome univoco della stampanti</param>
        /// <param name="portName">Nome della porta di stampa</param>
        /// <param name="driverName">Nome del driver di stampa</param>
        /// <returns></returns>
        public static bool InstallWithPrintUI(string printerName,  string portName, string driverName)
        {
            string windir = Environment.GetEnvironmentVariable("windir");
            string prg = "rundll32.exe";
            // /if installs, /b sets the name, /f the INF under the Windows directory, /r the port,
            // /m the driver model, /Z skips sharing. For example printer "Label", port USB001 and
            // driver "Drv" give: printui.dll,PrintUIEntry /if /b "Label" /f
            // C:\Windows\inf\ntprint.inf /r "USB001" /m "Drv" /Z.
            string strParam = "printui.dll,PrintUIEntry /if /b \"{0}\" /f {1}\\inf\\ntprint.inf /r \"{2}\" /m \"{3}\" /Z";
            string arg = string.Format(strParam, StripQuotes(printerName), windir, StripQuotes(portName), StripQuotes(driverName));
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(prg, arg);
                // Output is redirected but never read, so a tool that writes a lot could block
                // before exiting.
                psi.RedirectStandardOutput = true;
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                using (var process = Process.Start(psi))
                {
                    if (process == null)
                        return false;
                    process.WaitForExit();
                    // Only a zero exit code counts as success; any exception from starting the
                    // process also yields false.
                    if (process.ExitCode != 0)
                        return false;
                }
                return true;
            }
            catch 
            { }

            return false;
        }


        /// <summary>
        /// Rimuove una stampante dal sistema
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        public static bool Uninstall(string printerName)
        {
            Win32.PRINTER_DEFAULTS pDefault = new Win32.PRINTER_DEFAULTS();
            pDefault.pDevMode = IntPtr.Zero;
            pDefault.pDatatype = IntPtr.Zero;
            // DeletePrinter requires a handle opened with full access, so a caller without admin
            // rights fails at OpenPrinter.
            pDefault.DesiredAccess = Win32.PRINTER_ALL_ACCESS;

            IntPtr result;
            if (!Win32.OpenPrinter(printerName, out result, ref pDefault))
            {
                throw new Exception("Impossibile aprire la stampante.");
            }

            if (result == IntPtr.Zero)
            {
                throw new Exception("L'handle della stampante è zero.");
            }

            if (!Win32.DeletePrinter(result))
            {
                Win32.ClosePrinter(result);
                throw new Exception("Impossibile eliminare la stampante.");
            }

            Win32.ClosePrinter(result);
            return true;
        }

        /// <summary>
        /// Verifica se una stampante esiste nel sistema
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        public static bool Exists(string printerName)
        {
            Win32.PRINTER_DEFAULTS pDefault = new Win32.PRINTER_DEFAULTS();
            pDefault.pDevMode = IntPtr.Zero;
            pDefault.pDatatype = IntPtr.Zero;
            // Full access is requested just to test existence, so a printer the caller cannot
            // administer is reported as missing.
            pDefault.DesiredAccess = Win32.PRINTER_ALL_ACCESS;

            IntPtr result;
            if (!Win32.OpenPrinter(printerName, out result, ref pDefault))
            {
                return false;
            }

            if (result == IntPtr.Zero)
            {
                return false;
            }

            Win32.ClosePrinter(result);
            return true;
        }
    }
}
