/*
 * Treats a flat collection of point cloud items as a tree. Flatten walks any child selector
 * depth-first, and IsChild links two items by their categories plus a matching entity name.
 * Decendants and Ancesters combine the two by rescanning a supplied source at every step.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.ViewModel.PointCloudManager
{
    public static class StaticExtensions
    {
        /// <summary>
        /// Categories that IsLeaf reports as having no children.
        /// </summary>
        public static HashSet<PointCloudItemType> leaf_node = new HashSet<PointCloudItemType> { PointCloudItemType.ScanGroup, PointCloudItemType.ScanStation, PointCloudItemType.Legacy, PointCloudItemType.Unknown, PointCloudItemType.Section };

        /// <summary>
        /// Lazy pre-order walk: each item comes before its own descendants, and recursion depth
        /// follows tree depth.
        /// </summary>
        public static IEnumerable<T> Flatten<T>(this IEnumerable<T> source,Func<T,IEnumerable<T>> childrenSelector)
        {
            foreach (var item in source)
            {
                yield return item;
                foreach (var child  in childrenSelector(item).Flatten(childrenSelector))
                    yield return child;
                
            }
        }



        /// <summary>
        /// Yields only the descendants, never source itself.
        /// </summary>
        public static IEnumerable<T> Flatten<T>(this T source, Func<T, IEnumerable<T>> childrenSelector)
        {
                foreach (var child in childrenSelector(source).Flatten(childrenSelector))
                    yield return child;

        }

        public static bool IsLeaf(this PointCloudItem a)
        {
            return leaf_node.Contains(a.CategoryId);
        }

        public static bool IsRoot(this PointCloudItem a)
        {
            // Compares the enum's underlying integer, so the result depends on the numeric values
            // declared in PointCloudItemType.
            return (int)a.CategoryId <= 2;
        }


        /// <summary>
        /// Two items are the same entity when both parts of their ads name match.
        /// </summary>
        public static bool IsSameEntity(this PointCloudItem a, PointCloudItem b)
        {
            var a_ = (PCAdsName)a.CurrentAdsName;
            var b_ = (PCAdsName)b.CurrentAdsName;
            return a_.name1 == b_.name1 && a_.name2 == b_.name2;
        }


        public static bool IsChild(this PointCloudItem child, PointCloudItem parent)
        {
            // Root owns Definition, Reactor and Section items, Definition owns ScanGroup, Reactor
            // owns ScanStation, and every other parent owns nothing.
            switch (parent.CategoryId)
            {
                case PointCloudItemType.Root:
                    return ((child.CategoryId == PointCloudItemType.PointCloudDefinition || PointCloudItemType.PointCloudReactor == child.CategoryId || PointCloudItemType.Section == child.CategoryId) && child.IsSameEntity(parent));
                case PointCloudItemType.PointCloudDefinition:
                    return child.CategoryId == PointCloudItemType.ScanGroup &&  child.IsSameEntity(parent);
                case PointCloudItemType.PointCloudReactor:
                    return child.CategoryId == PointCloudItemType.ScanStation &&  child.IsSameEntity(parent);
                case PointCloudItemType.Legacy:
                case PointCloudItemType.ScanGroup:
                case PointCloudItemType.ScanStation:
                default:
                    return false;
            }

        }
        public static bool IsParent(this PointCloudItem a, PointCloudItem b)
        {
            // Swaps the arguments, so a.IsParent(b) means b is a child of a.
            return IsChild(b, a);
        }

        public static List<PointCloudItem> Decendants(this PointCloudItem item, IEnumerable<PointCloudItem> source)
        {
            // For a root R, a definition D and a scan group G sharing one entity, R yields [D, G].
            return item.Flatten(o => source.Where(oo => oo.IsChild(o))).ToList();
        }

        public static List<PointCloudItem> Ancesters(this PointCloudItem item, IEnumerable<PointCloudItem> source)
        {
            // Walks upward, so G yields [D, R].
            return item.Flatten(o => source.Where(oo => oo.IsParent(o))).ToList();
        }

        public static string PcUniqKey(this PointCloudItem item)
        {
            var ads = (PCAdsName)item.CurrentAdsName;
            // Joins the parts with no separator.
            return $"{item.Guid}{item.CategoryId}{ads.name1}{ads.name2}";
        }


    }
}
