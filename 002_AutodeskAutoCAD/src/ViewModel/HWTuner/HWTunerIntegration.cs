/*
 * Shows the hardware tuner dialog modally, re-initializes the shared HWTunerOptions instance and
 * forwards log requests to it. DialogEffectStatus copies an EffectStatus and adds display-only
 * fields. Its DisplayedEnabled maps the checkbox value onto Enabled, inverting it when
 * ReverseValue is set.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.Runtime;
using Exception = System.Exception;

namespace Autodesk.AutoCAD.ViewModel.HWTuner
{
    public static class Dialogs
    {
        public static void InvokeConfigurationDialog()
        {
            // Any exception from building or showing the dialog is caught and discarded, so
            // callers get no error and no dialog.
            try
            {
                HWTunerDialog hwTunerDialog = new HWTunerDialog();
                Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(hwTunerDialog);
            }
            catch (Exception)
            {
            }
        }

        public static void NotifyConfigurationChanged()
        {
            // Re-initialize the options to reflect driver setting changes made outside the application
            HWTunerOptions.Instance.Initialize();
        }

        public static void InvokeConfigurationLog()
        {
            HWTunerOptions.Instance.TunerLogClicked();
        }
    }

    public class DialogEffectStatus : EffectStatus
    {
        public bool Visible
        {
            get;
            set;
        }

        public string DisplayName
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        // For LW performance, we need to invert the check status for some features
        public bool ReverseValue
        {
            get;
            set;
        }

        /// <summary>
        /// Declared with new, so it hides the base member rather than overriding it: code holding
        /// an EffectStatus reference still reaches the base version. With ReverseValue true and
        /// Enabled false this reads true, and writing true stores false.
        /// </summary>
        public new bool DisplayedEnabled
        {
            get
            {
                return ReverseValue ? !Enabled : Enabled;
            }
            set
            {
                if (ReverseValue)
                {
                    Enabled = !value;
                }
                else
                {
                    Enabled = value;
                }
            }
        }

        public DialogEffectStatus(EffectStatus origEffect)
        {
            // With a null origEffect the copied properties keep their defaults; Visible,
            // DisplayName, Description and ReverseValue are never copied.
            if (origEffect != null)
            {
                Available = origEffect.Available;
                EffectName = origEffect.EffectName;
                EffectUniqueString = origEffect.EffectUniqueString;
                Enabled = origEffect.Enabled;
                FeatureLevel = origEffect.FeatureLevel;
                Recommended = origEffect.Recommended;
            }
        }
    }
}
