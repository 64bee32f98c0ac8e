-- The program checks the Version row ('1.0') against the database version it expects at start.
-- Creates the Child Check-In database: the tables of the model in ChildCheckIn.csdl/.ssdl/.msl, the one settings row,
-- the Version row and the "None" program (ProgramId 1) that new classes default to.
CREATE DATABASE [ChildCheckIn];
GO
USE [ChildCheckIn];
GO

CREATE TABLE [dbo].[AppSettingsChildCheckIn]
(
	[dummyCol] int NOT NULL,
	[AttendanceReportFromDate] datetime2(7) NULL,
	[AttendanceReportToDate] datetime2(7) NULL,
	[AutoDeleteCheckInRecords] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_AutoDeleteCheckInRecords] DEFAULT (0),
	[AutoSetInactive] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_AutoSetInactive] DEFAULT (0),
	[BirthdayFromDate] datetime2(7) NULL,
	[BirthdayToDate] datetime2(7) NULL,
	[NumWeeksMissingForMissYouCards] smallint NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_NumWeeksMissingForMissYouCards] DEFAULT (4),
	[NumWeeksMissingForInactive] smallint NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_NumWeeksMissingForInactive] DEFAULT (26),
	[NumWeeksRetainCheckIns] smallint NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_NumWeeksRetainCheckIns] DEFAULT (104),
	[BirthdayCardFileName] nvarchar(max) NULL,
	[BirthdayCardMessage] nvarchar(max) NULL CONSTRAINT [DF_AppSettingsChildCheckIn_BirthdayCardMessage] DEFAULT (N'Happy Birthday!'),
	[BirthdayCardPaperType] smallint NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_BirthdayCardPaperType] DEFAULT (0),
	[MissYouCardFileName] nvarchar(max) NULL,
	[MissYouCardMessage] nvarchar(max) NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MissYouCardMessage] DEFAULT (N'We miss you!'),
	[MissYouCardPaperType] smallint NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MissYouCardPaperType] DEFAULT (0),
	[PrintBirthdayCardFront] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_PrintBirthdayCardFront] DEFAULT (1),
	[PrintBirthdayCardInside] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_PrintBirthdayCardInside] DEFAULT (1),
	[PrintMissYouCardFront] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_PrintMissYouCardFront] DEFAULT (1),
	[PrintMissYouCardInside] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_PrintMissYouCardInside] DEFAULT (1),
	[DefaultAreaCode] nvarchar(max) NULL,
	[VisitorReportFromDate] datetime2(7) NULL,
	[VisitorReportToDate] datetime2(7) NULL,
	[VisitorReportNumWeeks] smallint NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_VisitorReportNumWeeks] DEFAULT (4),
	[MissingPhotoNumWeeks] smallint NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MissingPhotoNumWeeks] DEFAULT (4),
	[PermanentBadgePrinter] nvarchar(max) NULL,
	[TemporaryBadgePrinter] nvarchar(max) NULL,
	[CheckOutChildrenAndWorkers] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_CheckOutChildrenAndWorkers] DEFAULT (0),
	[AttendanceReportDateRangeType] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_AttendanceReportDateRangeType] DEFAULT (1),
	[AttendanceReportPredefinedDateRangeChoice] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_AttendanceReportPredefinedDateRangeChoice] DEFAULT (0),
	[AttendanceReportGenderType] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_AttendanceReportGenderType] DEFAULT (2),
	[AttendanceReportClassNum] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_AttendanceReportClassNum] DEFAULT (-1),
	[ChildReportGenderType] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_ChildReportGenderType] DEFAULT (2),
	[ChildReportGroupByChoice] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_ChildReportGroupByChoice] DEFAULT (0),
	[ChildReportIncludeInactive] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_ChildReportIncludeInactive] DEFAULT (0),
	[VisitorReportClassNum] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_VisitorReportClassNum] DEFAULT (-1),
	[VisitorReportDateRangeType] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_VisitorReportDateRangeType] DEFAULT (1),
	[VisitorReportPredefinedDateRangeChoice] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_VisitorReportPredefinedDateRangeChoice] DEFAULT (1),
	[VisitorReportGenderType] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_VisitorReportGenderType] DEFAULT (2),
	[AttendanceReportProgramId] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_AttendanceReportProgramId] DEFAULT (-1),
	[VisitorReportProgramId] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_VisitorReportProgramId] DEFAULT (-1),
	[BirthdayCardsDateRangeType] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_BirthdayCardsDateRangeType] DEFAULT (1),
	[BirthdayCardsPredefinedDateRangeChoice] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_BirthdayCardsPredefinedDateRangeChoice] DEFAULT (9),
	[BirthdayCardsClassNum] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_BirthdayCardsClassNum] DEFAULT (-1),
	[BirthdayCardsProgramId] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_BirthdayCardsProgramId] DEFAULT (-1),
	[MissYouCardsClassNum] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MissYouCardsClassNum] DEFAULT (-1),
	[MissYouCardsProgramId] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MissYouCardsProgramId] DEFAULT (-1),
	[MissYouCardsIncludeInactive] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MissYouCardsIncludeInactive] DEFAULT (0),
	[BirthdayCardsIncludeInactive] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_BirthdayCardsIncludeInactive] DEFAULT (0),
	[Greeting] nvarchar(max) NULL,
	[MissYouCardsPrintCards] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MissYouCardsPrintCards] DEFAULT (1),
	[MissYouCardsPrintMailingLabels] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MissYouCardsPrintMailingLabels] DEFAULT (1),
	[BirthdayCardsPrintCards] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_BirthdayCardsPrintCards] DEFAULT (1),
	[BirthdayCardsPrintMailingLabels] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_BirthdayCardsPrintMailingLabels] DEFAULT (1),
	[MailingLabelPosition] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MailingLabelPosition] DEFAULT (1),
	[MailingLabelsClassNum] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MailingLabelsClassNum] DEFAULT (-1),
	[MailingLabelsGenderType] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MailingLabelsGenderType] DEFAULT (2),
	[MailingLabelsIncludeInactive] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MailingLabelsIncludeInactive] DEFAULT (0),
	[MailingLabelsProgramId] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_MailingLabelsProgramId] DEFAULT (-1),
	[NumberOfWeeksInactiveBeforeDeletion] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_NumberOfWeeksInactiveBeforeDeletion] DEFAULT (52),
	[AutoDeleteInactiveFamilies] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_AutoDeleteInactiveFamilies] DEFAULT (0),
	[AutoDeletePhotos] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_AutoDeletePhotos] DEFAULT (0),
	[PrintBarcode] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_PrintBarcode] DEFAULT (1),
	[PrintChildsPhoto] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_PrintChildsPhoto] DEFAULT (0),
	[Logo] varbinary(max) NULL,
	[EmailFromAccount] nvarchar(max) NULL,
	[EmailPassword] nvarchar(max) NULL,
	[EmailPort] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_EmailPort] DEFAULT (587),
	[EmailServer] nvarchar(max) NULL,
	[EmailRequireSignIn] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_EmailRequireSignIn] DEFAULT (1),
	[EmailUserName] nvarchar(max) NULL,
	[EmailUseSSL] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_EmailUseSSL] DEFAULT (1),
	[DisplayBirthdayReminders] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_DisplayBirthdayReminders] DEFAULT (1),
	[BirthdayReminderDays] int NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_BirthdayReminderDays] DEFAULT (7),
	[IncludeInactiveForBirthdayReminders] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_IncludeInactiveForBirthdayReminders] DEFAULT (0),
	[SortChildrenByLastNameOnReports] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_SortChildrenByLastNameOnReports] DEFAULT (0),
	[PrintClassesOnSeparatePage] bit NOT NULL CONSTRAINT [DF_AppSettingsChildCheckIn_PrintClassesOnSeparatePage] DEFAULT (0),
	CONSTRAINT [PK_AppSettingsChildCheckIn] PRIMARY KEY CLUSTERED ([dummyCol])
);
GO

