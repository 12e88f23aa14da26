using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixrodex.System.PrinterUtils.UsbPrint.Helpers;

namespace Ixrodex.System.PrinterUtils.UsbPrint
{
    /// <summary>
    /// Gestore dei driver delle stampanti.
    /// </summary>
    public static class DriverManager
    {
        /// <summary>
        /// Confronta due driver sulla base del loro nome (uguale a quello unico di Windows)
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private static int CompareItemsByName(Driver item1, Driver item2)
        {
            // Null driver names sort first.
            return string.Compare(item1.Name, item2.Name);
        }

        /// <summary>
        /// Enumera i driver installati sul computer
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<Driver> Enumerate()
        {
            uint cbNeeded = 0;
            uint cReturned = 0;

            //Prima lettura per ottenere la dimensione del buffer: riesce solo se non c'è nessun driver
            if (Win32.EnumPrinterDrivers(null, null, 1, IntPtr.Zero, 0, ref cbNeeded, ref cReturned))
                yield break;
            if (Marshal.GetLastWin32Error() != Win32.ERROR_INSUFFICIENT_BUFFER)
                yield break;

            //Rileggo con la dimensione corretta
            IntPtr pAddr = Marshal.AllocHGlobal((int)cbNeeded);
            try
            {
                if (!Win32.EnumPrinterDrivers(null, null, 1, pAddr, cbNeeded, ref cbNeeded, ref cReturned))
                    throw new Exception(Marshal.GetLastWin32Error().ToString());

                //Per ogni elemento...
                Type type = typeof(Win32.DRIVER_INFO_1);
                int size = Marshal.SizeOf(type);
                for (int i = 0; i < (int)cReturned; i++)
                {
                    Win32.DRIVER_INFO_1 info = (Win32.DRIVER_INFO_1)Marshal.PtrToStructure(new IntPtr(pAddr.ToInt64() + i * size), type);
                    yield return new Driver(info.pName);
                }
            }
            finally
            {
                //Libera il buffer
                Marshal.FreeHGlobal(pAddr);
            }
        }

        /// <summary>
        /// Ottiene tutti i driver 
        /// </summary>
        /// <returns></returns>
        public static Driver[] GetAll()
        {
            List<Driver> l = new List<Driver>();
            foreach (var item in Enumerate())
            {
                l.Add(item);
            }
            l.Sort(CompareItemsByName);
            return l.ToArray();
        }
    }
}
