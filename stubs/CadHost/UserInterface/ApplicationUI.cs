// Stand-in for the CAD host: what its application offers a user-interface layer (profiles and
// their settings, recent documents, document windows, help, modal windows, idle and modal events).
// The console draws no window: modal and modeless WPF windows are shown as WPF shows them, help
// requests are printed, and the events that come from the host's main window are never raised.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class ProfileEventArgs : EventArgs
    {
        public ProfileEventArgs(string profileName)
        {
            ProfileName = profileName;
        }

        public string ProfileName { get; private set; }
    }

    public delegate void ProfileEventHandler(object sender, ProfileEventArgs e);

    /// <summary>A section of the host's settings: named properties and named subsections.</summary>
    public interface IConfigurationSection
    {
        IConfigurationSection OpenSubsection(string name);
        object ReadProperty(string name, object defaultValue);
    }

    class ConfigurationSection : IConfigurationSection
    {
        readonly Dictionary<string, ConfigurationSection> subsections = new Dictionary<string, ConfigurationSection>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public IConfigurationSection OpenSubsection(string name)
        {
            ConfigurationSection section;
            if (!subsections.TryGetValue(name, out section))
                subsections[name] = section = new ConfigurationSection();
            return section;
        }

        public object ReadProperty(string name, object defaultValue)
        {
            object value;
            return properties.TryGetValue(name, out value) ? value : defaultValue;
        }
    }

    /// <summary>The host's profiles: one current profile and the settings common to all.</summary>
    public class UserConfigurationManager
    {
        readonly ConfigurationSection currentProfile = new ConfigurationSection();
        readonly ConfigurationSection globalSection = new ConfigurationSection();

        public event ProfileEventHandler CurrentProfileChanging;
        public event ProfileEventHandler CurrentProfileChanged;
        public event ProfileEventHandler CurrentProfileSaving;
        public event ProfileEventHandler CurrentProfileReset;

        public IConfigurationSection OpenCurrentProfile()
        {
            return currentProfile;
        }

        public IConfigurationSection OpenGlobalSection()
        {
            return globalSection;
        }
    }

    public class RecentDocument
    {
        internal RecentDocument(string path)
        {
            Path = path;
            LastOpenedTime = DateTime.Now;
        }

        public string Path { get; private set; }
        public bool IsPinned { get; set; }
        public DateTime LastOpenedTime { get; private set; }
        public System.Windows.Media.Imaging.BitmapSource Preview { get { return null; } }
        public string Version { get { return null; } }
        public string CurrentlyOpenBy { get { return null; } }
        public string LastSavedBy { get { return null; } }
    }

    /// <summary>The drawings opened in this session that have a file, most recent first.</summary>
    public class RecentDocumentCollection : IEnumerable<RecentDocument>
    {
        readonly List<RecentDocument> documents = new List<RecentDocument>();

        public bool UsePinnedItems { get; set; }

        internal void Update()
        {
            foreach (Document doc in Application.DocumentManager)
            {
                string file = doc.Database.Filename;
                if (!string.IsNullOrEmpty(file) && File.Exists(file) && !documents.Exists(d => d.Path == file))
                    documents.Insert(0, new RecentDocument(file));
            }
        }

        public IEnumerator<RecentDocument> GetEnumerator()
        {
            return documents.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class DocumentWindowActivatedEventArgs : EventArgs
    {
        public DocumentWindowActivatedEventArgs(DocumentWindow window)
        {
            DocumentWindow = window;
        }

        public DocumentWindow DocumentWindow { get; private set; }
    }

    public delegate void DocumentWindowActivatedEventHandler(object sender, DocumentWindowActivatedEventArgs e);

    /// <summary>
    /// The document windows of the frame, one drawing window for each open document, in their
    /// order on the frame. The window of the active document is the active window.
    /// </summary>
    public class DocumentWindowCollection : IEnumerable, INotifyCollectionChanged
    {
        readonly List<DocumentWindow> windows = new List<DocumentWindow>();

        public event DocumentWindowActivatedEventHandler DocumentWindowActivated;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count
        {
            get { return Windows.Count; }
        }

        public DocumentWindow ActiveDocumentWindow
        {
            get
            {
                Document active = Application.DocumentManager.MdiActiveDocument;
                return Windows.Find(w => w.Document == active);
            }
        }

        /// <summary>The windows, brought in line with the open documents first.</summary>
        List<DocumentWindow> Windows
        {
            get
            {
                foreach (Document doc in Application.DocumentManager)
                {
                    if (!windows.Exists(w => w.Document == doc))
                    {
                        DocumentWindow window = new DrawingDocumentWindow(doc);
                        windows.Add(window);
                        if (CollectionChanged != null)
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, window, windows.Count - 1));
                    }
                }
                return windows;
            }
        }

        /// <summary>Moves a window to another place on the frame.</summary>
        public void MoveDocumentWindow(DocumentWindow window, int index)
        {
            int oldIndex = Windows.IndexOf(window);
            if (oldIndex < 0 || index < 0 || index >= windows.Count || index == oldIndex)
                return;
            windows.RemoveAt(oldIndex);
            windows.Insert(index, window);
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, window, index, oldIndex));
        }

        internal void Activate(DocumentWindow window)
        {
            Document doc = window.Document as Document;
            if (doc != null)
                Application.DocumentManager.MdiActiveDocument = doc;
            if (DocumentWindowActivated != null)
                DocumentWindowActivated(this, new DocumentWindowActivatedEventArgs(window));
        }

        public IEnumerator GetEnumerator()
        {
            return Windows.ToList().GetEnumerator();
        }
    }

    public class PreTranslateMessageEventArgs : EventArgs
    {
        public PreTranslateMessageEventArgs(System.Windows.Interop.MSG message)
        {
            Message = message;
        }

        public System.Windows.Interop.MSG Message { get; private set; }
    }

    public delegate void PreTranslateMessageEventHandler(object sender, PreTranslateMessageEventArgs e);

    public static partial class Application
    {
        static UserConfigurationManager userConfigurationManager;
        static RecentDocumentCollection recentDocuments;
        static DocumentWindowCollection documentWindows;
        static Window mainWindow;

        public static event EventHandler Idle;
        public static event EventHandler EnterModal;
        public static event EventHandler LeaveModal;
        public static event EventHandler BeginQuit;
        public static event EventHandler BeginCustomizationMode;
        public static event EventHandler EndCustomizationMode;
        public static event PreTranslateMessageEventHandler PreTranslateMessage;

        public static UserConfigurationManager UserConfigurationManager
        {
            get
            {
                if (userConfigurationManager == null)
                    userConfigurationManager = new UserConfigurationManager();
                return userConfigurationManager;
            }
        }

        public static RecentDocumentCollection RecentDocuments
        {
            get
            {
                if (recentDocuments == null)
                    recentDocuments = new RecentDocumentCollection();
                recentDocuments.Update();
                return recentDocuments;
            }
        }

        public static DocumentWindowCollection DocumentWindowCollection
        {
            get
            {
                if (documentWindows == null)
                    documentWindows = new DocumentWindowCollection();
                return documentWindows;
            }
        }

        /// <summary>The host's main frame window (the console has none: a window with no handle).</summary>
        public static Window MainWindow
        {
            get { return NonInPlaceMainWindow; }
        }

        /// <summary>A size in device-independent units as pixels (one unit is one pixel at 96 dpi).</summary>
        public static System.Drawing.Size ToSystemDrawingSize(System.Windows.Size size)
        {
            return new System.Drawing.Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
        }


        public static Window NonInPlaceMainWindow
        {
            get
            {
                if (mainWindow == null)
                    mainWindow = new Window();
                return mainWindow;
            }
        }

        /// <summary>The customization editor is not part of the stand-in, so it is never open.</summary>
        public static bool IsInCustomizationMode
        {
            get { return false; }
        }

        /// <summary>The stand-in has no online services.</summary>
        public static bool IsConnectEnabled()
        {
            return false;
        }

        /// <summary>Help shown by a plug-in of its own; none is registered, so the host shows it.</summary>
        public static bool InvokeHelpForExternal(string topic)
        {
            return false;
        }

        /// <summary>Prints the help topic that the host would show.</summary>
        public static void InvokeHelp(string source, string topic)
        {
            Console.WriteLine("Help: " + (string.IsNullOrEmpty(source) ? "" : source + " ") + topic);
        }

        public static object TryGetSystemVariable(string name)
        {
            return GetSystemVariable(name);
        }

        /// <summary>Shows a WPF window as a modal dialog, between the EnterModal and LeaveModal events.</summary>
        public static bool? ShowModalWindow(System.Windows.Window window)
        {
            if (EnterModal != null)
                EnterModal(null, EventArgs.Empty);
            try
            {
                return window.ShowDialog();
            }
            finally
            {
                if (LeaveModal != null)
                    LeaveModal(null, EventArgs.Empty);
            }
        }

        public static void ShowModelessWindow(System.Windows.Window window)
        {
            window.Show();
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static partial class Application
    {
        public static event EventHandler Idle
        {
            add { ApplicationServices.Application.Idle += value; }
            remove { ApplicationServices.Application.Idle -= value; }
        }

        public static event EventHandler BeginQuit
        {
            add { ApplicationServices.Application.BeginQuit += value; }
            remove { ApplicationServices.Application.BeginQuit -= value; }
        }

        public static UserConfigurationManager UserConfigurationManager
        {
            get { return ApplicationServices.Application.UserConfigurationManager; }
        }

        public static Window MainWindow
        {
            get { return ApplicationServices.Application.MainWindow; }
        }

        public static event EventHandler EnterModal
        {
            add { ApplicationServices.Application.EnterModal += value; }
            remove { ApplicationServices.Application.EnterModal -= value; }
        }

        public static event EventHandler LeaveModal
        {
            add { ApplicationServices.Application.LeaveModal += value; }
            remove { ApplicationServices.Application.LeaveModal -= value; }
        }

        public static RecentDocumentCollection RecentDocuments
        {
            get { return ApplicationServices.Application.RecentDocuments; }
        }

        public static object TryGetSystemVariable(string name)
        {
            return ApplicationServices.Application.TryGetSystemVariable(name);
        }

        public static bool? ShowModalWindow(System.Windows.Window window)
        {
            return ApplicationServices.Application.ShowModalWindow(window);
        }

        public static void ShowModelessWindow(System.Windows.Window window)
        {
            ApplicationServices.Application.ShowModelessWindow(window);
        }
    }
}

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>A window of the host, known by its handle.</summary>
    public class Window
    {
        public enum State
        {
            Normal,
            Minimized,
            Maximized
        }

        public IntPtr Handle { get; internal set; }

        /// <summary>The console draws no frame: the window keeps the place, size and state it is given.</summary>
        public System.Windows.Point DeviceIndependentLocation { get; set; }
        public System.Windows.Size DeviceIndependentSize { get; set; }
        public State WindowState { get; set; }
    }

    /// <summary>A window of the host's frame that shows a document.</summary>
    public class DocumentWindow
    {
        internal DocumentWindow(object document, string title)
        {
            Document = document;
            Title = title;
        }

        public event EventHandler DocumentWindowLoaded;

        /// <summary>The document shown; a drawing window's document is there from the start.</summary>
        public object Document { get; private set; }
        public string Title { get; internal set; }

        public bool CanClose
        {
            get { return true; }
        }

        public void Activate()
        {
            ApplicationServices.Application.DocumentWindowCollection.Activate(this);
        }

        /// <summary>Closes the document with the host's CLOSE command.</summary>
        public void Close()
        {
            Activate();
            CadHost.Host.Send("_CLOSE\n");
        }
    }

    public class DrawingDocumentWindow : DocumentWindow
    {
        internal DrawingDocumentWindow(ApplicationServices.Document document)
            : base(document, Path.GetFileName(document.Name))
        {
        }
    }
}
