/*
 * This is the base view model of a file tab. Its dependency properties are what the tab template
 * binds to: read-only, modified, partial load, tooltip, the two thumbnail popups and the layout
 * previews. Plain properties are set by subclasses, and subclasses also supply the actions (close,
 * activate a layout, save). The tab width comes from the title and three of the flags. Dispose
 * only runs DoDispose, and the base DoDispose sets IsDisposed, so an override that skips base
 * leaves IsDisposed false.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.UserControls;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Features;

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    /// <summary>
    /// A file tab: the document window it shows and the state of the tab (file, read-only,
    /// modified, thumbnails). Its width in the strip, which decides whether it fits or goes to the
    /// overflow list, follows its title and state marks.
    /// </summary>
    internal abstract class WindowData : TabItemData, IDisposable
    {
        /// <summary>
        /// These are dependency properties owned by WindowData, so a bound control updates when a
        /// subclass sets them. Each flag starts false.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(WindowData), new PropertyMetadata(false));

        public static readonly DependencyProperty IsModifiedProperty = DependencyProperty.Register(
            "IsModified", typeof(bool), typeof(WindowData), new PropertyMetadata(false));

        public static readonly DependencyProperty IsDrawingPartiallyLoadedProperty = DependencyProperty.Register(
            "IsDrawingPartiallyLoaded", typeof(bool), typeof(WindowData), new PropertyMetadata(false));

        public static readonly DependencyProperty TooltipProperty = DependencyProperty.Register(
            "Tooltip", typeof(string), typeof(WindowData), new PropertyMetadata(null));

        public static readonly DependencyProperty IsTabThumbnailsOpenProperty = DependencyProperty.Register(
            "IsTabThumbnailsOpen", typeof(bool), typeof(WindowData), new PropertyMetadata(false));

        public static readonly DependencyProperty IsOverflowThumbnailsOpenProperty = DependencyProperty.Register(
            "IsOverflowThumbnailsOpen", typeof(bool), typeof(WindowData), new PropertyMetadata(false));

        /// <summary>
        /// The default is null, so ModelLayoutPreviews and CurrentLayoutPreview stay null until a
        /// subclass sets them, and any binding to them must allow null.
        /// </summary>
        public static readonly DependencyProperty ModelLayoutPreviewsProperty = DependencyProperty.Register(
            "ModelLayoutPreviews", typeof(ObservableCollection<ThumbnailPreview>), typeof(WindowData), new PropertyMetadata(null));

        public static readonly DependencyProperty CurrentLayoutPreviewProperty = DependencyProperty.Register(
            "CurrentLayoutPreview", typeof(ThumbnailPreview), typeof(WindowData), new PropertyMetadata(null));

        /// <summary>
        /// Made on the first read of CloseCommand and then reused, so every binding shares one
        /// command.
        /// </summary>
        ICommand mCloseCommand;

        public DocumentWindow DocWindow { get; protected set; }
        public bool FileExists { get; protected set; }
        public bool IsFileBased { get; protected set; }
        public bool HasTooltip { get; protected set; }
        public bool IsSaveAllowed { get; protected set; }
        public bool IsLoaded { get; protected set; }
        public bool IsDisposed { get; private set; }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            protected set { SetValue(IsReadOnlyProperty, value); }
        }

        public bool IsModified
        {
            get { return (bool)GetValue(IsModifiedProperty); }
            // Unlike the other state flags, IsModified can be set from outside the class.
            set { SetValue(IsModifiedProperty, value); }
        }

        public bool IsDrawingPartiallyLoaded
        {
            get { return (bool)GetValue(IsDrawingPartiallyLoadedProperty); }
            protected set { SetValue(IsDrawingPartiallyLoadedProperty, value); }
        }

        public string Tooltip
        {
            get { return (string)GetValue(TooltipProperty); }
            protected set { SetValue(TooltipProperty, value); }
        }

        public bool IsTabThumbnailsOpen
        {
            get { return (bool)GetValue(IsTabThumbnailsOpenProperty); }
            protected set { SetValue(IsTabThumbnailsOpenProperty, value); }
        }

        public bool IsOverflowThumbnailsOpen
        {
            get { return (bool)GetValue(IsOverflowThumbnailsOpenProperty); }
            protected set { SetValue(IsOverflowThumbnailsOpenProperty, value); }
        }

        public ObservableCollection<ThumbnailPreview> ModelLayoutPreviews
        {
            get { return (ObservableCollection<ThumbnailPreview>)GetValue(ModelLayoutPreviewsProperty); }
            protected set { SetValue(ModelLayoutPreviewsProperty, value); }
        }

        public ThumbnailPreview CurrentLayoutPreview
        {
            get { return (ThumbnailPreview)GetValue(CurrentLayoutPreviewProperty); }
            protected set { SetValue(CurrentLayoutPreviewProperty, value); }
        }

        public abstract bool HasThumbnail { get; }

        public ICommand CloseCommand
        {
            get
            {
                if (mCloseCommand == null)
                    mCloseCommand = Util.CreateDelegateCommand(Close);
                return mCloseCommand;
            }
        }

        public override double GetTabItemWidth()
        {
            // Only the title, partial load, read-only and modified state change the width. The
            // tooltip and thumbnail state do not.
            return DocumentSwitchControl.GetTabItemWidth(Title, IsDrawingPartiallyLoaded, IsReadOnly, IsModified);
        }

        public abstract void Close();
        /// <summary>
        /// The layout name picks which layout of the document to show. The parameterless Activate
        /// below only brings the window forward.
        /// </summary>
        public abstract bool Activate(string layoutName, bool quickSwitch);
        public abstract bool IsActive(string layoutName);

        /// <summary>
        /// These actions do nothing here, and a subclass overrides the ones its kind of tab
        /// supports.
        /// </summary>
        public virtual void CloseThumbnails(bool bActivate = false)
        {
        }

        public virtual void Save()
        {
        }

        public virtual void SaveAs()
        {
        }

        public virtual void CopyFullPath()
        {
        }

        public virtual void OpenFileLocation()
        {
        }

        /// <summary>
        /// Brings the window to the front.
        /// </summary>
        public bool Activate()
        {
            // This returns false for a tab that has no document window.
            if (DocWindow == null)
            {
                return false;
            }
            DocWindow.Activate();
            return true;
        }

        public bool IsActive()
        {
            // A tab without a window is never active.
            return DocWindow != null &&
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.ActiveDocumentWindow == DocWindow;
        }

        public void Dispose()
        {
            // Dispose itself is not virtual. Subclasses add their cleanup by overriding DoDispose.
            DoDispose();
        }

        protected virtual void DoDispose()
        {
            IsDisposed = true;
        }
    }
}
