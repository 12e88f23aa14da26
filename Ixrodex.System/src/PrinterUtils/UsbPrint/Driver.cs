namespace Ixrodex.System
{
  namespace PrinterUtils
  {
    namespace UsbPrint
    {
      /// <summary>
      /// Informazioni su un driver di stampa.
      /// </summary>
      public class Driver
      {
        /// <summary>
        /// Inizializza un oggetto Driver.
        /// </summary>
        /// <param name="name">Nome del driver.</param>
        internal Driver(string name)
        {
          // The name is kept exactly as given. The constructor is internal, so only this library
          // creates Driver objects.
          Name = name;
        }
        /// <summary>
        /// Nome del driver.
        /// </summary>
        public readonly string Name;
      };
    }
  }
}
