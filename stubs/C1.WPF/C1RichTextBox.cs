// Stand-in for the ComponentOne rich text box: a WPF RichTextBox whose Selection gives the font
// values the send-email window reads and sets, and whose Html is the document as simple HTML
// (paragraphs, lists, line breaks and runs with font, size, bold, italic and underline).
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using C1.WPF.RichTextBox.Documents;

namespace C1.WPF.RichTextBox
{
    public class C1RichTextBox : System.Windows.Controls.RichTextBox
    {
        public static readonly DependencyProperty HtmlProperty = DependencyProperty.Register(
            "Html", typeof(string), typeof(C1RichTextBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The document as HTML, kept up to date as the text changes.
        /// </summary>
        public string Html
        {
            get { return (string)GetValue(HtmlProperty); }
            set { SetValue(HtmlProperty, value); }
        }

        /// <summary>
        /// The selected text's formatting.
        /// </summary>
        public new C1TextRange Selection
        {
            get { return new C1TextRange(base.Selection); }
        }

        protected override void OnTextChanged(System.Windows.Controls.TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            Html = new TextRange(Document.ContentStart, Document.ContentEnd).Text.Trim().Length == 0 ? "" : DocumentToHtml(Document);
        }

        #region HTML conversion

        private static string DocumentToHtml(FlowDocument document)
        {
            var html = new StringBuilder();
            AppendBlocks(html, document.Blocks);
            return html.ToString();
        }

        /// <summary>
        /// Paragraphs and list items in order; a section and each table cell give their own blocks.
        /// </summary>
        private static void AppendBlocks(StringBuilder html, BlockCollection blocks)
        {
            foreach (var block in blocks)
            {
                var paragraph = block as Paragraph;
                var list = block as List;
                var section = block as Section;
                var table = block as Table;
                if (paragraph != null)
                {
                    html.Append("<p style=\"margin:0\">");
                    AppendInlines(html, paragraph.Inlines);
                    // An empty paragraph keeps its line in the message.
                    if (new TextRange(paragraph.ContentStart, paragraph.ContentEnd).IsEmpty)
                        html.Append("&nbsp;");
                    html.Append("</p>");
                }
                else if (list != null)
                {
                    // The roman, latin and decimal markers follow the bullets in TextMarkerStyle.
                    var tag = list.MarkerStyle >= TextMarkerStyle.LowerRoman ? "ol" : "ul";
                    html.Append("<" + tag + ">");
                    foreach (var item in list.ListItems)
                    {
                        html.Append("<li>");
                        AppendBlocks(html, item.Blocks);
                        html.Append("</li>");
                    }
                    html.Append("</" + tag + ">");
                }
                else if (section != null)
                    AppendBlocks(html, section.Blocks);
                else if (table != null)
                    foreach (var cell in table.RowGroups.SelectMany(group => group.Rows).SelectMany(row => row.Cells))
                        AppendBlocks(html, cell.Blocks);
            }
        }

        private static void AppendInlines(StringBuilder html, InlineCollection inlines)
        {
            foreach (var inline in inlines)
            {
                var run = inline as Run;
                var span = inline as Span;
                if (inline is LineBreak)
                    html.Append("<br>");
                else if (span != null)
                    AppendInlines(html, span.Inlines);
                else if (run != null && run.Text.Length > 0)
                {
                    // The run's own values include what it takes from its spans and paragraph.
                    html.AppendFormat(CultureInfo.InvariantCulture, "<span style=\"font-family:'{0}';font-size:{1}px", run.FontFamily.Source, run.FontSize);
                    if (run.FontWeight == FontWeights.Bold)
                        html.Append(";font-weight:bold");
                    if (run.FontStyle == FontStyles.Italic)
                        html.Append(";font-style:italic");
                    if (run.TextDecorations.Count > 0)
                        html.Append(";text-decoration:underline");
                    html.Append("\">").Append(WebUtility.HtmlEncode(run.Text)).Append("</span>");
                }
            }
        }

        #endregion
    }
}

namespace C1.WPF.RichTextBox.Documents
{
    /// <summary>
    /// The selection's formatting; a value the selection does not share gives null.
    /// </summary>
    public class C1TextRange
    {
        private readonly TextSelection _selection;

        internal C1TextRange(TextSelection selection)
        {
            _selection = selection;
        }

        public FontFamily FontFamily
        {
            get { return _selection.GetPropertyValue(TextElement.FontFamilyProperty) as FontFamily; }
            set { _selection.ApplyPropertyValue(TextElement.FontFamilyProperty, value); }
        }

        public double? FontSize
        {
            get { return _selection.GetPropertyValue(TextElement.FontSizeProperty) as double?; }
            set
            {
                if (value.HasValue)
                    _selection.ApplyPropertyValue(TextElement.FontSizeProperty, value.Value);
            }
        }

        public FontStyle? FontStyle
        {
            get { return _selection.GetPropertyValue(TextElement.FontStyleProperty) as FontStyle?; }
            set
            {
                if (value.HasValue)
                    _selection.ApplyPropertyValue(TextElement.FontStyleProperty, value.Value);
            }
        }

        public FontWeight? FontWeight
        {
            get { return _selection.GetPropertyValue(TextElement.FontWeightProperty) as FontWeight?; }
            set
            {
                if (value.HasValue)
                    _selection.ApplyPropertyValue(TextElement.FontWeightProperty, value.Value);
            }
        }

        /// <summary>
        /// Null when the selection has no decoration; setting null removes every decoration.
        /// </summary>
        public TextDecorationCollection TextDecorations
        {
            get
            {
                var decorations = _selection.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection;
                return decorations == null || decorations.Count == 0 ? null : decorations;
            }
            set { _selection.ApplyPropertyValue(Inline.TextDecorationsProperty, value ?? new TextDecorationCollection()); }
        }
    }

    public static class C1TextDecorations
    {
        public static TextDecorationCollection Underline
        {
            get { return System.Windows.TextDecorations.Underline; }
        }
    }
}
