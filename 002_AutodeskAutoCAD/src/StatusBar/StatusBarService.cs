/*
 * Provides the application status bar as a lazily built singleton, adds the built-in panes on
 * first access and refreshes pane visibility when the user profile changes or resets. Item
 * rectangles and message or progress updates are requests sent through static events: the caller
 * builds HandledEventArgs, any subscriber fills them in and sets Handled, and the caller returns
 * that flag. SetupStatusBarContainer hosts the WPF status bar container inside a native parent
 * window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.Windows;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.StatusBar
{
    static class StatusBarService
    {
        static AppStatusBar mApplicationStatusBar;

        /// <summary>
        /// Runs before first use of the class, so the profile handlers are attached before the
        /// status bar exists; they do nothing until it does.
        /// </summary>
        static StatusBarService()
        {
            AllowTrayItemAnimation = true;
            ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileChanged += UserConfigurationManager_CurrentProfileChanged;
            ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileReset += UserConfigurationManager_CurrentProfileChanged;
        }

        private static void UserConfigurationManager_CurrentProfileChanged(object sender, ApplicationServices.ProfileEventArgs e)
        {
            if (mApplicationStatusBar != null)
                mApplicationStatusBar.UpdatePanesVisibility();
        }

        /// <summary>
        /// Looks up an item by resource key; callers check the result for null.
        /// </summary>
        internal static T GetItem<T>(string key) where T: StatusBarItem
        {
            return RibbonContent.GetControlFromResource<T>(key);
        }

        public static StatusBar StatusBar
        {
            get
            {
                if (mApplicationStatusBar == null)
                {
                    // The field is assigned before anything else because AddAdditionalItems reads
                    // it, and a re-entrant read of StatusBar during the ready notification gets
                    // this instance instead of building a second one.
                    mApplicationStatusBar = new AppStatusBar();

                    AddAdditionalItems();

                    Internal.Utils.NotifyStatusBarServiceReady();

                    // Dividers are updated last, after the built-in items are in place.
                    mApplicationStatusBar.UpdateDividers();
                }
                return mApplicationStatusBar;
            }
        }

        static void AddAdditionalItems()
        {
            // Add required items
            mApplicationStatusBar.Panes.Add(new Divider());
            // The hardware acceleration pane is added only when the GRAPHICSCONFIG command is
            // enabled and its resource is found; it is put into its Init state after being added.
            if (Internal.SubSetting.IsCommandEnabled("GRAPHICSCONFIG"))
            {
                HardwareAccelerationPane hapane = GetItem<HardwareAccelerationPane>("AcSbHardwarePane");
                if (hapane != null)
                {
                    mApplicationStatusBar.Panes.Add(hapane);
                    hapane.GoToState("Init");
                }
            }

            // Add additional items
            Pane cleanScreenItem = GetItem<Pane>("AcSbCleanScreen");
            if (cleanScreenItem != null)
                mApplicationStatusBar.AdditionalItems.Add(cleanScreenItem);

            // Add necessary items
            Pane customPane = GetItem<Pane>("AcSbCustomization");
            if (customPane != null)
                mApplicationStatusBar.AdditionalItems.Add(customPane);
        }

        /// <summary>
        /// Requires StatusBar to have been read, since the field is null until then. Only the first
        /// pane with a matching key is removed, and the loop exits at once so it does not go on
        /// enumerating the changed collection.
        /// </summary>
        public static void RemoveAdditionalItem(string RegKey)
        {
            foreach (Pane pane in mApplicationStatusBar.AdditionalItems)
            {
                if (pane.RegistryKey == RegKey)
                {
                    mApplicationStatusBar.AdditionalItems.Remove(pane);
                    break;
                }
            }
        }

        public static void RemoveAdditionalItems()
        {
            mApplicationStatusBar.AdditionalItems.Clear();
        }

        /// <summary>
        /// Places the menu at the item's top-left corner offset by (-2, -1) when a subscriber
        /// supplies its rectangle; otherwise at the cursor.
        /// </summary>
        internal static void ShowContextMenu(MenuItem menuItem, StatusBarItem item, Point point)
        {
            Rect rect;
            if (item != null && GetItemRect(item, out rect))
            {
                point = rect.Location;
                point.Offset(-2, -1);
            }
            else
                point = Ribbon.Util.GetCursorPosition();
            ContextMenuHost.TrackPopupMenu(menuItem, point);
        }

        internal class NeedItemRectEventArgs : HandledEventArgs
        {
            public NeedItemRectEventArgs(StatusBarItem item)
            {
                this.Item = item;
            }
            public Rect Rect { get; set; }
            public StatusBarItem Item { get; private set; }
        }

        static EventHandler<NeedItemRectEventArgs> _NeedItemRect;
        internal static event EventHandler<NeedItemRectEventArgs> NeedItemRect
        {
            add { _NeedItemRect += value; }
            remove { _NeedItemRect -= value; }
        }

        /// <summary>
        /// Returns false with a default Rect when there is no subscriber or none marks the request
        /// handled.
        /// </summary>
        internal static bool GetItemRect(StatusBarItem item, out Rect rect)
        {
            NeedItemRectEventArgs e = new NeedItemRectEventArgs(item);
            if (_NeedItemRect != null)
                _NeedItemRect(null, e);
            rect = e.Rect;
            return e.Handled;
        }

        /// <summary>
        /// Minimum and Maximum are used with BeginProgress and Value with UpdateProgress; Message
        /// carries the text or the progress label.
        /// </summary>
        internal class UpdateMessageEventArgs : HandledEventArgs
        {
            public UpdateMessageType Type { get; set; }
            public string Message { get; set; }

            public double Minimum { get; set; }
            public double Maximum { get; set; }
            public double Value { get; set; }

            public UpdateMessageEventArgs() : base()
            {
            }
        }

        internal enum UpdateMessageType
        {
            SetMessage,
            BeginProgress,
            UpdateProgress
        }

        static EventHandler<UpdateMessageEventArgs> _UpdateMessage;
        internal static event EventHandler<UpdateMessageEventArgs> UpdateMessage
        {
            add { _UpdateMessage += value; }
            remove { _UpdateMessage -= value; }
        }

        /// <summary>
        /// True only if a subscriber marked the request handled; false when nobody listens.
        /// </summary>
        public static bool SetMessage(string message)
        {
            UpdateMessageEventArgs args = new UpdateMessageEventArgs()
            {
                Type = UpdateMessageType.SetMessage,
                Message = message
            };
            if (_UpdateMessage != null)
                _UpdateMessage(null, args);
            return args.Handled;
        }

        public static bool BeginProgress(string label, double min, double max)
        {
            UpdateMessageEventArgs args = new UpdateMessageEventArgs()
            {
                Type = UpdateMessageType.BeginProgress,
                Message = label,
                Minimum = min,
                Maximum = max
            };
            if (_UpdateMessage != null)
                _UpdateMessage(null, args);
            return args.Handled;
        }

        public static bool UpdateProgress(double value)
        {
            UpdateMessageEventArgs args = new UpdateMessageEventArgs()
            {
                Type = UpdateMessageType.UpdateProgress,
                Value = value
            };
            if (_UpdateMessage != null)
                _UpdateMessage(null, args);
            return args.Handled;
        }

        internal static bool AllowTrayItemAnimation { get; set; }

        const int WS_CHILD = 0x40000000;
        const int WS_VISIBLE = 0x10000000;

        /// <summary>
        /// Creates a visible child window of hWnd at (0, 0) with the given size and makes a new
        /// StatusBarContainer its root visual.
        /// </summary>
        internal static void SetupStatusBarContainer(IntPtr hWnd, int width, int height)
        {
            HwndSource hwndSource = new HwndSource(
                0, WS_CHILD | WS_VISIBLE,
                0, 0, 0,
                width, height,
                "StatusBar Host", hWnd);
            hwndSource.RootVisual = new StatusBarContainer();
        }
    }
}
