/*
 * Holds defaults and working state for the cross-section form as static fields, so every
 * frmCrossSec instance and any code reaching the public ones share the same values. Public flags
 * and numbers set slope, drain, crust, colour and path options, while private counters start at
 * zero.
 */
using System;
using System.Windows.Forms;

namespace CS
{
	public partial class frmCrossSec : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created once and shared by every form instance, so rows added through one form stay
		/// visible from another.
		/// </summary>
		public static dstemp.dtGapsDataTable dtGAPs = new dstemp.dtGapsDataTable();

		public static bool LeftDrainAtToePoint = false;

		public static bool RightDrainAtToePoint = false;

		public static bool LeftDrain = false;
		public static bool RightDrain = false;
		/// <summary>
		/// Static, so each counter keeps its value across form instances instead of restarting per
		/// form.
		/// </summary>
		private static int lineCount = 0;
		private static int countPts = 0;
		private static int rCount = 0;
		private static int introadPts = 0;
		private static int RoadLCount = 0;
		private static int RoadRCount = 0;
		private static int intPointCount = 0;

		public static DefaultSlopeTypes defaultSlopeType = DefaultSlopeTypes.MatchPreviousSlope;
		public static bool ShowDatumScale = false;

		public static bool bSpecialSlope = true;
        public static bool bAppendDrains = false;
		public static bool haveVerticalThickness = true;
		public static int SoilTypeID4CUT = 1;
		public static int SoilTypeID4FILL = 1;

        public static bool isSBPRoundRequired = false;
        public static double RPOffetOnSlope = 0.5;
        public static double RPOffetOnShoulder = 0.5;
        public static double trimSubGradeAtSuperElevation = 0.5;

        /// <summary>
        /// Holds 0.001, so multiplying by it divides a value by a thousand.
        /// </summary>
        public static double KMtoMeters = 1.0 / 1000;
        public static bool TopDefSetToCrustTOP = false;
        public static bool GenerateGradeRegions = false;

        public static double CrustThickness = 0.5;
        public static int FistSegFromFirstNode = 1;
        public static int LastSegFromLastNode = 1;
        private static string strCheck = "";

        /// <summary>
        /// Data starts as a new CSData, so it stays non-null unless a caller assigns null.
        /// </summary>
        [Serializable]
        public class ProEstDefaults
        {
			private CSData dsCSData = new CSData();
			
			public CSData Data {
				get { return dsCSData; }
				set { dsCSData = value; }
			}
		}
		
		/// <summary>
		/// Starts null, unlike the CSData inside ProEstDefaults.
		/// </summary>
		public static CSData dsCSData = null;
        public static SpecialSlope dsSlopeData = null;

        protected internal static int GLACIColor = 256;
        protected internal static int FLACIColor = 256;
        protected internal static int PLACIColor = 256;
        protected internal static int TxLabelsACIColor = 256;
        protected internal static int BorderACIColor = 256;
        protected internal static int CutAreaACIColor = 256;
        protected internal static int FillAreaACIColor = 256;
        protected internal static int SGAreaACIColor = 256;
        protected internal static int BKAreaACIColor = 256;
        protected internal static bool ShowAreaValues = true;

        /// <summary>
        /// The trailing backslash lets a file name be appended directly to the startup folder.
        /// </summary>
        internal static string strApplicationPath = Application.StartupPath + "\\";
        public static string AppDataPath = Application.CommonAppDataPath;
        public static string SpecialSlopesFileName = "SlopeDef.xml";
        public static string AppName = "AEC CutFill";
    }
}
