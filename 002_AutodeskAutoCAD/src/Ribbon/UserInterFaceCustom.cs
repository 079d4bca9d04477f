using Autodesk.AutoCAD.Internal;

namespace Autodesk.AutoCAD.Ribbon
{
    /// <summary>
    /// Class of Cmds with OEMEnabled description info.
    /// </summary>
    internal class UserInterFaceCustom
    {
        /// <summary>
        /// This commmand name.
        /// </summary>
        public string cmdName { get; set; }

        /// <summary>
        /// Whether this cmd OEM enabled.
        /// </summary>
        public bool IsOEMEnabled
        {
            // True when the name is enabled either as a command or as a system variable. It is
            // checked again on every read.
            get
            {
                return SubSetting.IsCommandEnabled(cmdName) || SubSetting.IsSysVarEnabled(cmdName);
            }
        }
    }
}
