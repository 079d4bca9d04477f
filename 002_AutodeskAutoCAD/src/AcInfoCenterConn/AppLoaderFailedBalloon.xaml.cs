using System.Windows.Controls;
using System.Windows;
using System.Diagnostics;

namespace Autodesk.AutoCAD.AcInfoCenterConn
{
    /// <summary>Interaction logic for AppLoaderFailed.xaml</summary>
    public partial class AppLoaderFailedBalloon : StackPanel
    {
        private string _logfile;
        /// <summary>Constructor, need to pass in a log file path</summary>
        public AppLoaderFailedBalloon(string logfile)
        {
            _logfile = logfile;
            InitializeComponent();
        }

        /// <summary>
        /// Opens the log file path passed to the constructor with its default program.
        /// </summary>
        private void OnClickHyperLink(object sender, RoutedEventArgs e)
        {
            Process.Start(_logfile);
        }
    }
}
