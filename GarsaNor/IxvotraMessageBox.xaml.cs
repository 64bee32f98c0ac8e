/*
 * Shows a modal message box through static ShowDialog calls. Each call builds a new window and
 * stores it in a shared static field. It then fills in the caption, text, button captions and a
 * system icon through InitializeForm, applies any owner, brushes and button style, and blocks in
 * the window's own ShowDialog. Question and QuestionNoYes show Yes/No buttons, optionally with
 * Cancel; every other type gets an icon and focus on the OK button. The button handlers write a
 * shared three-state result, because the window's DialogResult is false for both No and Cancel.
 * The window's height follows the measured height of the message text.
 */
using System;
using System.Drawing;
using System.Printing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Application = System.Windows.Application;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Rectangle = System.Windows.Shapes.Rectangle;
using Size = System.Windows.Size;

namespace GarsaNor
{
    /// <summary>
    /// Interaction logic for IxvotraMessageBox.xaml
    /// </summary>
    public partial class IxvotraMessageBox
    {
        /// <summary>
        /// Every static ShowDialog overwrites this.
        /// </summary>
        private static IxvotraMessageBox _msgBox;

        /// <summary>
        /// Stays null unless a ShowDialog overload receives a non-null style, which the overloads
        /// set after InitializeForm and before the window is shown.
        /// </summary>
        public static readonly DependencyProperty ButtonStyleProperty =
            DependencyProperty.Register( "ButtonStyle", typeof( Style ), typeof( IxvotraMessageBox ), new PropertyMetadata( null ) );


        public Style ButtonStyle
        {
            get
            {
                return (Style)GetValue( ButtonStyleProperty );
            }
            set
            {
                SetValue( ButtonStyleProperty, value );
            }
        }

        /// <summary>
        /// Shared by every box. It is false before any box is built, reset to null by each
        /// constructor, then set by whichever button closes the box. Read it after ShowDialog
        /// returns and before the next box is created, or the next constructor clears it.
        /// </summary>
        private static bool? _realDialogResult = false;

        /// <summary>
        /// Only this value tells Cancel (null) from No (false); the ShowDialog overloads return the
        /// window's DialogResult, which the handlers set to false in both cases.
        /// </summary>
        public static bool? RealDialogResult
        {
            get
            {
                return _realDialogResult;
            }
            set
            {
                _realDialogResult = value;
            }
        }

        public IxvotraMessageBox()
        {
            // A box closed without any of its buttons leaves null, as Cancel does.
            _realDialogResult = null;
            InitializeComponent();
        }


        [System.Runtime.InteropServices.DllImport( "gdi32.dll" )]
        private static extern bool DeleteObject( IntPtr hObject );

        /// <summary>
        /// A null bitmap gives null. Int32Rect.Empty converts the whole bitmap. The GDI bitmap made
        /// for the conversion is deleted once the pixels are copied.
        /// </summary>
        public static BitmapSource ConvertGdiToWpf( System.Drawing.Bitmap bm )
        {
            BitmapSource wpfBitmap = null;

            if ( bm != null )
            {
                IntPtr hBitmap = bm.GetHbitmap();
                // IntPtr.Zero passes no palette, and FromEmptyOptions keeps the source bitmap's
                // own pixel size.
                wpfBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap( hBitmap,
                                                                                           IntPtr.Zero,
                                                                                           Int32Rect.Empty,
                                                                                           BitmapSizeOptions.FromEmptyOptions() );
                DeleteObject( hBitmap );
            }
            return wpfBitmap;
        }


        /// <summary>
        /// Both Yes/No button pairs get the same captions, so whichever panel ends up visible
        /// carries them; mtType then picks the panel, the focused button and the icon.
        /// </summary>
        private void InitializeForm( string messageText, string caption, string yesButtonText, string noButtonText, string okButtonText, bool includeCancelButton, MessageType mtType )
        {
            Title = caption;
            SetMessageText( messageText );
            OKButton.Content = okButtonText;
            NoButton.Content = noButtonText;
            NoButton2.Content = noButtonText;
            YesButton.Content = yesButtonText;
            YesButton2.Content = yesButtonText;

            if ( mtType == MessageType.Question || mtType == MessageType.QuestionNoYes )
            {
                StackPanelOk.Visibility = Visibility.Collapsed;

                // With cancel, the YesNoCancel panel and its own pair YesButton2/NoButton2 are
                // used; without it, the YesNo panel with YesButton/NoButton.
                if ( includeCancelButton )
                {
                    StackPanelYesNoCancel.Visibility = Visibility.Visible;

                    // Question focuses Yes and QuestionNoYes focuses No; that focus is the only
                    // difference between the two types.
                    if ( mtType == MessageType.QuestionNoYes )

                        NoButton2.Focus();
                    else
                        YesButton2.Focus();
                }
                else
                {
                    StackPanelYesNo.Visibility = Visibility.Visible;

                    if ( mtType == MessageType.QuestionNoYes )
                        NoButton.Focus();
                    else
                        YesButton.Focus();
                }
                // The using disposes the GDI+ bitmap after ConvertGdiToWpf has copied its pixels,
                // so the WPF image source stays usable.
                using ( var icon = SystemIcons.Question.ToBitmap() )
                    MessageIcon.Source = ConvertGdiToWpf( icon );
            }
            else if ( mtType == MessageType.Error )
            {
                using ( var icon = SystemIcons.Error.ToBitmap() )
                    MessageIcon.Source = ConvertGdiToWpf( icon );
                OKButton.Focus();
            }
            else if ( mtType == MessageType.Exclamation )
            {
                using ( var icon = SystemIcons.Exclamation.ToBitmap() )
                    MessageIcon.Source = ConvertGdiToWpf( icon );
                OKButton.Focus();
            }
            else
            {
                // Any MessageType not matched above, Information included, lands here with the
                // information icon.
                using ( var icon = SystemIcons.Information.ToBitmap() )
                    MessageIcon.Source = ConvertGdiToWpf( icon );
                OKButton.Focus();
            }
        }


