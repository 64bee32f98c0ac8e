using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace GarsaNor.Views
{
  public partial class LinkLabel
  {
    /// <summary>
    /// Bubbling lets a containing element handle Click from any LinkLabel inside it.
    /// </summary>
    public static RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click",
      RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (LinkLabel));

    private static readonly DependencyProperty DisabledColorProperty = DependencyProperty.Register(
      "DisabledColor", typeof(Color), typeof(LinkLabel), new PropertyMetadata(Color.FromRgb(200, 200, 200)));

    private static readonly DependencyProperty HighlightedColorProperty = DependencyProperty.Register(
      "HighlightedColor", typeof(Color), typeof(LinkLabel), new PropertyMetadata(Colors.Gray));

    public static readonly DependencyProperty LabelTextProperty = DependencyProperty.Register(
      "LabelText", typeof(string), typeof(LinkLabel));

    private static readonly DependencyProperty TagInfoProperty = DependencyProperty.Register(
      "TagInfo", typeof(object), typeof(LinkLabel));

    private static readonly DependencyProperty UnderlineWidthProperty = DependencyProperty.Register(
      "UnderlineWidth", typeof(double), typeof(LinkLabel));
    
    /// <summary>
    /// Foreground as it was before any disabled colour was applied, kept so enabling can restore
    /// it.
    /// </summary>
    private Brush _originalForeground;
    
    /// <summary>
    /// Event returns when someone clicks with left mouse button on label.
    /// </summary>
    public event RoutedEventHandler Click
    {
      add => AddHandler(ClickEvent, value);
      remove => RemoveHandler(ClickEvent, value);
    }


    /// <summary>
    /// Get / Set Color of label when it is disabled
    /// This property is an Dependency Property and allows the use of an
    /// XAML <styles> section to provide a default value.
    /// </summary>
    public Color DisabledColor
    {
      get => (Color) GetValue(DisabledColorProperty);
      set => SetValue(DisabledColorProperty, value);
    }

    /// <summary>
    /// Get / Set Color of label text when the mouse cursor is over label
    /// This property is an Dependency Property and allows the use of an
    /// XAML <styles> section to provide a default value.
    /// </summary>
    public Color HighlightedColor
    {
      get => (Color) GetValue(HighlightedColorProperty);
      set => SetValue(HighlightedColorProperty, value);
    }

    /// <summary>
    /// Get / Set Link Label Text
    /// This property is an Dependency Property and allows the use of an
    /// XAML <styles> section to provide a default value.
    /// </summary>
    public string LabelText
    {
      get => (string) GetValue(LabelTextProperty);
      set => SetValue(LabelTextProperty, value);
    }

    /// <summary>
    /// Get / Set Tag Info
    /// This property is an Dependency Property and allows the use of an
    /// XAML <styles> section to provide a default value.
    /// </summary>
    public object TagInfo
    {
      get => GetValue(TagInfoProperty);
      set => SetValue(TagInfoProperty, value);
    }


    /// <summary>
    /// Get / Set Underline Width
    /// This property is an Dependency Property and allows the use of an
    /// XAML <styles> section to provide a default value.
    /// </summary>
    public double UnderlineWidth
    {
      get => (double) GetValue(UnderlineWidthProperty);
      set => SetValue(UnderlineWidthProperty, value);
    }


    public LinkLabel()
    {
      this.InitializeComponent();
      this.IsEnabled = true;
    }


    private void LinkLabelIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Captured once and only when non-null, so a disabled brush set later is never taken as the
      // original.
      if (_originalForeground == null && Foreground != null)
      {
        _originalForeground = Foreground;
      }

      // A new brush is built from DisabledColor on each change, so a changed DisabledColor shows
      // at the next disable.
      Foreground = IsEnabled ? _originalForeground : new SolidColorBrush(DisabledColor);
    }

    /// <summary>
    /// Gathers original foreground brush
    /// </summary>
    private void IxvotraLinkLabelLoaded(object sender, RoutedEventArgs e)
    {
      // IsEnabledChanged may already have captured the brush before loading; the first captured
      // value is kept.
      if (_originalForeground == null)
      {
        _originalForeground = Foreground;
      }
    }


    /// <summary>
    /// Reset underline width as command link width changes
    /// </summary>
    private void IxvotraLinkLabelSizeChanged(object sender, SizeChangedEventArgs e)
    {
      // The underline is left-aligned and 3 units shorter than the control, e.g. a width of 120
      // gives a 117 underline.
      UnderlineWidth = ActualWidth - 3;
    }


    /// <summary>
    /// Change color of link label to be highlighted color and change
    /// cursor to hand.
    /// </summary>
    private void LinkLabelMouseEnter(object sender, MouseEventArgs e)
    {
      ((System.Windows.Controls.TextBlock) sender).Foreground = IsEnabled
        ? new SolidColorBrush(HighlightedColor)
        : new SolidColorBrush(DisabledColor);

      // The override is application-wide; MouseLeave clears it.
      Mouse.OverrideCursor = Cursors.Hand;
    }


    /// <summary>
    /// Restore color of link label to be standard color and restore
    /// each control's own cursor.
    /// </summary>
    private void LinkLabelMouseLeave(object sender, MouseEventArgs e)
    {
      // The TextBlock's own Foreground is cleared, so it takes the control's Foreground again,
      // including the disabled colour when the control is disabled later.
      ((System.Windows.Controls.TextBlock) sender).ClearValue(System.Windows.Controls.TextBlock.ForegroundProperty);

      Mouse.OverrideCursor = null;
    }


    /// <summary>
    /// Fire click event
    /// </summary>
    private void LinkLabelLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // The click fires on mouse button down, not on release.
      OnClick();
    }


    protected virtual void OnClick()
    {
      // The event source is this control rather than the inner TextBlock, so handlers see the
      // LinkLabel and its TagInfo.
      var newEventArgs = new RoutedEventArgs(ClickEvent, this);

      RaiseEvent(newEventArgs);
    }
  }
}
