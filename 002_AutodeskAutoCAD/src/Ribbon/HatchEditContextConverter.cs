/*
 * Turns four bound hatch-editing inputs into a descriptor of flags: whether a hatch is being
 * created, how many objects are selected, and whether the hatches are all, or none, of the
 * pattern, user-defined, solid or gradient kinds. During creation one hatch is classified from the
 * bound type and name; otherwise CheckTypes counts the kinds over the current selection. Each
 * kind's count is then compared with the total to set the flags, and ConvertBack is unsupported.
 */
using System;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Data;
using ResXResource = Autodesk.AutoCAD.Windows.ResxResource;
using AutodeskApplication = Autodesk.AutoCAD.ApplicationServices.Application;

using System.ComponentModel;
using System.Collections;
using System.Windows.Automation.Peers;
using System.Windows.Data;

namespace Autodesk.AutoCAD.Ribbon
{
    /// <summary>
    /// Plain bag of flags. Every flag stays false unless Convert sets it, so a context with no
    /// hatches leaves all type flags false.
    /// </summary>
    class HatchEditContextDescriptor
    {
        public bool DuringCreation { get; set; }
        public bool SingleSelection { get; set; }
        public bool MultipleSelection { get; set; }
        public bool NotMultipleSelection { get; set; }
        public bool SingleType { get; set; }
        public bool VariousType { get; set; }
        public bool AllPattern { get; set; }
        public bool AllUserDefined { get; set; }
        public bool AllSolid { get; set; }
        public bool AllGradient { get; set; }
        public bool NoSolid { get; set; }
        public bool NoUserDefined { get; set; }
        public bool NoGradient { get; set; }
    }


    class HatchEditContextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            HatchEditContextDescriptor result = new HatchEditContextDescriptor();

            // The values must be, in order, a short creation state where 1 means creating, a short
            // pattern type, a string pattern name and an int selection count. The unboxing casts
            // throw if a value is boxed as another type.
            bool duringCreation = ((short)values[0] == 1);
            short patternType = (short)values[1];
            string patternName = (string)values[2];
            int selectionCount = (int)values[3];

            result.DuringCreation = duringCreation;
            // Outside creation, a count of 0 or 1 counts as a single selection; during creation
            // both selection flags are false, so NotMultipleSelection is true.
            result.SingleSelection = !duringCreation && !(selectionCount > 1);
            result.MultipleSelection = !duringCreation && selectionCount > 1;
            result.NotMultipleSelection = !result.MultipleSelection;

            //Make an initial guess at the types involved
            int count = 0;
            int pattern = 0;
            int user = 0;
            int solid = 0;
            int gradient = 0;
            if (duringCreation)
            {
                PatPatternCategory category = HatchPatterns.ValidPatternName(patternName);
                count = 1;
                // Pattern type 1 is checked first, so it marks the hatch as gradient whatever
                // category its name falls in.
                if (patternType == 1)
                {
                    gradient = 1;
                }
                else if (category == PatPatternCategory.SolidFill)
                {
                    solid = 1;
                }
                else if (category == PatPatternCategory.CustomDefined)
                {
                    user = 1;
                }
                else
                {
                    pattern = 1;
                }
            }
            else
            {
                try
                {
                    // Any exception is swallowed. Because count and the counters are passed by
                    // ref, whatever values they had reached stand.
                    CheckTypes(result, ref count, ref pattern, ref user, ref solid, ref gradient);
                }
                catch (Exception)
                {
                    // hatch selected is erased.  ignore this; 
                }
            }

            // With nothing to judge, the descriptor returns with every type flag false, so
            // SingleType and VariousType are both false.
            if (count == 0)
            {
                return result;
            }

            // Example: three selected hatches, two SOLID and one gradient, give count 3, solid 2
            // and gradient 1. No All flag holds, NoUserDefined is true, NoSolid and NoGradient are
            // false, and VariousType is true.
            result.AllPattern = (pattern == count);
            result.AllUserDefined = (user == count);
            result.AllSolid = (solid == count);
            result.AllGradient = (gradient == count);

            result.NoUserDefined = (user == 0);
            result.NoSolid = (solid == 0);
            result.NoGradient = (gradient == 0);

            result.SingleType = result.AllPattern || result.AllUserDefined || result.AllSolid || result.AllGradient;
            result.VariousType = !result.SingleType;

            return result;
        }

        private void CheckTypes(HatchEditContextDescriptor desc, ref int count, ref int pattern, ref int user, ref int solid, ref int gradient)
        {
            // count is the full selection size. If the selection holds anything but hatches, it is
            // reset to 0 so no type flags are set.
            count = AutodeskApplication.UIBindings.Collections.Selection.Count;
            if (count == 0)
            {
                return;
            }

            if (!AutodeskApplication.UIBindings.Collections.Selection.ContainsOnly(new string[] { "Hatch" }))
            {
                count = 0;
                return;
            }

            //Update the convenience properties
            PropertyDescriptor patternDesc = null;
            PropertyDescriptor gradientDesc = null;
            foreach (ICustomTypeDescriptor ictd in AutodeskApplication.UIBindings.Collections.Selection as IEnumerable)
            {
                PropertyDescriptorCollection pdc = ictd.GetProperties();

                //Update the pattern values
                patternDesc = pdc.Find("PatternName", false);
                // Returning early leaves the counters short of count, so the All flags come out
                // false for this selection.
                if (patternDesc == null)
                {
                    return;
                }

                //Update the gradient values
                gradientDesc = pdc.Find("IsGradient", false);
                if (gradientDesc == null)
                {
                    return;
                }
                bool isGradient = (bool)gradientDesc.GetValue(ictd);

                // if changed by gradientviewer, patternname may not been changed
                if (isGradient)
                {
                    gradient++;
                }
                else
                {
                    string pname = patternDesc.GetValue(ictd) as string;
                    // Names are matched exactly and case-sensitively; any name other than SOLID or
                    // _USER counts as a predefined pattern.
                    switch (pname)
                    {
                        case "SOLID":
                            solid++;
                            break;
                        case "_USER":
                            user++;
                            break;
                        default:
                            pattern++;
                            break;
                    }
                }
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