CREATE TABLE [dbo].[CheckInTime]
(
	[CheckInTimeID] int IDENTITY(1,1) NOT NULL,
	[CheckInTime] datetime2(7) NOT NULL,
	CONSTRAINT [PK_CheckInTime] PRIMARY KEY CLUSTERED ([CheckInTimeID])
);
GO

CREATE TABLE [dbo].[Child]
(
	[ChildNum] int IDENTITY(1,1) NOT NULL,
	[FamilyNum] nvarchar(20) NOT NULL,
	[DOB] datetime2(7) NOT NULL,
	[ToBePrinted] bit NOT NULL,
	[Gender] smallint NOT NULL,
	[Grade] smallint NOT NULL,
	[OtherAllergy] nvarchar(max) NULL,
	[HasAdhd] bit NOT NULL,
	[HasAllergy] bit NOT NULL,
	[HasAsthma] bit NOT NULL,
	[HasAutism] bit NOT NULL,
	[HasCornAllergy] bit NOT NULL,
	[HasDiabetes] bit NOT NULL,
	[HasEggAllergy] bit NOT NULL,
	[HasFishAllergy] bit NOT NULL,
	[HasFruitAllergy] bit NOT NULL,
	[HasGarlicAllergy] bit NOT NULL,
	[HasHearingLoss] bit NOT NULL,
	[HasLatexAllergy] bit NOT NULL,
	[HasMilkAllergy] bit NOT NULL,
	[HasOatAllergy] bit NOT NULL,
	[HasOtherAllergy] bit NOT NULL,
	[HasOtherSpecialNeed] bit NOT NULL,
	[HasPeanutAllergy] bit NOT NULL,
	[HasShellfishAllergy] bit NOT NULL,
	[HasSoyAllergy] bit NOT NULL,
	[HasSpeechImpairment] bit NOT NULL,
	[HasTreeNutAllergy] bit NOT NULL,
	[HasVisionImpairment] bit NOT NULL,
	[HasWheatAllergy] bit NOT NULL,
	[OtherSpecialNeed] nvarchar(max) NULL,
	[Picture] nvarchar(max) NULL,
	[FirstName] nvarchar(max) NULL,
	[LastName] nvarchar(max) NULL,
	[BirthdayCardPrintedDate] datetime2(7) NULL,
	CONSTRAINT [PK_Child] PRIMARY KEY CLUSTERED ([ChildNum])
);
GO

