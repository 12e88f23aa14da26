/*
 * Installs a printer queue named BOLUSB with the "Generic / Text Only" driver from the console.
 * Main styles the console and, unless the first argument is "-ma", runs one automatic install and
 * exits; with "-ma" it loops over a numbered menu until the user presses 0. Each action wraps its
 * output between StartSection, which clears the screen and prints a title, and EndSection, which
 * waits for a key so the result stays visible before the menu clears the screen again. The install
 * paths first try to remove any existing BOLUSB queue, ignoring errors, and then create it on a
 * detected device's port or on a port the user picks.
 */
using System;
using Ixrodex.System.PrinterUtils.UsbPrint;
using Ixrodex.System.PrinterUtils.UsbPrint.Helpers;

namespace Ixrodex.System.PrinterUtils.BolPrinterInstaller
{
    class Program
    {
        /// <summary>
        /// Waits for any key without echoing it, so the pressed key does not appear among the
        /// section's output.
        /// </summary>
        private static void Pause()
        {
            Console.WriteLine();
            Console.Write("Premere un tasto per continuare.");
            Console.ReadKey(true);
            Console.WriteLine();
        }

        private static void StartSection(string title)
        {
            Console.Clear();
            Console.WriteLine(title);
            Console.WriteLine();
        }

        private static void EndSection()
        {
            Pause();
        }

        private static void InitializeConsole()
        {
            Console.Title = "Ixrodex Bol Printer Installer";
            Console.BackgroundColor = ConsoleColor.DarkGreen;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.Clear();
        }

        /// <summary>
        /// Returns the raw key without validation; ProcessUserCommand ignores unknown keys, so
        /// StartInterface simply redraws the menu, while '0' ends the loop.
        /// </summary>
        private static char AskForUserCommand()
        {
            Console.Clear();
            Console.WriteLine("Scegli l'opzione che preferisci:\n");
            Console.WriteLine("1. Installazione automatica");
            Console.WriteLine("2. Installazione manuale");
            Console.WriteLine("3. Elenco delle stampanti");
            Console.WriteLine("4. Elenco delle porte");
            Console.WriteLine("5. Disinstallazione");
            Console.WriteLine("0. Uscita");

            return Console.ReadKey(true).KeyChar;
        }

        private static string AskForPortName()
        {
            Console.Clear();
            Console.WriteLine("Scegli la porta su cui installare la stampante:\n");
            Console.WriteLine("1. USB001");
            Console.WriteLine("2. USB002");
            Console.WriteLine("3. USB003");
            Console.WriteLine("4. LPT1:");
            Console.WriteLine("5. LPT2:");
            Console.WriteLine("6. LPT3:");
            Console.WriteLine("9. annulla");

            // Starts as a space so the loop reads at least once; keys other than 1 to 6 and 9 are
            // read and discarded without feedback.
            char key = ' ';
            while ((key != '1') && (key != '2') && (key != '3') && (key != '4') && (key != '5') && (key != '6') && (key != '9'))
            {
                key = Console.ReadKey(true).KeyChar;
            }

            switch (key)
            {
                case '1':
                    return "USB001";
                case '2':
                    return "USB002";
                case '3':
                    return "USB003";
                case '4':
                    return "LPT1:";
                case '5':
                    return "LPT2:";
                case '6':
                    return "LPT3:";
                // After the loop only '9' can reach here, and the empty string tells
                // InstallWithManualSelection to cancel.
                default:
                    return "";
            }
        }

        private static void ProcessUserCommand(char userCommand)
        {
            // There is no case for '0' or other keys: they do nothing here, and StartInterface
            // checks '0' itself to stop.
            switch (userCommand)
            {
                case '1':
                    {
                        InstallWithAutoDetection();
                        break;
                    }
                case '2':
                    {
                        InstallWithManualSelection();
                        break;
                    }
                case '3':
                    {
                        ListInstalledPrinters();
                        break;
                    }
                case '4':
                    {
                        ListAvailablePorts();
                        break;
                    }
                case '5':
                    {
                        Uninstall();
                        break;
                    }
            }
        }

        private static void StartInterface()
        {
            // Seeded with a space so the menu is shown at least once before the '0' check can end
            // the loop.
            char userCommand = ' ';
            while (userCommand != '0')
            {
                userCommand = AskForUserCommand();
                ProcessUserCommand(userCommand);
            }
        }

        private static void ListInstalledPrinters()
        {
            StartSection("Individuazione delle stampanti installate.");
            try
            {
                foreach (Printer printer in PrinterManager.Enumerate())
                {
                    Console.WriteLine(printer.Name);
                }
            }
            catch
            {
                Console.WriteLine("Siamo spiacenti, ma durante il recupero delle informazioni si è verificato un errore.");
            }

            EndSection();
        }

