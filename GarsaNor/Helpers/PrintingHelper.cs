/*
 * Prints FlowDocuments to the print dialog's chosen printer, or straight to a queue found by its
 * full name among local and connected printers. Each path starts from the default queue's default
 * ticket and asks for best photo quality, borderless label media, and a media size and orientation
 * taken from the document's page size. The named-printer path queues the print on the calling
 * thread's dispatcher, so it runs only if that thread runs a dispatcher loop, as a WPF UI thread
 * does. The fit-to-page variant scales pages down to the printable area. Failures show a message
 * through IxvotraMessageBox.ShowDialog instead of throwing.
 */
using System;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace GarsaNor.Helpers
{
    public static class PrintingHelper
    {
        /// <summary>
        /// Wraps one block in a FlowDocument with no padding. The default 816 by 1056 units, at 96
        /// per inch, is an 8.5 by 11 inch portrait page.
        /// </summary>
        public static void PrintSection(Block section, string documentName, string printerName, bool duplex, double pageHeight = 1056d, double pageWidth = 816d)
        {
            PrintDocument(new FlowDocument(section) { PageHeight = pageHeight, PageWidth = pageWidth, PagePadding = new Thickness(0, 0, 0, 0) }, documentName, printerName, duplex);
        }

        public static void PrintDocument(FlowDocument doc, string documentName, string printerName, bool duplex, int numCopies = 1)
        {
            try
            {
                IDocumentPaginatorSource dps = doc;

                dps.DocumentPaginator.PageSize = new Size(doc.PageWidth, doc.PageHeight);

                PrintDialog pd = new PrintDialog();

                // A new PrintDialog points at the default queue, so the ticket starts from that
                // printer's defaults.
                pd.PrintTicket = pd.PrintQueue.DefaultPrintTicket;
                if (pd.PrintTicket != null)
                {
                    pd.PrintTicket.PhotoPrintingIntent = PhotoPrintingIntent.PhotoBest;
                    pd.PrintTicket.OutputQuality = OutputQuality.High;
                    pd.PrintTicket.PageBorderless = PageBorderless.Borderless;
                    // Landscape only when the page is wider than tall, so a square page prints
                    // portrait.
                    pd.PrintTicket.PageOrientation = (doc.PageWidth > doc.PageHeight) ? PageOrientation.Landscape : PageOrientation.Portrait;
                    // PageMediaSize takes 1/96-inch units, the same units as the document's page
                    // size, so no conversion is needed.
                    pd.PrintTicket.PageMediaSize = new PageMediaSize(doc.PageWidth, doc.PageHeight);
                    pd.PrintTicket.PageMediaType = PageMediaType.Label;
                    pd.PrintTicket.CopyCount = numCopies;

                    if (duplex)
                    {
                        // Only set when duplex is true. Otherwise the queue's default duplexing
                        // stays.
                        pd.PrintTicket.Duplexing = Duplexing.TwoSidedLongEdge;
                    }
                }

                if (String.IsNullOrWhiteSpace(printerName))
                {
                    // Here printing runs synchronously, so its errors reach the outer catch.
                    if (pd.ShowDialog() == true && !pd.PrintQueue.PrintingIsCancelled)
                    {                        
                        pd.PrintDocument(dps.DocumentPaginator, documentName);
                    }
                }
                else
                {
                    using (PrintServer printServer = new PrintServer())
                    {
                        EnumeratedPrintQueueTypes[] queueAttributes = new EnumeratedPrintQueueTypes[] { EnumeratedPrintQueueTypes.Connections, EnumeratedPrintQueueTypes.Local };
                        // The name must match FullName exactly with ordinal, case-sensitive
                        // comparison, including any server prefix of a connected printer.
                        PrintQueue pq = printServer.GetPrintQueues(queueAttributes).FirstOrDefault(printQueue => printQueue.FullName == printerName);

                        if (pq == null)
                        {
                            // A missing printer shows a message and prints nothing, without
                            // throwing.
                            IxvotraMessageBox.ShowDialog(string.Format("Unable to find the selected printer:\r\n'{0}'.", printerName), "Trouble Printing");
                        }
                        else
                        {
                            pd.PrintQueue = pq;

                            // The print call is queued at Loaded priority and runs after this
                            // method returns, so the catch below does not cover it and it shows
                            // its own failure the same way.
                            Dispatcher.CurrentDispatcher.BeginInvoke(
                                    DispatcherPriority.Loaded,
                                    new Action(delegate ()
                                    {
                                        try
                                        {
                                            pd.PrintDocument(dps.DocumentPaginator, documentName);
                                        }
                                        catch (Exception ex)
                                        {
                                            // Shows the inner exception's message when there is
                                            // one, otherwise the exception's own message.
                                            IxvotraMessageBox.ShowDialog(string.Format("Unable to print {0}.\r\n\r\nAdditional Info: {1}", documentName, ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Trouble Printing");
                                        }
                                    }
                                    ));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IxvotraMessageBox.ShowDialog(string.Format("Unable to print {0}.\r\n\r\nAdditional Info: {1}", documentName, ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Trouble Printing");
            }
        }

        /// <summary>
        /// Same flow as PrintDocument, but the pages are scaled to the target queue's printable
        /// area, and the duplex argument is not copied into the ticket.
        /// </summary>
        public static void PrintDocumentFitToPage(FlowDocument doc, string documentName, string printerName, bool duplex, int numCopies = 1)
        {
            try
            {
                IDocumentPaginatorSource dps = doc;

                dps.DocumentPaginator.PageSize = new Size(doc.PageWidth, doc.PageHeight);

                PrintDialog pd = new PrintDialog();

                pd.PrintTicket = pd.PrintQueue.DefaultPrintTicket;
                if (pd.PrintTicket != null)
                {
                    pd.PrintTicket.PhotoPrintingIntent = PhotoPrintingIntent.PhotoBest;
                    pd.PrintTicket.OutputQuality = OutputQuality.High;
                    pd.PrintTicket.PageBorderless = PageBorderless.Borderless;
                    pd.PrintTicket.PageOrientation = (doc.PageWidth > doc.PageHeight) ? PageOrientation.Landscape : PageOrientation.Portrait;
                    pd.PrintTicket.PageMediaSize = new PageMediaSize(doc.PageWidth, doc.PageHeight);
                    pd.PrintTicket.PageMediaType = PageMediaType.Label;
                    pd.PrintTicket.CopyCount = numCopies;
                }

                // The printable area is that of the queue the job goes to, so the pages are fitted
                // only once the dialog or the named printer below has set it.
                FittedDocumentPaginator FitToPrintableArea()
                {
                    double heightRatio = doc.PageHeight / pd.PrintableAreaHeight;
                    double widthRatio = doc.PageWidth / pd.PrintableAreaWidth;

                    // Each ratio is clamped to at least 1, so pages are only shrunk, never
                    // enlarged. A 1056-high page on a 1000-high printable area gives a ratio of
                    // 1.056 and a zoom of about 0.947. A 900-high page gives 0.9, clamped to 1,
                    // with a zoom of 1.
                    if (heightRatio < 1)
                    {
                        heightRatio = 1;
                    }

                    if (widthRatio < 1)
                    {
                        widthRatio = 1;
                    }

                    // finalZoomY holds the height-based factor and finalZoomX the width-based one.
                    double finalZoomY = 1.0D / heightRatio;
                    double finalZoomX = 1.0D / widthRatio;

                    // Rewrites the document's page size to printable area times ratio. An oversize
                    // page keeps its size (1000 × 1.056 = 1056), while a smaller page grows to the
                    // printable area (900 becomes 1000).
                    doc.PageHeight = pd.PrintableAreaHeight * heightRatio;
                    doc.PageWidth = pd.PrintableAreaWidth * widthRatio;

                    return new FittedDocumentPaginator(dps.DocumentPaginator, finalZoomX, finalZoomY);
                }

                if (string.IsNullOrWhiteSpace(printerName))
                {
                    if (pd.ShowDialog() == true && !pd.PrintQueue.PrintingIsCancelled)
                    {
                        pd.PrintDocument(FitToPrintableArea(), documentName);
                    }
                }
                else
                {
                    using (PrintServer printServer = new PrintServer())
                    {
                        EnumeratedPrintQueueTypes[] queueAttributes = new EnumeratedPrintQueueTypes[] { EnumeratedPrintQueueTypes.Connections, EnumeratedPrintQueueTypes.Local };
                        PrintQueue pq = printServer.GetPrintQueues(queueAttributes).FirstOrDefault(printQueue => printQueue.FullName == printerName);

                        if (pq == null)
                        {
                            IxvotraMessageBox.ShowDialog(string.Format("Unable to find the selected printer:\r\n'{0}'.", printerName), "Trouble Printing");
                        }
                        else
                        {
                            pd.PrintQueue = pq;

                            // Queued like PrintDocument's call, so it also shows its own failure.
                            Dispatcher.CurrentDispatcher.BeginInvoke(
                                    DispatcherPriority.Loaded,
                                    new Action(delegate ()
                                    {
                                        try
                                        {
                                            // Fitting runs inside the queued action, after
                                            // pd.PrintQueue has been set to pq.
                                            pd.PrintDocument(FitToPrintableArea(), documentName);
                                        }
                                        catch (Exception ex)
                                        {
                                            IxvotraMessageBox.ShowDialog(string.Format("Unable to print {0}.\r\n\r\nAdditional Info: {1}", documentName, ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Trouble Printing");
                                        }
                                    }
                                    ));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IxvotraMessageBox.ShowDialog(string.Format("Unable to print {0}.\r\n\r\nAdditional Info: {1}", documentName, ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Trouble Printing");
            }
        }
    }
}
