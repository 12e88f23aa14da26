using System;

namespace Ixrodex.System.PrinterUtils
{
    /// <summary>
    /// Classe che raggruppa informazioni sulla piattaforma attuale
    /// </summary>
    public static class Platform
    {
        /// <summary>
        /// Tipo di piattaforma
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Windows a 32 bit
            /// </summary>
            Win32 = 32,
            /// <summary>
            /// Windows a 64 bit
            /// </summary>
            Win64 = 64,
            /// <summary>
            /// Piattaforme non classificate
            /// </summary>
            Other = 0
        }

        /// <summary>
        /// Tipo di architettura software
        /// </summary>
        public static Type CurrentType
        {
            get
            {
                // Reports the process bitness, not the OS: a 32-bit process on 64-bit Windows
                // gives Win32.
                if (IntPtr.Size == 8)
                    return Type.Win64;
                else if (IntPtr.Size == 4)
                    return Type.Win32;
                else
                    return Type.Other;
            }
        }
    }
}
