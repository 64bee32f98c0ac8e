/*
 * Holds the single row of program-wide settings that Entity Framework maps through
 * IXVOTRAEntities.AppSettingsChildCheckIns. It keeps saved choices for reports, cards, mailing
 * labels, badge printing, clean-up rules, email and birthday reminders. It is a plain property bag
 * with no logic, so the code that reads and writes it must enforce every range and rule.
 */
namespace ChildCheckIn.Data
{
using System;

public class AppSettingsChildCheckIn
{
    /// <summary>
    /// The key of the one settings row; the program never reads it, and removing it changes the
    /// model.
    /// </summary>
    public int dummyCol { get; set; }
    /// <summary>
    /// Nullable, so a report date range can be left unset. A null bound is distinct from any real
    /// date.
    /// </summary>
    public Nullable<System.DateTime> AttendanceReportFromDate { get; set; }
    public Nullable<System.DateTime> AttendanceReportToDate { get; set; }
    public bool AutoDeleteCheckInRecords { get; set; }
    public bool AutoSetInactive { get; set; }
    public Nullable<System.DateTime> BirthdayFromDate { get; set; }
    public Nullable<System.DateTime> BirthdayToDate { get; set; }
    /// <summary>
    /// The three week counts are short, unlike the int week counts further down. Nothing here stops
    /// zero or negative values.
    /// </summary>
    public short NumWeeksMissingForMissYouCards { get; set; }
    public short NumWeeksMissingForInactive { get; set; }
    public short NumWeeksRetainCheckIns { get; set; }
    public string BirthdayCardFileName { get; set; }
    public string BirthdayCardMessage { get; set; }
    /// <summary>
    /// Paper type is stored as a short code. This class gives the number no meaning and does not
    /// check it.
    /// </summary>
    public short BirthdayCardPaperType { get; set; }
    public string MissYouCardFileName { get; set; }
    public string MissYouCardMessage { get; set; }
    public short MissYouCardPaperType { get; set; }
    public bool PrintBirthdayCardFront { get; set; }
    public bool PrintBirthdayCardInside { get; set; }
    public bool PrintMissYouCardFront { get; set; }
    public bool PrintMissYouCardInside { get; set; }
    /// <summary>
    /// Kept as text, so a leading zero or any formatting the user typed is preserved.
    /// </summary>
    public string DefaultAreaCode { get; set; }
    public Nullable<System.DateTime> VisitorReportFromDate { get; set; }
    public Nullable<System.DateTime> VisitorReportToDate { get; set; }
    public short VisitorReportNumWeeks { get; set; }
    public short MissingPhotoNumWeeks { get; set; }
    public string PermanentBadgePrinter { get; set; }
    public string TemporaryBadgePrinter { get; set; }
    public bool CheckOutChildrenAndWorkers { get; set; }
    /// <summary>
    /// The date range type, range choice, gender, class, program and group-by fields below are
    /// plain int codes. Their meaning and valid values are set wherever the numbers are read.
    /// </summary>
    public int AttendanceReportDateRangeType { get; set; }
    public int AttendanceReportPredefinedDateRangeChoice { get; set; }
    public int AttendanceReportGenderType { get; set; }
    public int AttendanceReportClassNum { get; set; }
    public int ChildReportGenderType { get; set; }
    public int ChildReportGroupByChoice { get; set; }
    public bool ChildReportIncludeInactive { get; set; }
    public int VisitorReportClassNum { get; set; }
    public int VisitorReportDateRangeType { get; set; }
    public int VisitorReportPredefinedDateRangeChoice { get; set; }
    public int VisitorReportGenderType { get; set; }
    public int AttendanceReportProgramId { get; set; }
    public int VisitorReportProgramId { get; set; }
    public int BirthdayCardsDateRangeType { get; set; }
    public int BirthdayCardsPredefinedDateRangeChoice { get; set; }
    public int BirthdayCardsClassNum { get; set; }
    public int BirthdayCardsProgramId { get; set; }
    public int MissYouCardsClassNum { get; set; }
    public int MissYouCardsProgramId { get; set; }
    public bool MissYouCardsIncludeInactive { get; set; }
    public bool BirthdayCardsIncludeInactive { get; set; }
    public string Greeting { get; set; }
    public bool MissYouCardsPrintCards { get; set; }
    public bool MissYouCardsPrintMailingLabels { get; set; }
    public bool BirthdayCardsPrintCards { get; set; }
    public bool BirthdayCardsPrintMailingLabels { get; set; }
    /// <summary>
    /// An int position for mailing labels with no range check here.
    /// </summary>
    public int MailingLabelPosition { get; set; }
    public int MailingLabelsClassNum { get; set; }
    public int MailingLabelsGenderType { get; set; }
    public bool MailingLabelsIncludeInactive { get; set; }
    public int MailingLabelsProgramId { get; set; }
    public int NumberOfWeeksInactiveBeforeDeletion { get; set; }
    public bool AutoDeleteInactiveFamilies { get; set; }
    public bool AutoDeletePhotos { get; set; }
    public bool PrintBarcode { get; set; }
    public bool PrintChildsPhoto { get; set; }
    /// <summary>
    /// Raw image bytes held on the settings row itself.
    /// </summary>
    public byte[] Logo { get; set; }
    /// <summary>
    /// Mail settings stored together. The port is an int, and sign-in and SSL are separate flags
    /// beside the server and account strings.
    /// </summary>
    public string EmailFromAccount { get; set; }
    public string EmailPassword { get; set; }
    public int EmailPort { get; set; }
    public string EmailServer { get; set; }
    public bool EmailRequireSignIn { get; set; }
    public string EmailUserName { get; set; }
    public bool EmailUseSSL { get; set; }
    public bool DisplayBirthdayReminders { get; set; }
    /// <summary>
    /// Day count for birthday reminders, used together with DisplayBirthdayReminders and
    /// IncludeInactiveForBirthdayReminders.
    /// </summary>
    public int BirthdayReminderDays { get; set; }
    public bool IncludeInactiveForBirthdayReminders { get; set; }
    public bool SortChildrenByLastNameOnReports { get; set; }
    public bool PrintClassesOnSeparatePage { get; set; }
}
}
