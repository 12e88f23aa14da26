using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Ixrodex.System.PrinterUtils.Tests
{
    /// <summary>
    /// Runs BolPrinterInstaller.exe in a pseudo-terminal with the stand-ins, as a user starts it, and
    /// reads its screen.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// Computed once, when the class is first used; every command path below is built from it.
        /// </summary>
        internal static readonly string Root = FindRoot();
        private const string Error = "si è verificato un errore";
        private const string NothingToInstall = "Non c'è nessuna stampante accesa che necessiti dell'installazione.";

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up one parent at a time; if no ancestor holds the solution file,
            // GetDirectoryName eventually yields null and Path.Combine throws.
            while (!File.Exists(Path.Combine(dir, "BolPrinterInstaller.slnx")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>
        /// A new stand-in folder: a Windows with these print ports and these printers
        /// ("name\tport\tdriver\tshare").
        /// </summary>
        internal static string NewStandin(string[] ports, params string[] printers)
        {
            // A GUID in "N" format (32 hex digits) gives each test its own folder, so tests never
            // see each other's ports or printers.
            string dir = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // One entry per line; an empty array leaves an empty file, which the tests use for a
            // Windows with no ports or printers.
            File.WriteAllLines(Path.Combine(dir, "ports"), ports);
            File.WriteAllLines(Path.Combine(dir, "printers"), printers);
            return dir;
        }

        internal static string Printers(string standin)
        {
            return File.ReadAllText(Path.Combine(standin, "printers"));
        }

        /// <summary>
        /// Starts a command through stubs/run on the stand-in folder, types the keys and returns what
        /// it printed.
        /// </summary>
        internal static string Run(string standin, string command, string keys)
        {
            // The whole command ends up inside double quotes for script's -c, so any double quotes
            // in it are escaped. Single quotes keep a Root containing spaces as one shell word.
            command = string.Format("'{0}/stubs/run' {1}", Root, command).Replace("\"", "\\\"");
            // script runs the command on a pseudo-terminal, so the program sees a real terminal.
            // -q keeps script's own messages off the screen, -e passes on the child's exit code,
            // and /dev/null discards the typescript.
            var psi = new ProcessStartInfo("script", "-qec \"" + command + "\" /dev/null")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // Because output passes through a terminal, line endings arrive as "\r\n", which is
            // why the assertions below expect them.
            psi.EnvironmentVariables["TERM"] = "xterm";
            psi.EnvironmentVariables["STANDIN_DIR"] = standin;
            using (var process = Process.Start(psi))
            {
                // All keys are written at once and input is then closed; the program reads them
                // from the terminal one by one as it asks.
                process.StandardInput.Write(keys);
                process.StandardInput.Close();
                // Reading starts before waiting, so a full output pipe cannot block the child and
                // stall WaitForExit.
                var output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    // After the kill, the pending read completes, and the timeout message carries
                    // whatever was printed so far.
                    throw new TimeoutException("The program did not end: " + output.Result);
                }
                return output.Result;
            }
        }

        internal static string RunProgram(string standin, string arguments, string keys)
        {
            return Run(standin, string.Format("mono '{0}/build/BolPrinterInstaller.exe' {1}", Root, arguments), keys);
        }

        /// <summary>
        /// Plugs a USB printer in through its stand-in.
        /// </summary>
        internal static void Connect(string standin, string vendor, string product, string serial, string port)
        {
            Run(standin, string.Format("mono '{0}/build/stubs/UsbPrinter.exe' {1} {2} {3} {4}", Root, vendor, product, serial, port), "");
        }

        [Fact]
        public void AutomaticInstallPutsBolusbOnTheBolPrinterOnce()
        {
            string standin = NewStandin(new[] { "LPT1:" });
            Connect(standin, "08A6", "0051", "B0001", "USB001");
            string screen = RunProgram(standin, "", " ");
            Assert.Contains("Installazione stampante...completata.", screen);
            Assert.Equal("BOLUSB\tUSB001\tGeneric / Text Only\t\n", Printers(standin));

            // The second run must find nothing new to install, leaving exactly one BOLUSB line;
            // this is the "once" in the test's name.
            screen = RunProgram(standin, "-ma", "1 0");
            Assert.Contains("Installazione automatica della stampante.", screen);
            Assert.Contains(NothingToInstall, screen);
            Assert.Equal("BOLUSB\tUSB001\tGeneric / Text Only\t\n", Printers(standin));
        }

        [Fact]
        public void AutomaticInstallLeavesOtherVendorsAlone()
        {
            string standin = NewStandin(new[] { "LPT1:" });
            Assert.Contains(NothingToInstall, RunProgram(standin, "", " "));

            Connect(standin, "04B8", "0005", "E0001", "USB001");
            // A printer with a different vendor ID is ignored, so "printers" stays empty.
            Assert.Contains(NothingToInstall, RunProgram(standin, "", " "));
            Assert.Equal("", Printers(standin));
        }

        [Fact]
        public void CommittingTheSetupStartsTheAutomaticInstall()
        {
            string standin = NewStandin(new[] { "LPT1:" });
            Connect(standin, "08A6", "0051", "B0001", "USB001");
            // The setup keeps the terminal until the program that the installer class starts ends.
            string screen = Run(standin, string.Format("mono '{0}/build/stubs/SetupHost.exe' '{0}/build/BolPrinterInstallerClass.dll'", Root), " ");
            Assert.Contains("Installazione stampante...completata.", screen);
            Assert.Equal("BOLUSB\tUSB001\tGeneric / Text Only\t\n", Printers(standin));
        }

        [Fact]
        public void MenuRedrawsOnOtherKeysAndEndsOnZero()
        {
            string screen = RunProgram(NewStandin(new string[0]), "-ma", "7x0");
            // With keys "7x0", the menu is drawn at start, again after "7" and again after "x",
            // then "0" ends the program. Splitting on the prompt gives 4 pieces, so it appears 3
            // times.
            Assert.Equal(3, screen.Split(new[] { "Scegli l'opzione che preferisci:" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void ManualInstallPutsBolusbOnThePickedPortAndNineGoesBack()
        {
            string standin = NewStandin(new[] { "LPT1:", "LPT2:", "USB001" });
            // Keys "2", "9", "0": choosing manual install and then 9 returns to the menu without
            // installing anything.
            string screen = RunProgram(standin, "-ma", "290");
            Assert.DoesNotContain("Installazione manuale della stampante.", screen);
            Assert.Equal("", Printers(standin));

            screen = RunProgram(standin, "-ma", "25 0");
            Assert.Contains("Installazione stampante...completata.", screen);
            // With the three ports listed, key 5 is expected to pick LPT2:.
            Assert.Equal("BOLUSB\tLPT2:\tGeneric / Text Only\t\n", Printers(standin));
        }

        [Fact]
        public void ListsTheInstalledPrinters()
        {
            string standin = NewStandin(new[] { "LPT1:", "USB001" }, "Etichette\tLPT1:\tGeneric / Text Only\t", "BOLUSB\tUSB001\tGeneric / Text Only\t");
            string screen = RunProgram(standin, "-ma", "3 0");
            Assert.Contains("Etichette\r\nBOLUSB\r\n", screen);
            Assert.DoesNotContain(Error, screen);
        }

        [Fact]
        public void ListsThePortsWithThoseInUse()
        {
            string standin = NewStandin(new[] { "LPT1:", "USB001" }, "BOLUSB\tUSB001\tGeneric / Text Only\t");
            string screen = RunProgram(standin, "-ma", "4 0");
            // A port used by an installed printer gets "- In uso" appended; a free port is shown
            // by name only.
            Assert.Contains("LPT1:\r\nUSB001- In uso\r\n", screen);

            screen = RunProgram(NewStandin(new string[0]), "-ma", "4 0");
            Assert.Contains("Nessuna porta di stampa individuata", screen);
        }

        [Fact]
        public void UninstallRemovesBolusbOnly()
        {
            string standin = NewStandin(new[] { "LPT1:", "USB001" }, "Etichette\tLPT1:\tGeneric / Text Only\t", "BOLUSB\tUSB001\tGeneric / Text Only\t");
            string screen = RunProgram(standin, "-ma", "5 0");
            Assert.Contains("Disinstallazione stampante...completata.", screen);
            Assert.Equal("Etichette\tLPT1:\tGeneric / Text Only\t\n", Printers(standin));

            screen = RunProgram(standin, "-ma", "5 0");
            // With BOLUSB already gone, a second uninstall prints the failure message instead of
            // "completata.".
            Assert.Contains("Disinstallazione stampante..." + "Siamo spiacenti, ma durante l'operazione " + Error, screen);
        }
    }
}