CREATE TABLE [dbo].[ChildCheckIn]
(
	[CheckInDate] datetime2(7) NOT NULL,
	[ChildsNum] int NOT NULL,
	[ClassNum] int NOT NULL,
	[FamilyNum] nvarchar(20) NULL,
	[CheckedOutBy] nvarchar(max) NULL,
	[CheckInTime] datetime2(7) NOT NULL,
	[CheckOutTime] datetime2(7) NULL,
	[CheckedOut] bit NOT NULL,
	[ProgramId] int NOT NULL,
	CONSTRAINT [PK_ChildCheckIn] PRIMARY KEY CLUSTERED ([ChildsNum], [CheckInDate], [CheckInTime])
);
GO

CREATE TABLE [dbo].[Class]
(
	[ClassNum] int IDENTITY(1,1) NOT NULL,
	[ClassName] nvarchar(max) NULL,
	[FromAge] smallint NOT NULL,
	[ToAge] smallint NOT NULL,
	[GenderType] smallint NOT NULL,
	[Sunday] bit NOT NULL,
	[Monday] bit NOT NULL,
	[Tuesday] bit NOT NULL,
	[Wednesday] bit NOT NULL,
	[Thursday] bit NOT NULL,
	[Friday] bit NOT NULL,
	[Saturday] bit NOT NULL,
	[RangeType] smallint NOT NULL,
	[MoveToClassType] int NOT NULL,
	[MoveOnSpecificDateMonth] nvarchar(max) NULL,
	[MoveOnSpecificDateDay] nvarchar(max) NULL,
	[MoveOnWeekNumber] nvarchar(max) NULL,
	[MoveOnDayOfWeekName] nvarchar(max) NULL,
	[MoveOnMonthName] nvarchar(max) NULL,
	[BirthdayByMonth] nvarchar(max) NULL,
	[BirthdayByDay] nvarchar(max) NULL,
	[ProgramId] int NOT NULL,
	[AgeType] int NOT NULL,
	[IsInactive] bit NOT NULL,
	[InactiveDate] datetime2(7) NOT NULL,
	CONSTRAINT [PK_Class] PRIMARY KEY CLUSTERED ([ClassNum])
);
GO

CREATE TABLE [dbo].[Contribution]
(
	[ContributionID] int IDENTITY(1,1) NOT NULL,
	[FamilyNum] nvarchar(20) NOT NULL,
	[AmountGiven] float NOT NULL,
	[CampaignID] int NOT NULL,
	[CategoryID] int NOT NULL,
	[CheckNumber] nvarchar(max) NULL,
	[DateGiven] datetime2(7) NOT NULL,
	[Memo] nvarchar(max) NULL,
	[MemorialFundID] int NOT NULL,
	[TangibleBenefitAmount] float NOT NULL,
	CONSTRAINT [PK_Contribution] PRIMARY KEY CLUSTERED ([ContributionID])
);
GO

