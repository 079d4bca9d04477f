/*
 * Pairs a drawing entity with a numeric key so that sorting these pairs orders the entities by
 * ascending key.
 */
using System;

namespace GARDENIA
{
    /// <summary>A drawing object with the value it is ordered by.</summary>
    public class SortingObjects : IComparable<SortingObjects>
    {
        public SortingObjects(AutoCAD.AcadEntity entity, double key)
        {
            Entity = entity;
            Key = key;
        }

        public AutoCAD.AcadEntity Entity { get; private set; }
        public double Key { get; private set; }

        public int CompareTo(SortingObjects other)
        {
            // Only Key decides the order; two entries with equal keys compare as equal.
            return Key.CompareTo(other.Key);
        }
    }
}
