/*
 * Converts between doubles and unit-formatted text for WPF bindings, and between a lower value, an
 * upper value and an integer count and the text of one step width. The multi-value back-conversion
 * and the validation read DefaultScheme2 and PC dynamically from
 * PointCloudColorMappingDlg._instance.DataContext.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Data;

namespace Autodesk.AutoCAD.Features.PointCloud.PointCloudColorMapping
{
  internal class UnitConverter : ValidationRule, IValueConverter, IMultiValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
        return null;
      return UnitUtils.DoubleToString((double) value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
        return null;
      try
      {
        // A parse failure is returned as a failed ValidationResult instead of being thrown.
        return UnitUtils.StringToDouble((string) value);
      }
      catch (Exception ex)
      {
        return new ValidationResult(false, ex);
      }
    }

    object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        // The step width is upper minus lower divided by the count; for example, 10, 40 and 6 give
        // 5. A failed cast or index yields an empty string.
        return UnitUtils.DoubleToString(((double) values[1] - (double) values[0]) / (double) (int) values[2]);
      }
      catch (Exception)
      {
        return string.Empty;
      }
    }

    object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      dynamic obj1 = PointCloudColorMappingDlg._instance.DataContext;
      dynamic obj2 = obj1.DefaultScheme2;
      dynamic obj3 = obj1.PC;
      if (obj2 != null && obj3 != null)
      {
        double num = UnitUtils.StringToDouble((string) value);
        // Rebuilds the three sources from one step: the lower value stays MinEle and the upper
        // value is MinEle plus step times Num. For example, MinEle 10, step 5 and Num 6 give 40.
        return new object[3]
        {
          obj3.MinEle,
          obj3.MinEle + num * obj2.Num,
          obj2.Num
        };
      }
      return null;
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      try
      {
        double num = UnitUtils.StringToDouble((string) value);
        // Only positive, finite steps can pass.
        if (num > 0.0 && !double.IsInfinity(num))
        {
          dynamic obj1 = PointCloudColorMappingDlg._instance.DataContext;
          dynamic obj2 = obj1.DefaultScheme2;
          dynamic obj3 = obj1.PC;
          // Rejects a step whose computed upper value would overflow to infinity.
          if (obj2 != null && obj3 != null && double.IsInfinity(obj3.MinEle + num * obj2.Num))
            return new ValidationResult(false, null);
          return new ValidationResult(true, null);
        }
        return new ValidationResult(false, null);
      }
      catch (Exception ex)
      {
        return new ValidationResult(false, ex);
      }
    }
  }
}
