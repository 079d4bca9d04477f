// Stand-in for the ribbon/menu/tooltip control library: the ribbon item model (items, buttons,
// lists, rows, separators and their collections). Items only hold their state; nothing is drawn.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Autodesk.Windows
{
    public class RibbonItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// In this stub, setting these properties raises no PropertyChanged. The library's ribbon
        /// items notify bindings when their properties change.
        /// </summary>
        public string Id { get; set; }
        public string UID { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
        public string KeyTip { get; set; }
        public object Tag { get; set; }
        public object ToolTip { get; set; }
        public bool IsToolTipEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
        public BindingBase ImageBinding { get; set; }
        public Uri HelpSource { get; set; }
        public string HelpTopic { get; set; }

        /// <summary>A copy of the item with the same property values.</summary>
        public virtual RibbonItem Clone()
        {
            return (RibbonItem)MemberwiseClone();
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class RibbonItemCollection : ObservableCollection<RibbonItem>
    {
    }

    public class RibbonCommandItem : RibbonItem
    {
        public ICommand CommandHandler { get; set; }
        public object CommandParameter { get; set; }
        public BindingBase CommandHandlerBinding { get; set; }
    }

    public class RibbonButton : RibbonCommandItem
    {
    }

    public class RibbonToggleButton : RibbonButton
    {
        public BindingBase IsCheckedBinding { get; set; }
    }

    public class RibbonListButton : RibbonButton
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
        public RibbonItem Current { get; set; }
    }

    public class RibbonSplitButton : RibbonListButton
    {
    }

    public class RibbonMenuItem : RibbonCommandItem
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
        public bool HasItems { get { return Items.Count > 0; } }
    }

    public class RibbonSeparator : RibbonItem
    {
    }

    public class RibbonPanelBreak : RibbonItem
    {
    }

    public class RibbonRowPanel : RibbonItem
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class RibbonList : RibbonItem
    {
    }

    public class RibbonCombo : RibbonList
    {
        public RibbonItemCollection MenuItems { get; } = new RibbonItemCollection();
    }

    public class RibbonGallery : RibbonCombo
    {
    }
}
