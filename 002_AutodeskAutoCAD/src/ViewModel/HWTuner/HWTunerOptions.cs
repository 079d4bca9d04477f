/*
 * Backs a hardware-tuning options dialog with one shared dependency-object view model that the
 * view binds to. ReadValues copies acceleration, certification, frame-rate, virtual-device and
 * per-effect state from a graphics-system Configuration into dependency properties, and SaveValues
 * writes the user's choices back and calls Configure. The effect list is built once, on first use,
 * from the configuration and then enriched from an embedded XML resource that supplies display
 * names, descriptions, visibility and a reverse flag. Later reads only refresh the Available,
 * Enabled and Recommended flags of those cached entries. Commands wrap these calls for OK, Cancel,
 * recommended values, help, the driver link and a tuner log, which gathers configuration, adapter,
 * WMI and module details and pastes them into a new Notepad window.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Management;
using System.Reflection;
using System.Xml.XPath;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.GraphicsSystem;

using AcWin = Autodesk.AutoCAD.Windows;
using AcRxcl = Autodesk.AutoCAD.Runtime;


namespace Autodesk.AutoCAD.ViewModel.HWTuner
{
    /// <summary>
    /// The view model for the HWTuner control.
    /// </summary>
    internal class HWTunerOptions : DependencyObject, IHWTunerOptions
    {
        #region Data

        /// <summary>
        /// Win32 message id passed to SendMessage at the end of TunerLogClicked; it replaces the
        /// whole text of Notepad's edit control with the log.
        /// </summary>
        public const uint WM_SETTEXT = 0x000C;
        /// <summary>
        /// Shared instance, created on first access of either Instance or CurrentInstance and
        /// reused by both afterwards.
        /// </summary>
        private static HWTunerOptions instance;

        /// <summary>
        /// Dependency properties
        /// </summary>
        public static readonly DependencyProperty HardwareCertificationDataProperty = DependencyProperty.Register("HardwareCertificationData", typeof(CertificationData), typeof(HWTunerOptions), new UIPropertyMetadata(null));
        /// <summary>
        /// Starts false; ReadValues forces it false whenever the no-hardware override is on, and
        /// UpdateEffectList can set it true when an initial suggestion makes an effect available.
        /// </summary>
        public static readonly DependencyProperty HardwareAccelerationAvailableProperty = DependencyProperty.Register("HardwareAccelerationAvailable", typeof(bool), typeof(HWTunerOptions), new UIPropertyMetadata(false));
        /// <summary>
        /// Filled by ReadValues from IsNoHardwareOverrideEnabled; while true, SaveValues writes
        /// nothing and the supported-effect entries are marked unavailable so their checkboxes are
        /// disabled.
        /// </summary>
        public static readonly DependencyProperty HardwareAccelerationOverrideProperty = DependencyProperty.Register("HardwareAccelerationOverride", typeof(bool), typeof(HWTunerOptions), new UIPropertyMetadata(false));
        /// <summary>
        /// Initialize copies HardwareAccelerationUI into this property after reading, so it holds
        /// the value the dialog opened with, while the UI property tracks edits.
        /// </summary>
        public static readonly DependencyProperty HardwareAccelerationProperty = DependencyProperty.Register("HardwareAcceleration", typeof(bool), typeof(HWTunerOptions), new UIPropertyMetadata(false));
        public static readonly DependencyProperty HardwareAccelerationUIProperty = DependencyProperty.Register("HardwareAccelerationUI", typeof(bool), typeof(HWTunerOptions), new UIPropertyMetadata(false));
        /// <summary>
        /// Defaults to true, and ReadValues sets it back to true on every read, so a user change
        /// lasts only until the next read.
        /// </summary>
        public static readonly DependencyProperty UpdateAutomaticallyProperty = DependencyProperty.Register("UpdateAutomatically", typeof(bool), typeof(HWTunerOptions), new UIPropertyMetadata(true));
        /// <summary>
        /// Both effect lists stay null until ReadValues has run the current-settings path;
        /// UpdateEffectList returns early while either is null.
        /// </summary>
        public static readonly DependencyProperty SupportedEffectsProperty = DependencyProperty.Register("SupportedEffects", typeof(List<DialogEffectStatus>), typeof(HWTunerOptions), new UIPropertyMetadata(null));
        public static readonly DependencyProperty UnSupportedEffectsProperty = DependencyProperty.Register("UnSupportedEffects", typeof(List<DialogEffectStatus>), typeof(HWTunerOptions), new UIPropertyMetadata(null));
        /// <summary>
        /// The default of 11 shows only until ReadValues overwrites it with the configuration's
        /// FrameRate.
        /// </summary>
        public static readonly DependencyProperty FrameRateProperty = DependencyProperty.Register("FrameRate", typeof(int), typeof(HWTunerOptions), new UIPropertyMetadata(11));
        public static readonly DependencyProperty AdaptiveDegradationProperty = DependencyProperty.Register("AdaptiveDegradation", typeof(bool), typeof(HWTunerOptions), new UIPropertyMetadata(false));
        /// <summary>
        /// Holds a readable device label built by ReadValues, not the raw name the configuration
        /// returns.
        /// </summary>
        public static readonly DependencyProperty VirtualDeviceProperty = DependencyProperty.Register("VirtualDevice", typeof(string), typeof(HWTunerOptions), new UIPropertyMetadata(null));

        /// <summary>
        /// Used internally with EnumDisplayDevices.
        /// </summary>
        public struct DISPLAY_DEVICE
        {
            /// <summary>
            /// cb must hold the marshalled size of this struct before EnumDisplayDevices is called;
            /// TunerLogClicked sets it once with Marshal.SizeOf.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 cb;
            /// <summary>
            /// ByValTStr with SizeConst embeds fixed-length character buffers inline, so the
            /// managed layout matches the native struct the call fills in.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            [MarshalAs(UnmanagedType.U4)]
            public DisplayDeviceStateFlags StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        /// <summary>
        /// Bit values tested against DISPLAY_DEVICE.StateFlags; the tuner log checks only
        /// PrimaryDevice.
        /// </summary>
        [Flags]
        public enum DisplayDeviceStateFlags : uint
        {
            /// <summary>The device is part of the desktop.</summary>
            AttachedToDesktop = 0x1,
            MultiDriver = 0x2,
            /// <summary>The device is the primary display device.</summary>
            PrimaryDevice = 0x4,
            /// <summary>Represents a pseudo device used to mirror application drawing for remoting or other purposes.</summary>
            MirroringDriver = 0x8,
            /// <summary>The device is VGA compatible.</summary>
            VGACompatible = 0x16,
            /// <summary>The device is removable; it cannot be the primary display.</summary>
            Removable = 0x20,
            /// <summary>The device has more display modes than its output devices support.</summary>
            ModesPruned = 0x8000000,
            Remote = 0x4000000,
            /// <summary>The device is disconnected.</summary>
            Disconnect = 0x2000000
        }

        #endregion

        #region Properties

        /// <summary>
        /// A list of effects from OpenGS that are not supported.
        /// </summary>
        public List<DialogEffectStatus> UnSupportedEffects
        {
            // The cast returns null until ReadValues or UpdateEffectList has assigned a list.
            get { return (List<DialogEffectStatus>)GetValue(UnSupportedEffectsProperty); }
            set { SetValue(UnSupportedEffectsProperty, value); }
        }

        /// <summary>
        /// A list of effects from OpenGS that are supported.
        /// </summary>
        public List<DialogEffectStatus> SupportedEffects
        {
            get { return (List<DialogEffectStatus>)GetValue(SupportedEffectsProperty); }
            set { SetValue(SupportedEffectsProperty, value); }
        }

        /// <summary>
        /// When true, the dialogs should update itself automatically when a new tuning is completed.
        /// </summary>
        public bool UpdateAutomatically
        {
            // Stored only; ReadValues resets it to true and nothing shown here reads it.
            get { return (bool)GetValue(UpdateAutomaticallyProperty); }
            set { SetValue(UpdateAutomaticallyProperty, value); }
        }

        /// <summary>
        /// When true, hardware acceleration is on.
        /// </summary>
        public bool HardwareAcceleration
        {
            // Set from HardwareAccelerationUI at the end of Initialize, so it reflects the state
            // read when the dialog was initialized.
            get { return (bool)GetValue(HardwareAccelerationProperty); }
            set { SetValue(HardwareAccelerationProperty, value); }
        }

        /// <summary>
        /// Used exclusively with the UI only.
        /// </summary>
        public bool HardwareAccelerationUI
        {
            // Written to the configuration by SaveValues; ReadValues sets it to the current
            // enabled state, or to HardwareAccelerationAvailable when recommended values are
            // requested.
            get { return (bool)GetValue(HardwareAccelerationUIProperty); }
            set { SetValue(HardwareAccelerationUIProperty, value); }
        }

        /// <summary>
        /// Don't allow hardware acceleration.
        /// </summary>
        public bool HardwareAccelerationOverride
        {
            // When true, SaveValues skips all writes and CommandSetRecommendedValue does nothing.
            get { return (bool)GetValue(HardwareAccelerationOverrideProperty); }
            set { SetValue(HardwareAccelerationOverrideProperty, value); }
        }

        /// <summary>
        /// Determines whether hardware acceleration can be applied.
        /// </summary>
        public bool HardwareAccelerationAvailable
        {
            // Always false when the override is on; otherwise taken from
            // IsHardwareAccelerationAvailable on each read.
            get { return (bool)GetValue(HardwareAccelerationAvailableProperty); }
            set { SetValue(HardwareAccelerationAvailableProperty, value); }
        }

        /// <summary>
        /// Lower bound of the feature-level bands in the tuner log; Initialize sets it to 21 each
        /// time.
        /// </summary>
        public int MinimumFeatureLevel { get; set; }

        /// <summary>
        /// Upper band boundary in the tuner log; Initialize sets it to 30, so a level of 30 or more
        /// counts as meeting the recommended requirement.
        /// </summary>
        public int RecommendedFeatureLevel { get; set; }

        /// <summary>
        /// Refreshed on every ReadValues from IsHardwareAccelerationEnabled; ReadValues then casts
        /// it to bool, picking both the UI value and the device label format.
        /// </summary>
        public bool? OrigHardwareAccelerated { get; set; }

        /// <summary>
        /// True only when the certification status equals 4 and hardware is usable; with the
        /// override on, usability comes from HardwareFeatureLevel above 0 instead of
        /// HardwareAccelerationAvailable.
        /// </summary>
        public bool ShouldShowCertifiedImage
        {
            get
            {
                // Reads HardwareCertificationData without a null check, so it relies on ReadValues
                // having stored certification data first.
                bool certified = (HardwareCertificationData.CertificationStatus == 4);
                // Example: override on, status 4, feature level 0 gives false; override off,
                // status 4, available true gives true.
                bool hardwareAvailable = HardwareAccelerationOverride ? HardwareCertificationData.HardwareFeatureLevel > 0 : HardwareAccelerationAvailable;
                return certified && hardwareAvailable;
            }
        }

        /// <summary>
        /// A collection of options currently supported by OpenGS.
        /// </summary>
        public List<DialogEffectStatus> EffectList
        {
            get
            {
                
                // Built only once; later reads keep the same list object and refresh its flags
                // through UpdateCachedEffectList.
                if (this.effectList == null)
                {
                    using (Autodesk.AutoCAD.GraphicsSystem.Configuration cfg = new Configuration())
                    {
                        // Wraps the configuration's current-UI effects so dialog-only data
                        // (display name, description, visibility, reverse flag) can be attached to
                        // each entry.
                        this.effectList = cfg.GetEffectList(EffectListType.CurrentUI).ConvertAll<DialogEffectStatus>(x => new DialogEffectStatus(x));
                        // Any failure while loading or parsing the embedded resource is swallowed;
                        // the list built so far is still cached and returned, with only the nodes
                        // handled before the failure enriched.
                        try
                        {
                            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Autodesk.AutoCAD.Windows.Features.HWTuner.HardwareEffectFilterList.xml"))
                            {
                                XPathDocument xpDoc = new XPathDocument(stream);
                                XPathNavigator xpNav = xpDoc.CreateNavigator();
                                // Visits every Effect element in the document, at any depth.
                                foreach (XPathNavigator node in xpNav.SelectDescendants("Effect", "", false))
                                {
                                    // Matches on an exact, case-sensitive comparison of EffectName
                                    // with the OGSName child; XML entries with no matching effect
                                    // are skipped, and effects missing from the XML keep their
                                    // initial values.
                                    DialogEffectStatus effect = this.effectList.Find(x => x.EffectName.Equals(node.SelectSingleNode("OGSName").Value));
                                    if (effect != null)
                                    {
                                        // DisplayName and Description in the XML are resource
                                        // keys, resolved to localized text through ResxResource.
                                        effect.DisplayName = AcWin.ResxResource.GetString(node.SelectSingleNode("DisplayName").Value);
                                        effect.Description = AcWin.ResxResource.GetString(node.SelectSingleNode("Description").Value);
                                        XPathNavigator typeNav = node.SelectSingleNode("Type");
                                        // An effect whose resolved display name is empty is never
                                        // made visible, whatever its type.
                                        bool displayNameNotEmpty = !String.IsNullOrEmpty(effect.DisplayName);

                                        // Upper-casing lets "2d", "Both" or "3d" match; any other
                                        // type leaves Visible unchanged.
                                        switch (typeNav.Value.ToUpper())
                                        {
                                            case ("2D"):
                                            case ("BOTH"):
                                                {
                                                    effect.Visible = displayNameNotEmpty;
                                                    break;
                                                }
                                            case ("3D"):
                                                {
                                                    // 3D effects are additionally hidden when the
                                                    // command-line settings report IsAcadLT.
                                                    effect.Visible = displayNameNotEmpty && !Autodesk.AutoCAD.ViewModel.CommandLine.CommandLineSettings.Instance.IsAcadLT;
                                                    break;
                                                }
                                            default:
                                                {
                                                    break;
                                                }
                                        }
                                        // ReverseValue is optional and defaults to false;
                                        // bool.Parse throws on text other than true or false,
                                        // which ends processing of the remaining nodes through the
                                        // catch below.
                                        XPathNavigator reverseValueNav = node.SelectSingleNode("ReverseValue");
                                        if (reverseValueNav != null)
                                        {
                                            effect.ReverseValue = bool.Parse(reverseValueNav.Value);
                                        }
                                        else
                                        {
                                            effect.ReverseValue = false;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // Returns the cached list even when the resource step failed.
                return this.effectList;
            }
        }

        /// <summary>
        /// The store of the data and status related to hardware certification.
        /// </summary>
        public CertificationData HardwareCertificationData
        {
            get
            {
                // The as cast returns null instead of throwing when no certification data has been
                // stored yet.
                return GetValue(HardwareCertificationDataProperty) as CertificationData;
            }
            set
            {
                SetValue(HardwareCertificationDataProperty, value);
            }
        }

        /// <summary>
        /// The current frame rate in all viewports.
        /// </summary>
        public int FrameRate
        {
            // Overwritten from the configuration on every ReadValues; SaveValues does not write it
            // back.
            get { return (int)GetValue(FrameRateProperty); }
            set { SetValue(FrameRateProperty, value); }
        }

        /// <summary>
        /// When is hardware acceleration is turned on, this reduces graphics resolution if the frame rate falls below a certain value.
        /// </summary>
        public bool AdaptiveDegradation
        {
            // SaveValues writes this to the configuration; CommandAdaptiveDegradation flips it.
            get { return (bool)GetValue(AdaptiveDegradationProperty); }
            set { SetValue(AdaptiveDegradationProperty, value); }
        }

        /// <summary>
        /// The virtualdevice used to do graphics into.
        /// </summary>
        public string VirtualDevice
        {
            // Overwritten by ReadValues each time, so direct edits last only until the next read.
            get { return (string)GetValue(VirtualDeviceProperty); }
            set { SetValue(VirtualDeviceProperty, value); }
        }

        /// <summary>
        /// Determines whether the Tuner Log should be created.
        /// </summary>
        private bool m_bIsGeneratingTunerLog;

        /// <summary>
        /// Whether or not any setting are being saved.
        /// </summary>
        private bool m_bIsSaving;

        /// <summary>
        /// Cache behind EffectList; ReadValues checks it for null so it refreshes flags only on a
        /// list that already exists and leaves the first build to the getter.
        /// </summary>
        private List<DialogEffectStatus> effectList;
        #endregion

        #region User Commands

        /// <summary>
        /// Toggle the Adaptive Degradation value.
        /// </summary>
        public ICommand CommandAdaptiveDegradation
        {
            get
            {
                // Each property access returns a new DelegateCommand instance.
                return new DelegateCommand(() =>
                {
                    this.AdaptiveDegradation = !this.AdaptiveDegradation;
                });
            }
        }

        /// <summary>
        /// Launches the dialog box with their own hardware detection and performance testing.
        /// </summary>
        public ICommand CommandLaunchDialog
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Opens the separate configuration dialog; this view model's values are not
                    // re-read here.
                    Dialogs.InvokeConfigurationDialog();
                });
            }
        }

        /// <summary>
        /// Click on Ok button.
        /// </summary>
        public ICommand CommandOK
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Values are saved before the close event is raised, so they are written even
                    // when no view is listening.
                    SaveValues();
                    // ViewShouldClose has no subscriber until a view attaches, hence the null
                    // check before raising it.
                    if (this.ViewShouldClose != null)
                    {
                        this.ViewShouldClose(this, new EventArgs());
                    }
                });
            }
        }

        /// <summary>
        /// Click on Cancel button.
        /// </summary>
        public ICommand CommandCancel
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    //Informs view model controls to undo its changes.
                    Initialize();
                    // Re-reading the configuration through Initialize discards unsaved edits
                    // before the view is asked to close.
                    if (this.ViewShouldClose != null)
                    {
                        this.ViewShouldClose(this, new EventArgs());
                    }
                });
            }
        }

        /// <summary>
        /// Displays the help UI when invoked.
        /// </summary>
        public ICommand CommandHelp
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Opens help at a fixed topic id; the null first argument is passed as is.
                    Autodesk.AutoCAD.ApplicationServices.Application.InvokeHelp(null, "AdaptiveDegradationAndPerformanceTuningDialog");
                });
            }
        }

        /// <summary>
        /// Generate a tuner log.
        /// </summary>
        public ICommand CommandTunerLog
        {
            get
            {
                // Wraps the method directly; its own re-entry flag ignores clicks while a log is
                // being built.
                return new DelegateCommand(TunerLogClicked);
            }
        }

        /// <summary>
        /// Ope the driver url in the browser or a default website.
        /// </summary>
        public ICommand CommandOpenDriverURL
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Any exception from starting the browser is swallowed, so a bad address fails
                    // silently.
                    try
                    {
                        // An empty or null driver address falls back to a fixed default page.
                        if (!String.IsNullOrEmpty(HardwareCertificationData.ProductDriverURL))
                            Process.Start(HardwareCertificationData.ProductDriverURL);
                        else
                            Process.Start("http://www.vendor.example/graphics-hardware-detail");
                    }
                    catch { };
                });
            }
        }

        /// <summary>
        /// Restores the suggested settings: ReadValues(true) sets HardwareAccelerationUI to
        /// availability and rebuilds the effect lists from the InitialSuggestion list; ignored
        /// while the override is on.
        /// </summary>
        public ICommand CommandSetRecommendedValue
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    if (!HardwareAccelerationOverride)
                    {
                        ReadValues(true);
                    }
                });
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        HWTunerOptions()
            : base()
        {
        }

        /// <summary>
        /// 只创建一个实例
        /// </summary>
        public static HWTunerOptions Instance
        {
            // Unlike CurrentInstance, every access re-runs Initialize, which re-reads the
            // configuration and drops any unsaved changes in the view model.
            get
            {
                
                if (instance == null)
                {
                    instance = new HWTunerOptions();
                }
                // Runs even for an existing instance, so callers always get freshly read values.
                instance.Initialize();
                return instance;
            }
        }

        /// <summary>
        /// Returns the shared instance without re-reading; only a first-time creation here triggers
        /// Initialize.
        /// </summary>
        public static HWTunerOptions CurrentInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new HWTunerOptions();
                    instance.Initialize();
                }
                return instance;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Event handler for when the view should close.
        /// </summary>
        public event EventHandler ViewShouldClose;

        #endregion

        #region Methods

        /// <summary>
        /// Initializes HWTuner control with default values on creation.
        /// </summary>
        public void Initialize()
        {
            // Both thresholds are reset on every Initialize; they only drive the feature-level
            // line of the tuner log.
            MinimumFeatureLevel = 21;
            RecommendedFeatureLevel = 30;

            // Reads current rather than recommended values, so HardwareAccelerationUI matches the
            // enabled state the configuration reports.
            ReadValues(false);

            // Must follow ReadValues, which is what sets HardwareAccelerationUI.
            HardwareAcceleration = HardwareAccelerationUI;
        }

        /// <summary>
        /// Updates the EffectList.
        /// </summary>
        /// <param name="type">The type of effect list to read from OpenGS.</param>
        public void UpdateEffectList(Autodesk.AutoCAD.GraphicsSystem.EffectListType type)
        {
            // Does nothing until a current-settings read has assigned both lists, so calling it
            // first through ReadValues(true) on a fresh instance leaves the lists unset.
            if(this.SupportedEffects == null || this.UnSupportedEffects == null)
            {
                return;
            }

            using (Autodesk.AutoCAD.GraphicsSystem.Configuration configuration = new Configuration())
            {
                // Fresh status for the requested list type; the cached EffectList supplies only
                // the dialog-side data.
                List<Autodesk.AutoCAD.GraphicsSystem.EffectStatus> effectList = configuration.GetEffectList(type);

                List<DialogEffectStatus> temp = new List<DialogEffectStatus>();
                // Only visible cached effects are considered, and the cached entries are not
                // changed; new entries are built in temp instead.
                EffectList.Where(x => x.Visible).ToList().ForEach(
                    delegate(DialogEffectStatus effect)
                    {
                        // Exact name match; a cached effect absent from the requested list is
                        // dropped from both output lists.
                        Autodesk.AutoCAD.GraphicsSystem.EffectStatus effectStatus = effectList.Find(x => x.EffectName.Equals(effect.EffectName));
                        if (effectStatus != null)
                        {
                            DialogEffectStatus xval = new DialogEffectStatus(effectStatus);
                            xval.DisplayName = effect.DisplayName;
                            xval.Description = effect.Description;
                            xval.Visible = effect.Visible;
                            xval.ReverseValue = effect.ReverseValue;
                            temp.Add(xval);
                            //If this feature level flag is set, hardware acceleration should always be shown as an option.
                            if (type == EffectListType.InitialSuggestion && xval.Available && (effect.Available != xval.Available))
                            {
                                // Example: if the cached entry says unavailable but the initial
                                // suggestion says available, acceleration is offered and turned on
                                // in the UI even if the configuration reported it unavailable.
                                this.HardwareAccelerationAvailable = true;
                                this.HardwareAccelerationUI = true;
                            }
                        }
                    });
                //Filters out all hidden and unavailable effects from List.
                this.SupportedEffects = temp.Where(x => x.Available && x.Visible).ToList();
                //Sets all available effects to unavailable to disable the support features checkboxes
                if (this.HardwareAccelerationOverride)
                {
                    // Applied to the new objects in SupportedEffects, which disables their
                    // checkboxes without touching the cached list.
                    this.SupportedEffects.ForEach(x => x.Available = false);
                }
                // Only visible effects reach either list, so hidden effects never appear in the
                // dialog.
                this.UnSupportedEffects = temp.Where(x => !x.Available && x.Visible).ToList();
            }
        }


        /// <summary>
        /// Subscribe a callback EventHandler to an event on an effect with effectName.
        /// </summary>
        public bool SubscribeToEffectOnEvent(string effectName, EventHandler callback, object subscriber, bool add)
        {
            // Case-insensitive match, unlike the exact comparisons used elsewhere for effect
            // names; a null effectName throws.
            DialogEffectStatus effect = this.EffectList.Find(x => x.EffectName.ToLower().Equals(effectName.ToLower()));
            if (effect != null)
            {
                if (add)
                {
                    // add selects between attaching and detaching the same callback, so callers
                    // use one method for both.
                    effect.EffectOnChanged += callback;
                }
                else
                {
                    effect.EffectOnChanged -= callback;
                }
                // Re-reads current values after a change in subscription so the lists and cached
                // flags reflect the configuration.
                ReadValues(false);
                // True means a matching effect was found and the callback was attached or
                // detached; false means no effect had that name.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the current visual settings from HW configuration. 
        /// 为了调取参数并同步到面板上上
        /// </summary>
        /// <param name="isRecommended">When true, reads the recommended value.</param>
        public void ReadValues(bool isRecommended)
        {
            // SaveValues sets m_bIsSaving for the duration of its writes; a read requested in that
            // window returns at once so the configuration is not copied back into the properties
            // mid-save.
            if (m_bIsSaving)
            {
                return;
            }
            using (Autodesk.AutoCAD.GraphicsSystem.Configuration configuration = new Configuration())
            {
                OrigHardwareAccelerated = configuration.IsHardwareAccelerationEnabled();
                // Override is read before availability because it forces availability to false.
                HardwareAccelerationOverride = configuration.IsNoHardwareOverrideEnabled();
                if (HardwareAccelerationOverride)
                {
                    HardwareAccelerationAvailable = false;
                }
                else
                {
                    HardwareAccelerationAvailable = configuration.IsHardwareAccelerationAvailable();
                }
                // Replaced on every read, so bindings on ShouldShowCertifiedImage and the log see
                // the latest certification.
                HardwareCertificationData = configuration.GetCertificationData();
                // Example: recommended read with availability true gives true; a normal read
                // mirrors whether acceleration is currently enabled.
                HardwareAccelerationUI =  isRecommended ? HardwareAccelerationAvailable : (bool)OrigHardwareAccelerated;
                String device = configuration.GetVirtualDeviceName();
                // The cast of the nullable value is safe here because it was assigned just above.
                if ((bool)OrigHardwareAccelerated)
                {
                    // Lower-cases and strips "virtualdevice", so a name like "DX11VirtualDevice"
                    // becomes "dx11" and maps to "DirectX 11"; names that match no case are shown
                    // unchanged.
                    switch (device.ToLower().Replace("virtualdevice", ""))
                    {
                        case ("dx9"):
                            {
                                VirtualDevice = "DirectX 9";
                                break;
                            }
                        case ("dx10"):
                            {
                                VirtualDevice = "DirectX 10";
                                break;
                            }
                        case ("dx11"):
                            {
                                VirtualDevice = "DirectX 11";
                                break;
                            }
                        case ("gl"):
                            {
                                VirtualDevice = "OpenGL";
                                break;
                            }
                        default:
                            {
                                VirtualDevice = device;
                                break;
                            }
                    }
                }
                else
                {
                    // In software mode the raw device name is shown with "(Software)" appended,
                    // without the friendly mapping.
                    VirtualDevice = device + "(Software)";
                }

                UpdateAutomatically = true;
                FrameRate = configuration.FrameRate;
                AdaptiveDegradation = configuration.AdaptiveDegradation;

                // Recommended reads rebuild both lists from the initial-suggestion list; normal
                // reads use the cached list refreshed from the current configuration.
                if (isRecommended)
                {
                    UpdateEffectList(EffectListType.InitialSuggestion);
                }
                else
                {
                    // When the cache does not exist yet, the EffectList getter below builds it
                    // from current data, so refreshing first would be redundant.
                    if (this.effectList != null)
                    {
                        UpdateCachedEffectList(configuration);
                    }

                    //update element.
                    this.SupportedEffects = this.EffectList.Where(effect => effect.Available && effect.Visible).ToList();
                    //Sets all available effects to unavailable to disable the support features checkboxes
                    if (this.HardwareAccelerationOverride)
                    {
                        // Marks the cached entries themselves unavailable while the override is
                        // on, so the change persists until the next refresh of the cache.
                        this.SupportedEffects.ForEach(x => x.Available = false);
                    }
                    if (isRecommended)
                    {
                        this.SupportedEffects.ForEach(x => x.Enabled = x.Recommended);
                    }
                    // Unsupported means unavailable but visible; hidden effects appear in neither
                    // list.
                    this.UnSupportedEffects = this.EffectList.Where(effect => !effect.Available && effect.Visible).ToList();
                }
            }
        }

        /// <summary>
        /// Writes the current visual settings to HW configuration.
        /// </summary>
        public void SaveValues()
        {
            // With the no-hardware override on, nothing is written at all, including
            // AdaptiveDegradation.
            if (!HardwareAccelerationOverride)
            {
                using (Configuration configuration = new Configuration())
                {
                    // Blocks ReadValues until the writes and Configure below have finished.
                    m_bIsSaving = true;

                    // Writes the UI copy, which is the value the user edited.
                    configuration.setHardwareAcceleration(this.HardwareAccelerationUI);

                    // Only supported effects are written; unsupported and hidden effects keep
                    // their configuration values.
                    foreach (DialogEffectStatus effectStatus in this.SupportedEffects)
                    {
                        configuration.SetFeatureEnabled(effectStatus.EffectUniqueString, effectStatus.Enabled);
                    }

                    configuration.AdaptiveDegradation = this.AdaptiveDegradation;

                    // Refreshes the cached flags from the configuration before Configure applies
                    // the changes.
                    UpdateCachedEffectList(configuration);
                    configuration.Configure();

                    m_bIsSaving = false;
                }
            }
        }

        /// <summary>
        /// Updates matching cached entries in place (Available, Enabled, Recommended) and keeps
        /// their names and visibility; effects new to the configuration are not added to the cache.
        /// </summary>
        private void UpdateCachedEffectList(Configuration mgdAcGsConfig)
        {
            foreach (var newEffect in mgdAcGsConfig.GetEffectList(EffectListType.CurrentUI))
            {
                // Goes through the EffectList getter, so the cache is built if it does not exist
                // yet.
                DialogEffectStatus effectStatus = EffectList.Find(x => x.EffectName.Equals(newEffect.EffectName));
                if (effectStatus != null)
                {
                    effectStatus.Available = newEffect.Available;
                    effectStatus.Enabled = newEffect.Enabled;
                    effectStatus.Recommended = newEffect.Recommended;
                }
            }
        }

    /// <summary>
    /// Builds a plain-text diagnostic report section by section into one StringBuilder and shows it
    /// in a new Notepad window; nothing is written to disk here.
    /// </summary>
    public void TunerLogClicked()
    {
        // Re-entry guard: a click while a log is being built returns immediately.
        if (m_bIsGeneratingTunerLog)
        {
            return;
        }
        m_bIsGeneratingTunerLog = true;

        // Kept open for the whole report and disposed explicitly at the end.
        Configuration configuration = new Configuration();
        StringBuilder audit = new StringBuilder();

        // Labels are localized resource strings concatenated directly with the values, so any
        // spacing comes from the resource text.
        audit.AppendLine(AcWin.ResxResource.GetString("HWTUNER_Card_Name") + HardwareCertificationData.CardName);
        audit.AppendLine(AcWin.ResxResource.GetString("HWTUNER_Driver_Version") + HardwareCertificationData.DriverVersion);
        audit.AppendLine(AcWin.ResxResource.GetString("HWTUNER_Tuning_Date") + HardwareCertificationData.TuningDate);

        // Appends a localized hardware or software suffix depending on whether acceleration is
        // enabled right now.
        var hardware = configuration.IsHardwareAccelerationEnabled() ? AcWin.ResxResource.GetString("HWTUNER_Hardware") : AcWin.ResxResource.GetString("HWTUNER_Software");
        audit.AppendLine(AcWin.ResxResource.GetString("HWTUNER_Virtual_Device") + configuration.GetVirtualDeviceName() + hardware);

        // Example with the thresholds 21 and 30: level 20 reports below minimum, 25 reports below
        // recommended, 30 reports meeting the recommended level.
        var hardwareLevel = HardwareCertificationData.HardwareFeatureLevel;
        string levelString = "";
        if (hardwareLevel < MinimumFeatureLevel)
        {
            levelString = AcWin.ResxResource.GetString("HWTUNER_Card_Driver_Not_Meet_Min_Req");
        }
        else if (hardwareLevel >= MinimumFeatureLevel
            && hardwareLevel < RecommendedFeatureLevel)
        {
            levelString = AcWin.ResxResource.GetString("HWTUNER_Card_Driver_Not_Meet_Rec_Req");
        }
        else if (hardwareLevel >= RecommendedFeatureLevel)
        {
            levelString = AcWin.ResxResource.GetString("HWTUNER_Card_Driver_Meets_Rec_Req");
        }
        // Left-pads by the virtual-device label length so this line starts under the value column
        // of the line above.
        audit.AppendLine(levelString.PadLeft(levelString.Length + AcWin.ResxResource.GetString("HWTUNER_Virtual_Device").Length));

        audit.AppendLine("");

        audit.AppendLine(AcWin.ResxResource.GetString("HWTUNER_Display_Adapters"));
        DISPLAY_DEVICE disp = new DISPLAY_DEVICE();
        disp.cb = (UInt32)Marshal.SizeOf(disp);
        uint xx;
        // Enumerates adapters from index 0 until EnumDisplayDevices returns false, reusing one
        // struct whose cb was set once.
        for (xx = 0; EnumDisplayDevices(null, xx, ref disp, 0); xx++)
        {
            audit.Append("\t");
            // Marks the adapter whose state flags include PrimaryDevice with "(Primary)".
            audit.AppendFormat("{0}{1}", disp.DeviceString, (uint)(disp.StateFlags & DisplayDeviceStateFlags.PrimaryDevice) > 0 ? "(Primary)" : "");
            audit.AppendLine("");
        }

        audit.AppendLine("");

        audit.AppendLine(AcWin.ResxResource.GetString("HWTUNER_Certification"));

        // Index order here fixes which label goes with which value in the lines below.
        List<string> certs = new List<string>(
                new string[] {
                    AcWin.ResxResource.GetString("HWTUNER_Certification_Available"),
                    AcWin.ResxResource.GetString("HWTUNER_Certification_Recommended"),
                    AcWin.ResxResource.GetString("HWTUNER_Certification_Status"),
                    AcWin.ResxResource.GetString("HWTUNER_Certification_HWID"),
                    AcWin.ResxResource.GetString("HWTUNER_Certification_HWFL"),
                    AcWin.ResxResource.GetString("HWTUNER_Certification_SWFL"),
                    AcWin.ResxResource.GetString("HWTUNER_Certification_Failed"), }
            );
        // Pads every label to the longest, e.g. labels of 9 and 14 characters both become 14 wide,
        // so the tab-separated values line up.
        int consoleMax = certs.Max(x => x.Length);
        audit.AppendFormat("\t{0}\t{1}\r\n", certs[0].PadRight(consoleMax), configuration.IsHardwareAccelerationAvailable());
        audit.AppendFormat("\t{0}\t{1}\r\n", certs[1].PadRight(consoleMax), configuration.IsHardwareAccelerationRecommended());
        audit.AppendFormat("\t{0}\t{1}\r\n", certs[2].PadRight(consoleMax), HardwareCertificationData.CertificationStatus);
        audit.AppendFormat("\t{0}\t{1}\r\n", certs[3].PadRight(consoleMax), HardwareCertificationData.HardwareID);
        audit.AppendFormat("\t{0}\t{1}\r\n", certs[4].PadRight(consoleMax), HardwareCertificationData.HardwareFeatureLevel);
        audit.AppendFormat("\t{0}\t{1}\r\n", certs[5].PadRight(consoleMax), HardwareCertificationData.SoftwareFeatureLevel);
        // The failed-devices line is written only when the certification data names some.
        if (!String.IsNullOrEmpty(HardwareCertificationData.FailedDevices))
            audit.AppendFormat("\t{0}\t{1}\r\n", certs[6].PadRight(consoleMax), HardwareCertificationData.FailedDevices);

        audit.AppendLine("");

        audit.AppendLine(AcWin.ResxResource.GetString("HWTUNER_General"));
        // General Section Start
        List<string> general = new List<string>(
                new string[] {
                    AcWin.ResxResource.GetString("HWTUNER_General_AdaptiveDegradation"),
                    AcWin.ResxResource.GetString("HWTUNER_General_DiscardBackFaces"),
                    AcWin.ResxResource.GetString("HWTUNER_General_DynamicTessellation"),
                    AcWin.ResxResource.GetString("HWTUNER_General_GenerateVertexNormals"),
                    AcWin.ResxResource.GetString("HWTUNER_General_Handedness"),
                    AcWin.ResxResource.GetString("HWTUNER_General_MaxLODs"),
                    AcWin.ResxResource.GetString("HWTUNER_General_RedrawOnWindowExpose"),
                    AcWin.ResxResource.GetString("HWTUNER_General_SurfaceTessellationTolerance"),
                    AcWin.ResxResource.GetString("HWTUNER_General_Transparency") }
            );
        // Recomputed for the general section so its labels align independently of the
        // certification section.
        consoleMax = general.Max(x => x.Length);
        audit.AppendFormat("\t{0}\t{1}\r\n", general[0].PadRight(consoleMax), configuration.AdaptiveDegradation);
        audit.AppendFormat("\t{0}\t{1}\r\n", general[1].PadRight(consoleMax), configuration.DiscardBackFaces);
        audit.AppendFormat("\t{0}\t{1}\r\n", general[2].PadRight(consoleMax), configuration.DynamicTessellation);
        audit.AppendFormat("\t{0}\t{1}\r\n", general[3].PadRight(consoleMax), configuration.GenerateVertexNormals);
        audit.AppendFormat("\t{0}\t{1}\r\n", general[4].PadRight(consoleMax), configuration.Handedness);
        audit.AppendFormat("\t{0}\t{1}\r\n", general[5].PadRight(consoleMax), configuration.MaxLODs);
        audit.AppendFormat("\t{0}\t{1}\r\n", general[6].PadRight(consoleMax), configuration.RedrawOnWindowExpose);
        audit.AppendFormat("\t{0}\t{1}\r\n", general[7].PadRight(consoleMax), configuration.SurfaceTessellationTolerance);
        audit.AppendFormat("\t{0}\t{1}\r\n", general[8].PadRight(consoleMax), configuration.Transparency);
        // General Section End
        audit.AppendLine("");

        audit.AppendLine(AcWin.ResxResource.GetString("HWTUNER_System_Information"));
        // System Information Section Start
        ManagementObjectSearcher mng = new ManagementObjectSearcher();
        //NOTE: The query list needs to be manually corrected when new properties are added/removed using the System Information Provider CIM Studio.
        foreach (var query in new Dictionary<string, string[]>() 
        {
            { "Win32_ComputerSystem",       new string[]{"Model", "Manufacturer", "TotalPhysicalMemory", "NumberOfProcessors"} }, //Class and Properties (CIM_Class tool in CIM Studio)
            { "Win32_Processor",            new string[]{"Name", "Revision", "NumberOfCores", "NumberOfLogicalProcessors", "MaxClockSpeed"} },
            { "Win32_OperatingSystem",      new string[]{"Name", "Version", "ServicePackMajorVersion", "ServicePackMinorVersion", "Build", "OSLanguage", "TotalSwapSpaceSize", "TotalVirtualMemorySize"} },
            { "Win32_DiskDrive",            new string[]{"Name", "Model", "Size"} },
            { "Win32_DesktopMonitor",       new string[]{"Name", "MonitorType", "MonitorManufacturer", "ScreenWidth", "ScreenHeight"} },
            { "Win32_DisplayConfiguration", new string[]{"DeviceName", "DriverVersion", "DisplayFrequency", "PelsWidth", "PelsHeight" } },
            { "Win32_VideoController",      new string[]{"Name", "InstalledDisplayDrivers", "DriverVersion", "DriverDate", "VideoArchitecture", "VideoModeDescription", "AdapterDACType", "AdapterRAM", "ConfigManagerErrorCode", "CurrentHorizontalResolution", "CurrentVerticalResolution", "Status", "TimeOfLastReset" } },
            { "Win32_PageFile",             new string[]{"FileName", "FileSize"} }
        })
        {
            // Section label without the class prefix, e.g. "Win32_Processor" becomes "Processor".
            var sname = query.Key.Substring("Win32_".Length);
            mng.Query = new ObjectQuery(String.Format("select * from {0}", query.Key)); //Class (CIM_Class tool in CIM Studio)
            int count = 0;
            // Runs a WMI query for every instance of the class.
            ManagementObjectCollection data = mng.Get();
            if (data == null)
            {
                audit.Append("\t"); //fixed indent
                audit.AppendFormat(AcWin.ResxResource.GetString("HWTUNER_No_Information"), sname);
                audit.AppendLine("");
            }
            else
            {
                // One instance prints the bare section name; several print an index suffix from 0,
                // e.g. DiskDrive0, DiskDrive1.
                bool single = data.Count == 1;
                // Width for aligning this class's scalar property names.
                int maxLength = query.Value.Max(x => x.Length);
                foreach (ManagementObject mobject in data)
                {
                    audit.Append("\t"); //fixed indent
                    audit.AppendFormat("{0}{1}", sname, single ? "" : count.ToString()); //Idx starts at 0
                    audit.AppendLine("");
                    foreach (PropertyData property in mobject.Properties) //Baseboard/BIOS Information (Properties tool in CIM Studio)
                    {
                        // Only properties named in the query list are printed, in the order the
                        // WMI object returns them, not the order of the list.
                        if (query.Value.Contains(property.Name))
                        {
                            // Array values print the property name on its own line and each
                            // element on a further indented line.
                            if (property.IsArray)
                            {
                                audit.Append("\t\t"); //fixed indent
                                audit.AppendLine(property.Name);
                                if (property.Value != null)
                                {
                                    // The CIM type chooses the element type for the array cast;
                                    // types not listed print only the property name.
                                    switch (property.Type)
                                    {
                                        case CimType.String:    this.LogCIMDataArray<String>(audit, property.Value); break;
                                        case CimType.UInt8:     this.LogCIMDataArray<char>(audit, property.Value); break;
                                        case CimType.UInt16:    this.LogCIMDataArray<ushort>(audit, property.Value); break;
                                        case CimType.UInt32:    this.LogCIMDataArray<uint>(audit, property.Value); break;
                                        case CimType.UInt64:    this.LogCIMDataArray<ulong>(audit, property.Value); break;
                                        case CimType.SInt8:     this.LogCIMDataArray<char>(audit, property.Value); break;
                                        case CimType.SInt16:    this.LogCIMDataArray<short>(audit, property.Value); break;
                                        case CimType.SInt32:    this.LogCIMDataArray<int>(audit, property.Value); break;
                                        case CimType.SInt64:    this.LogCIMDataArray<long>(audit, property.Value); break;
                                        case CimType.Real32:    this.LogCIMDataArray<float>(audit, property.Value); break;
                                        case CimType.Real64:    this.LogCIMDataArray<double>(audit, property.Value); break;
                                    }
                                }
                                else
                                {
                                    // A null array value prints a localized no-data line in place
                                    // of elements.
                                    audit.AppendLine("\t\t\t" + AcWin.ResxResource.GetString("HWTUNER_No_Data"));
                                }
                            }
                            else
                            {
                                audit.Append("\t\t"); //fixed indent
                                // Scalar values print name and value on one line; a null value
                                // prints as empty text.
                                audit.AppendFormat("{0}\t{1}", property.Name.PadRight(maxLength), property.Value);
                                audit.AppendLine("");
                            }
                        }
                    }
                    audit.AppendLine("");
                    // Advances the suffix used for the next instance of the same class.
                    ++count;
                }
            }
        }
        // System Information Section End

        // Process Information Section Start
        Process process = Process.GetCurrentProcess();
        audit.AppendLine("");
        audit.AppendLine(AcWin.ResxResource.GetString("HWTUNER_Process_Information"));
        audit.AppendLine("\t" + AcWin.ResxResource.GetString("HWTUNER_Loaded_ARX"));
        //Modules are includes ARX modules(arx files), CRX modules(crx files) and others(ex:managed modules, vlisp etc.)
        foreach (ProcessModule module in process.Modules)
        {
            // Lists loaded modules whose lower-cased name contains ".arx" or ".crx".
            if (module.ModuleName.ToLower().Contains(".arx")
                || module.ModuleName.ToLower().Contains(".crx"))
            {
                audit.AppendFormat("\t\t{0}", module.ModuleName);
                audit.AppendLine("");
            }
        }
        // Process Information Section End
        audit.AppendLine("");

        // Effects Section Start
        audit.AppendLine(AcWin.ResxResource.GetString("HWTUNER_Effects"));
        // Column widths: the longest effect name and the longer of each paired status label, so
        // every row aligns; Max throws if EffectList is empty.
        int[] effectConsoleMax = new int[] {
            (EffectList.Max(x => x.EffectName.Length)),
            Math.Max(AcWin.ResxResource.GetString("HWTUNER_Supported").Length, AcWin.ResxResource.GetString("HWTUNER_Not_Supported").Length),
            Math.Max(AcWin.ResxResource.GetString("HWTUNER_On").Length, AcWin.ResxResource.GetString("HWTUNER_Off").Length),
            Math.Max(AcWin.ResxResource.GetString("HWTUNER_Shown_On_UI").Length, AcWin.ResxResource.GetString("HWTUNER_Not_Shown_On_UI").Length) };
        foreach (DialogEffectStatus effect in this.EffectList)
        {
            audit.Append("\t"); //fixed indent
            audit.Append(effect.EffectName.PadRight(effectConsoleMax[0]) + "\t");
            // Each row shows name, supported or not, and on or off, from the cached flags rather
            // than a fresh configuration read.
            audit.AppendLine((effect.Available ? AcWin.ResxResource.GetString("HWTUNER_Supported") : AcWin.ResxResource.GetString("HWTUNER_Not_Supported")).PadRight(effectConsoleMax[1]) + "\t" 
                + (effect.Enabled ? AcWin.ResxResource.GetString("HWTUNER_On") : AcWin.ResxResource.GetString("HWTUNER_Off")).PadRight(effectConsoleMax[2]));
        }
        // Effects Section End

        Process notepad;
        // Starts Notepad directly, not through the shell; if start fails the report is discarded.
        try
        {
            notepad = new Process();
            notepad.StartInfo.FileName = "notepad.exe";
            notepad.StartInfo.UseShellExecute = false;
            notepad.StartInfo.RedirectStandardInput = true;
            notepad.StartInfo.RedirectStandardOutput = true;
            notepad.Start();
        }
        catch
        {
            notepad = null;
        }
        if (notepad != null)
        {
            // Refresh reloads the process information so MainWindowHandle changes once the window
            // exists; the loop spins until then.
            while (notepad.MainWindowHandle == IntPtr.Zero)
            {
                notepad.Refresh();
            }
            // First child window of class "Edit" under Notepad's main window, which receives the
            // text.
            IntPtr child = FindWindowEx(notepad.MainWindowHandle, new IntPtr(0), "Edit", null);
            SendMessage(child, WM_SETTEXT, 0, audit.ToString());
        }
        // Dispose and flag reset run only after the report has been shown or discarded.
        configuration.Dispose();
        m_bIsGeneratingTunerLog = false;
    }

    /// <summary>
    /// Casts the boxed WMI array to T[] and writes each element on its own line at the deepest
    /// indent.
    /// </summary>
    void LogCIMDataArray<T>(StringBuilder log, object dataArray)
    {
        foreach (T entry in dataArray as T[])
        {
            log.Append("\t\t\t"); //fixed indent
            log.AppendLine(entry.ToString());
        }
    }

    /// <summary>
    /// Sends a message with a string argument; used only with WM_SETTEXT to fill Notepad's edit
    /// control.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("User32.DLL")]
    public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, String lParam );

    /// <summary>
    /// Finds a child window by class name, starting after the given child (zero means from the
    /// first).
    /// </summary>
    [System.Runtime.InteropServices.DllImport("User32.DLL")]
    public static extern IntPtr FindWindowEx(IntPtr hwnParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

    /// <summary>
    /// Returns false once the device index runs past the last adapter, which ends the enumeration
    /// loop in the tuner log.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("User32.DLL")]
    public static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);
    #endregion
    }
}
