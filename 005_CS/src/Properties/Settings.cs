namespace CS.Properties
{
    /// <summary>
    /// The program's settings.
    /// </summary>
    internal sealed class Settings
    {
        public static readonly Settings Default = new Settings();

        public string Product
        {
            get { return "Norvale CutFill"; }
        }
    }
}
