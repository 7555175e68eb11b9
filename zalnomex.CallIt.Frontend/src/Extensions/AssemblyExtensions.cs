/*
 * Resolves the file path or folder an assembly was loaded from, and reads the product name of the
 * assembly holding these helpers.
 */
using System;
using System.IO;
using System.Reflection;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class AssemblyExtensions
    {
        public static string GetAssemblyFolder(this Assembly assembly)
        {
            // CodeBase is a URI; LocalPath turns it into a file system path.
            var uri = new Uri(assembly.CodeBase);
            var path = uri.LocalPath;
            // Drops the file name from the path, e.g. /app/bin/x.dll gives /app/bin.
            var dir = Path.GetDirectoryName(path);
            return dir;
        }

        public static string GetAssemblyPath(this Assembly assembly)
        {
            var uri = new Uri(assembly.CodeBase);
            var path = uri.LocalPath;
            return path;
        }

        public static string GetAssemblyProduct()
        {
            Assembly assembly = typeof(AssemblyExtensions).Assembly;
            AssemblyProductAttribute product = assembly.GetCustomAttribute<AssemblyProductAttribute>();
            // Falls back to the assembly's simple name when no AssemblyProduct attribute is set.
            return product != null ? product.Product : assembly.GetName().Name;
        }
    }
}
