using System;
using System.Collections.Generic;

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
            // Returning null makes GetAll throw NullReferenceException in its foreach.
            return null;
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
