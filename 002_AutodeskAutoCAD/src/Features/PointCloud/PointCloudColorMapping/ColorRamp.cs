/*
 * Draws a vertical colour legend in a WPF grid and lets the user edit its colours. The Colors
 * array is the main input: setting it rebuilds RangeList, gives each entry an equal slice of
 * MinRangeValue..MaxRangeValue with entry 0 at the top holding the highest values, and redraws.
 * Clicks and context-menu commands never edit the list directly; they build a new array and assign
 * Colors, so every edit takes that same rebuild path and flows back through the two-way binding.
 * Changing NumColors resamples the list to that many entries, and changing the range bounds or
 * ShowPercent recomputes the slices and redraws. Each redraw clears the grid and rebuilds it as
 * either a smooth gradient or solid segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;

namespace Autodesk.AutoCAD.Features.PointCloud.PointCloudColorMapping
{
    public class ColorRamp : System.Windows.Controls.UserControl
    {
        #region Constructor
        /// <summary>
        /// Registers the control's dependency properties. NumColors has no default value, so it
        /// reads 0 until set. MaxRangeValue and MinRangeValue default to 100 and 0, and ShowPercent
        /// defaults to true. ShowPercent is wired to OnMaxRangeValueChanged, so toggling it
        /// rebalances the ranges and redraws the labels.
        /// </summary>
        static ColorRamp()
        {
            NumColorsProperty = DependencyProperty.Register("NumColors", typeof(int), typeof(ColorRamp), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnNumColorsChanged)));
            IsGradientProperty = DependencyProperty.Register("IsGradient", typeof(bool), typeof(ColorRamp), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnIsGradientChanged)));
            UserIsGradientProperty = DependencyProperty.Register("UserIsGradient", typeof(bool), typeof(ColorRamp), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnUserIsGradientChanged)));
            DisplayModeProperty = DependencyProperty.Register("DisplayMode", typeof(RampType), typeof(ColorRamp), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnDisplayModeChanged)));
            MaxColorProperty = DependencyProperty.Register("MaxColor", typeof(Color), typeof(ColorRamp), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnMaxColorChanged)));
            MinColorProperty = DependencyProperty.Register("MinColor", typeof(Color), typeof(ColorRamp), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnMinColorChanged)));
            MaxRangeValueProperty = DependencyProperty.Register("MaxRangeValue", typeof(double), typeof(ColorRamp), new FrameworkPropertyMetadata(100.0, new PropertyChangedCallback(OnMaxRangeValueChanged)));
            MinRangeValueProperty = DependencyProperty.Register("MinRangeValue", typeof(double), typeof(ColorRamp), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnMinRangeValueChanged)));
            // Binds two-way by default, so arrays the control assigns itself from menu and click
            // edits are pushed back to the bound source.
            ColorsProperty = DependencyProperty.Register("Colors", typeof(Color[]), typeof(ColorRamp), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnColorsChanged)));
            ShowPercentProperty = DependencyProperty.Register("ShowPercent", typeof(bool), typeof(ColorRamp), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnMaxRangeValueChanged)));
        }

        public ColorRamp()
        {
            Init();
        }
        #endregion
        #region Data Members
        /// <summary>
        /// In kClassification mode the ramps draw no value labels, and the rectangles ignore hover
        /// and left clicks.
        /// </summary>
        public enum RampType { kElevation,kIntensity,kClassification }

        public static DependencyProperty NumColorsProperty;
        public static DependencyProperty IsGradientProperty;
        public static DependencyProperty UserIsGradientProperty;
        public static DependencyProperty DisplayModeProperty;
        public static DependencyProperty MaxColorProperty;
        public static DependencyProperty MinColorProperty;
        public static DependencyProperty MaxRangeValueProperty;
        public static DependencyProperty MinRangeValueProperty;
        public static DependencyProperty ColorsProperty;
        public static DependencyProperty ShowPercentProperty;

        /// <summary>
        /// The only child of the control. Each redraw clears its rows and children, then refills
        /// them with one row per RangeList entry.
        /// </summary>
        private Grid grid;
        /// <summary>
        /// Index 0 is the top of the legend and the highest values; the last index is the bottom.
        /// Starts with two default entries until Colors is assigned.
        /// </summary>
        public List<ColorRange> RangeList = new List<ColorRange>() { new ColorRange(), new ColorRange() };
        // the id of context menu commands
        private List<string> menu_items = new List<string>() {
            Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.EditColor,
            Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.AddColor,
            Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.DeleteColor,
            Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.ReverseColorOrder,
            Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.RerampColors,
        };
        #endregion
        #region Initialization
        /// <summary>
        /// Called by the instance constructor; the grid must exist before any redraw, since
        /// RemoveRamp and both ramp builders use it without a null check.
        /// </summary>
        protected void Init()
        {
            grid = new Grid();
            AddChild(grid);
            Focusable = true;
        }
        #endregion
        #region Methodss

        /// <summary>
        /// A negative or too-large index appends instead of inserting; an index equal to Count also
        /// lands at the end through Insert. The ramp is not redrawn here.
        /// </summary>
        public void AddListItem(ColorRange range, int AtIndex = -1)
        {
            if (AtIndex < 0 || AtIndex > RangeList.Count())
            {
                RangeList.Add(range);
                return;
            }
            RangeList.Insert(AtIndex, range);
        }

        /// <summary>
        /// Indexes outside the list are ignored. The entry is read, changed and stored back before
        /// the redraw, so the change goes through the list's indexer.
        /// </summary>
        public void ReplaceColor(Color color, int AtIndex)
        {
            if (AtIndex < 0 || AtIndex >= RangeList.Count())
                return;

            ColorRange r = RangeList[AtIndex];
            r.RangeColor = color;
            RangeList[AtIndex] = r;
            UpdateRamp();
        }

        /// <summary>
        /// Assigning Colors runs OnColorsChanged, which clears RangeList in place (now NewList
        /// itself) and refills it from the colours alone. Only each entry's RangeColor therefore
        /// survives; starts and ends are recomputed, and fewer than two colours empties the ramp.
        /// </summary>
        public void ReplaceColorList(List<ColorRange> NewList)
        {
            ClearColorList();
            RangeList = NewList;
            Colors = RangeList.Select(oo => { return oo.RangeColor; }).ToArray();
        }

        public void ClearColorList()
        {
            RangeList.Clear();
        }

        /// <summary>
        /// Rebuilds the visuals from RangeList and then sets MaxColor to the top entry's colour and
        /// MinColor to the bottom entry's colour. An empty list leaves both unchanged.
        /// </summary>
        public void UpdateRamp()
        {
            if (RangeList == null)
                return;
               
            // Clearing first is required because both builders only add rows and children; without
            // it, old rectangles and labels would stack under the new ones.
            RemoveRamp();

            if (IsGradient)
                SetRampGradient();
            else
                SetRampSegmented();

            if (RangeList.Count > 0)
            {
                MaxColor = RangeList[0].RangeColor;
                MinColor = RangeList[RangeList.Count - 1].RangeColor;
            }
        }

        /// <summary>
        /// Builds a stack of three layers per grid. Solid rectangles at Z 1 receive the mouse, a
        /// full-height gradient rectangle at Z 2 covers them with hit testing off so clicks pass
        /// through, and labels sit at Z 3.
        /// </summary>
        protected void SetRampGradient()
        {
            Rectangle rectangle = new Rectangle();

            rectangle.Width = Width;
            rectangle.Height = Height;
            
            // Adds one grid row per entry so each rectangle's row number equals its list index,
            // which the click and menu handlers rely on.
            for (int i = 0; i < RangeList.Count; i++)
            {
                RowDefinition FlowRow = new RowDefinition();
                grid.RowDefinitions.Add(FlowRow);
                ColorRange range = RangeList[i];
                FindNewRangeValues(ref range, i);
            }

            LinearGradientBrush ScaleBrush = new LinearGradientBrush();
            // Vertical gradient running from top (offset 0) to bottom (offset 1), matching the
            // list order with entry 0 at the top.
            ScaleBrush.StartPoint = new Point(0.5, 0);
            ScaleBrush.EndPoint = new Point(0.5, 1);
            ScaleBrush.GradientStops.Clear();
                
            // Stop spacing, computed before the guard below. As double division it yields infinity
            // or a negative value rather than throwing for one or zero entries, and the guard then
            // returns with only empty rows added. Example: 3 entries give 0.5, so stops sit at 0,
            // 0.5 and 1.
            double divpoint = 1.0 / (RangeList.Count - 1);
            if (RangeList.Count < 2)
                return;

            double nextpoint = 0.0;

            for (int index = 0; index < RangeList.Count; index++)
            {
                ScaleBrush.GradientStops.Add(new GradientStop(RangeList[index].RangeColor, nextpoint));
                nextpoint += divpoint;

                // The solid rectangle under the gradient; it gets the mouse handlers and context
                // menu, and hovering raises it above the gradient.
                Rectangle colorRect = new Rectangle();
                colorRect.Width = Width;
                colorRect.Height = Height / NumColors;
                // Passing true for handledEventsToo makes the handlers run even if another element
                // has already marked the event handled.
                colorRect.AddHandler(Rectangle.MouseEnterEvent, new RoutedEventHandler(OnRectangleMouseEnter), true);
                colorRect.AddHandler(Rectangle.MouseLeaveEvent, new RoutedEventHandler(OnRectangleMouseLeave), true);
                colorRect.AddHandler(Rectangle.MouseLeftButtonDownEvent, new RoutedEventHandler(OnRectangleMouseLeftButtonDown), true);
                                
                // Each rectangle gets its own menu whose items carry the rectangle as Tag, so
                // MenuClick can recover the row.
                colorRect.SetValue(ContextMenuService.ContextMenuProperty, GetMenu(colorRect));

                SolidColorBrush brush = new SolidColorBrush(RangeList[index].RangeColor);
                colorRect.Fill = brush;

                Grid.SetRow(colorRect, index);
                Panel.SetZIndex(colorRect, 1);
                grid.Children.Add(colorRect);

                // Label values come from the entries' ranges. Example with 0..90 and 3 entries:
                // the top label shows entry 0's end (90), the middle label the midpoint of 30 and
                // 60 (45), and the bottom label entry 2's start (0).
                if (DisplayMode != RampType.kClassification)
                {
                    Label LabelIntermediate = new Label();
                    SolidColorBrush whiteBrush = new SolidColorBrush(System.Windows.Media.Colors.White);
                    SolidColorBrush graybrush = new SolidColorBrush(System.Windows.Media.Colors.Gray);
                    if (index == 0)
                    {
                        Label LabelTop = new Label();
                        LabelTop.VerticalAlignment = VerticalAlignment.Top;
                        double end = Math.Round(RangeList[index].RangeEnd, 2);
                        LabelTop.Content = Label(end);
                        LabelTop.HorizontalAlignment = HorizontalAlignment.Right;
                        LabelTop.Background = graybrush;
                        LabelTop.Foreground = whiteBrush;
                        LabelTop.Padding = LabelPadding;
                        Grid.SetRow(LabelTop, index);
                        Panel.SetZIndex(LabelTop, 3);
                        LabelTop.IsHitTestVisible = false;
                        grid.Children.Add(LabelTop);
                    }
                    else if (index == RangeList.Count - 1)
                    {
                        Label LabelBottom = new Label();
                        LabelBottom.VerticalAlignment = VerticalAlignment.Bottom;
                        double start = Math.Round(RangeList[index].RangeStart, 2);
                        LabelBottom.Content = Label(start);
                        LabelBottom.HorizontalAlignment = HorizontalAlignment.Right;
                        LabelBottom.Background = graybrush;
                        LabelBottom.Foreground = whiteBrush;
                        LabelBottom.Padding = LabelPadding;
                        Grid.SetRow(LabelBottom, index);
                        Panel.SetZIndex(LabelBottom, 3);
                        LabelBottom.IsHitTestVisible = false;
                        grid.Children.Add(LabelBottom);
                    }
                    else if (index > 0)
                    {
                        LabelIntermediate.VerticalAlignment = VerticalAlignment.Center;
                        // Midpoint of the entry's own slice, rounded to two decimals before
                        // formatting.
                        double rangeMiddle = RangeList[index].RangeStart + RangeList[index].RangeEnd;
                        rangeMiddle = Math.Round(rangeMiddle / 2,2);
                        LabelIntermediate.Content = Label(rangeMiddle);
                        LabelIntermediate.HorizontalAlignment = HorizontalAlignment.Right;
                        LabelIntermediate.Background = graybrush;
                        LabelIntermediate.Foreground = whiteBrush;
                        LabelIntermediate.Padding = LabelPadding;
                        Grid.SetRow(LabelIntermediate, index);
                        Grid.SetRowSpan(LabelIntermediate, 1);
                        Panel.SetZIndex(LabelIntermediate, 3);
                        LabelIntermediate.IsHitTestVisible = false;
                        grid.Children.Add(LabelIntermediate);
                    }
                }
            }

            rectangle.Fill = ScaleBrush;

            // Spans every row so the gradient covers the whole legend, drawn above the solid
            // rectangles but below the labels.
            Grid.SetRowSpan(rectangle, RangeList.Count);
            Panel.SetZIndex(rectangle, 2);
            rectangle.IsHitTestVisible = false;
            grid.Children.Add(rectangle);
            rectangle.UpdateLayout();
        }

        static private Thickness LabelPadding = new Thickness(5, 1, 5, 1);
        
        /// <summary>
        /// With ShowPercent the value is formatted with no decimals plus a percent sign, so 45.25
        /// becomes "45%"; otherwise UnitUtils.DoubleToString formats it.
        /// </summary>
        private string Label(double v)
        {
            if ((bool)GetValue(ShowPercentProperty))
                return v.ToString("#0") + "%";
            else
                return UnitUtils.DoubleToString(v);
        }

        /// <summary>
        /// Draws one solid, clickable rectangle per row. Unlike the gradient ramp, interior labels
        /// mark the boundaries between rows rather than the middle of each row.
        /// </summary>
        protected void SetRampSegmented()
        {
            Color color;

            // Adds all rows first so that later Grid.SetRow calls, including the row-spanning
            // boundary labels, refer to rows that already exist.
            for (int index = 0; index < RangeList.Count; index++)
            {
                RowDefinition FlowRow = new RowDefinition();
                grid.RowDefinitions.Add(FlowRow);
                ColorRange range = RangeList[index];
                FindNewRangeValues(ref range, index);
            }

            for (int index = 0; index < RangeList.Count; index++)
            {
                color = RangeList[index].RangeColor;

                Rectangle rectangle = new Rectangle();

                rectangle.Width = Width;
                rectangle.Height = Height / NumColors;
                rectangle.AddHandler(Rectangle.MouseEnterEvent, new RoutedEventHandler(OnRectangleMouseEnter), true);
                rectangle.AddHandler(Rectangle.MouseLeaveEvent, new RoutedEventHandler(OnRectangleMouseLeave), true);
                rectangle.AddHandler(Rectangle.MouseLeftButtonDownEvent, new RoutedEventHandler(OnRectangleMouseLeftButtonDown), true);

                rectangle.SetValue(ContextMenuService.ContextMenuProperty, GetMenu(rectangle));

                SolidColorBrush brush = new SolidColorBrush(color);
                rectangle.Fill = brush;

                Grid.SetRow(rectangle, index);
                Panel.SetZIndex(rectangle, 1);
                grid.Children.Add(rectangle);

                if (DisplayMode != RampType.kClassification)
                {
                    Label LabelMiddle = new Label();
                    SolidColorBrush whiteBrush = new SolidColorBrush(System.Windows.Media.Colors.White);
                    SolidColorBrush graybrush = new SolidColorBrush(System.Windows.Media.Colors.Gray);
                    // The top label shows entry 0's end, which FindNewRangeValues pins to
                    // MaxRangeValue; the last entry's start is shown at the bottom.
                    if (index == 0)
                    {
                        Label LabelTop = new Label();
                        LabelTop.VerticalAlignment = VerticalAlignment.Top;
                        double top = Math.Round(RangeList[index].RangeEnd, 2);
                        LabelTop.Content = Label(top);
                        LabelTop.HorizontalAlignment = HorizontalAlignment.Right;
                        LabelTop.Background = graybrush;
                        LabelTop.Foreground = whiteBrush;
                        LabelTop.Padding = LabelPadding;
                        Grid.SetRow(LabelTop, index);
                        Panel.SetZIndex(LabelTop, 3);
                        LabelTop.IsHitTestVisible = false;
                        grid.Children.Add(LabelTop);
                    }
                    else if (index == RangeList.Count - 1)
                    {
                        Label LabelBottom = new Label();
                        LabelBottom.VerticalAlignment = VerticalAlignment.Bottom;
                        double bottom = Math.Round(RangeList[index].RangeStart,2);
                        LabelBottom.Content = Label(bottom);
                        LabelBottom.HorizontalAlignment = HorizontalAlignment.Right;
                        LabelBottom.Background = graybrush;
                        LabelBottom.Foreground = whiteBrush;
                        LabelBottom.Padding = LabelPadding;
                        Grid.SetRow(LabelBottom, index);
                        Panel.SetZIndex(LabelBottom, 3);
                        LabelBottom.IsHitTestVisible = false;
                        grid.Children.Add(LabelBottom);
                    }
                    // Not chained to the tests above, so the last entry also gets a boundary label
                    // besides its bottom label.
                    if (index > 0)
                    {
                        LabelMiddle.VerticalAlignment = VerticalAlignment.Center;
                        // An entry's end equals the start of the entry above it. Example with
                        // 0..90 and 3 entries: index 1 ends at 60, the boundary between rows 0 and
                        // 1; index 2 ends at 30, between rows 1 and 2.
                        double middle = Math.Round(RangeList[index].RangeEnd, 2);
                        LabelMiddle.Content = Label(middle);
                        LabelMiddle.HorizontalAlignment = HorizontalAlignment.Right;
                        LabelMiddle.Background = graybrush;
                        LabelMiddle.Foreground = whiteBrush;
                        LabelMiddle.Padding = LabelPadding;
                        // Placed in the row above and spanning two rows with centred alignment, so
                        // the label sits across the shared edge of the two rows.
                        Grid.SetRow(LabelMiddle, index-1);
                        Grid.SetRowSpan(LabelMiddle, 2);
                        Panel.SetZIndex(LabelMiddle, 3);
                        LabelMiddle.IsHitTestVisible = false;
                        grid.Children.Add(LabelMiddle);
                    }
                }
            }
        }
        
        /// <summary>
        /// Also clears column definitions, although neither builder adds columns.
        /// </summary>
        protected void RemoveRamp()
        {
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
        }

        /// <summary>
        /// Resamples the current colours to NumColors entries, keeping the first and last entries
        /// and filling the interior by sampling evenly spaced fractional positions along the old
        /// list. Example: 3 old colours and NumColors 5 give a step of 2/4 = 0.5; positions 0.5 and
        /// 1.5 blend neighbours halfway, and position 1.0 copies entry 1.
        /// </summary>
        public void RedistributeColors()
        {
            if (RangeList == null || RangeList.Count == 0)
                return;
            
            int nCurrentCount = RangeList.Count;
            List<ColorRange> newColorRange = new List<ColorRange>();
            
            ColorRange range = RangeList[0];
            FindNewRangeValues(ref range, 0);
            newColorRange.Add(range);

            // Both counts are taken minus one because they count gaps between the fixed endpoints,
            // not entries.
            int iNumColors = NumColors - 1;
            int iCurrentItemCount = nCurrentCount - 1;

            // Skipping the step when it is zero avoids dividing by zero; only the two endpoints
            // remain. While NumColors is still 0 the value is -1, the loop does not run, and the
            // result is likewise just the endpoints.
            if (iNumColors != 0)
            {
                double dInterval = (double)iCurrentItemCount / (double)iNumColors;
                double dCurrentItemIndex = 0;
                int iCurrentItemIndex = 0;
                // Runs NumColors - 2 times, producing the interior entries. The largest position
                // reached is (NumColors - 2) / (NumColors - 1) of the last old index, so it stays
                // below that index and nCloserIndex + 1 is a valid entry.
                for (int index = 0; index < iNumColors - 1; index++)
                {
                    dCurrentItemIndex += dInterval;

                    iCurrentItemIndex = (int)dCurrentItemIndex;
                    // An exact whole position reuses the existing entry. Because the positions are
                    // accumulated doubles, a step such as 1/3 may miss whole numbers and blend
                    // instead.
                    if (dCurrentItemIndex == iCurrentItemIndex)
                    {
                        ColorRange pRange = RangeList[iCurrentItemIndex];
                        FindNewRangeValues(ref pRange, newColorRange.Count);
                        newColorRange.Add(pRange);
                    }
                    else
                    {
                        ColorRange pRange = new ColorRange();
                        int nCloserIndex = iCurrentItemIndex;
                        // The fractional part is the blend weight toward the next entry: position
                        // 1.25 mixes entries 1 and 2 at 0.25.
                        double pct = dCurrentItemIndex - iCurrentItemIndex;
                        pRange.RangeColor = FindColorBetween(RangeList[nCloserIndex].RangeColor,RangeList[nCloserIndex+1].RangeColor,pct);
                        FindNewRangeValues(ref pRange, newColorRange.Count);
                        newColorRange.Add(pRange);
                    }
                }
            }

            // The last old entry always closes the new list, so the result has at least two
            // entries even when the old list had one.
            ColorRange rangeLast = RangeList[RangeList.Count - 1];
            FindNewRangeValues(ref rangeLast, newColorRange.Count);
            newColorRange.Add(rangeLast);

            // The new colours then pass through OnColorsChanged, which recomputes every slice for
            // the new count.
            ReplaceColorList(newColorRange);
            UpdateRamp();
        }

        /// <summary>
        /// Splits MinRangeValue..MaxRangeValue into RangeList.Count equal slices and writes the
        /// slice for nAtIndex into range. Slices are counted from the bottom, so index 0 gets the
        /// top slice. Example with 0..100 and 4 entries: index 0 gets 75..100 and index 3 gets
        /// 0..25.
        /// </summary>
        protected void FindNewRangeValues(ref ColorRange range, int nAtIndex)
        {
            double dTotalRange = 0;
            double dNumSegment = 0;
            double dStart = 0;
            double dEnd = 0;
            
            // Flips the list index into a count from the bottom; the last entry maps to 0.
            int nCurrentIndex = (RangeList.Count - nAtIndex) - 1;
            
            dTotalRange = MaxRangeValue - MinRangeValue;
            dNumSegment = dTotalRange / RangeList.Count;
            dStart = MinRangeValue + (dNumSegment * nCurrentIndex);
            dEnd = dStart + dNumSegment;
            // Pins the top entry's end exactly to the maximum so that accumulated rounding cannot
            // leave it short.
            if (nAtIndex == 0)
                dEnd = MaxRangeValue;

            range.RangeStart = dStart;
            range.RangeEnd = dEnd;
        }

        /// <summary>
        /// Needed after the entry count or the range bounds change, because each slice depends on
        /// both.
        /// </summary>
        public void RebalanceRanges()
        {
            for (int index = 0; index < RangeList.Count; index++)
            {
                ColorRange range = RangeList[index];
                FindNewRangeValues(ref range, index);
                // Stores the updated entry back so the new start and end land in the list.
                RangeList[index] = range;
            }
        }
 
        /// <summary>
        /// Interpolates each RGB channel from color1 toward color2 by pct: 0 gives color1 and 1
        /// gives color2. The step is truncated toward color1 by the int cast; for example, red 200
        /// to 100 at 0.25 gives 200 - 25 = 175. Alpha is not taken from either input; Color.FromRgb
        /// makes the result fully opaque.
        /// </summary>
        protected Color FindColorBetween(Color color1, Color color2, double pct = .5)
        {
            Color nSetColor;
            nSetColor = new Color();

            int r1 = color1.R;
            int g1 = color1.G;
            int b1 = color1.B;

            int r2 = color2.R;
            int g2 = color2.G;
            int b2 = color2.B;

            int rDifference = 0;
            if (r1 > r2)
            {
                rDifference = r1 - (int)((r1 - r2) * pct);
            }
            else
            {
                rDifference = (int)((r2 - r1) * pct) + r1;
            }
            int gDifference = 0;
            if (g1 > g2)
            {
                gDifference = g1 - (int)((g1 - g2) * pct);
            }
            else
            {
                gDifference = (int)((g2 - g1) * pct) + g1;
            }
            int bDifference = 0;
            if (b1 > b2)
            {
                bDifference = b1 - (int)((b1 - b2) * pct);
            }
            else
            {
                bDifference = (int)((b2 - b1) * pct) + b1;
            }
            nSetColor = Color.FromRgb((Byte)rDifference, (Byte)gDifference, (Byte)bDifference);
            return nSetColor;
        }

        /// <summary>
        /// Opens the colour picker for entry nIndex and applies the result. A delta of 0 replaces
        /// the colour, a positive delta inserts the picked colour at nIndex and pushes the original
        /// down, and a negative delta removes the entry. Both insertion and removal are bounded by
        /// the ends of Ramp.intervals.
        /// </summary>
        public void SelectColor(int nIndex, int delta = 0)
        {
            Color? color = RangeList[nIndex].RangeColor;
            color = ColorSelector.SelectColor(color);
            // A null result means nothing was chosen, and the ramp is left untouched.
            if (color != null)
            {
                ColorRange r = RangeList[nIndex];
                r.RangeColor = color.GetValueOrDefault();
                List<ColorRange> NewList = new List<ColorRange>(RangeList);

                // At the upper bound, NewList is left unchanged, so the picked colour is dropped
                // while Colors is still reassigned below.
                if (delta > 0 && RangeList.Count < Ramp.intervals[Ramp.intervals.Length - 1])
                {
                    NewList.Insert(nIndex, r);
                    NewList[nIndex] = r;
                }
                else if (delta == 0)
                {
                    NewList[nIndex] = r;
                }
                else if (delta < 0 && RangeList.Count > Ramp.intervals[0])
                {
                    NewList.RemoveAt(nIndex);
                }

                // Goes through OnColorsChanged, which rebuilds the list and redraws, and pushes
                // the new array to any two-way binding.
                Colors = NewList.Select(oo => { return oo.RangeColor; }).ToArray();
            }
        }

        public Color GetColorAt(int nIndex)
        {
            // Out-of-range indexes and a null list return a default Color instead of throwing.
            if (RangeList == null || nIndex >= RangeList.Count || nIndex < 0)
                return new Color();

            Color rgb = RangeList[nIndex].RangeColor;
            return rgb;
        }
        #endregion
        #region Events
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Outlines the hovered rectangle in black and raises it to Z 3, above the gradient overlay
        /// at Z 2, so its solid colour shows through in gradient mode.
        /// </summary>
        protected void OnRectangleMouseEnter(object sender, RoutedEventArgs e)
        {
            if (DisplayMode != RampType.kClassification)
            {
                Rectangle r = (Rectangle)sender;
                r.StrokeThickness = 3;
                SolidColorBrush rs = new SolidColorBrush();
                rs.Color = System.Windows.Media.Colors.Black;
                r.Stroke = rs;
                Panel.SetZIndex(r, 3);
            }
        }

        protected void OnRectangleMouseLeave(object sender, RoutedEventArgs e)
        {
            if (DisplayMode != RampType.kClassification)
            {
                Rectangle r = (Rectangle)sender;
                r.StrokeThickness = 0;
                SolidColorBrush rs = new SolidColorBrush();
                rs.Color = System.Windows.Media.Colors.Transparent;
                r.Stroke = rs;
                // Z returns to 1 only when UserIsGradient is set; otherwise the rectangle keeps Z
                // 3.
                if (UserIsGradient)
                    Panel.SetZIndex(r, 1);
            }
        }

        protected void OnRectangleMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (DisplayMode != RampType.kClassification)
            {
                Rectangle r = (Rectangle)sender;
                // The grid row is the list index, because the builders placed each rectangle in
                // the row matching its entry.
                int nIndex = Grid.GetRow(r);
                SelectColor(nIndex);
            }
        }

        /// <summary>
        /// The setter ignores values of 1 or less. SetValue and bindings bypass this check and
        /// reach OnNumColorsChanged directly.
        /// </summary>
        public int NumColors
        {
            get
            {
                return (int)GetValue(NumColorsProperty);
            }
            set
            {
                if (value > 1)
                {
                    SetValue(NumColorsProperty, value);
                }
            }
        }

        public bool IsGradient
        {
            get { return (bool)GetValue(IsGradientProperty); }
            set { SetValue(IsGradientProperty, value); }
        }

        /// <summary>
        /// Sets both flags and redraws; the property-changed callback does the same for values
        /// arriving through SetValue or bindings, which skip this setter.
        /// </summary>
        public bool UserIsGradient
        {
            get { return (bool)GetValue(UserIsGradientProperty); }
            set 
            {
                SetValue(UserIsGradientProperty, value);
                SetValue(IsGradientProperty, value);
                UpdateRamp();
            }
        }

        public RampType DisplayMode
        {
            get { return (RampType)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        public Color MaxColor
        {
            get { return (Color)GetValue(MaxColorProperty); }
            set { SetValue(MaxColorProperty, value); }
        }

        public Color MinColor
        {
            get { return (Color)GetValue(MinColorProperty); }
            set { SetValue(MinColorProperty, value); }
        }

        public double MaxRangeValue
        {
            get { return (double)GetValue(MaxRangeValueProperty); }
            set { SetValue(MaxRangeValueProperty, value); }
        }

        public double MinRangeValue
        {
            get { return (double)GetValue(MinRangeValueProperty); }
            set { SetValue(MinRangeValueProperty, value); }
        }

        public Color[] Colors
        {
            get { return ((Color[])GetValue(ColorsProperty)); }
            set { SetValue(ColorsProperty, value); }
        }

        public bool ShowPercent
        {
            get { return (bool)GetValue(ShowPercentProperty); }
            set { SetValue(ShowPercentProperty, value); }
        }

        /// <summary>
        /// Resamples only when the new value differs from the current entry count, so setting the
        /// count the list already has does nothing.
        /// </summary>
        static private void OnNumColorsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender == null)
                return;

            ColorRamp control = (ColorRamp)sender;
            if ((int)e.NewValue != control.RangeList.Count)
                control.RedistributeColors();
        }

        static private void OnIsGradientChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        static private void OnColorListChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Copies UserIsGradient into IsGradient and redraws. OnColorsChanged may clear IsGradient
        /// alone, and the two flags are realigned here.
        /// </summary>
        static private void OnUserIsGradientChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender == null)
                return;

            ColorRamp control = (ColorRamp)sender;
            control.IsGradient = control.UserIsGradient;
            control.UpdateRamp();
        }
        
        static private void OnDisplayModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

        }

        static private void OnMaxColorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

        }

        static private void OnMinColorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Each slice depends on the bounds, so ranges are recomputed before the redraw.
        /// ShowPercent also routes here to refresh its labels.
        /// </summary>
        static private void OnMaxRangeValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender == null)
                return;

            ColorRamp control = (ColorRamp)sender;
            control.RebalanceRanges();
            control.UpdateRamp();
        }

        static private void OnMinRangeValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender == null)
                return;

            ColorRamp control = (ColorRamp)sender;
            control.RebalanceRanges();
            control.UpdateRamp();
        }

        /// <summary>
        /// Turns a new colour array into RangeList entries. It clears the existing list object in
        /// place, so a list handed over by ReplaceColorList is emptied and refilled here.
        /// </summary>
        static private void OnColorsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender == null)
                return;


            ColorRamp control = (ColorRamp)sender;
            Color[] colists = e.NewValue as Color[];
            // Fewer than two colours cannot form a ramp, so the list and visuals are emptied,
            // MaxColor and MinColor reset to default, and gradient drawing is turned off.
            // UserIsGradient is left as it was.
            if (colists == null || colists.Length < 2)
            {
                control.RangeList.Clear();
                control.RemoveRamp();
                control.MaxColor = control.MinColor = new Color();
                control.IsGradient = false;
            }
            else
            {
                control.RangeList.Clear();
                foreach (Color c in colists)
                {
                    control.RangeList.Add(new ColorRange() { RangeColor = c });
                }

                // The new entries carry only colours; rebalancing assigns their slices before the
                // redraw uses them for labels.
                control.RebalanceRanges();
                control.UpdateRamp();
            }
        }
        #endregion
        #region Menu handling

        /// <summary>
        /// Identifies the command by matching the item's header text against menu_items, so the
        /// switch cases depend on that list's order. The row of the rectangle stored in Tag gives
        /// the entry index.
        /// </summary>
        public void MenuClick(object sender, RoutedEventArgs e)
        {
            MenuItem item = (sender as MenuItem);
            string header = (item.Header as string);
            var tag = item.Tag as Rectangle;
            var iIndex = Grid.GetRow(tag);

            switch (menu_items.IndexOf(header))
            {
                case 0: // Edit
                    SelectColor(iIndex);
                    break;
                case 1: // Add
                    SelectColor(iIndex, 1);
                    break;
                case 2: // Delete
                    {
                        // Removes the entry only while the count is above the first Ramp.intervals
                        // value; Colors is reassigned either way.
                        List<ColorRange> NewList = new List<ColorRange>(RangeList);
                        if (RangeList.Count > Ramp.intervals[0])
                        {
                            NewList.RemoveAt(iIndex);
                        }
                        Colors = NewList.Select(oo => { return oo.RangeColor; }).ToArray();
                    }
                    break;
                case 3: // Reverse current colors
                    // Reversing the array flips the legend while every slice stays in place, so
                    // the top colour moves to the bottom.
                    Colors = RangeList.Select(oo => { return oo.RangeColor; }).Reverse().ToArray();
                    break;
                case 4: // Recalulate
                    {
                        // Forces two NumColors changes, since the callback fires only when the
                        // value changes. Example: with 4 entries, the first change resamples to 2
                        // (the endpoints only), and restoring 4 blends evenly between them at
                        // positions 1/3 and 2/3. The result is an even ramp between the first and
                        // last colours.
                        int iTemp = RangeList.Count;
                        NumColors = 2;
                        NumColors = iTemp;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds one item per command; the Add and Delete items are enabled from the entry count
        /// at build time, and each redraw rebuilds the menus.
        /// </summary>
        private ContextMenu GetMenu(Object o)
        {
            ContextMenu cm = new ContextMenu();
            foreach (string s in menu_items)
            {
                var mi = new MenuItem();
                mi.Header = s;
                // Tag carries the owning rectangle so MenuClick can find its grid row.
                mi.Tag = o;
                // Add stays enabled only while the count is below the last Ramp.intervals value,
                // matching the limit checked in SelectColor.
                if (menu_items.IndexOf(s) == 1)
                {
                    mi.IsEnabled = RangeList.Count < Ramp.intervals[Ramp.intervals.Length - 1];
                }
                else if (menu_items.IndexOf(s) == 2)
                {
                    // Delete stays enabled only while the count is above the first Ramp.intervals
                    // value, matching the check in MenuClick.
                    mi.IsEnabled = RangeList.Count > Ramp.intervals[0];
                }
                mi.Click += MenuClick;
                cm.Items.Add(mi);
            }
            return cm;
        }
        #endregion

        /// <summary>
        /// Opens the colour picker for the bottom entry, whose colour becomes MinColor after the
        /// redraw.
        /// </summary>
        public void ChangeColorLast()
        {
            SelectColor(RangeList.Count-1);
        }
    }
}
