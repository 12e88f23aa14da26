using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixrodex.System.PrinterUtils.UsbPrint.Helpers;


namespace Ixrodex.System
{
  namespace PrinterUtils
  {
    namespace UsbPrint
    {
      /// <summary>
      /// Gestore delle porte di comunicazione installate sul sistema.
      /// </summary>
      public static class PortManager
      {
        /// <summary>
        /// Comparatore elementi Item.Name.
        /// </summary>
        /// <param name="item1">Il primo oggetto da confrontare.</param>
        /// <param name="item2">Il secondo oggetto da confrontare.</param>
        private static int CompareItemsByName(Port item1, Port item2)
        {
          // A culture-sensitive, case-sensitive comparison. A null name sorts first.
          return String.Compare(item1.Name, item2.Name);
        }
        /// <summary>
        /// Restituisce un riferimento a tutte le porte installate sul sistema.
        /// </summary>
        /// <returns>Lista Port[] di tutte le porte installate sul sistema.</returns>
        public static IEnumerable<Port> Enumerate()
        {
          // The ports of installed printers are collected before any port is read. A port counts
          // as free only if no entry here equals its name.
          List<string> lstInstalledPorts = new List<string>();
          foreach (var item in PrinterManager.Enumerate())
            lstInstalledPorts.Add(item.Port);
          int nSize = 0;
          IntPtr hBuffer = IntPtr.Zero;
          IntPtr hCurrent = IntPtr.Zero;
          Int32 nPortsCnt = 0;
          Win32.PORT_INFO_2[] lstPorts = null;
          // This probe passes an empty buffer only to learn the required size in nSize. Its return
          // value is overwritten below.
          Int32 nRet = Win32.EnumPorts("", 2, hBuffer, 0, ref nSize, ref nPortsCnt);
          try
          {
            hBuffer = Marshal.AllocHGlobal(nSize + 1);
            // The second call fills the array of entries plus the strings they point to, all
            // inside the same buffer.
            nRet = Win32.EnumPorts("", 2, hBuffer, nSize, ref nSize, ref nPortsCnt);
            if (nRet != 0)
            {
              hCurrent = hBuffer;
              lstPorts = new Win32.PORT_INFO_2[nPortsCnt];
              for (int i = 0; i < nPortsCnt; i++)
              {
                // PtrToStructure copies each string into a managed string, so lstPorts no longer
                // depends on hBuffer.
                lstPorts[i] = (Win32.PORT_INFO_2)Marshal.PtrToStructure(hCurrent, typeof(Win32.PORT_INFO_2));
                // Entries are contiguous. The step is 20 bytes in a 32-bit process and 32 in a
                // 64-bit one.
                hCurrent += Marshal.SizeOf(typeof(Win32.PORT_INFO_2));
              }
              hCurrent = IntPtr.Zero;
            }
            else
            {
              // The message is the Win32 error code written in decimal.
              throw new Exception(Marshal.GetLastWin32Error().ToString());
            }
            for (int i = 0; i < nPortsCnt; i++)
            {
              // This match is exact and case-sensitive, unlike the lookup in IsPortFree.
              yield return new Port(lstPorts[i].pPortName, !lstInstalledPorts.Contains(lstPorts[i].pPortName));
            }
          }
          finally
          {
            // This also runs if the caller stops early and disposes the iterator.
            if (hBuffer != IntPtr.Zero)
            {
              Marshal.FreeHGlobal(hBuffer);
              hBuffer = IntPtr.Zero;
              hCurrent = IntPtr.Zero;
            }
          }
        }
        /// <summary>
        /// Restituisce il set di porte ordinate per Port.Name.
        /// </summary>
        /// <returns>Lista Port[] di tutte le porte installate sul sistema.</returns>
        public static Port[] GetAll()
        {
          List<Port> lstOrderedPorts = new List<Port>();
          foreach (var item in Enumerate())
            lstOrderedPorts.Add(item);
          lstOrderedPorts.Sort(CompareItemsByName);
          return lstOrderedPorts.ToArray();
        }
        /// <summary>
        /// Restituisce lo stato della porta.
        /// </summary>
        /// <param name="portName">Nome della porta da cercare.</param>
        /// <returns>true se libera, false se occupata.</returns>
        public static bool IsPortFree(string portName)
        {
          foreach (var item in Enumerate())
          {
            // The name match ignores case, and the first matching port wins.
            if (String.Compare(item.Name, portName, true) == 0)
              return item.IsFree;
          }
          // A name that is not found throws rather than returning a value. DeviceManager.Enumerate
          // relies on this call.
          throw new Exception(String.Format("La porta {0} non esiste su questo sistema.", portName));
        }
      }
    }
  }
}
