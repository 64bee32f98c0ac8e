/*
 * Keeps the image and border brush of an image button in step with mouse hover and its enabled
 * state. The configured values ImageSource, HighlightedImageSource, Border, HighlightedBorder and
 * Enabled are dependency properties kept apart from the displayed ones, DisplayedImageSource and
 * DisplayedBorder, which only the handlers write. Loaded copies the normal image and border into
 * the displayed pair. Mouse enter and leave swap in the highlighted or normal pair while enabled.
 * A change to Border or Enabled recomputes the displayed border through SetDisplayedBorder.
 */
using System.Windows.Media;



namespace GarsaNor.Views
{
	/// <summary>
	/// Interaction logic for CircleImageButton.xaml
	/// </summary>
	public partial class CircleImageButton
   {
      /// <summary>
      /// The LightGray default equals the disabled border, so without a set Border, enabled and
      /// disabled look the same; OnBorderChanged refreshes DisplayedBorder on each change.
      /// </summary>
      public static readonly System.Windows.DependencyProperty BorderProperty =
         System.Windows.DependencyProperty.Register( "Border", typeof( Brush ), typeof( CircleImageButton ),
                                                     new System.Windows.PropertyMetadata( Brushes.LightGray, OnBorderChanged ) );

      /// <summary>
      /// Read by the hover handlers and SetDisplayedBorder; setting it does not touch
      /// UIElement.IsEnabled.
      /// </summary>
      public static readonly System.Windows.DependencyProperty EnabledProperty =
         System.Windows.DependencyProperty.Register( "Enabled", typeof( bool ), typeof( CircleImageButton ),
                                                     new System.Windows.PropertyMetadata( true, OnEnabledChanged ) );

      /// <summary>
      /// A value set here directly lasts only until the next Loaded, hover, or change of Border or
      /// Enabled.
      /// </summary>
      public static readonly System.Windows.DependencyProperty DisplayedBorderProperty =
         System.Windows.DependencyProperty.Register( "DisplayedBorder", typeof( Brush ), typeof( CircleImageButton ),
                                                     new System.Windows.PropertyMetadata( Brushes.LightGray ) );

      /// <summary>
      /// Registered as DisplayedImageSource, the CLR property's name rather than this field's;
      /// bindings use the registered name.
      /// </summary>
      public static readonly System.Windows.DependencyProperty DisplayedImageProperty =
         System.Windows.DependencyProperty.Register( "DisplayedImageSource", typeof( ImageSource ), typeof( CircleImageButton ),
                                                     new System.Windows.PropertyMetadata( null ) );

      public static readonly System.Windows.DependencyProperty HighlightedBorderProperty =
         System.Windows.DependencyProperty.Register( "HighlightedBorder", typeof( Brush ), typeof( CircleImageButton ),
                                                     new System.Windows.PropertyMetadata( Brushes.LightGray ) );

      /// <summary>
      /// Registered as HighlightedImageSource; ImageProperty below likewise registers as
      /// ImageSource.
      /// </summary>
      public static readonly System.Windows.DependencyProperty HighlightedImageProperty =
         System.Windows.DependencyProperty.Register( "HighlightedImageSource", typeof( ImageSource ), typeof( CircleImageButton ),
                                                     new System.Windows.PropertyMetadata( null ) );

      public static readonly System.Windows.DependencyProperty ImageProperty =
         System.Windows.DependencyProperty.Register( "ImageSource", typeof( ImageSource ), typeof( CircleImageButton ),
                                                     new System.Windows.PropertyMetadata( null ) );

      /// <summary>
      /// Both image dimensions default to 16.
      /// </summary>
      public static readonly System.Windows.DependencyProperty ImageHeightProperty =
         System.Windows.DependencyProperty.Register( "ImageHeight", typeof( double ), typeof( CircleImageButton ),
                                                     new System.Windows.PropertyMetadata( 16.0 ) );

      public static readonly System.Windows.DependencyProperty ImageWidthProperty =
         System.Windows.DependencyProperty.Register( "ImageWidth", typeof( double ), typeof( CircleImageButton ),
                                                     new System.Windows.PropertyMetadata( 16.0 ) );

      public static readonly System.Windows.DependencyProperty ButtonToolTipProperty =
         System.Windows.DependencyProperty.Register( "ButtonToolTip", typeof( string ), typeof( CircleImageButton ),
                                                     new System.Windows.PropertyMetadata( "" ) );

