/*
 * Two-argument constructor for a WPF StackPanel balloon that shows a message and opens a readme
 * when its hyperlink is clicked. The message is held in the TextMessage dependency property, so
 * XAML bindings can use it, and the readme path is kept privately for the click handler.
 */
using System.Windows.Controls;
using System.Windows;
using System.Diagnostics;

namespace Autodesk.AutoCAD.AcInfoCenterConn
{
    /// <summary>
    /// Interaction logic for AppLoaderLoaded.xaml
    /// </summary>
    public partial class AppLoaderLoadedBalloon : StackPanel
    {
        /// <summary>
        /// Registered with a default of string.Empty, so TextMessage reads as empty rather than
        /// null until a message is assigned.
        /// </summary>
        public static readonly DependencyProperty TextMessageProperty =
            DependencyProperty.Register("TextMessage", typeof(string), typeof(AppLoaderLoadedBalloon), new PropertyMetadata(string.Empty));
        private string _readme;

        /// <summary>Constructor, need to pass in a readme doc path</summary>
        public AppLoaderLoadedBalloon(string readme, string message)
        {
            _readme = readme;
            TextMessage = message;
            InitializeComponent();
        }

        public string TextMessage
        {
            get { return (string)GetValue(TextMessageProperty); }
            set { SetValue(TextMessageProperty, value); }
        }

        private void OnClickHyperLink(object sender, RoutedEventArgs e)
        {
            Process.Start(_readme);
        }
    }
}
