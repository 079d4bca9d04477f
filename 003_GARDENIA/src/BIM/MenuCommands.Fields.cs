/*
 * Holds state that all MenuCommands code shares: the active AutoCAD document, the error log path,
 * three 3-element point arrays and two settings objects, while GridCenterPointLevels starts out
 * null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using AutoCAD;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        public static AutoCAD.AcadDocument ThisDrawing;
        public static string ErrorLogPath = "";
        public static double[] LLEFT = new double[3], URIGHT = new double[3], Origin = new double[3];
        public static DimSettings xmlDataSet = new DimSettings();
        public static TopTemplates xmlTopTemplatesData = new TopTemplates();
        static Dictionary<double, double> GridCenterPointLevels = null;

        public MenuCommands()
        {
        }
    }
}
