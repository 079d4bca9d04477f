using System;
using System.ComponentModel;

namespace Autodesk.AutoCAD.ViewModel.PointCloudManager
{
    /// <summary>
    /// The kind of a row of the point cloud manager. Root, Legacy and Unknown come first: they
    /// are the rows without a parent, and IsRoot takes every value up to 2 as a root. The tree
    /// below a root is PointCloudDefinition (with ScanGroup rows), PointCloudReactor (with
    /// ScanStation rows) and Section; Project, Scan, Region, RegionGroup, Unassigned and
    /// Vectorize are the scan project rows that the menus and icons tell apart.
    /// </summary>
    public enum PointCloudItemType
    {
        Root = 0,
        Legacy = 1,
        Unknown = 2,
        PointCloudDefinition,
        PointCloudReactor,
        ScanGroup,
        ScanStation,
        Section,
        Project,
        Scan,
        Region,
        RegionGroup,
        Unassigned,
        Vectorize
    }

    /// <summary>
    /// The two halves of the entity name of the point cloud a row belongs to.
    /// </summary>
    public struct PCAdsName
    {
        public long name1;
        public long name2;
    }

    /// <summary>
    /// A row of the point cloud manager: a point cloud, one of its scans or regions, as the host
    /// lists it. Visibility reports every assignment, so parent rows refresh their derived state.
    /// </summary>
    public class PointCloudItem : INotifyPropertyChanged
    {
        string mName;
        string mProjectName;
        bool mVisibility;

        public event PropertyChangedEventHandler PropertyChanged;

        public PointCloudItemType CategoryId { get; set; }
        public int ItemId { get; set; }
        public Guid Guid { get; set; }
        public object CurrentAdsName { get; set; }

        public string Name
        {
            get { return mName; }
            set
            {
                mName = value;
                OnPropertyChanged("Name");
            }
        }

        public string ProjectName
        {
            get { return mProjectName; }
            set
            {
                mProjectName = value;
                OnPropertyChanged("ProjectName");
            }
        }

        public bool Visibility
        {
            get { return mVisibility; }
            set
            {
                mVisibility = value;
                OnPropertyChanged("Visibility");
            }
        }

        void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
