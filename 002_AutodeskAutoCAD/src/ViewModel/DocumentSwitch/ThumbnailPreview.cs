using System;
using System.Windows;
using Autodesk.AutoCAD.LayoutSwitch;
using Autodesk.AutoCAD.Ribbon;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
  /// <summary>
  /// This class is the model for the thumbnail preview
  /// and publish and plot commands
  /// </summary>
  class ThumbnailPreview : DependencyObject
  {
    public static readonly DependencyProperty ThumbnailProperty = DependencyProperty.Register(
      "Thumbnail", typeof(BitmapSource), typeof(ThumbnailPreview));

    public static readonly DependencyProperty NameProperty = DependencyProperty.Register(
      "Name", typeof(string), typeof(ThumbnailPreview));

    public static readonly DependencyProperty IsMouseOverOnPreviewProperty = DependencyProperty.Register(
      "IsMouseOverOnPreview", typeof(bool), typeof(ThumbnailPreview), new PropertyMetadata(false, OnMouseOverChanged));

    private ICommand mPublishCommand;
    private ICommand mPlotCommand;
    private ICommand mActivateLayoutCommand;

    public BitmapSource Thumbnail
    {
      get { return (BitmapSource)GetValue(ThumbnailProperty); }
      set { SetValue(ThumbnailProperty, value); }
    }

    public string Name
    {
      get { return (string)GetValue(NameProperty); }
      set { SetValue(NameProperty, value); }
    }

    public bool IsInitialized { get; private set; }

    public bool IsFirstOrLast { get; set; }

    public bool IsMouseOverOnPreview
    {
      get { return (bool)GetValue(IsMouseOverOnPreviewProperty); }
      set { SetValue(IsMouseOverOnPreviewProperty, value); }
    }

    public ThumbnailActionDelegate PerformThumbnailAction { get; set; }

    // If FILETABTHUMBHOVER is 2 we need to display the preview the very instance the mouse enters the thumbnail
    // If FILETABTHUMBHOVER is 1 we need to display the preview only after the tooltip appears on MouseEnter
    // this pending preview is used to display the preview once the tooltip is shown when 
    // FILETABTHUMBHOVER is set to 1
    static ThumbnailPreview mPendingPreview = null;

    static ThumbnailPreview()
    {
      // Static constructor, so the handler is attached once for all instances and shares the
      // single static pending preview.
      Autodesk.AutoCAD.ApplicationServices.Core.Application.SystemVariableChanged += AcadApplication_SystemVariableChanged;
    }

    public ThumbnailPreview()
    {
      Thumbnail = null;
      // The default instance stands for model space and stays uninitialized, so hovering it never
      // requests a preview.
      Name = "Model";
    }

    public ThumbnailPreview(string name, BitmapSource thumbnail, bool initialized)
    {
      Name = name;
      Thumbnail = thumbnail;
      IsInitialized = initialized;
    }

    static void AcadApplication_SystemVariableChanged(object sender, Autodesk.AutoCAD.ApplicationServices.SystemVariableChangedEventArgs e)
    {
      if(e.Changed == true && e.Name.Equals("FILETABTHUMBHOVER", StringComparison.InvariantCultureIgnoreCase))
      {
        // A deferred preview fires only when FILETABTHUMBHOVER changes and its new value is 1; any
        // other value leaves the pending preview waiting.
        if(mPendingPreview != null && (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("FILETABTHUMBHOVER") == 1)
        {
          ThumbnailActionData thumbnailActionData = new ThumbnailActionData();
          thumbnailActionData.Action = ThumbnailActionData.ActionType.PreviewActivateLayout;
          thumbnailActionData.ActionTargetName = mPendingPreview.Name;

          if(mPendingPreview.PerformThumbnailAction != null)
            mPendingPreview.PerformThumbnailAction(thumbnailActionData);

          // Cleared after firing so that one hover produces at most one deferred preview.
          mPendingPreview = null;
        }
      }
    }

    private static void OnMouseOverChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      ThumbnailPreview tPreview = sender as ThumbnailPreview;

      if(tPreview == null)
        return;
    
      // Only first or last tab items can become the pending preview; a mouse-over change on any
      // other item discards one held from elsewhere.
      if(tPreview.IsFirstOrLast)
      {
        // This is to show the thumbnail preview of the first or last visible tab item,
        // whose corresponding link button is partially visible or invisible on mouse left button click of 
        // that link button causing a scrollaction and making the thumbnail visible
        // p.s. left click actually actiavtes the tab item
        mPendingPreview = tPreview;
      }
      else
        mPendingPreview = null;

      bool newState = (bool)e.NewValue;

      // Leaving the thumbnail cancels the deferred preview, so a later change of the variable does
      // not preview a tab the mouse has already left.
      if(!newState)
        mPendingPreview = null;

      // For 0 we don't need to show the preview at all
      // for 1 we need to show the preview once the tooltip is displayed
      // for 2 we need to show the preview at the very instance the mouse is over the thumbnail           
      if((short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("FILETABTHUMBHOVER") == 0)
        return;

      // Runs only on mouse enter; thumbnails built without the initialized flag, including those
      // from the default constructor, never preview.
      if(newState && tPreview.IsInitialized && tPreview.PerformThumbnailAction != null)
      {
        ThumbnailActionData thumbnailActionData = new ThumbnailActionData();
        thumbnailActionData.Action = ThumbnailActionData.ActionType.PreviewActivateLayout;
        thumbnailActionData.ActionTargetName = tPreview.Name;

        tPreview.PerformThumbnailAction(thumbnailActionData);
      }
    }

    private void Publish()
    {
      if(PerformThumbnailAction == null)
        return;

      ThumbnailActionData thumbnailActionData = new ThumbnailActionData();
      thumbnailActionData.Action = ThumbnailActionData.ActionType.Publish;
      thumbnailActionData.ActionTargetName = Name;

      PerformThumbnailAction(thumbnailActionData);
    }

    public ICommand PublishCommand
    {
      get
      {
        // Created once and cached, so bindings always receive the same command instance.
        if(mPublishCommand == null)
          mPublishCommand = Util.CreateDelegateCommand(Publish);

        return mPublishCommand;
      }
    }

    private void Plot()
    {
      if(PerformThumbnailAction == null)
        return;

      ThumbnailActionData thumbnailActionData = new ThumbnailActionData();
      thumbnailActionData.Action = ThumbnailActionData.ActionType.Plot;
      thumbnailActionData.ActionTargetName = Name;

      PerformThumbnailAction(thumbnailActionData);
    }

    public ICommand PlotCommand
    {
      get
      {
        if(mPlotCommand == null)
          mPlotCommand = Util.CreateDelegateCommand(Plot);

        return mPlotCommand;
      }
    }

    private void ActivateLayout()
    {
      if(PerformThumbnailAction == null)
        return;

      ThumbnailActionData thumbnailActionData = new ThumbnailActionData();
      thumbnailActionData.Action = ThumbnailActionData.ActionType.ActivateLayout;
      thumbnailActionData.ActionTargetName = Name;

      PerformThumbnailAction(thumbnailActionData);
    }

    public ICommand ActivateLayoutCommand
    {
      get
      {
        if(mActivateLayoutCommand == null)
          mActivateLayoutCommand = Util.CreateDelegateCommand(ActivateLayout);

        return mActivateLayoutCommand;
      }
    }
  }
}
