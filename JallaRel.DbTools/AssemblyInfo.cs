using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("MyDeveloper Studio")]
[assembly: AssemblyProduct("MyDeveloper Studio")]
[assembly: AssemblyCompany("JallaRel")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("Tests")]