        /// <summary>
        /// Yes/No captions are empty and cancel is off, so passing Question or QuestionNoYes here
        /// shows Yes/No buttons with empty captions. The underscore in "_OK" is WPF's access-key
        /// marker. A null owner leaves the box without an owner window.
        /// </summary>
        public static bool? ShowDialog( string messageText, string caption, MessageType mtType, Window owner = null, Style style = null )
        {
            _msgBox = new IxvotraMessageBox 
            {
                Owner = owner
            };
            _msgBox.InitializeForm( messageText, caption, "", "", "_OK", false, mtType );

            if ( style != null )
            {
                _msgBox.ButtonStyle = style;
            }

            // Blocks until the box closes; the result is true only when Yes set it, and false
            // after No or Cancel.
            return _msgBox.ShowDialog();
        }

        /// <summary>
        /// A notice with an OK button and no caption.
        /// </summary>
        public static bool? ShowDialog( string messageText )
        {
            // Passes an empty caption on to the two-argument overload, which adds
            // MessageType.Information.
            return ShowDialog( messageText, "" );
        }

        /// <summary>
        /// A notice with an OK button.
        /// </summary>
        public static bool? ShowDialog( string messageText, string caption )
        {
            return ShowDialog( messageText, caption, MessageType.Information );
        }

        /// <summary>
        /// A Yes/No question with the given button captions and no cancel.
        /// </summary>
        public static bool? ShowDialog( string messageText, string caption, string yesButtonText, string noButtonText )
        {
            return ShowDialog( messageText, caption, yesButtonText, noButtonText, false, MessageType.Question );
        }

        public static bool? ShowDialog( string messageText, string caption, string yesButtonText, string noButtonText, bool includeCancelButton, MessageType mtType, Window owner = null, Style style = null )
        {
            _msgBox = new IxvotraMessageBox { Owner = owner };
            _msgBox.InitializeForm( messageText, caption, yesButtonText, noButtonText, "_OK", includeCancelButton, mtType );

            if ( style != null )
            {
                _msgBox.ButtonStyle = style;
            }

            return _msgBox.ShowDialog();
        }

        public static bool? ShowDialog( string messageText, string caption, string yesButtonText, string noButtonText, bool includeCancelButton,
                                          MessageType mtType, Brush backgroundBrush, Brush foregroundBrush, Window owner = null, Style style = null )
        {
            _msgBox = new IxvotraMessageBox { Owner = owner };
            _msgBox.InitializeForm( messageText, caption, yesButtonText, noButtonText, "_OK", includeCancelButton, mtType );

            // Null brushes leave Background and Foreground as constructed, so a caller can
            // override just one of them.
            if ( backgroundBrush != null )
            {
                _msgBox.Background = backgroundBrush;
            }

            if ( foregroundBrush != null )
            {
                _msgBox.Foreground = foregroundBrush;
            }

            if ( style != null )
            {
                _msgBox.ButtonStyle = style;
            }

            return _msgBox.ShowDialog();
        }

        /// <summary>
        /// The only overload that takes the OK caption from the caller; otherwise it matches the
        /// brush overload above.
        /// </summary>
        public static bool? ShowDialog( string messageText, string caption, string yesButtonText, string noButtonText, string okButtonText, bool includeCancelButton,
                                          MessageType mtType, Brush backgroundBrush, Brush foregroundBrush, Window owner = null, Style style = null )
        {
            _msgBox = new IxvotraMessageBox { Owner = owner };
            _msgBox.InitializeForm( messageText, caption, yesButtonText, noButtonText, okButtonText, includeCancelButton, mtType );

            if ( backgroundBrush != null )
            {
                _msgBox.Background = backgroundBrush;
            }

            if ( foregroundBrush != null )
            {
                _msgBox.Foreground = foregroundBrush;
            }

            if ( style != null )
            {
                _msgBox.ButtonStyle = style;
            }

            return _msgBox.ShowDialog();
        }


        private void YesButtonClick( object sender, RoutedEventArgs e )
        {
            // Yes sets true in both places, so ShowDialog also returns true.
            _realDialogResult = true;
            DialogResult = true;

            Close();
        }

        private void NoButtonClick( object sender, RoutedEventArgs e )
        {
            _realDialogResult = false;
            DialogResult = false;

            Close();
        }

        private void CancelButtonClick( object sender, RoutedEventArgs e )
        {
            // DialogResult false makes ShowDialog return the same as No; only the shared null
            // marks the cancel.
            _realDialogResult = null;
            DialogResult = false;
            Close();
        }


        /// <summary>
        /// InitializeForm calls this; once the new text is measured, the LayoutUpdated handler
        /// below resizes the window to it.
        /// </summary>
        public void SetMessageText( string message )
        {
            textBlockMessageText.Text = message;
        }


        private void TextBlockMessageTextLayoutUpdated( object sender, EventArgs e )
        {
            // A zero height means the text has not been measured yet. Resizing then would shrink
            // the window to 120. LayoutUpdated passes no sender, so the box resizes itself.
            if ( textBlockMessageText.ActualHeight == 0.0 )
                return;

            // Example: text measured at 64 gives a window Height of 184; this runs on each layout
            // pass, so the window follows later text changes too.
            Height = textBlockMessageText.ActualHeight + 120.0;
        }
    }
}
