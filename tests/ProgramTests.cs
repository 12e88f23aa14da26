using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Ixrodex.System.PrinterUtils.Tests
{
    /// <summary>
    /// Runs BolPrinterInstaller.exe in a pseudo-terminal, as a user starts it, and reads its screen.
    /// </summary>
    public class ProgramTests
    {
        internal static readonly string Root = FindRoot();

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "BolPrinterInstaller.slnx")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>
        /// Starts the program with the given arguments, types the keys and returns what it printed.
        /// </summary>
        internal static string Run(string arguments, string keys)
        {
            string command = string.Format("mono '{0}' {1}", Path.Combine(Root, "build", "BolPrinterInstaller.exe"), arguments);
            var psi = new ProcessStartInfo("script", "-qec \"" + command + "\" /dev/null")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            psi.EnvironmentVariables["TERM"] = "xterm";
            using (var process = Process.Start(psi))
            {
                process.StandardInput.Write(keys);
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    throw new TimeoutException("The program did not end: " + output.Result);
                }
                return output.Result;
            }
        }

        [Fact]
        public void MenuRedrawsOnOtherKeysAndEndsOnZero()
        {
            string screen = Run("-ma", "7x0");
            Assert.Equal(3, screen.Split(new[] { "Scegli l'opzione che preferisci:" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("0. Uscita", screen);
        }
    }
}
