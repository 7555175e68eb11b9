using System.Reflection;

[assembly: AssemblyVersionAttribute("2014.0.0.49932")]
[assembly: AssemblyFileVersionAttribute("2014.0.0.49932")]
