using System;
using System.Linq;
using Ixrodex.System.PrinterUtils.UsbPrint;
using Xunit;

namespace Ixrodex.System.PrinterUtils.Tests
{
    /// <summary>
    /// Calls the library in this process. The spooler stand-in reads its folder from STANDIN_DIR,
    /// which is one for the whole process: these tests stay in this one class, which runs them one
    /// at a time.
    /// </summary>
    public class LibraryTests
    {
        private static string UseStandin(string[] ports, params string[] printers)
        {
            string standin = ProgramTests.NewStandin(ports, printers);
            Environment.SetEnvironmentVariable("STANDIN_DIR", standin);
            return standin;
        }

        [Fact]
        public void PrintersAreInstalledListedByNameAndUninstalled()
        {
            UseStandin(new[] { "LPT1:", "USB001" });
            Assert.Empty(PrinterManager.GetAll());
            Assert.True(PrinterManager.Install("Zeta", "zeta", "USB001", "Generic / Text Only"));
            Assert.True(PrinterManager.Install("Alfa", "alfa", "LPT1:", "Generic / Text Only"));
            Assert.Equal(new[] { "Alfa", "Zeta" }, PrinterManager.GetAll().Select(p => p.Name));
            Assert.Equal("zeta", PrinterManager.GetAll()[1].ShareName);

            Assert.False(PrinterManager.Install("Alfa", "alfa2", "USB001", "Generic / Text Only"));
            Assert.False(PrinterManager.Install("Beta", "beta", "COM9:", "Generic / Text Only"));
            Assert.False(PrinterManager.InstallWithPrintUI("Beta", "COM9:", "Generic / Text Only"));

            Assert.True(PrinterManager.Uninstall("Alfa"));
            Assert.False(PrinterManager.Exists("Alfa"));
            Assert.True(PrinterManager.Exists("Zeta"));
            // A call that fails while the list is read leaves its error behind; the list still ends.
            Assert.Equal(new[] { false }, PrinterManager.Enumerate().Select(p => PrinterManager.Exists("Alfa")).ToArray());
            Assert.Throws<Exception>(() => PrinterManager.Uninstall("Alfa"));
        }

        [Fact]
        public void DriversAreThoseThatTheInstallBrings()
        {
            string standin = UseStandin(new[] { "LPT1:" });
            Assert.Empty(DriverManager.GetAll());
            ProgramTests.RunProgram(standin, "-ma", "24 0");
            Assert.Equal(new[] { "Generic / Text Only" }, DriverManager.GetAll().Select(d => d.Name));
        }

        [Fact]
        public void PortsAreListedByNameWithTheirState()
        {
            UseStandin(new[] { "USB001", "LPT1:" }, "BOLUSB\tUSB001\tGeneric / Text Only\t");
            Port[] ports = PortManager.GetAll();
            Assert.Equal(new[] { "LPT1:", "USB001" }, ports.Select(p => p.Name));
            Assert.Equal(new[] { true, false }, ports.Select(p => p.IsFree));
            Assert.False(PortManager.IsPortFree("usb001"));
            Assert.Throws<Exception>(() => PortManager.IsPortFree("USB002"));
        }
    }
}
