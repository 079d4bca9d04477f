// Stand-in for the ribbon/menu/tooltip control library: the application menu (its content, open
// and recent document lists, search and buttons) and its items.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Autodesk.Internal.Windows;

namespace Autodesk.Windows
{
    public enum DocumentView
    {
        Icons,
        SmallImages,
        LargeImages,
        ExtraLargeImages
    }

    public enum DocumentGroupBy
    {
        None,
        Date,
        FileType,
        AccessedDate
    }

    public enum DocumentListType
    {
        RecentDocuments,
        OpenDocuments
    }

    public class ApplicationMenuItem : RibbonMenuItem
    {
        public bool IsSplit { get; set; }
    }

    /// <summary>A document in the open or recent document list.</summary>
    public class DocumentItem : RibbonItem
    {
        public string FullName { get; set; }
        public bool IsPinned { get; set; }
        public ImageSource PreviewImage { get; set; }
        public DateTime LastAccessTime { get; set; }
        public DateTime LastWriteTime { get; set; }
        public ulong FileSize { get; set; }
        public string Version { get; set; }
        public string CurrentlyOpenBy { get; set; }
        public string LastSavedBy { get; set; }
    }

    public class MenuContent
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
        public RibbonItemCollection OpenDocuments { get; } = new RibbonItemCollection();
        public RibbonItemCollection RecentDocuments { get; } = new RibbonItemCollection();
    }

    public class ApplicationMenu
    {
        /// <summary>
        /// The stub never opens, so it never raises Opening, Closing or SubMenuOpening and IsOpen
        /// stays false. The library raises these events as the menu opens and closes.
        /// </summary>
        public event EventHandler<EventArgs> Opening;
        public event EventHandler<EventArgs> Closing;
        public event EventHandler<EventArgs> SubMenuOpening;

        public MenuContent MenuContent { get; set; } = new MenuContent();
        public bool IsOpen { get; private set; }
        public bool IsSearchEnabled { get; set; }
        public ICommand CommandHandler { get; set; }
        public RibbonButton ExitButton { get; } = new RibbonButton();
        public RibbonButton OptionsButton { get; } = new RibbonButton();
        public Collection<ISearchable> SearchableContents { get; } = new Collection<ISearchable>();
        public DataTemplate SearchResultItemTemplate { get; set; }
        public DocumentView DocumentView { get; set; }
        public DocumentGroupBy DocumentGroupBy { get; set; }
        public DocumentListType DocumentListType { get; set; }
    }

    /// <summary>The key of tooltip content in a XAML source.</summary>
    public class UriKey
    {
        public UriKey(Uri uri, string key)
        {
            Uri = uri;
            Key = key;
        }

        public Uri Uri { get; private set; }
        public string Key { get; private set; }
    }

    public class RibbonToolTip
    {
        public string Title { get; set; }
        public string Command { get; set; }
        public object Content { get; set; }
        public string Shortcut { get; set; }
        public object CustomContent { get; set; }
        public object ExpandedContent { get; set; }
        public bool IsHelpEnabled { get; set; }
        public Uri HelpSource { get; set; }
        public string HelpTopic { get; set; }
    }
}
