namespace Ixrodex.System.PrinterUtils.UsbPrint
{
    /// <summary>
    /// Stampante su porte USB Printer
    /// </summary>
    public class Printer
    {
        /// <summary>
        /// Nome univoco della stampante su Windows
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Porta di stampa a cui è collegata
        /// </summary>
        public readonly string Port;

        /// <summary>
        /// Nome condiviso della stampante
        /// </summary>
        public readonly string ShareName;

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="name"></param>
        /// <param name="port"></param>
        /// <param name="shareName"></param>
        internal Printer(string name, string port, string shareName)
        {
            // Any of the three values may be null when the spooler returns no string for it.
            this.Name = name;
            this.Port = port;
            this.ShareName = shareName;
        }
    }
}
