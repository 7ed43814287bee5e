// Stand-in for the Front host program: runs one plug-in per process with the plug-in's .dll.config
// as its configuration, keeps the small restaurant of restaurant.json in memory and takes typed
// commands. The licence server is a stand-in too, and it refuses every licensed module.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;

namespace FrontHost
{
    public static class Program
    {
        private const string PluginDomain = "plugin";

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: FrontHost.exe <plugin.dll> [restaurant.json]");
                return 2;
            }
            var pluginPath = Path.GetFullPath(args[0]);
            if (AppDomain.CurrentDomain.FriendlyName != PluginDomain)
            {
                // The host reads each plug-in's configuration from the plug-in's own .dll.config. Mono
                // reads application settings from the entry assembly's .config, so the host runs a copy
                // of itself that has the plug-in's .dll.config beside it.
                var entry = Path.Combine(Path.GetTempPath(), "FrontHost-" + Guid.NewGuid().ToString("N"), "FrontHost.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(entry));
                File.Copy(typeof(Program).Assembly.Location, entry);
                File.Copy(pluginPath + ".config", entry + ".config");
                var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = pluginPath + ".config" };
                try
                {
                    return AppDomain.CreateDomain(PluginDomain, null, setup).ExecuteAssembly(entry, args);
                }
                finally
                {
                    Directory.Delete(Path.GetDirectoryName(entry), true);
                }
            }

            // As the host does: a plug-in's own dependencies are found in the plug-in's folder.
            AppDomain.CurrentDomain.AssemblyResolve += (_, e) =>
            {
                var file = Path.Combine(Path.GetDirectoryName(pluginPath), new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            var operations = new Operations(Restaurant.Load(File.ReadAllText(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "restaurant.json"))));
            PluginContext.Operations = operations;
            PluginContext.Log = operations;

            var assembly = Assembly.LoadFrom(pluginPath);
            // As the host does: the plug-in's module initializer runs before its types are read.
            System.Runtime.CompilerServices.RuntimeHelpers.RunModuleConstructor(assembly.ManifestModule.ModuleHandle);
            var pluginType = ExportedTypes(assembly).Single(t => typeof(IFrontPlugin).IsAssignableFrom(t) && !t.IsAbstract);
            var license = pluginType.GetCustomAttribute<PluginLicenseModuleIdAttribute>();
            if (license != null && !LicenseServer.Grants(license.ModuleId))
            {
                Console.WriteLine($"Licence for module {license.ModuleId} refused: {pluginType.FullName} is not created.");
                return 1;
            }

            var plugin = (IFrontPlugin)Activator.CreateInstance(pluginType);
            Console.WriteLine($"{pluginType.FullName} started. Commands: menu <caption> | order <caption> <number> | state | quit");
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                operations.Command(line.Trim());
            if (line == null)
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            plugin.Dispose();
            Console.WriteLine("Plug-in disposed.");
            return 0;
        }

        /// <summary>Types that cannot load here (WPF does not run under Mono) are passed over.</summary>
        private static Type[] ExportedTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetExportedTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null && t.IsPublic).ToArray();
            }
        }
    }

    /// <summary>Stand-in for the licence server: no module is licensed on this machine.</summary>
    public static class LicenseServer
    {
        public static bool Grants(int moduleId) => false;
    }
}
