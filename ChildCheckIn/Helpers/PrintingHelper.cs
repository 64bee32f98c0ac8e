/*
 * Sends flow-document content to a printer for four jobs: greeting cards, family info forms,
 * permanent badges and temporary label badges. Each method wraps the given Block in a
 * FlowDocument, prepares a PrintDialog ticket and then either shows the dialog or looks up a
 * printer named in GlobalVariables, which the card job never does. Jobs sent to a named printer
 * are queued on the current dispatcher rather than printed at once. Exceptions are caught and
 * shown through IxvotraMessageBox instead of being thrown, and the bool methods return true once a
 * job is printed or queued.
 */
using System;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using GarsaNor;

// ReSharper disable PossibleInvalidOperationException

namespace ChildCheckIn.Helpers
{
    public static class PrintingHelper
    {
        #region cards

        /// <summary>
        /// Prints the card section on a single 816 x 1056 page through the print dialog. When
        /// duplex is requested, nothing prints unless the chosen queue supports two-sided
        /// short-edge printing. Returns whether the document was sent to the printer.
        /// </summary>
        public static bool PrintCards(Block cardSection, string jobDescription, bool duplex)
        {
            // The dialog and the print call sit inside one try, so a failed print shows a message
            // and the method falls through to return false.
            try
            {
                // 816 x 1056 WPF units are 8.5 x 11 inches at 96 units per inch. Zero padding lets
                // the card layout reach the page edges, and a column width equal to the page width
                // keeps the content in one column instead of the automatic layout that can split a
                // wide page into several.
                var flowDocument = new FlowDocument(cardSection) { ColumnWidth = 816, PageHeight = 1056, PageWidth = 816, PagePadding = new Thickness(0) };

                IDocumentPaginatorSource dps = flowDocument;
                // Setting the paginator to the page dimensions makes each laid-out page match the
                // media size put on the ticket below.
                dps.DocumentPaginator.PageSize = new Size(flowDocument.PageWidth, flowDocument.PageHeight);

                var printDialog = new PrintDialog();

                // When a default queue exists, its default ticket replaces the dialog's, so the
                // overrides that follow start from the printer's own defaults; this has to come
                // first or it would wipe them.
                if (printDialog.PrintQueue != null)
                    printDialog.PrintTicket = printDialog.PrintQueue.DefaultPrintTicket;
                printDialog.PrintTicket.PhotoPrintingIntent = PhotoPrintingIntent.None;
                printDialog.PrintTicket.OutputQuality = OutputQuality.Automatic;

                // hard coded, for now
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(flowDocument.PageWidth, flowDocument.PageHeight);
                printDialog.PrintTicket.PageMediaType = PageMediaType.Plain;

                // ShowDialog returns a nullable bool, so only an explicit OK continues; a queue
                // whose printing is cancelled is treated like a cancelled dialog and nothing
                // prints.
                if (printDialog.ShowDialog() == true && !printDialog.PrintQueue.PrintingIsCancelled)
                {
                    if (duplex)
                    {
                        // Capability is checked on the queue the user just chose; a printer that
                        // offers only long-edge duplexing also gets the message below, and the
                        // method returns false.
                        if (printDialog.PrintQueue.GetPrintCapabilities().DuplexingCapability.Contains(Duplexing.TwoSidedShortEdge))
                        {
                            printDialog.PrintTicket.Duplexing = Duplexing.TwoSidedShortEdge;
                            printDialog.PrintDocument(dps.DocumentPaginator, jobDescription);
                            return true;
                        }
                        else
                        {
                            // No job is sent here; the message asks the user to print each side
                            // separately, and control reaches the final return false.
                            IxvotraMessageBox.ShowDialog("Your printer does not support duplexing (automatically printing on both sides of the paper).\r\n\r\nPlease change your selection to print either the Front or the Inside of the card.  After it prints, place the paper back in the printer (usually 'face down') and print the other side.",
                                "Printer Limitation", "", "", false, MessageType.Exclamation);
                        }
                    }
                    else
                    {
                        // Single-sided jobs print with the ticket as the dialog left it; its
                        // duplex setting is not changed here.
                        printDialog.PrintDocument(dps.DocumentPaginator, jobDescription);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // The inner exception's message is shown when there is one, so the more specific
                // cause of a wrapped error reaches the user.
                IxvotraMessageBox.ShowDialog(string.Format("Unable to print cards.\r\n\r\nAdditional Info: {0}", e.InnerException == null ? e.Message : e.InnerException.Message), "Trouble Printing", "", "", false, MessageType.Error);
            }
            return false;
        }

        #endregion cards

        #region family info form

        /// <summary>
        /// Prints numCopies of the form on letter-size pages with a 50-unit margin. It returns
        /// nothing, so callers cannot tell whether it printed, was cancelled or was only queued for
        /// a named printer.
        /// </summary>
        public static void PrintFamilyInfoForm(Block formSection, int numCopies)
        {
            try
            {
                var flowDocument = new FlowDocument(formSection) { ColumnWidth = 816, PageHeight = 1056, PageWidth = 816, PagePadding = new Thickness(50) };

                IDocumentPaginatorSource dps = flowDocument;
                dps.DocumentPaginator.PageSize = new Size(flowDocument.PageWidth, flowDocument.PageHeight);

                var printDialog = new PrintDialog();

                if (printDialog.PrintQueue != null)
                    printDialog.PrintTicket = printDialog.PrintQueue.DefaultPrintTicket;
                // The copy count is set after the default ticket is loaded, since loading that
                // ticket would otherwise reset it.
                printDialog.PrintTicket.CopyCount = numCopies;
                printDialog.PrintTicket.PhotoPrintingIntent = PhotoPrintingIntent.None;
                printDialog.PrintTicket.OutputQuality = OutputQuality.Automatic;

                // hard coded, for now
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(flowDocument.PageWidth, flowDocument.PageHeight);
                printDialog.PrintTicket.PageMediaType = PageMediaType.Plain;

                // The printer choice reads PermanentBadgePrinter, the same setting the permanent
                // badges use: blank or whitespace means ask the user, anything else names the
                // queue to use with no dialog.
                if (string.IsNullOrWhiteSpace(GlobalVariables.PermanentBadgePrinter)) // use the print dialog
                {
                    if (printDialog.ShowDialog() == true && !printDialog.PrintQueue.PrintingIsCancelled)
                    {
                        printDialog.PrintDocument(dps.DocumentPaginator, "Family Info Form");
                    }
                }
                else // use the pre-assigned printer (if it exists)
                {
                    // A PrintServer created with no arguments opens the local print server.
                    using (var ps = new PrintServer())
                    {
                        var printerList = new[] { EnumeratedPrintQueueTypes.Connections, EnumeratedPrintQueueTypes.Local };
                        // The match is an exact, case-sensitive comparison on FullName across
                        // connected and locally installed queues, and the first hit wins.
                        var printer = ps.GetPrintQueues(printerList).FirstOrDefault(printQueue => printQueue.FullName == GlobalVariables.PermanentBadgePrinter);

                        if (printer == null)
                        {
                            // A missing printer is only reported; nothing prints and the dialog is
                            // not offered instead.
                            IxvotraMessageBox.ShowDialog(string.Format("Unable to find the selected permanent printer:\r\n'{0}'.", GlobalVariables.PermanentBadgePrinter), "Trouble Printing", "", "", false, MessageType.Error);
                        }
                        else
                        {
                            printDialog.PrintQueue = printer;
                            // The print is queued at Loaded priority on the current dispatcher and
                            // runs after this method returns, outside the catch below, so it reports
                            // its own failure. The PrintServer has been disposed by then, but
                            // printDialog and dps are held by the closure.
                            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                            {
                                try
                                {
                                    printDialog.PrintDocument(dps.DocumentPaginator, "Family Info Form");
                                }
                                catch (Exception ex)
                                {
                                    IxvotraMessageBox.ShowDialog(string.Format("Unable to print family info form.\r\n\r\nAdditional Info: {0}", ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Trouble Printing", "", "", false, MessageType.Error);
                                }
                            }));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                IxvotraMessageBox.ShowDialog(string.Format("Unable to print family info form.\r\n\r\nAdditional Info: {0}", e.InnerException == null ? e.Message : e.InnerException.Message), "Trouble Printing", "", "", false, MessageType.Error);
            }
        }

        #endregion family info form

        #region badges

        /// <summary>
        /// Prints permanent badges on a letter-size page with photo quality. Unlike the other
        /// letter-size jobs, no media size is set and the paginator page size is left at its
        /// default. Returns whether the badges were sent to the printer.
        /// </summary>
        public static bool PrintPermanentBadges(Block badgeSection)
        {
            try
            {
                // An 80-unit padding, about 0.83 inch, surrounds the badges on every side of the
                // letter page.
                var flowDocument = new FlowDocument(badgeSection) { ColumnWidth = 816, PageHeight = 1056, PageWidth = 816, PagePadding = new Thickness(80) };

                IDocumentPaginatorSource dps = flowDocument;

                var printDialog = new PrintDialog();

                if (printDialog.PrintQueue != null)
                    printDialog.PrintTicket = printDialog.PrintQueue.DefaultPrintTicket;

                // These overrides come after the default ticket is loaded so they take precedence
                // over the printer's defaults.
                printDialog.PrintTicket.PhotoPrintingIntent = PhotoPrintingIntent.PhotoBest;
                printDialog.PrintTicket.PageMediaType = PageMediaType.Plain;
                printDialog.PrintTicket.OutputQuality = OutputQuality.Photographic;

                // Blank or whitespace PermanentBadgePrinter shows the dialog; any other text
                // selects that queue without one.
                if (string.IsNullOrWhiteSpace(GlobalVariables.PermanentBadgePrinter)) // use the print dialog
                {
                    if (printDialog.ShowDialog() == true && !printDialog.PrintQueue.PrintingIsCancelled)
                    {
                        printDialog.PrintDocument(dps.DocumentPaginator, "Permanent Badges");
                        return true;
                    }
                }
                else // use the pre-assigned printer (if it exists)
                {
                    using (var ps = new PrintServer())
                    {
                        var printerList = new[] { EnumeratedPrintQueueTypes.Connections, EnumeratedPrintQueueTypes.Local };
                        var printer = ps.GetPrintQueues(printerList).FirstOrDefault(printQueue => printQueue.FullName == GlobalVariables.PermanentBadgePrinter);

                        if (printer == null)
                        {
                            IxvotraMessageBox.ShowDialog(string.Format("Unable to find the selected permanent printer:\r\n'{0}'.", GlobalVariables.PermanentBadgePrinter), "Trouble Printing", "", "", false, MessageType.Error);
                        }
                        else
                        {
                            printDialog.PrintQueue = printer;
                            // As in the family form, printing is deferred to Loaded priority on
                            // the current dispatcher; a failure in the deferred job is shown from
                            // inside it and never changes the return value.
                            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                            {
                                try
                                {
                                    printDialog.PrintDocument(dps.DocumentPaginator, "Permanent Badges");
                                }
                                catch (Exception ex)
                                {
                                    IxvotraMessageBox.ShowDialog(string.Format("Unable to print badges.\r\n\r\nAdditional Info: {0}", ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Trouble Printing", "", "", false, MessageType.Error);
                                }
                            }));
                            // True here means only that the job was queued; an error in the
                            // deferred print is reported after the caller has already received
                            // true.
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                IxvotraMessageBox.ShowDialog(string.Format("Unable to print badges.\r\n\r\nAdditional Info: {0}", e.InnerException == null ? e.Message : e.InnerException.Message), "Trouble Printing", "", "", false, MessageType.Error);
            }
            // Reached on a cancelled dialog, a missing named printer or a caught exception.
            return false;
        }

        /// <summary>
        /// Prints temporary badges on a label page of 384 x 204 units (4 x 2.125 inches). The label
        /// ticket settings are applied only after a printer has been chosen. Returns whether the badges
        /// were sent to the printer.
        /// </summary>
        public static bool PrintTemporaryBadges(Block badgeSection)
        {
            try
            {
                var flowDocument = new FlowDocument(badgeSection)
                {
                    PageHeight = 204,
                    PageWidth = 384,
                    PagePadding = new Thickness(0, 0, 0, 0)
                };

                IDocumentPaginatorSource dps = flowDocument;
                dps.DocumentPaginator.PageSize = new Size(flowDocument.PageWidth, flowDocument.PageHeight);

                var printDialog = new PrintDialog();

                // Temporary badges read their own setting, TemporaryBadgePrinter, with the same
                // rule: blank or whitespace shows the dialog.
                if (string.IsNullOrWhiteSpace(GlobalVariables.TemporaryBadgePrinter)) // use the print dialog
                {
                    if (printDialog.ShowDialog() == true && !printDialog.PrintQueue.PrintingIsCancelled)
                    {
                        // This replaces the ticket the dialog returned with the chosen queue's
                        // default, so ticket changes made in the dialog do not carry over, and the
                        // label settings below apply on top of the printer's defaults.
                        if (printDialog.PrintQueue != null)
                            printDialog.PrintTicket = printDialog.PrintQueue.DefaultPrintTicket;

                        // just in case the label printer has a larger configured default page size than the badge size, adjust the label printer
                        if (printDialog.PrintTicket.PageMediaSize.Height > printDialog.PrintableAreaHeight)
                        {
                            // When the default media is taller than the area the queue can print,
                            // the media is replaced by one sized from the printable area reported
                            // for this ticket.
                            printDialog.PrintTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.Unknown,
                                                                      printDialog.PrintableAreaHeight,
                                                                      printDialog.PrintableAreaWidth);
                        }
                        else if (printDialog.PrintTicket.PageMediaSize.Width > printDialog.PrintableAreaWidth)
                        {
                            printDialog.PrintTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.Unknown,
                                                                      printDialog.PrintableAreaHeight,
                                                                      printDialog.PrintableAreaWidth);
                        }
                        else
                        {
                            // When the default media fits both ways, the media becomes the badge
                            // page itself; e.g. a default of 300 x 200 against a printable area of
                            // 384 x 204 passes both checks and is set to 384 x 204.
                            printDialog.PrintTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.Unknown,
                                                                      flowDocument.PageWidth,
                                                                      flowDocument.PageHeight);
                        }

                        printDialog.PrintTicket.PhotoPrintingIntent = PhotoPrintingIntent.PhotoBest;
                        printDialog.PrintTicket.OutputQuality = OutputQuality.Photographic;
                        printDialog.PrintTicket.PageBorderless = PageBorderless.Borderless;
                        printDialog.PrintTicket.PageOrientation = PageOrientation.Landscape;
                        printDialog.PrintTicket.PageMediaType = PageMediaType.Label;
                        // Asks for 300 dots per inch across and 600 down.
                        printDialog.PrintTicket.PageResolution = new PageResolution(300, 600);

                        // The job prints at once here, unlike the named-printer path, which queues
                        // it.
                        printDialog.PrintDocument(dps.DocumentPaginator, "Temporary Badges");
                        return true;
                    }
                }
                else // use the pre-assigned printer (if it exists)
                {
                    using (var ps = new PrintServer())
                    {
                        var printerList = new[] { EnumeratedPrintQueueTypes.Connections, EnumeratedPrintQueueTypes.Local };
                        var printer = ps.GetPrintQueues(printerList).FirstOrDefault(printQueue => printQueue.FullName == GlobalVariables.TemporaryBadgePrinter);

                        if (printer == null)
                        {
                            IxvotraMessageBox.ShowDialog(string.Format("Unable to find the selected temporary printer:\r\n'{0}'.", GlobalVariables.TemporaryBadgePrinter), "Trouble Printing", "", "", false, MessageType.Error);
                        }
                        else
                        {
                            // Assigning the found queue makes the printable-area values read below
                            // refer to that printer.
                            printDialog.PrintQueue = printer;
                            // Loads the named printer's default ticket so the media checks compare
                            // that printer's configured page with its printable area.
                            if (printDialog.PrintQueue != null)
                                printDialog.PrintTicket = printDialog.PrintQueue.DefaultPrintTicket;

                            // just in case the label printer has a larger configured default page size than the badge size, adjust the label printer
                            if (printDialog.PrintTicket.PageMediaSize.Height > printDialog.PrintableAreaHeight)
                            {
                                // Same sizing rule as the dialog path above.
                                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.Unknown,
                                                                          printDialog.PrintableAreaHeight,
                                                                          printDialog.PrintableAreaWidth);
                            }
                            else if (printDialog.PrintTicket.PageMediaSize.Width > printDialog.PrintableAreaWidth)
                            {
                                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.Unknown,
                                                                          printDialog.PrintableAreaHeight,
                                                                          printDialog.PrintableAreaWidth);
                            }
                            else
                            {
                                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.Unknown,
                                                                          flowDocument.PageWidth,
                                                                          flowDocument.PageHeight);
                            }

                            printDialog.PrintTicket.PhotoPrintingIntent = PhotoPrintingIntent.PhotoBest;
                            printDialog.PrintTicket.OutputQuality = OutputQuality.Photographic;
                            printDialog.PrintTicket.PageBorderless = PageBorderless.Borderless;
                            printDialog.PrintTicket.PageOrientation = PageOrientation.Landscape;
                            printDialog.PrintTicket.PageMediaType = PageMediaType.Label;
                            printDialog.PrintTicket.PageResolution = new PageResolution(300, 600);

                            // The ticket is fully prepared before queuing, so the deferred print
                            // uses the label settings above through the captured printDialog.
                            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                            {
                                try
                                {
                                    printDialog.PrintDocument(dps.DocumentPaginator, "Temporary Badges");
                                }
                                catch (Exception ex)
                                {
                                    IxvotraMessageBox.ShowDialog(string.Format("Unable to print badges.\r\n\r\nAdditional Info: {0}", ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Trouble Printing", "", "", false, MessageType.Error);
                                }
                            }));
                            // Returns true as soon as the job is queued, before it prints.
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                IxvotraMessageBox.ShowDialog(string.Format("Unable to print badges.\r\n\r\nAdditional Info: {0}", e.InnerException == null ? e.Message : e.InnerException.Message), "Trouble Printing", "", "", false, MessageType.Error);
            }
            // False covers a cancelled dialog, an unknown printer name and any caught exception.
            return false;
        }


        #endregion badges
    }
}
