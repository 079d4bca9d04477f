/*
 * Models one tab of the layout switcher, which is either a named layout or the single non-layout
 * tab whose GlobalName comes from a reserved string. SetNames keeps Title and GlobalName in step.
 * The overridden title-change hook renames the layout in the drawing while the document is locked.
 * The overridden selection hook finds the Layout by GlobalName in the layout dictionary and writes
 * its TabSelected flag. Exceptions from either database step are discarded.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.LayoutSwitch;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Features;

namespace Autodesk.AutoCAD.ViewModel.LayoutSwitch
{
  class LayoutData : TabItemData
  {
    public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(
    "IsEditable", typeof(bool), typeof(LayoutData), new PropertyMetadata(false));

    public static readonly DependencyProperty IsLayoutProperty = DependencyProperty.Register(
      "IsLayout", typeof(bool), typeof(LayoutData));

    public static readonly DependencyProperty IsTitleEditingProperty = DependencyProperty.Register(
      "IsTitleEditing", typeof(bool), typeof(LayoutData), new PropertyMetadata(false));

    public static readonly DependencyProperty ExitEditModeProperty = DependencyProperty.Register(
      "ExitEditMode", typeof(bool), typeof(LayoutData), new PropertyMetadata(false));

    public static readonly DependencyProperty TooltipImageProperty = DependencyProperty.Register(
      "TooltipImage", typeof(BitmapSource), typeof(LayoutData));

    public bool IsEditable
    {
      get { return (bool)GetValue(IsEditableProperty); }
      set { SetValue(IsEditableProperty, value); }
    }

    public bool IsLayout
    {
      get { return (bool)GetValue(IsLayoutProperty); }
      set { SetValue(IsLayoutProperty, value); }
    }

    public bool IsTitleEditing
    {
      get { return (bool)GetValue(IsTitleEditingProperty); }
      set { SetValue(IsTitleEditingProperty, value); }
    }

    public bool ExitEditMode
    {
      set { SetValue(ExitEditModeProperty, value); }
    }

    public BitmapSource TooltipImage
    {
      get { return (BitmapSource)GetValue(TooltipImageProperty); }
      set { SetValue(TooltipImageProperty, value); }
    }

    /// <summary>
    /// Key used by SetSelected to find the layout dictionary entry; for the non-layout tab it is
    /// the reserved string rather than the shown name.
    /// </summary>
    public string GlobalName { get; private set; }
    private Document Doc { get; set; }

    public LayoutData(Document doc, string name, bool isLayout, bool isSelected)
    {
      Doc = doc;
      Title = name;
      TooltipImage = null;
      IsLayout = isLayout;
      if(!IsLayout)
      {
        GlobalName = Runtime.Utilities.GetReservedString(ReservedStringEnumType.LT_NEW_TAB, false);
      }
      else
      {
        GlobalName = name;
      }
      IsSelected = isSelected;

      // When this restriction flag is on, even layout tabs cannot be renamed from the tab.
      bool hasTabRenameRestriction = Utils.IsFlagOn(276 /*CADSTATEFLAGS.CADSTATE_RESTRICT_ON_LAYOUT_TABS_RENAME*/, false);

      // Example: isLayout true with the flag off gives an editable tab; a non-layout tab is never
      // editable.
      IsEditable = isLayout && !hasTabRenameRestriction;
    }

    ///<summary>
    ///We are relying on LayoutSwitchTabControl_LayoutStrRenamedEvent and on the subsequent SetNames() to change layout names in the database.
    ///</summary>
    public void SetNames(string newName)
    {
      // Non-layout tabs and empty names are ignored, so the reserved GlobalName is never
      // overwritten.
      if(!IsLayout) return;
      if(string.IsNullOrEmpty(newName))
        return;

      // Show new name
      Title = newName;
      // Updating GlobalName too lets a later SetSelected find the dictionary entry under its new
      // name.
      GlobalName = newName;
    }

    public override double GetTabItemWidth()
    {
      return Autodesk.AutoCAD.UserControls.LayoutSwitchControl.GetTabItemWidth(Title);
    }

    /// <summary>
    /// Only layout tabs can be dragged.
    /// </summary>
    public override bool IsDraggable()
    {
      if(IsLayout)
        return true;
      else
        return false;
    }

    protected override void OnTabItemTitleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      LayoutData tabData = sender as LayoutData;
      if(tabData == null || Doc == null)
        return;

      string newValue = e.NewValue as string;
      string oldValue = e.OldValue as string;

      // Skips cases with an empty side, such as the constructor's first Title assignment, where
      // the old value is null and nothing must be renamed.
      if(string.IsNullOrEmpty(newValue) || string.IsNullOrEmpty(oldValue))
        return;

      try
      {
        // The rename needs the document lock. Any exception, such as a rejected name, is dropped,
        // and the tab keeps the new title.
        using(Doc.LockDocument())
        {
          LayoutManager.Current.RenameLayout(oldValue, newValue);
        }
      }
      catch(System.Exception)
      {
      }
    }

    protected override void SetSelected(bool value)
    {
      if(Doc == null)
        return;

      Database db = Doc.Database;
      if(db == null)
        return;

      try
      {
        // Open-close transaction: objects are read first and upgraded to write only when needed.
        using(Transaction tr = db.TransactionManager.StartOpenCloseTransaction())
        {
          using(DBObject obj = tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead))
          {
            DBDictionary layoutDictionary = obj as DBDictionary;
            if(layoutDictionary == null)
              return;

            ObjectId layoutDictionaryId = ObjectId.Null;
            try
            {
              // GetAt throws when no entry has this name; that case is treated as nothing to
              // select.
              layoutDictionaryId = layoutDictionary.GetAt(GlobalName);
            }
            catch
            {
              return;
            }

            if(layoutDictionaryId.IsNull)
              return;

            using(Layout layout = tr.GetObject(layoutDictionaryId, OpenMode.ForRead) as Layout)
            {
              // Only set the value if it's changing to minimize unnecesary database changes
              if(layout.TabSelected != value)
              {
                layout.UpgradeOpen();
                layout.TabSelected = value;
              }
            }

            // Without Commit the TabSelected change would be discarded when the transaction is
            // disposed; early returns above leave the database unchanged.
            tr.Commit();
          }
        }
      }
      catch(System.Exception)
      {
      }
    }
  }
}