CREATE TABLE [dbo].[Family]
(
	[FamilyNum] nvarchar(20) NOT NULL,
	[Address] nvarchar(max) NULL,
	[AuthorizedAdults] nvarchar(max) NULL,
	[City] nvarchar(max) NULL,
	[EmailAddress] nvarchar(max) NULL,
	[EmergencyPhone] nvarchar(max) NULL,
	[FamilyName] nvarchar(max) NULL,
	[Name1] nvarchar(max) NULL,
	[HomePhone] nvarchar(max) NULL,
	[InactiveCCI] bit NOT NULL,
	[Name2] nvarchar(max) NULL,
	[ParentsPicture] nvarchar(max) NULL,
	[State] nvarchar(max) NULL,
	[ToBePrinted] bit NOT NULL,
	[ZipCode] nvarchar(max) NULL,
	[BusinessName] nvarchar(max) NULL,
	[CellPhone] nvarchar(max) NULL,
	[ContributorNum] nvarchar(max) NULL,
	[WorkPhone] nvarchar(max) NULL,
	[SetupDate] datetime2(7) NULL,
	[InactiveBK] bit NULL,
	[Guardian2LastName] nvarchar(max) NULL,
	[Phone3Number] nvarchar(max) NULL,
	[Phone3Name] nvarchar(max) NULL,
	[Phone3Relationship] nvarchar(max) NULL,
	[Phone4Number] nvarchar(max) NULL,
	[Phone4Name] nvarchar(max) NULL,
	[Phone4Relationship] nvarchar(max) NULL,
	[Phone5Number] nvarchar(max) NULL,
	[Phone5Name] nvarchar(max) NULL,
	[Phone5Relationship] nvarchar(max) NULL,
	[Phone6Number] nvarchar(max) NULL,
	[Phone6Name] nvarchar(max) NULL,
	[Phone6Relationship] nvarchar(max) NULL,
	[Phone7Number] nvarchar(max) NULL,
	[Phone7Name] nvarchar(max) NULL,
	[Phone7Relationship] nvarchar(max) NULL,
	[Phone8Number] nvarchar(max) NULL,
	[Phone8Name] nvarchar(max) NULL,
	[Phone8Relationship] nvarchar(max) NULL,
	[Phone9Number] nvarchar(max) NULL,
	[Phone9Name] nvarchar(max) NULL,
	[Phone9Relationship] nvarchar(max) NULL,
	[Phone10Number] nvarchar(max) NULL,
	[Phone10Name] nvarchar(max) NULL,
	[Phone10Relationship] nvarchar(max) NULL,
	[Phone1Type] int NOT NULL,
	[Phone2Type] int NOT NULL,
	[Phone3Type] int NOT NULL,
	[Phone4Type] int NOT NULL,
	[Phone5Type] int NOT NULL,
	[Phone6Type] int NOT NULL,
	[Phone7Type] int NOT NULL,
	[Phone8Type] int NOT NULL,
	[Phone9Type] int NOT NULL,
	[Phone10Type] int NOT NULL,
	[Phone2Name] nvarchar(max) NULL,
	[Phone2Relationship] nvarchar(max) NULL,
	CONSTRAINT [PK_Family] PRIMARY KEY CLUSTERED ([FamilyNum])
);
GO

CREATE TABLE [dbo].[FamilyCheckIn]
(
	[CheckInDate] datetime2(7) NOT NULL,
	[FamilyNum] nvarchar(20) NOT NULL,
	[IdNum] nvarchar(max) NULL,
	[Notes] nvarchar(max) NULL,
	[ProgramId] int NOT NULL,
	CONSTRAINT [PK_FamilyCheckIn] PRIMARY KEY CLUSTERED ([FamilyNum], [CheckInDate], [ProgramId])
);
GO

CREATE TABLE [dbo].[Pledge]
(
	[FamilyNum] nvarchar(20) NOT NULL,
	[CampaignID] int NOT NULL,
	[FrequencyType] smallint NOT NULL,
	[InstallmentAmount] float NOT NULL,
	[TotalPledge] float NOT NULL,
	CONSTRAINT [PK_Pledge] PRIMARY KEY CLUSTERED ([FamilyNum], [CampaignID])
);
GO

