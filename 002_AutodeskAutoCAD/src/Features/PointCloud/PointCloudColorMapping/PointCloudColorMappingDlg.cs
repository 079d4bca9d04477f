using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Autodesk.AutoCAD.Features.PointCloud.PointCloudColorMapping
{
    /// <summary>
    /// The colour mapping dialog: the colour ramp of the scheme being edited. The open dialog is
    /// kept in _instance, where the value converters find the scheme and the point cloud.
    /// </summary>
    public class PointCloudColorMappingDlg : Window
    {
        internal static PointCloudColorMappingDlg _instance;

        public PointCloudColorMappingDlg(PointCloudMap map)
        {
            _instance = this;
            DataContext = map;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;

            ColorRamp ramp = new ColorRamp();
            ramp.Width = 60;
            ramp.Height = 300;
            ramp.SetBinding(ColorRamp.ColorsProperty, new Binding { Path = new PropertyPath("DefaultScheme2.(0)", Ramp.props[3]), Mode = BindingMode.TwoWay });
            ramp.SetBinding(ColorRamp.NumColorsProperty, new Binding { Path = new PropertyPath("DefaultScheme2.(0)", Ramp.props[1]) });
            ramp.SetBinding(ColorRamp.UserIsGradientProperty, new Binding { Path = new PropertyPath("DefaultScheme2.(0)", Ramp.props[2]) });
            Content = ramp;

            SourceInitialized += (sender, e) => this.HideMinimizeAndMaximizeButtons();
            Closed += (sender, e) => _instance = null;
        }
    }
}
