namespace Ixrodex.System.PrinterUtils.UsbPrint
{
    /// <summary>
    /// Una porta di stampa virtuale USBPRINT
    /// </summary>
    public class Port
    {
        /// <summary>
        /// Nome della porta
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Indica se la porta è libera
        /// </summary>
        public readonly bool IsFree;

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="name"></param>
        internal Port(string name, bool isFree)
        {
            // IsFree is fixed at construction and is not refreshed if the port is taken later.
            this.Name = name;
            this.IsFree = isFree;
        }
    }
}