CREATE TABLE [dbo].[Program]
(
	[ProgramId] int IDENTITY(1,1) NOT NULL,
	[ProgramName] nvarchar(max) NULL,
	CONSTRAINT [PK_Program] PRIMARY KEY CLUSTERED ([ProgramId])
);
GO

CREATE TABLE [dbo].[Version]
(
	[version] nvarchar(20) NOT NULL,
	CONSTRAINT [PK_Version] PRIMARY KEY CLUSTERED ([version])
);
GO

CREATE TABLE [dbo].[Worker]
(
	[ClassNum] int NOT NULL,
	[Address] nvarchar(max) NULL,
	[City] nvarchar(max) NULL,
	[EmailAddress] nvarchar(max) NULL,
	[FirstName] nvarchar(max) NULL,
	[Inactive] bit NOT NULL,
	[LastName] nvarchar(max) NULL,
	[Phone] nvarchar(max) NULL,
	[SecondaryPhone] nvarchar(max) NULL,
	[State] nvarchar(max) NULL,
	[ToBePrinted] bit NOT NULL,
	[WorkersPicture] nvarchar(max) NULL,
	[ZipCode] nvarchar(max) NULL,
	[WorkerNum] nvarchar(20) NOT NULL,
	CONSTRAINT [PK_Worker] PRIMARY KEY CLUSTERED ([WorkerNum])
);
GO

CREATE TABLE [dbo].[WorkerCheckIn]
(
	[CheckInDate] datetime2(7) NOT NULL,
	[ClassNum] int NOT NULL,
	[CheckInTime] datetime2(7) NOT NULL,
	[CheckedOut] bit NOT NULL,
	[CheckOutTime] datetime2(7) NULL,
	[ProgramId] int NOT NULL,
	[WorkerNum] nvarchar(20) NOT NULL,
	CONSTRAINT [PK_WorkerCheckIn] PRIMARY KEY CLUSTERED ([WorkerNum], [CheckInDate], [CheckInTime])
);
GO

CREATE TABLE [dbo].[ZipCode]
(
	[ZipCode] nvarchar(10) NOT NULL,
	[City] nvarchar(100) NOT NULL,
	[State] nvarchar(max) NULL,
	CONSTRAINT [PK_ZipCode] PRIMARY KEY CLUSTERED ([ZipCode], [City])
);
GO

-- Foreign keys only where the dependent rows belong to their parent: they go with it when it is deleted
-- (a child removed from its family takes its check-ins along) and follow a changed family or worker ID.
-- Check-ins keep their ClassNum after a class is deleted, classes keep their ProgramId after a program is
-- deleted, and contributions and pledges stay after their family is deleted, so those columns have no constraint.
ALTER TABLE [dbo].[Child] ADD CONSTRAINT [FK_Child_Family] FOREIGN KEY ([FamilyNum]) REFERENCES [dbo].[Family] ([FamilyNum]) ON DELETE CASCADE ON UPDATE CASCADE;
ALTER TABLE [dbo].[FamilyCheckIn] ADD CONSTRAINT [FK_FamilyCheckIn_Family] FOREIGN KEY ([FamilyNum]) REFERENCES [dbo].[Family] ([FamilyNum]) ON DELETE CASCADE ON UPDATE CASCADE;
ALTER TABLE [dbo].[ChildCheckIn] ADD CONSTRAINT [FK_ChildCheckIn_Child] FOREIGN KEY ([ChildsNum]) REFERENCES [dbo].[Child] ([ChildNum]) ON DELETE CASCADE;
ALTER TABLE [dbo].[WorkerCheckIn] ADD CONSTRAINT [FK_WorkerCheckIn_Worker] FOREIGN KEY ([WorkerNum]) REFERENCES [dbo].[Worker] ([WorkerNum]) ON DELETE CASCADE ON UPDATE CASCADE;
GO

-- The settings row uses the column defaults above (-1 = all classes / programs, gender 2 = both).
INSERT INTO [dbo].[AppSettingsChildCheckIn] ([dummyCol]) VALUES (1);
INSERT INTO [dbo].[Version] ([version]) VALUES (N'1.0');

SET IDENTITY_INSERT [dbo].[Program] ON;
INSERT INTO [dbo].[Program] ([ProgramId], [ProgramName]) VALUES (1, N'None');
SET IDENTITY_INSERT [dbo].[Program] OFF;
GO
