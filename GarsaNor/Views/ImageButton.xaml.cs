/*
 * Shows one image at a time by swapping ImageSource among three supplied images: the original, a
 * disabled one and a highlighted one. Changing Enabled picks the disabled or original image. While
 * enabled, the mouse entering shows the highlighted image and sets a hand cursor, and the mouse
 * leaving restores the original image and clears the cursor. On load, the tooltip element's
 * DataContext is set to the control, so its source-less bindings read this control's properties.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace GarsaNor.Views
{
  public partial class ImageButton
  {
    /// <summary>
    /// WPF runs OnEnabledChanged only when the value really changes, so setting Enabled to the
    /// value it already has does not refresh ImageSource.
    /// </summary>
    public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register(
      "Enabled", typeof(bool), typeof(ImageButton), new PropertyMetadata(false, OnEnabledChanged));

    public static readonly DependencyProperty DisabledImageProperty = DependencyProperty.Register(
      "DisabledImageSource", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

    public static readonly DependencyProperty HighlightedImageProperty = DependencyProperty.Register(
      "HighlightedImageSource", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

    public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
      "ImageSource", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

    /// <summary>
    /// ImageSource is overwritten on each Enabled change and on hover, so an image set only on
    /// ImageSource is replaced on the next Enabled change, by null if ImageSourceOriginal is unset.
    /// </summary>
    public static readonly DependencyProperty ImageOriginalProperty = DependencyProperty.Register(
      "ImageSourceOriginal", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

    /// <summary>
    /// Both sizes default to 16.0 device-independent pixels.
    /// </summary>
    public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register(
      "ImageHeight", typeof(double), typeof(ImageButton), new PropertyMetadata(16.0));

    public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register(
      "ImageWidth", typeof(double), typeof(ImageButton), new PropertyMetadata(16.0));

    public static readonly DependencyProperty ButtonToolTipProperty = DependencyProperty.Register(
      "ButtonToolTip", typeof(string), typeof(ImageButton), new PropertyMetadata(""));

    /// <summary>
    /// Get / Set Button ToolTip 
    /// </summary>
    public string ButtonToolTip
    {
      get { return (string) this.GetValue(ButtonToolTipProperty); }
      set { this.SetValue(ButtonToolTipProperty, value); }
    }

    public ImageSource DisabledImageSource
    {
      get { return (ImageSource) this.GetValue(DisabledImageProperty); }
      set { this.SetValue(DisabledImageProperty, value); }
    }

    public bool Enabled
    {
      get { return (bool) this.GetValue(EnabledProperty); }
      set { this.SetValue(EnabledProperty, value); }
    }

    /// <summary>
    /// Runs for XAML, bindings and styles too, which set the value without the setter above.
    /// </summary>
    private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var button = (ImageButton) d;

      // The new value is read from the event args, because this callback runs on any change and
      // not only through the Enabled setter.
      if (!(bool) e.NewValue)
      {
        // If DisabledImageSource is unset, this sets ImageSource to null, so a disabled button
        // shows no image.
        button.ImageSource = button.DisabledImageSource;
      }
      else
      {
        button.ImageSource = button.ImageSourceOriginal;
      }
    }

    public ImageSource HighlightedImageSource
    {
      get { return (ImageSource) this.GetValue(HighlightedImageProperty); }
      set { this.SetValue(HighlightedImageProperty, value); }
    }


    public ImageButton()
    {
      this.InitializeComponent();
      // Changes the default false, so the visible image starts as ImageSourceOriginal rather than
      // whatever ImageSource held.
      Enabled = true;
    }

    
    public ImageSource ImageSource
    {
      get { return (ImageSource) this.GetValue(ImageProperty); }
      set { this.SetValue(ImageProperty, value); }
    }

    public ImageSource ImageSourceOriginal
    {
      get { return (ImageSource) this.GetValue(ImageOriginalProperty); }
      set { this.SetValue(ImageOriginalProperty, value); }
    }

    public double ImageWidth
    {
      get { return (double) this.GetValue(ImageWidthProperty); }
      set { this.SetValue(ImageWidthProperty, value); }
    }

    public double ImageHeight
    {
      get { return (double) this.GetValue(ImageHeightProperty); }
      set { this.SetValue(ImageHeightProperty, value); }
    }


    private void UcImageButtonMouseEnter(object sender, MouseEventArgs e)
    {
      // Returning here also skips the cursor change, so a button with no highlighted image, or a
      // disabled one, keeps the normal cursor on hover.
      if ((HighlightedImageSource == null) || (!Enabled))
      {
        return;
      }

      ImageSource = HighlightedImageSource;

      // Mouse.OverrideCursor applies to the whole application, not just this control; MouseLeave
      // clears it again.
      Mouse.OverrideCursor = Cursors.Hand;
    }

    private void UcImageButtonMouseLeave(object sender, MouseEventArgs e)
    {
      // Cleared first, so the hand goes even when the button was disabled while under the pointer.
      Mouse.OverrideCursor = null;

      // If the button was disabled while under the pointer, ImageSource already holds the disabled
      // image and is left as it is.
      if ((ImageSourceOriginal == null) || (!Enabled))
      {
        return;
      }

      ImageSource = ImageSourceOriginal;
    }

    private void UcImageButtonLoaded(object sender, RoutedEventArgs e)
    {
      // Set on load rather than in the constructor, so it is applied once the XAML tree is fully
      // loaded.
      ImageButtonToolTip.DataContext = this;
    }
  }
}
