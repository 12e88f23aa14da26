using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Configuration.Install;

namespace Ixrodex.System.PrinterUtils.BolPrinterInstallerClass
{
    [RunInstaller(true)]
    public class BolPrinterInstallerClass : Installer
    {
        private IContainer components;

        public BolPrinterInstallerClass()
        {
            InitializeComponent();
        }

        protected override void OnCommitted(IDictionary savedState)
        {
            // The "assemblypath" context parameter holds the path of this installer assembly, so
            // its directory is the folder the package was installed to.
            var installationDirectory = Path.GetDirectoryName(this.Context.Parameters["assemblypath"]);
            var filename = string.Format(@"{0}\BolPrinterInstaller.exe", installationDirectory);
            
            var p = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = filename,
                }
            };

            // With UseShellExecute false, FileName must be a file path to an executable. The
            // process is started but not awaited, so setup finishes while it runs; only its handle
            // is released here.
            p.StartInfo.UseShellExecute = false;
            p.Start();
            p.Dispose();

            base.OnCommitted(savedState);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
