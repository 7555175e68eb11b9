/*
 * Code-behind for a WPF user control that formats its content in the current thread's culture,
 * makes whatever model is assigned its binding source, and forwards the synchronize button click
 * to that model.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
  public partial class SystemView : UserControl
  {
    private SystemViewModel _Model;

    public SystemView()
    {
      // Set before InitializeComponent so that bindings created from the markup format dates and
      // numbers in the current culture.
      Language = XmlLanguage.GetLanguage(Thread.CurrentThread.CurrentCulture.IetfLanguageTag);
      InitializeComponent();
    }

    public SystemViewModel Model
    {
      get { return _Model; }
      set
      {
        _Model = value;
        DataContext = _Model;
      }
    }

    private void SynchronizeButton_OnClick(object sender, RoutedEventArgs e)
    {
      // Model must be assigned before this click, or _Model is null here.
      _Model.SynchronizeSystemDateTime();
    }
  }
}
