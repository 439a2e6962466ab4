/*
 * Declares a public class with no members, state or behavior.
 */
using BellaZa.Common;
namespace BellaZa.Debug
{
    public class CmdConsole
    {
    }
}
