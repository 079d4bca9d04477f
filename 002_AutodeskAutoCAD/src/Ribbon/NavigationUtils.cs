/*
 * Reports whether one of the 3D navigation commands is currently running.
 */
namespace Autodesk.AutoCAD.Ribbon
{
    using System;

    /// <summary>
    /// Navigation is active while one of the 3D navigation commands runs.
    /// </summary>
    internal static class NavigationUtils
    {
        static readonly string[] NavigationCommands = { "3DORBIT", "3DFORBIT", "3DCORBIT", "3DWALK", "3DFLY", "NAVSWHEEL" };

        internal static bool IsNavActive()
        {
            string running = Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.ActiveCommands.AllCommands;
            if (string.IsNullOrEmpty(running))
            {
                return false;
            }
            foreach (string command in running.Split(' '))
            {
                if (Array.IndexOf(NavigationCommands, command.ToUpperInvariant()) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