        private static void ListAvailablePorts()
        {
            StartSection("Individuazione delle porte di stampa installate.");
            try
            {
                int counter = 0;
                // Name and status share one line: a busy port gets "- In uso" appended, a free
                // port just ends the line. counter serves only to detect an empty enumeration.
                foreach (Port printPort in PortManager.Enumerate())
                {
                    Console.Write(printPort.Name);
                    if (printPort.IsFree)
                    {
                        Console.WriteLine();
                    }
                    else
                    {
                        Console.WriteLine("- In uso");
                    }

                    counter++;
                }

                if (counter == 0)
                {
                    Console.WriteLine("Nessuna porta di stampa individuata");
                }
            }
            catch
            {
                Console.WriteLine("Siamo spiacenti, ma durante il recupero delle informazioni si è verificato un errore.");
            }

            EndSection();
        }

        private static void InstallWithAutoDetection()
        {
            StartSection("Installazione automatica della stampante.");
            try
            {
                int counter = 0;
                foreach (Device device in DeviceManager.Enumerate())
                {
                    // Only Toshiba TEC devices not yet installed are set up, each on its own
                    // PrinterPortName; every other device prints the "no printer" message. Because
                    // counter is incremented for every device, the message after the loop appears
                    // only when the enumeration yields no device at all.
                    if (device.Vendor == IsaPnpHelper.Vendor.TOSHIBA_TEC && !device.IsInstalled)
                    {
                        try
                        {
                            Console.Write("Installazione stampante...");
                            // Frees the BOLUSB name before installing; any exception is swallowed
                            // so installation still proceeds. The progress text has no newline, so
                            // "completata." or "fallita." finishes the same line.
                            PrinterManager.Uninstall("BOLUSB");
                        }
                        catch
                        {
                        }

                        // A false result prints "fallita."; an exception here is not caught inside
                        // the loop, so the outer catch ends the whole enumeration, skipping any
                        // remaining devices, and prints the generic error.
                        bool done = PrinterManager.InstallWithPrintUI("BOLUSB", device.PrinterPortName, "Generic / Text Only");
                        if (done)
                        {
                            Console.WriteLine("completata.");
                        }
                        else
                        {
                            Console.WriteLine("fallita.");
                        }
                    }
                    else
                    {
                        Console.WriteLine("Non c'è nessuna stampante accesa che necessiti dell'installazione.");
                    }

                    counter++;
                }

                if (counter == 0)
                {
                    Console.WriteLine("Non c'è nessuna stampante accesa che necessiti dell'installazione.");
                }
            }
            catch
            {
                Console.WriteLine("Siamo spiacenti, ma durante l'operazione si è verificato un errore.");
            }

            EndSection();
        }

        private static void InstallWithManualSelection()
        {
            // The port is chosen before StartSection, so cancelling with 9 returns straight to the
            // menu with no section and no pause.
            string portName = AskForPortName();
            if (portName.Length == 0)
            {
                return;
            }

            StartSection("Installazione manuale della stampante.");
            try
            {
                Console.Write("Installazione stampante...");
                // Same removal as in automatic install: the result and any exception are ignored,
                // so a missing queue does not stop the new install.
                PrinterManager.Uninstall("BOLUSB");
            }
            catch
            {
            }

            try
            {
                // Unlike the removal above, failures here are reported: false prints "fallita."
                // and an exception prints the generic error message.
                bool done = PrinterManager.InstallWithPrintUI("BOLUSB", portName, "Generic / Text Only");
                if (done)
                {
                    Console.WriteLine("completata.");
                }
                else
                {
                    Console.WriteLine("fallita.");
                }
            }
            catch
            {
                Console.WriteLine("Siamo spiacenti, ma durante l'operazione si è verificato un errore.");
            }

            EndSection();
        }

        private static void Uninstall()
        {
            StartSection("Disinstallazione della stampante.");
            try
            {
                Console.Write("Disinstallazione stampante...");
                // Here the bool result of Uninstall is shown to the user, whereas the install
                // paths discard it.
                bool done = PrinterManager.Uninstall("BOLUSB");
                if (done)
                {
                    Console.WriteLine("completata.");
                }
                else
                {
                    Console.WriteLine("fallita.");
                }
            }
            catch
            {
                Console.WriteLine("Siamo spiacenti, ma durante l'operazione si è verificato un errore.");
            }

            EndSection();
        }

        static void Main(string[] args)
        {
            InitializeConsole();
            // With no arguments, or a first argument other than "-ma", execution falls through to
            // one automatic install; after its pause the program exits.
            if (args.Length > 0)
            {
                if (args[0] == "-ma")
                {
                    StartInterface();
                    return;
                }
            }

            InstallWithAutoDetection();
        }
    }
}