      public string ButtonToolTip
      {
          get { return ( string ) GetValue( ButtonToolTipProperty ); }
          set { SetValue( ButtonToolTipProperty, value ); }
      }



      public Brush Border
      {
         get
         {
            return (Brush)GetValue( BorderProperty );
         }
         set
         {
            SetValue( BorderProperty, value );
         }
      }

      public Brush DisplayedBorder
      {
         get
         {
            return (Brush)GetValue( DisplayedBorderProperty );
         }
         set
         {
            SetValue( DisplayedBorderProperty, value );
         }
      }

      public ImageSource DisplayedImageSource
      {
         get
         {
            return (ImageSource)GetValue( DisplayedImageProperty );
         }
         set
         {
            SetValue( DisplayedImageProperty, value );
         }
      }

      public bool Enabled
      {
         get
         {
            return (bool)GetValue( EnabledProperty );
         }
         set
         {
            SetValue( EnabledProperty, value );
         }
      }

      public Brush HighlightedBorder
      {
         get
         {
            return (Brush)GetValue( HighlightedBorderProperty );
         }
         set
         {
            SetValue( HighlightedBorderProperty, value );
         }
      }

      public ImageSource HighlightedImageSource
      {
         get
         {
            return (ImageSource)GetValue( HighlightedImageProperty );
         }
         set
         {
            SetValue( HighlightedImageProperty, value );
         }
      }

      public ImageSource ImageSource
      {
         get
         {
            return (ImageSource)GetValue( ImageProperty );
         }
         set
         {
            SetValue( ImageProperty, value );
         }
      }

      public double ImageWidth
      {
         get
         {
            return (double)GetValue( ImageWidthProperty );
         }
         set
         {
            SetValue( ImageWidthProperty, value );
         }
      }

      public double ImageHeight
      {
         get
         {
            return (double)GetValue( ImageHeightProperty );
         }
         set
         {
            SetValue( ImageHeightProperty, value );
         }
      }

      public CircleImageButton()
		{
			InitializeComponent();
		}

      private void CircleImageButtonMouseEnter( object sender, System.Windows.Input.MouseEventArgs e )
      {
         // Without a highlighted image nothing changes, not even the border, and a disabled button
         // ignores hover. Example: enabled with HighlightedImageSource set, the image and border
         // both switch to the highlighted pair.
         if( HighlightedImageSource == null || !Enabled )
            return;

         DisplayedImageSource = HighlightedImageSource;
         DisplayedBorder = HighlightedBorder;
      }

      private void CircleImageButtonMouseLeave( object sender, System.Windows.Input.MouseEventArgs e )
      {
         // Restores the normal pair only when ImageSource is set and the button is enabled;
         // otherwise the displayed values stay as they are.
         if( ImageSource == null || !Enabled )
            return;

         DisplayedImageSource = ImageSource;
         DisplayedBorder = Border;
      }

      private void CircleImageButtonLoaded( object sender, System.Windows.RoutedEventArgs e )
      {
         // Loaded runs after the XAML property values are applied, so the displayed pair starts
         // from the configured ones; the normal image is copied even while disabled.
         SetDisplayedBorder();
         DisplayedImageSource = ImageSource;

         // Makes the tooltip's bindings resolve against this control.
         ImageButtonToolTip.DataContext = this;
      }

      public static void OnBorderChanged( object sender, System.Windows.DependencyPropertyChangedEventArgs args )
      {
         // WPF calls this on each Border change; any sender that is not a CircleImageButton is
         // ignored.
         if( !( sender is CircleImageButton ) ) return;

         ( sender as CircleImageButton )?.SetDisplayedBorder();
      }

      public static void OnEnabledChanged( object sender, System.Windows.DependencyPropertyChangedEventArgs args )
      {
         if( !( sender is CircleImageButton ) ) return;

         ( sender as CircleImageButton )?.SetDisplayedBorder();
      }

      private void SetDisplayedBorder()
      {
         // Example: Enabled false gives LightGray whatever Border holds, and Enabled true gives
         // Border. HighlightedBorder is not considered, so a Border or Enabled change during hover
         // replaces the highlighted border.
         DisplayedBorder = Enabled ? Border : Brushes.LightGray;
      }
   }
}
