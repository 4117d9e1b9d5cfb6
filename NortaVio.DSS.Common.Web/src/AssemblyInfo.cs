#region Using Directives

using System;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.

[assembly: AssemblyTitle("NortaVio.DSS.Common.Web")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Nortavio")]
[assembly: AssemblyProduct("NortaVio.DSS.Common.Web")]
[assembly: AssemblyCopyright("Copyright © Nortavio 2008-2016")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible
// to COM components.  If you need to access a type in this assembly from
// COM, set the ComVisible attribute to true on that type.

[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM.

[assembly: Guid("21b5c208-da8d-452d-a107-3181b666edba")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("1.17.0.0")]
[assembly: AssemblyFileVersion("1.17.0.0")]
[assembly: NeutralResourcesLanguage("en-US")]
[assembly: InternalsVisibleTo("NortaVio.DSS.Common.Web.Tests")]
[assembly: InternalsVisibleTo("NortaVio.DSS.Models.Mappings.Tests")]
#pragma warning disable CS3016
[assembly: CLSCompliant(true)]
#pragma warning restore CS3016
