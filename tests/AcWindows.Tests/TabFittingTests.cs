/*
 * Checks how FitTabs trims or refills the list of shown tabs for a given width, measuring each tab
 * with the passed function, and how Truncate shortens a drawing name to a character limit, ending
 * it with three dots.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ViewModel.DocumentSwitch;
using Autodesk.AutoCAD.Windows.Features;
using Xunit;

namespace AcWindows.Tests
{
    public class TabFittingTests
    {
        class Tab : TabItemData
        {
            public Tab(string title, double width)
            {
                Title = title;
                Width = width;
            }

            public double Width { get; private set; }

            public override double GetTabItemWidth()
            {
                return Width;
            }
        }

        /// <summary>
        /// Four shared tabs, each 100 wide, and All is their full order that refilling draws from;
        /// each test builds its own list because FitTabs changes the one it is given.
        /// </summary>
        static readonly Tab A = new Tab("A", 100), B = new Tab("B", 100), C = new Tab("C", 100), D = new Tab("D", 100);
        static readonly List<TabItemData> All = new List<TabItemData> { A, B, C, D };

        [Fact]
        public void ShrinkingDropsTabsFromTheEndButKeepsTheCurrentOne()
        {
            var tabs = new List<TabItemData> { A, B, C, D };

            TabsData.FitTabs(tabs, All, D, false, 300, t => t.GetTabItemWidth());

            // 300 is not below 300, so only two tabs and the current one stay.
            Assert.Equal(new TabItemData[] { A, D }, tabs);
        }

        [Fact]
        public void FreedSpaceBringsBackTheFollowingTabsThenTheEarlierOnes()
        {
            var tabs = new List<TabItemData> { C };

            // 350 holds three 100-wide tabs but not a fourth at 400, so C is joined by D, which
            // follows it, and then by B, while A stays out.
            TabsData.FitTabs(tabs, All, C, true, 350, t => t.GetTabItemWidth());

            Assert.Equal(new TabItemData[] { B, C, D }, tabs);
        }

        [Fact]
        public void LongDrawingNamesAreCutToTheRoomLeftBesideTheMarks()
        {
            // Nine characters fit in 12 and stay whole; the longer name is cut to 10 characters,
            // or to 8 with the last flag set, each ending in three dots.
            Assert.Equal("Site plan", DocumentSwitchUtility.Truncate("Site plan", false, 12, false));
            Assert.Equal("Site pl...", DocumentSwitchUtility.Truncate("Site plan level 2", true, 12, false));
            Assert.Equal("Site ...", DocumentSwitchUtility.Truncate("Site plan level 2", true, 12, true));
        }
    }
}
