// Start-up helpers about the running program's files, and its build information.
namespace zalnomex.CallIt.Shared
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    public class AssemblyBuildInfo
    {
        public static AssemblyBuildInfo Default
        {
            get { return Assembly.GetAssemblyBuildInfo(); }
        }

        public string Name { get; set; }

        public Version Version { get; set; }

        public DateTime BuildDate { get; set; }

        public string Location { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1} built {2:u} ({3})", Name, Version, BuildDate, Location);
        }
    }

    public static class Assembly
    {
        public static AssemblyBuildInfo GetAssemblyBuildInfo()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
            AssemblyName name = assembly.GetName();
            return new AssemblyBuildInfo
            {
                Name = name.Name,
                Version = name.Version,
                Location = assembly.Location,
                BuildDate = File.Exists(assembly.Location) ? File.GetLastWriteTimeUtc(assembly.Location) : DateTime.MinValue
            };
        }

        /// <summary>Makes the program's folder the current directory.</summary>
        public static void EnsureCurrentDirectoryIsUserWritable()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
            if (assembly != null)
            {
                Environment.CurrentDirectory = Path.GetDirectoryName(assembly.Location);
            }
        }

        /// <summary>Removes the downloaded-file mark (Zone.Identifier stream) from the program's files.</summary>
        public static void EnsureAssemblyFilesAreFullTrusted(System.Reflection.Assembly assembly)
        {
            string folder = Path.GetDirectoryName(assembly.Location);
            foreach (string file in Directory.GetFiles(folder, "*.dll").Concat(Directory.GetFiles(folder, "*.exe")))
            {
                NativeMethods.DeleteFile(file + ":Zone.Identifier");
            }
        }

        private static class NativeMethods
        {
            [System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
            public static extern bool DeleteFile(string name);
        }
    }
}
