using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace zalnomex.CallIt.Frontend.Components
{
  /// <summary>Control that displays an "i" information icon with a pop-up.</summary>
  [TemplateVisualState(GroupName = "CommonStates", Name = "Normal")]
  [TemplateVisualState(GroupName = "CommonStates", Name = "MouseOver")]
  public class InformationIconControl : HeaderedContentControl
  {
    /// <summary>Open a pop-up when user hovers.</summary>
    private Popup popup;

    /// <summary>Default constructor.</summary>
    public InformationIconControl()
    {

    }

    /// <summary>Occurs when the mouse enters the element.</summary>
    /// <param name="e">Holds the mouse event data.</param>
    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      bool changed = VisualStateManager.GoToState(this, "MouseOver", true);
    }

    /// <summary>Occurs when the mouse leaves the element.</summary>
    /// <param name="e">Holds the mouse event data.</param>
    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      bool changed = VisualStateManager.GoToState(this, "Normal", true);
    }

    /// <summary>Called when the control is about to be rendered.</summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      this.popup = this.GetTemplateChild("infoPopup") as Popup;
      if (this.popup != null)
      {
        this.popup.CustomPopupPlacementCallback += new CustomPopupPlacementCallback(ModifyPlacement);
      }
    }

    /// <summary>
    /// Is invoked when the infoPopup is opened.
    /// </summary>
    /// <param name="popupSize">Recommended size of the popup.</param>
    /// <param name="targetSize">Size of the target.</param>
    /// <param name="offset">Popup offset.</param>
    /// <returns>Placement for the pop-up.</returns>
    private CustomPopupPlacement[] ModifyPlacement(Size popupSize, Size targetSize, Point offset)
    {
      CustomPopupPlacement[] customPopupPlacementArray = new CustomPopupPlacement[1];
      customPopupPlacementArray[0] = new CustomPopupPlacement(new Point(1.05, this.ActualWidth), PopupPrimaryAxis.Horizontal);
      return customPopupPlacementArray;
    }
  }
}
