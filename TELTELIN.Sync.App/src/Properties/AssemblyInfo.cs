using System.Reflection;

[assembly: AssemblyTitle("TELTELIN Sucursales")]
[assembly: AssemblyProduct("TELTELIN.Sync.App")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
