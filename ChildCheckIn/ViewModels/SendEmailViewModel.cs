/*
 * Backs an e-mail compose window: Initialize loads the outgoing mail settings from the first
 * settings row, checks them one by one and closes the window at the first problem, then fills a
 * sorted list of system fonts. The font and style properties push each change into the selection
 * of the view's message editor and then give it focus. Attachments are held twice, as full paths
 * for sending and as a comma-separated display string. SendTheMessage validates the fields and
 * then starts a BackgroundWorker that sends one separate message to each semicolon-separated
 * recipient, counting successes in ProgressBarValue. SendEmailCompleted reports cancellation,
 * success or failure on the UI thread, and Dispose detaches and disposes the worker.
 */
using ChildCheckIn.Data;
using ChildCheckIn.Helpers;
using ChildCheckIn.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ChildCheckIn.ViewModels
{
    public class SendEmailViewModel : GarsaNor.BindableClassBase, IDisposable
    {
        /// <summary>
        /// Full paths of the accepted attachments; the background send attaches every one of them
        /// to every message, and the Contains check in PromptForAttachments keeps each path in the
        /// list once.
        /// </summary>
        private readonly List<string> _fullAttachmentFileNames = new List<string>();
        /// <summary>
        /// Display form of the attachments, either the names joined by ", " or the NoAttachments
        /// text.
        /// </summary>
        private string _attachmentFileNames;
        private List<FontFamily> _fontList;
        private string _fromAccount;
        private bool _isBold;
        private bool _isItalics;
        private bool _isProgressBarVisible;
        private bool _isUnderline;
        private string _message;
        private string _password;
        private int _port;
        private double _progressBarMaxValue;
        private double _progressBarValue;
        private string _recipients;
        private bool _requireSignIn;
        private FontFamily _selectedFont = new FontFamily("Arial");
        private double _selectedFontSize = 16;
        /// <summary>
        /// A new worker is created for each send and kept here so that CancelSend and Dispose can
        /// reach it; it stays null until the first send.
        /// </summary>
        private BackgroundWorker _sendEmailBackgroundWorker;
        private string _server;
        private string _subject;
        private string _userName;
        private bool _useSsl;
        /// <summary>
        /// Placeholder display text; PromptForAttachments uses StartsWith on it to tell that
        /// nothing has been attached yet.
        /// </summary>
        private const string NoAttachments = "no attachments selected";

        public string AttachmentFileNames
        {
            get { return _attachmentFileNames; }
            set
            {
                _attachmentFileNames = value;
                OnPropertyChanged();
            }
        }

        public List<FontFamily> FontList
        {
            get { return _fontList; }
            set
            {
                _fontList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// When true, the font and style setters only store the value and raise the change
        /// notification; they leave the editor selection and focus alone.
        /// </summary>
        public bool IgnoreFontSelections { get; set; }

        /// <summary>
        /// The style setters set this to true only while they write to the editor selection and set
        /// it back to false right after; this class never reads it.
        /// </summary>
        public bool IgnoreMessageChangedEvent { get; set; }

        public bool IsBold
        {
            get { return _isBold; }
            set
            {
                // The equality guard skips both the notification and the selection write when the
                // value is unchanged.
                if (_isBold == value) return;
                _isBold = value;
                OnPropertyChanged();

                if (IgnoreFontSelections) return;
                IgnoreMessageChangedEvent = true;
                // The style applies to the editor's current selection, and focus goes back to the
                // editor so typing continues there.
                View.Message.Selection.FontWeight = _isBold ? FontWeights.Bold : FontWeights.Normal;
                View.Message.Focus();
                IgnoreMessageChangedEvent = false;
            }
        }

        public bool IsItalics
        {
            get { return _isItalics; }
            set
            {
                if (_isItalics == value) return;
                _isItalics = value;
                OnPropertyChanged();

                if (IgnoreFontSelections) return;
                IgnoreMessageChangedEvent = true;
                View.Message.Selection.FontStyle = _isItalics ? FontStyles.Italic : FontStyles.Normal;
                View.Message.Focus();
                IgnoreMessageChangedEvent = false;
            }
        }

        public bool IsProgressBarVisible
        {
            get { return _isProgressBarVisible; }
            set
            {
                _isProgressBarVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsUnderline
        {
            get { return _isUnderline; }
            set
            {
                if (_isUnderline == value) return;
                _isUnderline = value;
                OnPropertyChanged();

                if (IgnoreFontSelections) return;

                IgnoreMessageChangedEvent = true;
                if (_isUnderline)
                {
                    // Decorations are cleared first, so after this the selection carries underline
                    // as the only decoration this setter applied.
                    View.Message.Selection.TextDecorations = null;
                    View.Message.Selection.TextDecorations = C1.WPF.RichTextBox.Documents.C1TextDecorations.Underline;
                }
                else
                {
                    View.Message.Selection.TextDecorations = null;
                }
                View.Message.Focus();
                IgnoreMessageChangedEvent = false;
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged();
            }
        }

        public double ProgressBarMaxValue
        {
            get { return _progressBarMaxValue; }
            set
            {
                _progressBarMaxValue = value;
                OnPropertyChanged();
            }
        }

        public double ProgressBarValue
        {
            get { return _progressBarValue; }
            set
            {
                _progressBarValue = value;
                OnPropertyChanged();
            }
        }

        public string Recipients
        {
            get { return _recipients; }
            set
            {
                _recipients = value;
                OnPropertyChanged();
            }
        }

        public FontFamily SelectedFont
        {
            get { return _selectedFont; }
            set
            {
                // Unlike the style setters, this one has no equality guard and leaves
                // IgnoreMessageChangedEvent untouched, so assigning the same font still rewrites
                // the selection and refocuses.
                _selectedFont = value;
                OnPropertyChanged();

                if (IgnoreFontSelections) return;
                View.Message.Selection.FontFamily = _selectedFont;
                View.Message.Focus();
            }
        }

        public double SelectedFontSize
        {
            get { return _selectedFontSize; }
            set
            {
                _selectedFontSize = value;
                OnPropertyChanged();

                if (IgnoreFontSelections) return;
                View.Message.Selection.FontSize = _selectedFontSize;
                View.Message.Focus();
            }
        }

        public string Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Must be set before Initialize, validation, sending or any font setter while
        /// IgnoreFontSelections is false, since all of them use the window's controls.
        /// </summary>
        public SendEmailWindow View { get; set; }

        /// <summary>
        /// Only requests cancellation; the worker checks for it before each recipient, so a send
        /// that is already running completes first.
        /// </summary>
        public void CancelSend()
        {
            if (_sendEmailBackgroundWorker != null)
                _sendEmailBackgroundWorker.CancelAsync();
        }

        public void Initialize()
        {
            AttachmentFileNames = NoAttachments;

            // When no settings row exists the fields keep their defaults, so the null from-address
            // stops Initialize at the first check.
            using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                var appSettings = db.AppSettingsChildCheckIns.FirstOrDefault();
                if (appSettings != null)
                {
                    _fromAccount = appSettings.EmailFromAccount;
                    _password = ActivationHelper.DecryptString(appSettings.EmailPassword);
                    _port = appSettings.EmailPort;
                    _server = appSettings.EmailServer;
                    _requireSignIn = appSettings.EmailRequireSignIn;
                    _userName = appSettings.EmailUserName;
                    _useSsl = appSettings.EmailUseSSL;
                }
            }

            // Each failed check shows a message, closes the window and returns, so fonts are not
            // loaded and the recipients box is not focused.
            if (string.IsNullOrEmpty(_fromAccount))
            {
                GarsaNor.IxvotraMessageBox.ShowDialog("Please enter the 'From' e-mail address on the E-mail Settings screen.  (Press the 'Setup' button on the Main Screen and choose 'E-mail Settings')", "Invalid");
                View.Close();
                return;
            }

            if (!Regex.IsMatch(_fromAccount, @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$"))
            {
                GarsaNor.IxvotraMessageBox.ShowDialog("Please enter a valid 'From' e-mail address  on the E-mail Settings screen.  (Press the 'Setup' button on the Main Screen and choose 'E-mail Settings')", "Invalid");
                View.Close();
                return;
            }

            if (string.IsNullOrEmpty(_server))
            {
                GarsaNor.IxvotraMessageBox.ShowDialog("Please enter the name of the e-mail 'Server' on the E-mail Settings screen.  (Press the 'Setup' button on the Main Screen and choose 'E-mail Settings')", "Invalid");
                View.Close();
                return;
            }

            // Zero is also the default when no settings row was found.
            if (_port == 0)
            {
                GarsaNor.IxvotraMessageBox.ShowDialog("Please enter the 'Port' for outgoing e-mail on the E-mail Settings screen.  (Press the 'Setup' button on the Main Screen and choose 'E-mail Settings')", "Invalid");
                View.Close();
                return;
            }

            // User name and password are required only when sign-in is turned on.
            if (_requireSignIn)
            {
                if (string.IsNullOrEmpty(_userName))
                {
                    GarsaNor.IxvotraMessageBox.ShowDialog("Please enter the user name for sending outgoing e-mails on the E-mail Settings screen.  (Press the 'Setup' button on the Main Screen and choose 'E-mail Settings')", "Invalid");
                    View.Close();
                    return;
                }

                if (string.IsNullOrEmpty(_password))
                {
                    GarsaNor.IxvotraMessageBox.ShowDialog("Please enter the password for sending outgoing e-mails on the E-mail Settings screen.  (Press the 'Setup' button on the Main Screen and choose 'E-mail Settings')", "Invalid");
                    View.Close();
                    return;
                }
            }

            var fonts = Fonts.SystemFontFamilies.ToList();
            // Ordinal comparison sorts by character code, so every name starting with an uppercase
            // letter comes before one starting with a lowercase letter.
            fonts.Sort((x, y) => String.Compare(x.Source, y.Source, StringComparison.Ordinal));
            FontList = fonts;

            View.Recipients.Focus();
        }

        public void SendTheMessage()
        {
            if (!AllFieldsExist()) return;
            SendMessage();
        }

        public void PromptForAttachments()
        {
            var fileDialog = new Microsoft.Win32.OpenFileDialog { Multiselect = true, RestoreDirectory = true };
            var dialogResult = fileDialog.ShowDialog();
            if (dialogResult != true) return;

            // The working text starts as the current display text plus ", "; while it still begins
            // with NoAttachments, the first accepted file replaces the whole text.
            var attachments = AttachmentFileNames + ", ";
            var hadBlockedFileType = false;

            foreach (var fileToAttach in fileDialog.FileNames)
            {
                // Files that are already attached are skipped, so choosing the same file again
                // adds it only once.
                if (_fullAttachmentFileNames.Contains(fileToAttach)) continue;

                var fi = new FileInfo(fileToAttach);

                // The extension is lowercased before the check, so ".EXE" is rejected just like
                // ".exe".
                var execElements = new List<string> { ".ade", ".adp", ".bat", ".chm", ".cmd", ".com", ".cpl", ".exe", ".hta", ".ins", ".isp", ".jar", ".jse", ".lib", ".lnk", ".mde", ".msc", ".msp", ".mst", ".pif", ".scr", ".sct", ".shb", ".sys", ".vb", ".vbe", ".vbs", ".vxd", ".wsc", ".wsf", ".wsh" };
                if (execElements.Contains(fi.Extension.ToLowerInvariant()))
                {
                    hadBlockedFileType = true;
                }
                else
                {
                    // The limit is a decimal 1,000,000 bytes and the size shown uses integer
                    // division, so a 2,500,000-byte file is shown as "2 MB".
                    if (fi.Length > 1000000)
                    {
                        dialogResult = GarsaNor.IxvotraMessageBox.ShowDialog(string.Format("The attachment '{0}' is large ({1} MB), which some recipients may not be able to receive.\n\nWould you like to attach this file?", System.IO.Path.GetFileName(fileToAttach), fi.Length / 1000000), "Confirm", "Attach It", "Don't Attach It", false, GarsaNor.MessageType.Question);
                        // Declining skips only this file, and the loop goes on to the rest of the
                        // selection.
                        if (dialogResult == false) continue;
                    }

                    _fullAttachmentFileNames.Add(fileToAttach);
                    // Example: starting from the placeholder and choosing a.pdf then b.txt gives
                    // "a.pdf, " and then "a.pdf, b.txt, ", which the final trim turns into "a.pdf,
                    // b.txt".
                    attachments = attachments.StartsWith(NoAttachments) ? String.Format("{0}, ", System.IO.Path.GetFileName(fileToAttach)) : attachments + (System.IO.Path.GetFileName(fileToAttach) + ", ");
                }
            }

            // A single message covers all the rejected files and is shown after the loop.
            if (hadBlockedFileType)
            {
                GarsaNor.IxvotraMessageBox.ShowDialog("Since executable file types are blocked by most e-mail servers for security reasons, the following file types cannot be attached:\r\n\r\n.ade, .adp, .bat, .chm, .cmd, .com, .cpl, .exe, .hta, .ins, .isp, .jar, .jse, .lib, .lnk, .mde, .msc, .msp, .mst, .pif, .scr, .sct, .shb, .sys, .vb, .vbe, .vbs, .vxd, .wsc, .wsf, .wsh", "Invalid File Type");
            }

            // TrimEnd removes every trailing comma and space; when no file was accepted this
            // brings back the previous display text.
            AttachmentFileNames = attachments.TrimEnd(", ".ToCharArray());
        }

        public void SelectRecipients()
        {
            // The current recipients are passed in, and they are replaced only when the dialog
            // returns true.
            var view = new SelectEmailRecipientsWindow { Owner = View, SelectedRecipientAddresses = Recipients };
            var dialogResult = view.ShowDialog();
            if (dialogResult == true)
                Recipients = view.SelectedRecipientAddresses;
        }

        /// <summary>
        /// Stops at the first failing check, shows its message and in most cases focuses the
        /// matching field.
        /// </summary>
        private bool AllFieldsExist()
        {
            if (string.IsNullOrEmpty(Recipients))
            {
                GarsaNor.IxvotraMessageBox.ShowDialog("Please select one or more 'Recipients'.", "Invalid");
                return false;
            }

            if (string.IsNullOrEmpty(Recipients))
            {
                GarsaNor.IxvotraMessageBox.ShowDialog("Please enter the 'Recipient(s)'.  Separate multiple addresses with a ';'", "Invalid");
                View.Recipients.Focus();
                return false;
            }

            var emailList = new List<string>();
            emailList.AddRange(Recipients.Split(new[] { ';' }).Where(email => !string.IsNullOrEmpty(email)).Select(email => email.Trim()).ToList());

            foreach (var email in emailList)
            {
                if (!Regex.IsMatch(email, @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$"))
                {
                    GarsaNor.IxvotraMessageBox.ShowDialog(string.Format("'{0}' is not a valid e-mail address.\r\n\r\nSeparate multiple addresses with a semi-colon ';'", email), "Invalid");
                    View.Recipients.Focus();
                    return false;
                }
            }

            // Subject and message are checked only after every address has passed.
            if (string.IsNullOrEmpty(Subject))
            {
                GarsaNor.IxvotraMessageBox.ShowDialog("Please enter the 'Subject'.", "Invalid");
                View.Subject.Focus();
                return false;
            }

            if (string.IsNullOrEmpty(Message))
            {
                GarsaNor.IxvotraMessageBox.ShowDialog("Please enter the 'Message'.", "Invalid");
                View.Message.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears the paths and the display text together so the two stay in step.
        /// </summary>
        public void RemoveAttachments()
        {
            _fullAttachmentFileNames.Clear();
            AttachmentFileNames = NoAttachments;
        }

        /// <summary>
        /// Runs on the UI thread once the worker ends; the cursor and the progress bar are reset
        /// whatever the outcome.
        /// </summary>
        private void SendEmailCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            View.Cursor = Cursors.Arrow;
            IsProgressBarVisible = false;

            if (e.Cancelled)
            {
                // At this point ProgressBarValue holds the number of messages sent successfully
                // before the cancellation was seen.
                GarsaNor.IxvotraMessageBox.ShowDialog(string.Format("Sending the e-mail has been cancelled.\r\n\r\nThe message was sent to {0} receipient(s) before the message was cancelled", ProgressBarValue), "Cancelled");
                return;
            }

            // The worker puts an exception in Result when a send fails, and one that escapes the
            // worker is in Error, where Result cannot be read. With no exception, no send failed,
            // and the window, when still open, closes with DialogResult true.
            var ex = e.Error ?? e.Result as Exception;
            if (ex == null)
            {
                GarsaNor.IxvotraMessageBox.ShowDialog("Message sent.", "Success", "", "", false, GarsaNor.MessageType.Information);
                // The window may already have been closed while the send was running, so
                // DialogResult is set only while it is still visible.
                if (View.IsVisible)
                {
                    View.DialogResult = true;
                    View.Close();
                }
            }
            else
            {
                // Shows the exception's message and, when there is one, the message of its inner
                // exception.
                GarsaNor.IxvotraMessageBox.ShowDialog(string.Format("Unable to send the e-mail message.\r\n\r\nPlease verify your e-mail settings by clicking on the 'Setup' button on the Main Screen and choosing 'E-mail Settings'.\r\n\r\nHere's some additional information:\r\n{0}\r\n\r\n{1}", ex.Message, ex.InnerException == null ? "" : ex.InnerException.Message), "Unable to Send");
            }
        }

        /// <summary>
        /// Runs on the worker thread; each recipient gets a separate message and client, so each To
        /// line holds a single address.
        /// </summary>
        private void SendEmailInBackground(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            if (worker == null) return;

            // The argument is the editor's HTML, read by SendMessage on the UI thread.
            var message = e.Argument.ToString();
            var from = new MailAddress(_fromAccount);

            var emails = Recipients.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var email in emails)
            {
                using (var msg = new MailMessage
                {
                    From = from,
                    IsBodyHtml = true,
                    Subject = Subject,
                    Body = message,
                })
                {
                    msg.To.Add(email);

                    // Attachments are opened again for each recipient; disposing the message
                    // through its using block releases them.
                    foreach (var fileToAttach in _fullAttachmentFileNames)
                    {
                        var attachment = new Attachment(fileToAttach);
                        msg.Attachments.Add(attachment);
                    }

                    using (var client = new SmtpClient(_server, _port)
                    {
                        DeliveryMethod = SmtpDeliveryMethod.Network,
                        EnableSsl = _useSsl,
                        Timeout = 15000,
                        UseDefaultCredentials = !_requireSignIn,
                    })
                    {
                        if (_requireSignIn)
                            client.Credentials = new System.Net.NetworkCredential(_userName, _password);

                        // Cancellation is checked before each send; setting e.Cancel makes the
                        // completion handler see Cancelled.
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }

                        try
                        {
                            // On success the progress count goes up; a failure is stored in Result
                            // and the loop moves on to the next recipient, so Result holds the
                            // most recent failure.
                            client.Send(msg);
                            ProgressBarValue++;
                        }
                        catch (Exception innerEx)
                        {
                            e.Result = innerEx;
                        }
                    }
                }
            }
        }

        private void SendMessage()
        {
            View.Cursor = Cursors.Wait;

            ProgressBarMaxValue = Recipients.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Count();
            ProgressBarValue = 0;
            IsProgressBarVisible = true;

            _sendEmailBackgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            _sendEmailBackgroundWorker.RunWorkerCompleted -= SendEmailCompleted;
            _sendEmailBackgroundWorker.DoWork -= SendEmailInBackground;

            _sendEmailBackgroundWorker.RunWorkerCompleted += SendEmailCompleted;
            _sendEmailBackgroundWorker.DoWork += SendEmailInBackground;
            // The HTML is read here on the UI thread and handed over as the argument, so the
            // worker does not read the editor control.
            _sendEmailBackgroundWorker.RunWorkerAsync(View.Message.Html);
        }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Detaches both handlers and then disposes the worker; there is nothing to release when no
        /// send was ever started.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposing) return;

            if (_sendEmailBackgroundWorker != null)
            {
                _sendEmailBackgroundWorker.DoWork -= SendEmailInBackground;
                _sendEmailBackgroundWorker.RunWorkerCompleted -= SendEmailCompleted;
                _sendEmailBackgroundWorker.Dispose();
            }
        }
        #endregion
    }
}
