/*
 * Wraps another paginator and passes each of its pages through scaled by separate horizontal and
 * vertical factors. Page count, validity and source come straight from the wrapped paginator; only
 * sizes and page visuals are scaled.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace GarsaNor.Helpers
{
    /// <summary>
    /// Hands on the pages of another paginator, each shrunk by scaleX across and scaleY down, so a
    /// page laid out larger than the printable area fits on it.
    /// </summary>
    public class FittedDocumentPaginator : DocumentPaginator
    {
        private readonly DocumentPaginator _source;
        private readonly double _scaleX;
        private readonly double _scaleY;

        public FittedDocumentPaginator(DocumentPaginator source, double scaleX, double scaleY)
        {
            _source = source;
            _scaleX = scaleX;
            _scaleY = scaleY;
        }

        public override bool IsPageCountValid
        {
            get { return _source.IsPageCountValid; }
        }

        public override int PageCount
        {
            get { return _source.PageCount; }
        }

        public override Size PageSize
        {
            // Reports the wrapped size times the factors, e.g. a 800-wide layout with scaleX 0.5
            // reports 400.
            get { return new Size(_source.PageSize.Width * _scaleX, _source.PageSize.Height * _scaleY); }
            // Dividing sends the source a larger layout size: setting 400 wide with scaleX 0.5
            // makes the source lay out at 800, which GetPage then shrinks back to 400.
            set { _source.PageSize = new Size(value.Width / _scaleX, value.Height / _scaleY); }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return _source.Source; }
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            DocumentPage page = _source.GetPage(pageNumber);
            // The transform sits on a new container so the source page's own visual is added
            // unchanged.
            var scaledPage = new ContainerVisual { Transform = new ScaleTransform(_scaleX, _scaleY) };
            scaledPage.Children.Add(page.Visual);
            // Bleed and content boxes are given as Rect.Empty rather than carried over from the
            // source page.
            return new DocumentPage(scaledPage, new Size(page.Size.Width * _scaleX, page.Size.Height * _scaleY),
                                    Rect.Empty, Rect.Empty);
        }
    }
}
