namespace Autodesk.AutoCAD.MacroRecorder
{
    public delegate void CollectionEventHandler<T>(object sender, CollectionEventArgs<T> ea);

    /// <summary>
    /// A list that tells when an item is added, removed or moved.
    /// </summary>
    public interface IListEvents<T>
    {
        event CollectionEventHandler<T> ItemAdded;
        event CollectionEventHandler<T> ItemRemoved;
        event CollectionEventHandler<T> ItemReIndexed;
    }
}
