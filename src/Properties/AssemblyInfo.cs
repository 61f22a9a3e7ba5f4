using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("SuspectTracking")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Fabrikam Ltd")]
[assembly: AssemblyCopyright("Copyright © Fabrikam Ltd 2025")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.1.9.0")]
[assembly: InternalsVisibleTo("SuspectTracking.Tests")]

namespace SuspectTracking.Properties
{
    public static class AssemblyInfo
    {
        public const string Major = "1";
        public const string Minor = "1";
        public const string Build = "9";
        public const string BuildDate = "5/21/2025 10:51:40 AM";
        public const string Revision = "0";
        public const string AssemblyName = "SuspectTracking";
        public const string Manufacturer = "Fabrikam Ltd";
        public const string ProductVersion = "1.1.9.0";
    }
}
