using System.Reflection;
using System.Runtime.InteropServices;

[assembly: ComVisible(false)]

[assembly: AssemblyCompany("Example Software LLC")]
[assembly: AssemblyConfiguration("")]


[assembly: AssemblyVersion("1.17.0.0")]
[assembly: AssemblyInformationalVersion("1.17.0.91")]
[assembly: AssemblyFileVersion("1.17.0.91")]
