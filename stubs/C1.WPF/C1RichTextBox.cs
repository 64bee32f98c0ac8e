// Stand-in for the ComponentOne rich text box: a WPF RichTextBox whose Selection gives the font
// values the send-email window reads and sets, and whose Html is the document as simple HTML
// (paragraphs, line breaks and runs with font, size, bold, italic and underline).
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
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
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnHtmlChanged));

        private bool _updatingHtml;

        /// <summary>
        /// The document as HTML. Kept up to date as the text changes; setting it replaces the
        /// document.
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

        private static void OnHtmlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (C1RichTextBox)d;
            if (box._updatingHtml)
                return;

            box._updatingHtml = true;
            box.Document = HtmlToDocument((string)e.NewValue);
            box._updatingHtml = false;
        }

        protected override void OnTextChanged(System.Windows.Controls.TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_updatingHtml)
                return;

            _updatingHtml = true;
            Html = new TextRange(Document.ContentStart, Document.ContentEnd).Text.Trim().Length == 0 ? "" : DocumentToHtml(Document);
            _updatingHtml = false;
        }

        #region HTML conversion

        private static string DocumentToHtml(FlowDocument document)
        {
            var html = new StringBuilder();
            foreach (var paragraph in document.Blocks.OfType<Paragraph>())
            {
                html.Append("<p style=\"margin:0\">");
                AppendInlines(html, paragraph.Inlines);
                // An empty paragraph keeps its line in the message.
                if (new TextRange(paragraph.ContentStart, paragraph.ContentEnd).IsEmpty)
                    html.Append("&nbsp;");
                html.Append("</p>");
            }
            return html.ToString();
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

        private static FlowDocument HtmlToDocument(string html)
        {
            var document = new FlowDocument();
            var paragraph = new Paragraph();
            document.Blocks.Add(paragraph);
            // The formatting of each open tag, innermost last.
            var open = new System.Collections.Generic.List<Tuple<string, Run>>();

            foreach (Match token in Regex.Matches(html ?? "", @"<(/?)(\w+)([^>]*)>|([^<]+)"))
            {
                var tag = token.Groups[2].Value.ToLowerInvariant();
                if (token.Groups[4].Success)
                {
                    var run = new Run(WebUtility.HtmlDecode(token.Groups[4].Value));
                    foreach (var format in open.Select(item => item.Item2))
                        CopyFormat(format, run);
                    paragraph.Inlines.Add(run);
                }
                else if (tag == "br")
                    paragraph.Inlines.Add(new LineBreak());
                else if (tag == "p" || tag == "div")
                {
                    if (paragraph.Inlines.Count > 0)
                    {
                        paragraph = new Paragraph();
                        document.Blocks.Add(paragraph);
                    }
                }
                else if (token.Groups[1].Value == "/")
                {
                    var index = open.FindLastIndex(item => item.Item1 == tag);
                    if (index >= 0)
                        open.RemoveAt(index);
                }
                else
                    open.Add(Tuple.Create(tag, TagFormat(tag, token.Groups[3].Value)));
            }
            return document;
        }

        /// <summary>
        /// The formatting a tag gives, held on an empty run with only those values set.
        /// </summary>
        private static Run TagFormat(string tag, string attributes)
        {
            var format = new Run();
            if (tag == "b" || tag == "strong")
                format.FontWeight = FontWeights.Bold;
            else if (tag == "i" || tag == "em")
                format.FontStyle = FontStyles.Italic;
            else if (tag == "u")
                format.TextDecorations = TextDecorations.Underline;

            var face = Regex.Match(attributes, @"(font-family:\s*|face=)['""]?([^'"";]+)", RegexOptions.IgnoreCase);
            if (face.Success)
                format.FontFamily = new FontFamily(face.Groups[2].Value.Trim());
            var size = Regex.Match(attributes, @"font-size:\s*([\d.]+)(pt)?", RegexOptions.IgnoreCase);
            double fontSize;
            if (size.Success && double.TryParse(size.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize) && fontSize > 0)
                format.FontSize = size.Groups[2].Success ? fontSize * 96 / 72 : fontSize;
            if (Regex.IsMatch(attributes, @"font-weight:\s*(bold|[6-9]00)", RegexOptions.IgnoreCase))
                format.FontWeight = FontWeights.Bold;
            if (Regex.IsMatch(attributes, @"font-style:\s*italic", RegexOptions.IgnoreCase))
                format.FontStyle = FontStyles.Italic;
            if (Regex.IsMatch(attributes, @"text-decoration:\s*underline", RegexOptions.IgnoreCase))
                format.TextDecorations = TextDecorations.Underline;
            return format;
        }

        private static void CopyFormat(Run format, Run run)
        {
            foreach (var property in new[] { TextElement.FontFamilyProperty, TextElement.FontSizeProperty, TextElement.FontWeightProperty, TextElement.FontStyleProperty, Inline.TextDecorationsProperty })
            {
                if (format.ReadLocalValue(property) != DependencyProperty.UnsetValue)
                    run.SetValue(property, format.GetValue(property));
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
