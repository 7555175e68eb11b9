/*
 * Converts an assembly's CodeBase URI into a local file path, or into the directory that contains
 * it.
 */
using System;
using System.Reflection;

namespace zalnomex.CallIt.Frontend.Extensions
{
	public static class AssemblyExtensions
	{
		public static string GetAssemblyFolder(this Assembly assembly)
		{
			var assemblyFile = new Uri(assembly.CodeBase);

			// LocalPath turns the file URI into an operating-system path and unescapes sequences
			// such as %20.
			var assemblyPath = assemblyFile.LocalPath;
			var assemblyFolder = System.IO.Path.GetDirectoryName(assemblyPath);
			return assemblyFolder;
		}
		
		public static string GetAssemblyPath(this Assembly assembly)
		{
			var assemblyFile = new Uri(assembly.CodeBase);
			var assemblyPath = assemblyFile.LocalPath;
            return assemblyPath;
		}
	}
}
