using System;
using System.Globalization;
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
      /// Descrizione stampante.
      /// </summary>
      public class Device
      {
        /// <summary>
        /// Inizializza un oggetto Device.
        /// </summary>
        /// <param name="vendorId">Id vendor produttore.</param>
        /// <param name="productId">Id vendor prodotto.</param>
        /// <param name="symbolicName">Nome simbolico stampante.</param>
        /// <param name="printerPortName">Nome porta stampante.</param>
        /// <param name="isInstalled">Specifica se USB è installato.</param>
        internal Device(UInt16 vendorId, UInt16 productId, string symbolicName, string printerPortName, bool isInstalled)
        {
          // Casting a number to an enum never fails in C#. An ID with no named member is kept as a
          // bare numeric value.
          VendorId = vendorId;
          Vendor = (IsaPnpHelper.Vendor)VendorId;
          ProductId = productId;
          Product = (IsaPnpHelper.Product)ProductId;
          SymbolicName = symbolicName;
          PrinterPortName = printerPortName;
          IsInstalled = isInstalled;
        }
        /// <summary>
        /// Id del produttore della stampante.
        /// </summary>
        public readonly UInt16 VendorId;
        /// <summary>
        /// Costruttore della stampante.
        /// </summary>
        public readonly IsaPnpHelper.Vendor Vendor;
        /// <summary>
        /// Id del prodotto della stampante.
        /// </summary>
        public readonly UInt16 ProductId;
        /// <summary>
        /// Prodotto della stampante.
        /// </summary>
        public readonly IsaPnpHelper.Product Product;
        /// <summary>
        /// Nome simbolico per apertura con hFile = CreateFile.
        /// </summary>
        public readonly string SymbolicName;
        /// <summary>
        /// Specifica la porta su cui agisce la stampante.
        /// </summary>
        public readonly string PrinterPortName;
        /// <summary>
        /// Specifica se il device USB è installato.
        /// </summary>
        public readonly bool IsInstalled;
      };
      /// <summary>
      /// Gestore dei dispositivi USB connessi.
      /// </summary>
      public static class DeviceManager
      {
        /// <summary>
        /// Comparatore elementi Item.SymbolicName.
        /// </summary>
        /// <param name="item1">Il primo oggetto da confrontare.</param>
        /// <param name="item2">Il secondo oggetto da confrontare.</param>
        private static int CompareItemsByName(Device item1, Device item2)
        {
          // A culture-sensitive, case-sensitive comparison. A null name sorts before any string.
          return String.Compare(item1.SymbolicName, item2.SymbolicName);
        }
        /// <summary>
        /// Restituisce un riferimento a tutti i dispositivi USB installati sul sistema associati ad una porta di stampa.
        /// </summary>
        /// <returns>Lista Device[] di tutti i dispositivi installati sul sistema Win32.</returns>
        public static IEnumerable<Device> Enumerate()
        {
          // The body runs lazily. Nothing is enumerated until the caller first calls MoveNext.
          Guid gClass = Win32.GUID_DEVINTERFACE_USB_DEVICE;
          IntPtr hInfoSet = Win32.SetupDiGetClassDevs(ref gClass, null, IntPtr.Zero, Win32.DIGCF_PRESENT | Win32.DIGCF_DEVICEINTERFACE);
          try
          {
            Win32.SP_DEVICE_INTERFACE_DATA oInterfaceData = new Win32.SP_DEVICE_INTERFACE_DATA();
            // The same struct is reused for every index, so Size is set only once.
            oInterfaceData.Size = Marshal.SizeOf(oInterfaceData);
            // The loop ends on the first index the API rejects, which is normally one past the
            // last interface.
            for (uint i = 0; Win32.SetupDiEnumDeviceInterfaces(hInfoSet, 0, ref gClass, i, ref oInterfaceData); i += 1)
            {
              Win32.SP_DEVICE_INTERFACE_DETAIL_DATA oDetailData = new Win32.SP_DEVICE_INTERFACE_DETAIL_DATA();
              // The API rejects any other header size, and the expected value differs between 32-
              // and 64-bit processes.
              if (Platform.CurrentType == Platform.Type.Win64)
                oDetailData.Size = 8;
              else
                oDetailData.Size = 5;
              // With Pack = 1 the path starts at offset 4. With a 2-byte system char this gives 4
              // + 2*256 = 516.
              int nRequiredSize = (int)Marshal.OffsetOf(typeof(Win32.SP_DEVICE_INTERFACE_DETAIL_DATA), "DevicePath") + Marshal.SystemDefaultCharSize * 256;
              int nBytes;
              if (Win32.SetupDiGetDeviceInterfaceDetail(hInfoSet, ref oInterfaceData, ref oDetailData, nRequiredSize, out nBytes, IntPtr.Zero))
              {
                string[] deviceIdParts = oDetailData.DevicePath.Split('#')[1].Split('&');
                // Replace is case-sensitive, so only the lowercase prefix is removed. Any other
                // text left over makes Parse throw. For example, "1234" in hex is 4660.
                UInt16 vendorId = (UInt16)Int32.Parse(deviceIdParts[0].Replace("vid_", ""), NumberStyles.HexNumber);
                UInt16 productId = (UInt16)Int32.Parse(deviceIdParts[1].Replace("pid_", ""), NumberStyles.HexNumber);
                string printerPortName = RegistryHelper.FindPortNameByDeviceSymbolicName(oDetailData.DevicePath);
                // Devices that have no print port name are skipped.
                if (printerPortName.Length > 0)
                  yield return new Device(vendorId, productId, oDetailData.DevicePath, printerPortName, !PortManager.IsPortFree(printerPortName));
              }
            }
          }
          finally
          {
            // This also runs when a caller stops iterating early and the iterator is disposed.
            Win32.SetupDiDestroyDeviceInfoList(hInfoSet);
          }
        }
        /// <summary>
        /// Restituisce la lista dei dispositivi in ordine alfabetico per nome simbolico.
        /// </summary>
        /// <returns>Lista Device[] di tutti i dispositivi installati sul sistema Win32 in ordine alfabetico per nome simbolico.</returns>
        public static Device[] GetAll()
        {
          List<Device> lstDevices = new List<Device>();
          foreach (var item in Enumerate())
            lstDevices.Add(item);
          // List.Sort is not stable, so devices with equal names can come out in any order.
          lstDevices.Sort(CompareItemsByName);
          return lstDevices.ToArray();
        }
      }
    }
  }
}
