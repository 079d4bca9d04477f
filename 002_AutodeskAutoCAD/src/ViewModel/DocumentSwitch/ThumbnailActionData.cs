namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    /// <summary>
    /// What a thumbnail of a drawing tab asks for, and the layout it names.
    /// </summary>
    internal class ThumbnailActionData
    {
        public enum ActionType
        {
            Publish,
            Plot,
            PreviewActivateLayout,
            ActivateLayout
        }

        public ActionType Action { get; set; }

        public string ActionTargetName { get; set; }
    }

    internal delegate void ThumbnailActionDelegate(ThumbnailActionData data);

    internal delegate void LayoutActivatedEventHandler(object sender, LayoutActivatedEventArgs e);
}
