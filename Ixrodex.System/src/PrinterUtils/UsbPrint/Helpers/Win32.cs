using System;
using System.Runtime.InteropServices;


namespace Ixrodex.System
{
  namespace PrinterUtils
  {
    namespace UsbPrint
    {
      namespace Helpers
      {
        /// <summary>
        /// Dichiarazioni di costanti, strutture e funzioni Win32.
        /// </summary>
        internal static class Win32
        {
          /// <summary>
          /// Enumeratore di tipi di stampante.
          /// </summary>
          [Flags]
          internal enum PrinterEnumFlags
          {
            /// <summary>
            /// These values mirror the Win32 PRINTER_ENUM_* flags that EnumPrinters takes in Flags.
            /// Combine several with |.
            /// </summary>
            PRINTER_ENUM_DEFAULT = 0x00000001,
            PRINTER_ENUM_LOCAL = 0x00000002,
            PRINTER_ENUM_CONNECTIONS = 0x00000004,
            /// <summary>
            /// This has the same value as PRINTER_ENUM_CONNECTIONS, so the two names are
            /// interchangeable and Enum.ToString may show either one for 4.
            /// </summary>
            PRINTER_ENUM_FAVORITE = 0x00000004,
            PRINTER_ENUM_NAME = 0x00000008,
            PRINTER_ENUM_REMOTE = 0x00000010,
            PRINTER_ENUM_SHARED = 0x00000020,
            PRINTER_ENUM_NETWORK = 0x00000040,

            PRINTER_ENUM_EXPAND = 0x00004000,
            PRINTER_ENUM_CONTAINER = 0x00008000,

            /// <summary>
            /// The mask covers exactly the eight ICON bits below. AND a value with it to keep only
            /// the icon bits.
            /// </summary>
            PRINTER_ENUM_ICONMASK = 0x00FF0000,
            PRINTER_ENUM_ICON1 = 0x00010000,
            PRINTER_ENUM_ICON2 = 0x00020000,
            PRINTER_ENUM_ICON3 = 0x00040000,
            PRINTER_ENUM_ICON4 = 0x00080000,
            PRINTER_ENUM_ICON5 = 0x00100000,
            PRINTER_ENUM_ICON6 = 0x00200000,
            PRINTER_ENUM_ICON7 = 0x00400000,
            PRINTER_ENUM_ICON8 = 0x00800000,

