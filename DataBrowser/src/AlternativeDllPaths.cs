using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DataBrowser
{
    /// <summary>
    /// Loads a referenced assembly that is not found beside the executable from the added folders,
    /// such as the workstation's CORE folder, in the order they were added.
    /// </summary>
    static class AlternativeDllPaths
    {
        private static readonly List<string> Paths = new List<string>();

        public static void Add(string path)
        {
            if (Paths.Count == 0)
                AppDomain.CurrentDomain.AssemblyResolve += Resolve;
            Paths.Add(path);
        }

        private static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            var fileName = new AssemblyName(args.Name).Name + ".dll";
            foreach (var path in Paths)
            {
                var file = Path.Combine(path, fileName);
                if (File.Exists(file))
                    return Assembly.LoadFrom(file);
            }
            return null;
        }
    }
}
