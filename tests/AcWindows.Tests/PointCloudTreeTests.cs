/*
 * Checks the point cloud manager's tree rows and a dialog effect whose displayed value is
 * reversed. In the rows, the entity number in the ads name ties each row to its own cloud.
 */
using System.Linq;
using Autodesk.AutoCAD.ViewModel.HWTuner;
using Autodesk.AutoCAD.ViewModel.PointCloudManager;
using Xunit;

namespace AcWindows.Tests
{
    public class PointCloudTreeTests
    {
        static PointCloudItem Item(PointCloudItemType type, long entity)
        {
            return new PointCloudItem { CategoryId = type, CurrentAdsName = new PCAdsName { name1 = entity, name2 = 1 } };
        }

        [Fact]
        public void RowsHangUnderTheRootOfTheirOwnPointCloud()
        {
            var root = Item(PointCloudItemType.Root, 7);
            var definition = Item(PointCloudItemType.PointCloudDefinition, 7);
            var scanGroup = Item(PointCloudItemType.ScanGroup, 7);
            var otherCloudsGroup = Item(PointCloudItemType.ScanGroup, 8);
            var legacy = Item(PointCloudItemType.Legacy, 9);
            var rows = new[] { root, definition, scanGroup, otherCloudsGroup, legacy };

            // A Legacy row counts as both a root and a leaf. The scan group of cloud 8 has no root
            // among these rows, yet it is still a leaf.
            Assert.Equal(new[] { root, legacy }, rows.Where(r => r.IsRoot()));
            Assert.Equal(new[] { scanGroup, otherCloudsGroup, legacy }, rows.Where(r => r.IsLeaf()));
            Assert.Equal(new[] { definition, scanGroup }, root.Decendants(rows));
            // Ancestors come nearest first: the definition, then the root.
            Assert.Equal(new[] { definition, root }, scanGroup.Ancesters(rows));
        }

        [Fact]
        public void ReversedEffectShowsTheOppositeOfItsState()
        {
            var effect = new DialogEffectStatus(null) { ReverseValue = true };

            // With ReverseValue set, writing false to the displayed value stores true in Enabled.
            effect.DisplayedEnabled = false;

            Assert.True(effect.Enabled);
            Assert.False(effect.DisplayedEnabled);
        }
    }
}