            PRINTER_ENUM_HIDE = 0x01000000
          }
          /// <summary>
          /// Informazioni su una stampante.
          /// </summary>
          [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
          internal struct PRINTER_INFO_2
          {
            /// <summary>
            /// Field order and types must match the native PRINTER_INFO_2 exactly. CharSet.Auto
            /// makes the strings Unicode pointers on Windows NT and later, and every string or
            /// IntPtr field is pointer sized, so offsets differ between 32- and 64-bit processes.
            /// </summary>
            internal string pServerName;
            internal string pPrinterName;
            internal string pShareName;
            internal string pPortName;
            internal string pDriverName;
            internal string pComment;
            internal string pLocation;
            /// <summary>
            /// This is kept as a raw pointer. It is only valid while the buffer it was read from is
            /// still allocated.
            /// </summary>
            internal IntPtr pDevMode;
            internal string pSepFile;
            internal string pPrintProcessor;
            internal string pDatatype;
            internal string pParameters;
            internal IntPtr pSecurityDescriptor;
            /// <summary>
            /// Attributes holds PRINTER_ATTRIBUTE_* bits.
            /// </summary>
            internal UInt32 Attributes;
            internal UInt32 Priority;
            internal UInt32 DefaultPriority;
            internal UInt32 StartTime;
            internal UInt32 UntilTime;
            internal UInt32 Status;
            internal UInt32 cJobs;
            internal UInt32 AveragePPM;
          }
          /// <summary>
          /// Informazioni su una porta.
          /// </summary>
          [StructLayout(LayoutKind.Sequential, Pack = 1)]
          internal struct PORT_INFO_2
          {
            /// <summary>
            /// There is no CharSet here, so the strings marshal as ANSI, which matches EnumPortsA.
            /// With Pack = 1 the layout still equals the native one because every field already
            /// lies on its natural alignment. The marshalled size is 20 bytes in a 32-bit process
            /// and 32 bytes in a 64-bit one.
            /// </summary>
            internal string pPortName;
            internal string pMonitorName;
            internal string pDescription;
            /// <summary>
            /// A 4-byte enum read directly from the native DWORD. Several PortType bits can be set
            /// at once.
            /// </summary>
            internal PortType fPortType;
            internal int Reserved;
          }
          /// <summary>
          /// Dettagli di interfaccia di un dispositivo.
          /// </summary>
          [StructLayout(LayoutKind.Sequential, Pack = 1)]
          internal struct SP_DEVICE_INTERFACE_DATA
          {
            /// <summary>
            /// Size must be set to Marshal.SizeOf of this struct before the first
            /// SetupDiEnumDeviceInterfaces call, or the call fails. That is 4+16+4+4 = 28 bytes in
            /// a 32-bit process and 4+16+4+8 = 32 in a 64-bit one.
            /// </summary>
            internal Int32 Size;
            internal Guid InterfaceClassGuid;
            internal Int32 Flags;
            /// <summary>
            /// Pointer sized, which is what makes the total size depend on the process bitness.
            /// </summary>
            internal IntPtr Reserved;
          }
          /// <summary>
          /// Info su vendor, product, version di un dispositivo.
          /// </summary>
          [StructLayout(LayoutKind.Sequential, Pack = 1)]
          internal struct HIDD_ATTRIBUTES
          {
            /// <summary>
            /// Size must be filled in before HidD_GetAttributes is called. The IDs are 16-bit, the
            /// same width as Device.VendorId and Device.ProductId.
            /// </summary>
            internal UInt32 Size;
            internal UInt16 VendorID;
            internal UInt16 ProductID;
            internal UInt16 VersionNumber;
          }
          /// <summary>
          /// Dettagli di interfaccia opzionali di un dispositivo.
          /// </summary>
          [StructLayout(LayoutKind.Sequential, Pack = 1)]
          internal struct SP_DEVICE_INTERFACE_DETAIL_DATA
          {
            /// <summary>
            /// Size is the header size the API expects for this process bitness, not the size of
            /// this managed struct. Set it before every call, because the API checks it.
            /// </summary>
            internal Int32 Size;
            /// <summary>
            /// ByValTStr with no CharSet marshals ANSI characters. SizeConst counts the terminator,
            /// so at most 255 characters of the path come back.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal string DevicePath;
          }
          /// <summary>
          /// Capacità di un dispositivo HID.
          /// </summary>
          [StructLayout(LayoutKind.Sequential, Pack = 1)]
          internal struct HIDP_CAPS
          {
            /// <summary>
            /// Usage comes before UsagePage here, as in the native HIDP_CAPS. The field order must
            /// not change.
            /// </summary>
            internal UInt16 Usage;
            internal UInt16 UsagePage;
            internal UInt16 InputReportByteLength;
            internal UInt16 OutputReportByteLength;
            internal UInt16 FeatureReportByteLength;
            /// <summary>
            /// The array must hold exactly 17 entries. Any other count shifts every Number* field
            /// that follows.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            internal UInt16[] Reserved;
            internal UInt16 NumberLinkCollectionNodes;
            internal UInt16 NumberInputButtonCaps;
            internal UInt16 NumberInputValueCaps;
            internal UInt16 NumberInputDataIndices;
            internal UInt16 NumberOutputButtonCaps;
            internal UInt16 NumberOutputValueCaps;
            internal UInt16 NumberOutputDataIndices;
            internal UInt16 NumberFeatureButtonCaps;
            internal UInt16 NumberFeatureValueCaps;
            internal UInt16 NumberFeatureDataIndices;
          }
          /// <summary>
          /// These bits mirror the port type flags in PORT_INFO_2.fPortType. Test them with &amp;
          /// or HasFlag, since a port can combine several.
          /// </summary>
          [Flags]
          internal enum PortType
          {
            write = 1,
            read = 2,
            redirected = 4,
            net_attached = 8
          }
          /// <summary>
          /// Parametri di accesso al driver di stampa.
          /// </summary>
          [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
          internal struct PRINTER_DEFAULTS
          {
            /// <summary>
            /// Leaving pDatatype and pDevMode at IntPtr.Zero makes OpenPrinter use the printer's
            /// own defaults.
            /// </summary>
            internal IntPtr pDatatype;
            internal IntPtr pDevMode;
            /// <summary>
            /// Takes one of the PRINTER_* or SERVER_* access masks below.
            /// </summary>
            internal Int32 DesiredAccess;
          }
          /// <summary>
          /// GUID di dispositivi USB.
          /// </summary>
          internal static readonly Guid GUID_DEVINTERFACE_USB_DEVICE = new Guid("a5dcbf10-6530-11d2-901f-00c04fb951ed");
          /// <summary>
          /// GUID di dispositivi HID.
          /// </summary>
          internal static readonly Guid GUID_DEVINTERFACE_HID = new Guid("4D1E55B2-F16F-11CF-88CB-001111000030");
          internal static readonly Guid GUID_DEVCLASS_VOLUME = new Guid("53f5630d-b6bf-11d0-94f2-00a0c91efb8b");
          internal static readonly Guid GUID_DEVCLASS_KEYBOARD = new Guid("4D36E96B-E325-11CE-BFC1-08002BE10318");
          internal static readonly Guid GUID_DEVCLASS_MOUSE = new Guid("4D36E96F-E325-11CE-BFC1-08002BE10318");
          /// <summary>
          /// These are passed together to SetupDiGetClassDevs. PRESENT keeps only attached devices,
          /// and DEVICEINTERFACE makes the GUID an interface class. Their OR is a constant
          /// expression, so it converts implicitly to the UInt32 parameter; a non-constant Int32
          /// would need a cast.
          /// </summary>
          internal const Int32 DIGCF_PRESENT = 0x02;
          internal const Int32 DIGCF_DEVICEINTERFACE = 0x10;
          /// <summary>
          /// These bits are tested against PRINTER_INFO_2.Attributes. They are Int32 while that
          /// field is UInt32, and C# promotes uint &amp; int to long, so cast one side first.
          /// </summary>
          internal const Int32 PRINTER_ATTRIBUTE_QUEUED = 0x00000001;
          internal const Int32 PRINTER_ATTRIBUTE_DIRECT = 0x00000002;
          internal const Int32 PRINTER_ATTRIBUTE_DEFAULT = 0x00000004;
          internal const Int32 PRINTER_ATTRIBUTE_SHARED = 0x00000008;
          internal const Int32 PRINTER_ATTRIBUTE_NETWORK = 0x00000010;
          internal const Int32 PRINTER_ATTRIBUTE_HIDDEN = 0x00000020;
          internal const Int32 PRINTER_ATTRIBUTE_LOCAL = 0x00000040;
          internal const Int32 PRINTER_ATTRIBUTE_ENABLE_DEVQ = 0x00000080;
          internal const Int32 PRINTER_ATTRIBUTE_KEEPPRINTEDJOBS = 0x00000100;
          internal const Int32 PRINTER_ATTRIBUTE_DO_COMPLETE_FIRST = 0x00000200;
          internal const Int32 PRINTER_ATTRIBUTE_WORK_OFFLINE = 0x00000400;
          internal const Int32 PRINTER_ATTRIBUTE_ENABLE_BIDI = 0x00000800;
          internal const Int32 PRINTER_ATTRIBUTE_RAW_ONLY = 0x00001000;
          internal const Int32 PRINTER_ATTRIBUTE_PUBLISHED = 0x00002000;
          /// <summary>
          /// The read, write and execute standard rights below all equal READ_CONTROL.
          /// </summary>
          internal const Int32 READ_CONTROL = 0x00020000;
          internal const Int32 STANDARD_RIGHTS_READ = READ_CONTROL;
          internal const Int32 STANDARD_RIGHTS_WRITE = READ_CONTROL;
          internal const Int32 STANDARD_RIGHTS_EXECUTE = READ_CONTROL;
          /// <summary>
          /// This covers the four standard rights DELETE, READ_CONTROL, WRITE_DAC and WRITE_OWNER.
          /// </summary>
          internal const Int32 STANDARD_RIGHTS_REQUIRED = 0x000F0000;
          internal const Int32 SERVER_ACCESS_ADMINISTER = 0x00000001;
          internal const Int32 SERVER_ACCESS_ENUMERATE = 0x00000002;
          /// <summary>
          /// For example, 0x20000 | 0x2 = 0x20002.
          /// </summary>
          internal const Int32 SERVER_READ = (STANDARD_RIGHTS_READ | SERVER_ACCESS_ENUMERATE);
          internal const Int32 SERVER_WRITE = (STANDARD_RIGHTS_WRITE | SERVER_ACCESS_ADMINISTER | SERVER_ACCESS_ENUMERATE);
          internal const Int32 SERVER_EXECUTE = (STANDARD_RIGHTS_EXECUTE | SERVER_ACCESS_ENUMERATE);
          /// <summary>
          /// This works out to 0xF0000 | 0x1 | 0x2 = 0xF0003.
          /// </summary>
          internal const Int32 SERVER_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED | SERVER_ACCESS_ADMINISTER | SERVER_ACCESS_ENUMERATE);
          internal const Int32 PRINTER_ACCESS_ADMINISTER = 0x00000004;
          internal const Int32 PRINTER_ACCESS_USE = 0x00000008;
          /// <summary>
          /// This works out to 0x20000 | 0x8 = 0x20008.
          /// </summary>
          internal const Int32 PRINTER_READ = (STANDARD_RIGHTS_READ | PRINTER_ACCESS_USE);
          internal const Int32 PRINTER_WRITE = (STANDARD_RIGHTS_WRITE | PRINTER_ACCESS_USE);
          internal const Int32 PRINTER_EXECUTE = (STANDARD_RIGHTS_EXECUTE | PRINTER_ACCESS_USE);
          /// <summary>
          /// This works out to 0xF0000 | 0x4 | 0x8 = 0xF000C. It includes DELETE, which a handle
          /// passed to DeletePrinter needs.
          /// </summary>
          internal const Int32 PRINTER_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED | PRINTER_ACCESS_ADMINISTER | PRINTER_ACCESS_USE);
          /// <summary>
          /// This is 122 in decimal. GetLastError reports it when a size probe is given a buffer
          /// that is too small.
          /// </summary>
          internal const Int32 ERROR_INSUFFICIENT_BUFFER = 0x0000007A;
          internal const Int32 ERROR_SUCCESS = 0x00000000;
          /// <summary>
          /// Restituisce un handle ai dispositivi del tipo desiderato.
          /// </summary>
          /// <param name="gClass">Tipo di dispositivi richiesto.</param>
          /// <param name="strEnumerator">USB.</param>
          /// <param name="hParent">Parent</param>
          /// <param name="nFlags">Filtri di ricerca.</param>
          /// <returns>Handle al set di dispositivi.</returns>
          [DllImport("setupapi.dll", SetLastError = true)]
          internal static extern IntPtr SetupDiGetClassDevs(ref Guid gClass, [MarshalAs(UnmanagedType.LPStr)] String strEnumerator, IntPtr hParent, UInt32 nFlags);
          /// <summary>
          /// Rilascia il set di ottenuto.
          /// </summary>
          /// <param name="lpInfoSet">Lista ritornata da SetupDiGetClassDevs.</param>
          /// <returns>1 Success, 0 Error.</returns>
          [DllImport("setupapi.dll", SetLastError = true)]
          internal static extern Int32 SetupDiDestroyDeviceInfoList(IntPtr lpInfoSet);
          /// <summary>
          /// Enumera le interfacce USB di una particolare GUID.
          /// </summary>
          /// <param name="lpDeviceInfoSet">Lista ritornata da SetupDiGetClassDevs.</param>
          /// <param name="nDeviceInfoData">Null o puntatore ad interfaccia specifica.</param>
          /// <param name="gClass">Guid relativa al dispositivo ricercato.</param>
          /// <param name="nIndex">Indice_0base.</param>
          /// <param name="oInterfaceData">Struttura che rappresenta il dispositivo.</param>
          /// <returns>1 Trovato, 0 Non trovato.</returns>
          [DllImport("setupapi.dll", SetLastError = true)]
          internal static extern bool SetupDiEnumDeviceInterfaces(IntPtr lpDeviceInfoSet, UInt32 nDeviceInfoData, ref Guid gClass, UInt32 nIndex, ref SP_DEVICE_INTERFACE_DATA oInterfaceData);
          /// <summary>
          /// Restituisce il path da passare a Kernel32.CreateFile.
          /// </summary>
          /// <param name="lpDeviceInfoSet">Lista ritornata da SetupDiGetClassDevs.</param>
          /// <param name="oInterfaceData">Interfaccia ritornata da SetupDiEnumDeviceInterfaces.</param>
          /// <param name="oDetailData">Struttura di tipo SP_DEVICE_INTERFACE_DETAIL_DATA.</param>
          /// <param name="nDeviceInterfaceDetailDataSize">oDetailData.Length.</param>
          /// <param name="nRequiredSize">Dimensioni del buffer richiesto per la chiamata.</param>
          /// <param name="lpDeviceInfoData">Null.</param>
          /// <returns>1 Success, 0 Error.</returns>
          [DllImport("setupapi.dll", SetLastError = true)]
          internal static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr lpDeviceInfoSet, ref SP_DEVICE_INTERFACE_DATA oInterfaceData, ref SP_DEVICE_INTERFACE_DETAIL_DATA oDetailData, Int32 nDeviceInterfaceDetailDataSize, out Int32 nRequiredSize, IntPtr lpDeviceInfoData);
          /// <summary>
          /// Apre il device USB specificato tramite nome restituito da SetupDiGetDeviceInterfaceDetail.
          /// </summary>
          /// <param name="strName">Nome del device da aprire.</param>
          /// <param name="nAccess">Privilegi di accesso.</param>
          /// <param name="nShareMode">Tipo di accesso in condivisione.</param>
          /// <param name="lpSecurity">Dettagli di sicurezza.</param>
          /// <param name="nCreationFlags">Opzioni di creazione.</param>
          /// <param name="nAttributes">Attributi del device.</param>
          /// <param name="lpTemplate">Handle a file template.</param>
          /// <returns>Handle al dispositivo, 0 o -1 altrimenti.</returns>
          [DllImport("kernel32.dll", SetLastError = true)]
          internal static extern IntPtr CreateFile([MarshalAs(UnmanagedType.LPStr)] String strName, UInt32 nAccess, UInt32 nShareMode, IntPtr lpSecurity, UInt32 nCreationFlags, UInt32 nAttributes, IntPtr lpTemplate);
          /// <summary>
          /// Chiude il dispositivo USB.
          /// </summary>
          /// <param name="hFile">Handle al dispositivo.</param>
          /// <returns>0 Error, altro Success.</returns>
          [DllImport("kernel32.dll", SetLastError = true)]
          internal static extern Int32 CloseHandle(IntPtr hFile);
          /// <summary>
          /// Restituisce l'HID GUID del device connesso.
          /// </summary>
          /// <param name="gHid">HIDGuid</param>
          [DllImport("hid.dll", SetLastError = true)]
          internal static extern void HidD_GetHidGuid(out Guid gHid);
          /// <summary>
          /// Dato hFile restituisce i dati prepanati.
          /// </summary>
          /// <param name="hFile">Handle al dispositivo.</param>
          /// <param name="lpData">Dati ottenuti.</param>
          /// <returns>0 Error, 1 Success.</returns>
          [DllImport("hid.dll", SetLastError = true)]
          internal static extern bool HidD_GetPreparsedData(IntPtr hFile, out IntPtr lpData);
          /// <summary>
          /// Libera lo spazio occupato precedentemente da GetPreparsedData per hFile.
          /// </summary>
          /// <param name="pData">Dati ottenuti in precedenza tramite GetPreparsedData.</param>
          /// <returns>0 Error, 1 Success.</returns>
          [DllImport("hid.dll", SetLastError = true)]
          internal static extern bool HidD_FreePreparsedData(IntPtr pData);
          /// <summary>
          /// Restituisce le info sul VendorId/ProductId/Version.
          /// </summary>
          /// <param name="lpData">Dati ritornati da HidD_GetPreparsedData.</param>
          /// <param name="oCaps">Struttura che rappresenta i dati.</param>
          [DllImport("hid.dll", SetLastError = true)]
          internal static extern Int32 HidP_GetCaps(IntPtr lpData, out HIDP_CAPS oCaps);
          /// <summary>
          /// Restituisce il Vendor, Product e Version number del device.
          /// </summary>
          /// <param name="HidDeviceObject">Device di tipo HID.</param>
          /// <param name="Attributes">Struttura che rappresenta i dati HIDD_ATTRIBUTES.</param>
          /// <returns>0 Error, 1 Success.</returns>
          [DllImport("hid.dll", SetLastError = true)]
          internal static extern bool HidD_GetAttributes(IntPtr HidDeviceObject, ref HIDD_ATTRIBUTES Attributes);
          /// <summary>
          /// Restituisce la descrizione testuale del produttore del device.
          /// </summary>
          /// <param name="HidDeviceObject">Device di tipo HID.</param>
          /// <param name="Buffer">Buffer di wchar di output.</param>
          /// <param name="BufferLength">Lunghezza del buffer.</param>
          /// <returns>0 Error, 1 Success.</returns>
          [DllImport("hid.dll", SetLastError = true)]
          internal static extern bool HidD_GetManufacturerString(IntPtr HidDeviceObject, Byte[] Buffer, UInt32 BufferLength);
          /// <summary>
          /// Restituisce la descrizione testuale del prodotto del device.
          /// </summary>
          /// <param name="HidDeviceObject">Device di tipo HID.</param>
          /// <param name="Buffer">Buffer di wchar di output.</param>
          /// <param name="BufferLength">Lunghezza del buffer.</param>
          /// <returns>0 Error, 1 Success.</returns>
          [DllImport("hid.dll", SetLastError = true)]
          internal static extern bool HidD_GetProductString(IntPtr HidDeviceObject, Byte[] Buffer, UInt32 BufferLength);
          /// <summary>
          /// Restituisce il numero di serie del produttore del device.
          /// </summary>
          /// <param name="HidDeviceObject">Device di tipo HID.</param>
          /// <param name="Buffer">Buffer di wchar di output.</param>
          /// <param name="BufferLength">Lunghezza del buffer.</param>
          /// <returns>0 Error, 1 Success.</returns>
          [DllImport("hid.dll", SetLastError = true)]
          internal static extern bool HidD_GetSerialNumberString(IntPtr HidDeviceObject, Byte[] Buffer, UInt32 BufferLength);
          /// <summary>
          /// Restituisce i parametri sulle porte installate sul sistema.
          /// </summary>
          /// <param name="pName">NULL</param>
          /// <param name="Level">2</param>
          /// <param name="lpbPorts">Buffer.</param>
          /// <param name="cbBuf">Lunghezza del buffer.</param>
          /// <param name="pcbNeeded">Nuova dimensione richiesta per il buffer.</param>
          /// <param name="pcReturned">Numero di spazi in lpbPorts.</param>
          /// <returns>0 Error, 1 Success</returns>
          [DllImport("winspool.drv", EntryPoint = "EnumPortsA", CharSet = CharSet.Ansi, SetLastError = true)]
          internal static extern Int32 EnumPorts(String pName, Int32 Level, IntPtr lpbPorts, Int32 cbBuf, ref Int32 pcbNeeded, ref Int32 pcReturned);
          /// <summary>
          /// Restituisce l'elenco delle stampanti installate.
          /// </summary>
          /// <param name="Flags">PRINTER_ENUM_DEFAULT.</param>
          /// <param name="Name">NULL.</param>
          /// <param name="Level">2.</param>
          /// <param name="pPrinterEnum">Buffer.</param>
          /// <param name="cbBuf">Dimensione del buffer.</param>
          /// <param name="pcbNeeded">Nuova dimensione richiesta per il buffer.</param>
          /// <param name="pcReturned">Numero di stampanti in pPrinterEnum.</param>
          /// <returns>0 Error, 1 Success.</returns>
          [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
          internal static extern bool EnumPrinters(PrinterEnumFlags Flags, String Name, UInt32 Level, IntPtr pPrinterEnum, UInt32 cbBuf, ref UInt32 pcbNeeded, ref UInt32 pcReturned);
          /// <summary>
          /// Informazioni su un driver di stampa.
          /// </summary>
          [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
          internal struct DRIVER_INFO_1
          {
            internal string pName;
          }
          /// <summary>
          /// Restituisce l'elenco dei driver di stampa installati.
          /// </summary>
          /// <param name="pName">NULL.</param>
          /// <param name="pEnvironment">NULL.</param>
          /// <param name="Level">1.</param>
          /// <param name="pDriverInfo">Buffer.</param>
          /// <param name="cbBuf">Dimensione del buffer.</param>
          /// <param name="pcbNeeded">Nuova dimensione richiesta per il buffer.</param>
          /// <param name="pcReturned">Numero di driver in pDriverInfo.</param>
          /// <returns>0 Error, 1 Success.</returns>
          [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
          internal static extern bool EnumPrinterDrivers(String pName, String pEnvironment, UInt32 Level, IntPtr pDriverInfo, UInt32 cbBuf, ref UInt32 pcbNeeded, ref UInt32 pcReturned);
          /// <summary>
          /// Installa una stampante.
          /// </summary>
          /// <param name="pName">NULL.</param>
          /// <param name="Level">2.</param>
          /// <param name="pPrinter">PRINTER_INFO_2.</param>
          /// <returns>0 Error, altro Success.</returns>
          [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
          internal static extern IntPtr AddPrinter(String pName, UInt32 Level, [In] ref PRINTER_INFO_2 pPrinter);
          /// <summary>
          /// Rimuove una stampante.
          /// </summary>
          /// <param name="hPrinter">Handle a stampante aperta.</param>
          /// <returns>0 Error, 1 Success.</returns>
          [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
          internal static extern bool DeletePrinter(IntPtr hPrinter);
          /// <summary>
          /// Apre una stampante per eseguire operazioni.
          /// </summary>
          /// <param name="szPrinter">Stampante installata.</param>
          /// <param name="hPrinter">Ritorna un handle a stampante con i flag richiesti.</param>
          /// <param name="pDefault">Tipo di permessi richiesti.</param>
          /// <returns>0 Error, 1 Success.</returns>
          [DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
          internal static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] String szPrinter, out IntPtr hPrinter, [In] ref PRINTER_DEFAULTS pDefault);
          /// <summary>
          /// Chiude l'handle ad una stampante precedentemente aperta.
          /// </summary>
          /// <param name="hPrinter">Handle alla stampante.</param>
          /// <returns>0 Error, 1 Success.</returns>
          [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
          internal static extern bool ClosePrinter(IntPtr hPrinter);
        }
      }
    }
  }
}
