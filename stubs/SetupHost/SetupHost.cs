// Stand-in for the setup (Windows Installer through InstallUtil) after it has installed an assembly:
// it creates each [RunInstaller(true)] Installer of that assembly, gives it the Context parameter
// "assemblypath", and runs the install and commit steps. Mono's Installer raises no event of its
// own, so the On… steps are run here, as Mono's installutil does.
// Usage: SetupHost.exe PATH-OF-THE-INSTALLED-ASSEMBLY
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

static class SetupHost
{
    private static readonly string Self = Process.GetCurrentProcess().Id.ToString();
    private static readonly string[] Steps = { "OnBeforeInstall", "Install", "OnAfterInstall", "OnCommitting", "Commit", "OnCommitted" };

    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: SetupHost.exe PATH-OF-THE-INSTALLED-ASSEMBLY");
            return 1;
        }
        string path = Path.GetFullPath(args[0]);
        // A program that an installer starts as "<folder>\Program.exe", a Windows path, finds its
        // assemblies in that folder: Mono takes the folder's parent for it, so it is named here.
        Environment.SetEnvironmentVariable("MONO_PATH", Path.GetDirectoryName(path));
        foreach (Type type in Assembly.LoadFrom(path).GetTypes())
        {
            var attribute = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
            if (attribute == null || !attribute.RunInstaller || !typeof(Installer).IsAssignableFrom(type))
                continue;
            var installer = (Installer)Activator.CreateInstance(type);
            installer.Context = new InstallContext();
            installer.Context.Parameters["assemblypath"] = path;
            var state = new Hashtable();
            foreach (string step in Steps)
                typeof(Installer).GetMethod(step, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(installer, new object[] { state });
        }
        // On Windows a program that an installer starts gets a console of its own; here it shares
        // this terminal, so the setup keeps the terminal until those programs have ended.
        while (Process.GetProcesses().Any(IsChild))
            Thread.Sleep(200);
        return 0;
    }

    // /proc/PID/stat holds "PID (NAME) STATE PPID ..."; a process may end while it is read, and
    // one that has ended stays as a zombie (state Z) until it is reaped.
    private static bool IsChild(Process process)
    {
        try
        {
            string stat = File.ReadAllText("/proc/" + process.Id + "/stat");
            string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
            return fields[0] != "Z" && fields[1] == Self;
        }
        catch (IOException)
        {
            return false;
        }
    }
}
