using System;
using System.Reflection;
using System.Windows;

[assembly: AssemblyTitle("TalriVo")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Dalteren Inc")]
[assembly: AssemblyProduct("TalriVo")]
[assembly: AssemblyCopyright("Copyright ©  2021")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyFileVersion("3.1.3.0")]
[assembly: AssemblyVersion("3.1.3.0")]
[assembly: CLSCompliant(true)]
