using System.Runtime.CompilerServices;

// The injection plug-in (Algorithm.dll) calls internal members of the library.
[assembly: InternalsVisibleTo("Algorithm")]

// 008's Utility names this namespace but uses nothing from it.
namespace ScheduleUtility
{
}
