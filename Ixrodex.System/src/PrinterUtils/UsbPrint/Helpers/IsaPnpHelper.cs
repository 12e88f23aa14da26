namespace Ixrodex.System.PrinterUtils.UsbPrint.Helpers
{
    public static class IsaPnpHelper
    {
        /// <summary>
        /// Vendor ID (PC) (Contiene il marchio della stampante)
        /// </summary>
        public enum Vendor : ushort
        {
            /// <summary>
            /// Values are the USB vendor and product IDs reported by the device.
            /// </summary>
            TOSHIBA_TEC = 0x8A6, //2214
        }

        /// <summary>
        /// Product ID (PC) (Contiene il modello della stampante)
        /// </summary>
        public enum Product : ushort
        {
            /// <summary>
            /// Toshiba TEC B-SV4 (B SV4-D/T  B-SV4 has no ID for Win95)
            /// </summary>
            B_SV4_T = 0x7, //7

            /// <summary>
            /// Toshiba TEC B-EV4 (B-SV4T)
            /// </summary>
            B_EV4_D = 0x51, //81
        }
    }
}
