namespace Autodesk.AutoCAD.ViewModel.HWTuner
{
    /// <summary>
    /// The graphics performance options as the host reaches them: re-read them after the
    /// settings changed outside, and write the tuner log.
    /// </summary>
    internal interface IHWTunerOptions
    {
        void Initialize();
        void TunerLogClicked();
    }
}
