using Autodesk.AutoCAD.ViewModel.DocumentSwitch;
using Autodesk.AutoCAD.ViewModel.PointCloudManager;

namespace Autodesk.AutoCAD.ViewModel
{
    /// <summary>
    /// The view models the user-interface controls bind to, made on first use: the file tab data
    /// and the point cloud data of the host.
    /// </summary>
    public class DataSource
    {
        static DataSource mInstance;
        object mDocumentGallery;
        object mPointCloudItems;

        DataSource()
        {
        }

        public static DataSource Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new DataSource();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// The file tab data: every document window of the host.
        /// </summary>
        public object DocumentGallery
        {
            get
            {
                if (mDocumentGallery == null)
                {
                    mDocumentGallery = new FileTabsData();
                }
                return mDocumentGallery;
            }
        }

        /// <summary>
        /// The point clouds of the drawing, as the host's data binding lists them.
        /// </summary>
        public object PointCloudItems
        {
            get
            {
                if (mPointCloudItems == null)
                {
                    PointCloudsData data = new PointCloudsData();
                    data.DataItems = Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.Collections.PointCloudItems;
                    mPointCloudItems = data;
                }
                return mPointCloudItems;
            }
        }
    }
}
