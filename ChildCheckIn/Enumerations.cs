/*
 * Declares the enumerations shared across the check-in program, from report, setup and help menu
 * choices to class range, grade, phone and mail kinds. Members without explicit values are
 * numbered from zero in declaration order, so inserting or reordering one changes the numbers of
 * those after it. The Description texts on some members give display wording that reflection can
 * read.
 */
using System.ComponentModel;

namespace ChildCheckIn
{
    public enum DateRangeChoice
    {
        LastWeek,
        LastMonth,
        LastQuarter,
        LastYear,
        ThisWeek,
        ThisMonth,
        ThisQuarter,
        ThisYear,
        NextWeek,
        NextMonth,
        NextQuarter
    }

    public enum DateRangeType
    {
        SpecificDates,
        Predefined
    }

    public enum ExportFormat
    {
        Pdf = 0,
        Rtf = 1,
        Html = 2,
        Xls = 3,
        Txt = 4
    }

    public enum GenderType
    {
        Boy = 0,
        Girl = 1
    }

    public enum GroupByChoice
    {
        Age,
        AllergyOrSpecialNeed,
        BirthMonth,
        Family,
        Grade
    }

    public enum HelpChoice
    {
        About,
        Contents,
        Index,
        ObteLioOnTheWeb,
        Search,
        UsersManual
    }

    public enum IndividualReportChoice
    {
        Child,
        Family,
        Worker
    }

    public enum ListType
    {
        Parents,
        Children,
        Workers
    }

    /// <summary>
    /// The print-date colour converter singles out Birthday; every other member gets the dimmed
    /// colour there.
    /// </summary>
    public enum MailType
    {
        Birthday,
        MissYou,
        MailingLabels,
        /// <summary>Prepares to send bulk email to selected parents.  Should be in sync with CommTypeAndGrouping.</summary>
        SendEmail  
    }

    public enum MoveToClassType
    {
        [Description("Move children on their birthday")]
        OnBirthday = 0,

        [Description("Move children on a specific date")]
        OnSpecificDate = 1,

        [Description("Move children on a specific day")]
        OnDay = 2
    }

    public enum PaperType
    {
        Quarter,
        Half
    }

    /// <summary>
    /// None is the value 0 and is what the phone type converter returns for text it does not
    /// recognise.
    /// </summary>
    public enum PhoneType
    {
        None,
        Emergency,
        Home,
        Guardian1Cell,
        Guardian1Work,
        Guardian2Cell,
        Guardian2Work
    }

    public enum PrintChoice
    {
        BatchPrint,
        PrintNow
    }

    public enum ReportChoice
    {
        AttendanceReport,
        AttendanceChartReport,
        AttendanceRollBookReport,
        BatchPrintBadges,
        ChildReport,
        FamilyReport,
        InactiveReport,
        MissingPhotoReport,
        VisitorReport,
        WorkerReport,
        FamilyInfoForm
    }

    public enum SetupItem
    {
        CheckInTimes,
        Classes,
        DatabaseOptions,
        DeleteAttendanceRecords,
        DeleteInactiveFamilies,
        IncrementGrade,
        OpenPhotoLocation,
        Options,
        Workers,
        Email
    }

    /// <summary>
    /// Stored as an int on Class; the tooltip converter compares RangeType against Age (0) to
    /// choose age or grade wording.
    /// </summary>
    public enum ClassRangeType
    {
        [Description("Ages")]
        Age = 0,

        [Description("Grades")]
        Grade = 1
    }

    /// <summary>
    /// The tooltip converter casts a class's FromAge and ToAge to this type, so a stored 0 shows as
    /// Kindergarten and 12 as Twelfth; None is 13.
    /// </summary>
    public enum GradeType
    {
        Kindergarten,
        First,
        Second,
        Third,
        Fourth,
        Fifth,
        Sixth,
        Seventh,
        Eighth,
        Ninth,
        Tenth,
        Eleventh,
        Twelfth,
        None
    }

    public enum ClassAgeType
    {
        Months,
        Years
    }

    public enum ClassGenderType
    {
        Boy,
        Girl,
        Both
    }
}
