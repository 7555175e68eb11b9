using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Shared.Localization;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Components
{
  public class UserDeviceSelector : ItemsControl
  {
    bool isLocalScopeCall = false;

    public UserDeviceSelector( )
    {
      var template = new FrameworkElementFactory( typeof( StretchingWrapPanel ) );
      template.SetValue( StretchingWrapPanel.ShowGridLinesProperty, false );
      template.SetValue( StretchingWrapPanel.GridLinesBrushProperty, 
        new SolidColorBrush( Color.FromRgb( 0x45, 0x4E, 0x63 ) ) );

      this.ItemsPanel = new ItemsPanelTemplate( template );
      this.Loaded += OnLoaded;
      this.Unloaded += OnUnloaded;
    }

    public static DependencyProperty ItemHeightProperty =
      DependencyProperty.Register( "ItemHeight", typeof( double ), typeof( UserDeviceSelector ), new FrameworkPropertyMetadata( 50.0 ) );

    public double ItemHeight
    {
      get { return (Double)GetValue( ItemHeightProperty ); }
      set { SetValue( ItemHeightProperty, value ); }
    }

    public static DependencyProperty SelectedDeviceProperty =
      DependencyProperty.Register( "SelectedDevice", typeof( UserDevice ), typeof( UserDeviceSelector ),
      new PropertyMetadata( OnSelectedDevicePropertyChanged ) );

    public UserDevice SelectedDevice
    {
      get { return (UserDevice)GetValue( SelectedDeviceProperty ); }
      set { SetValue( SelectedDeviceProperty, value ); }
    }

    private static void OnSelectedDevicePropertyChanged( DependencyObject o, DependencyPropertyChangedEventArgs args )
    {
      var deviceSelector = o as UserDeviceSelector;
      if( deviceSelector == null )
        return;

      deviceSelector.SyncButtonsToSelectedDevice( );
    }

    void ButtonOnChecked( object sender, RoutedEventArgs args )
    {
      if( isLocalScopeCall )
        return;

      var button = sender as ZalnomexToggleButton;
      if( button == null )
        return;

      var executer = button.Tag as DeviceInfo;
      if( executer == null )
        return;

      SelectedDevice = executer.TypeProperty;

      SyncButtonsToSelectedDevice( );
    }

    private void ButtonOnUnchecked( object sender, RoutedEventArgs routedEventArgs )
    {
      if( isLocalScopeCall )
        return;

      var button = sender as ZalnomexToggleButton;
      if( button == null )
        return;

      isLocalScopeCall = true;
      button.SetValue( ZalnomexToggleButton.IsCheckedProperty, true );
      isLocalScopeCall = false;
    }

    void OnDevicesChanged( object sender, EventArgs args )
    {
      this.Dispatcher.BeginInvoke( new Action( CreateAvailableButtons ) );
    }

    void OnLoaded( object sender, RoutedEventArgs args )
    {
      DeviceManager.Current.DevicesChanged += OnDevicesChanged;
      CreateAvailableButtons( );
    }

    void OnUnloaded( object sender, RoutedEventArgs args )
    {
      DeviceManager.Current.DevicesChanged -= OnDevicesChanged;
    }

    void CreateAvailableButtons( )
    {
      // Clear all entrys
      this.Items.Clear( );

      var supportedDevices = DeviceManager.Current.DeviceInfos.Where( isFreeExecuteableOrLandlineTelephone ).ToList( );

      if( supportedDevices.Count( ) == 0 )
      {
        var noDevicesText = new LocString
        {
          Category = "DeviceConfiguration",
          Key = "NoPhoneDevicesConfigured",
          DefaultText = "NoPhoneDevicesConfigured",
        };
        this.Items.Add( new TextBlock
        {
          Text = noDevicesText.ToString( ),
          Margin = new Thickness( 25 ),
        } );
        return;
      }
      // Add menu entries for supported devices.
      if( !supportedDevices.Any( d => d.TypeProperty == SelectedDevice ) )
        SelectedDevice = supportedDevices.First( ).TypeProperty;

      foreach( var executer in supportedDevices )
      {
        var button = new ZalnomexToggleButton
        {
          Margin = new Thickness( 5 ),
          Padding = new Thickness( 10 ),
          BorderThickness = new Thickness( 2 ),
          Style = this.ItemContainerStyle,
          Height = ItemHeight,
        };

        if( !string.IsNullOrEmpty( executer.Name ) )
          button.Content = executer.Name;
        else
          button.Content = Localization.EnumLocalizer.GetEnumLocalization(executer.TypeProperty);

        button.Tag = executer;
        button.Checked += ButtonOnChecked;
        button.Unchecked += ButtonOnUnchecked;
        this.Items.Add( button );
      }

      SyncButtonsToSelectedDevice( );
    }

    /// <summary>
    /// Sync values on the available and selected buttons.
    /// </summary>
    private void SyncButtonsToSelectedDevice( )
    {
      isLocalScopeCall = true;

      var buttons = this.Items.OfType<ZalnomexToggleButton>( );
      foreach( var button in buttons )
      {
        var executer = button.Tag as DeviceInfo;
        if( executer != null )
        {
          button.IsChecked = executer.TypeProperty == SelectedDevice;
        }
      }

      isLocalScopeCall = false;
    }

    private static bool isFreeExecuteableOrLandlineTelephone( DeviceInfo device )
    {
      if( device.IsUserDevice( ) )
      {
        switch( device.TypeProperty )
        {
        case UserDevice.FreeExecuteable:
        case UserDevice.LandlineTelephone:
        case UserDevice.Mobile:
        case UserDevice.Browser:
          return true;
        }
      }

      return false;
    }
  }
}
