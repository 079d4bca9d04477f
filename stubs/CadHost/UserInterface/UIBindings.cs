// Stand-in for the CAD host: the data bindings it offers to user-interface markup (the current
// selection, named object lists, system variables and running commands). The console has no
// pick-first selection, so the selection stays empty unless a caller fills it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Windows.Data
{
    /// <summary>An object of the drawing as a binding sees it: its id and its properties.</summary>
    public interface IDataItem : ICustomTypeDescriptor
    {
        ObjectId ObjectId { get; }
    }

    /// <summary>An entry of a named object list (a layer, a style, a colour scheme).</summary>
    public interface INamedValue
    {
        string Name { get; }
    }

    public class NotifyCollectionItemsChangedEventArgs : EventArgs
    {
        public NotifyCollectionItemsChangedEventArgs(IList items)
        {
            Items = items;
        }

        /// <summary>The items whose properties changed.</summary>
        public IList Items { get; private set; }
    }

    /// <summary>
    /// Objects of the drawing as bindings see them (the selection, the point clouds);
    /// IsContinuing keeps a selection through the next command. ItemsChanged tells that
    /// properties of items changed.
    /// </summary>
    public class DataItemCollection : ObservableCollection<ICustomTypeDescriptor>
    {
        public event EventHandler<NotifyCollectionItemsChangedEventArgs> ItemsChanged;

        public bool IsContinuing { get; set; }

        internal void OnItemsChanged(IList items)
        {
            if (ItemsChanged != null)
                ItemsChanged(this, new NotifyCollectionItemsChangedEventArgs(items));
        }

        /// <summary>True when every selected object is of one of the given types (by class or DXF name).</summary>
        public bool ContainsOnly(string[] typeNames)
        {
            foreach (IDataItem item in this)
            {
                DBObject obj = item.ObjectId.Target;
                if (obj == null)
                    return false;
                bool match = false;
                foreach (string name in typeNames)
                {
                    if (string.Equals(obj.GetType().Name, name, StringComparison.OrdinalIgnoreCase))
                        match = true;
                }
                if (!match)
                    return false;
            }
            return true;
        }
    }

    public class NamedObjectCollection : ObservableCollection<INamedValue>
    {
    }

    public class DataCollections
    {
        public DataItemCollection Selection { get; } = new DataItemCollection();

        /// <summary>The point clouds of the drawing; the in-memory drawing holds none.</summary>
        public DataItemCollection PointCloudItems { get; } = new DataItemCollection();
        public object PointCloudColorSchemes { get; } = new NamedObjectCollection();
        public object PointCloudClassificationSchemes { get; } = new NamedObjectCollection();
    }

    /// <summary>A system variable as a binding sees it.</summary>
    public class SystemVariable
    {
        readonly string name;

        internal SystemVariable(string name)
        {
            this.name = name;
        }

        public object Value
        {
            get { return Application.GetSystemVariable(name); }
            set { Application.SetSystemVariable(name, value); }
        }
    }

    /// <summary>The system variables by name; a change of any variable is reported by its name.</summary>
    public class SystemVariableCollection : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        internal SystemVariableCollection()
        {
            Application.SystemVariableChanged += (sender, e) =>
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(e.Name));
            };
        }

        /// <summary>Null for a variable the host does not have.</summary>
        public SystemVariable this[string name]
        {
            get { return Application.GetSystemVariable(name) == null ? null : new SystemVariable(name); }
        }
    }

    public class ActiveCommandCollection
    {
        /// <summary>The names of the running commands, joined by spaces; empty when none runs.</summary>
        public string AllCommands
        {
            get { return string.Join(" ", CadHost.Host.CommandStack.ConvertAll(f => f.Name)); }
        }
    }

    public class UIBindings
    {
        internal UIBindings()
        {
        }

        public DataCollections Collections { get; } = new DataCollections();
        public SystemVariableCollection SystemVariables { get; } = new SystemVariableCollection();
        public ActiveCommandCollection ActiveCommands { get; } = new ActiveCommandCollection();
    }

    /// <summary>A command that a binding runs; the preview runs a copy without focus.</summary>
    public class Command : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public Command(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public bool IsFocusAble { get; set; }
        public bool Synchronous { get; set; }

        public Command Clone()
        {
            return (Command)MemberwiseClone();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>Sends the command's name to the command line.</summary>
        public void Execute(object parameter)
        {
            CadHost.Host.Send(Name + "\n");
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static partial class Application
    {
        static Windows.Data.UIBindings uiBindings;

        public static Windows.Data.UIBindings UIBindings
        {
            get
            {
                if (uiBindings == null)
                    uiBindings = new Windows.Data.UIBindings();
                return uiBindings;
            }
        }
    }
}
