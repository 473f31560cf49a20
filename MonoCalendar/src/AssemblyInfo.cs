using System.Reflection;

[assembly: AssemblyTitle("MonoCalendar")]
[assembly: AssemblyVersion("1.0.0.0")]
