/*
 * Finds the folder an assembly was loaded from by turning its CodeBase URI into a local path and
 * taking the directory part.
 */
namespace zalnomex.CallIt.Outlook {
    using System;
    using System.IO;
    using System.Reflection;

    public static class AssemblyExtensions {
        public static string GetAssemblyFolder(this Assembly assembly) {
            var uri = new Uri(assembly.CodeBase);
            var path = uri.LocalPath;

            var folder = Path.GetDirectoryName(path);
            return folder;
        }
    }
}
