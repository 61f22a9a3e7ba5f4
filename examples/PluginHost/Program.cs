// Plays the part of a client of the video management system, which can't be had here: sets the
// environment, finds the plug-in's definition in SuspectTracking.dll, and starts and stops it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using VideoOS.Platform;

namespace PluginHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1 || !Enum.TryParse(args[0], out EnvironmentType environment))
            {
                Console.Error.WriteLine("usage: PluginHost.exe SmartClient|Administration");
                return 2;
            }
            EnvironmentManager.Instance.EnvironmentType = environment;

            var assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SuspectTracking.dll"));
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Where WPF can't be loaded (Mono), the types that need it are left out.
                types = e.Types.Where(t => t != null).ToArray();
            }
            var definitionType = types.Single(t => t.IsSubclassOf(typeof(PluginDefinition)) && !t.IsAbstract);
            var definition = (PluginDefinition)Activator.CreateInstance(definitionType);

            definition.Init();
            Console.WriteLine($"{definition.Name} {definition.VersionString} in {environment}");
            foreach (var plugin in definition.TabPlugins)
            {
                Console.WriteLine($"tab plug-in: {plugin.Name}");
                plugin.Init();
            }
            foreach (var plugin in definition.BackgroundPlugins)
            {
                Console.WriteLine($"background plug-in: {plugin.Name}");
                plugin.Init();
            }
            foreach (var plugin in definition.WorkSpaceToolbarPlugins)
            {
                Console.WriteLine($"toolbar plug-in: {plugin.Name}");
                plugin.Init();
            }

            definition.Close();
            return 0;
        }
    }
}
