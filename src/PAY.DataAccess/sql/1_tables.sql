-- Tables of the PAY database: one per entity set of Model/PAYDataModel.ssdl, plus the
-- ASP.NET Identity role tables that dbo.GetUserList reads.

CREATE TABLE dbo.Lookups (
    Id uniqueidentifier NOT NULL,
    Code nvarchar(50),
    Description nvarchar(100),
    Tag nvarchar(50),
    CONSTRAINT PK_Lookups PRIMARY KEY (Id)
)
GO
CREATE TABLE dbo.Settings (
    Id uniqueidentifier NOT NULL,
    Name nvarchar(50),
    Value nvarchar(255),
    Tag nvarchar(50),
    CONSTRAINT PK_Settings PRIMARY KEY (Id)
)
GO
CREATE TABLE dbo.Holidays (
    RecordId uniqueidentifier NOT NULL,
    HolidayDate datetime,
    Description nvarchar(100),
    CreatedDate datetime,
    HolidayType nvarchar(10),
    Year nvarchar(10),
    ApplicableTo nvarchar(50),
    CONSTRAINT PK_Holidays PRIMARY KEY (RecordId)
)
GO
CREATE TABLE dbo.LeaveRequests (
    RecordId uniqueidentifier NOT NULL,
    EmpId nvarchar(50),
    DateFiled datetime,
    LeaveDate datetime,
    NumberOfDays float,
    LeaveType nvarchar(10),
    Remarks nvarchar(max),
    IsApproved int,
    ApprovedBy nvarchar(50),
    IsPaid bit,
    ApprovalDate datetime,
    LeaveRequestNo nvarchar(50),
    Halfday int,
    ApprovalNote nvarchar(max),
    CONSTRAINT PK_LeaveRequests PRIMARY KEY (RecordId)
)
GO
CREATE TABLE dbo.TimeEntries (
    RecordId uniqueidentifier NOT NULL,
    EmpID nvarchar(50),
    Date datetime,
    TimeIn datetime,
    BreakOut datetime,
    BreakIn datetime,
    TimeOut datetime,
    CONSTRAINT PK_TimeEntries PRIMARY KEY (RecordId)
)
GO
CREATE TABLE dbo.Shifts (
    RecordId uniqueidentifier NOT NULL,
    ShiftCode nvarchar(50),
    Description nvarchar(100),
    TimeFrom time,
    TimeTo time,
    CONSTRAINT PK_Shifts PRIMARY KEY (RecordId)
)
GO
CREATE TABLE dbo.OvertimeRequests (
    RecordId uniqueidentifier NOT NULL,
    EmpId nvarchar(50),
    DateFiled datetime,
    DateFrom datetime,
    DateTo datetime,
    NumberOfHrs float,
    Remarks nvarchar(max),
    IsApproved int,
    ApprovedBy nvarchar(50),
    ApprovalDate datetime,
    OTRequestNo nvarchar(50),
    ApprovalNote nvarchar(max),
    OTDate datetime,
    CONSTRAINT PK_OvertimeRequests PRIMARY KEY (RecordId)
)
GO
CREATE TABLE dbo.Employees (
    EmpID nvarchar(50) NOT NULL,
    Lastname nvarchar(100),
    Firstname nvarchar(100),
    Middlename nvarchar(100),
    Suffix nvarchar(10),
    Department nvarchar(50),
    Position nvarchar(50),
    Designation nvarchar(100),
    TIN nvarchar(50),
    SSSNo nvarchar(50),
    PagIbigNo nvarchar(50),
    BasicPay float,
    VL float,
    SL float,
    PL float,
    ML float,
    BRL float,
    SPL float,
    Offset float,
    SIL float,
    PayrollTerms nvarchar(50),
    EmploymentType nvarchar(50),
    DailyRate float,
    HourlyRate float,
    PicturePath nvarchar(255),
    ShiftCode nvarchar(50),
    GracePeriod int,
    EmploymentStatus nvarchar(50),
    DateHired datetime,
    RegularizationDate datetime,
    InactiveDate datetime,
    MaritalStatus nvarchar(50),
    Restday nvarchar(20),
    Location nvarchar(50),
    Approver nvarchar(50),
    CONSTRAINT PK_Employees PRIMARY KEY (EmpID)
)
GO
CREATE TABLE dbo.TimeCards (
    RecordId uniqueidentifier NOT NULL,
    EmpID nvarchar(50),
    Day nvarchar(10),
    DayType nvarchar(10),
    Date datetime,
    ShiftCode nvarchar(50),
    TimeIn datetime,
    BreakOut datetime,
    BreakIn datetime,
    TimeOut datetime,
    TotalHrs float,
    Late float,
    Undertime float,
    ApprovedOTHrs float,
    RenderedOTHrs float,
    NDHrs float,
    Reg_Hrs float,
    RD_Hrs float,
    HolidayHrs float,
    Reg_OTHrs float,
    Reg_NDHrs float,
    RD_OTHrs float,
    RD_NDHrs float,
    SH_Hrs float,
    SH_OTHrs float,
    SH_NDHrs float,
    RH_Hrs float,
    RH_OTHrs float,
    RH_NDHrs float,
    RDSH_Hrs float,
    RDSH_OTHrs float,
    RDSH_NDHrs float,
    RDRH_Hrs float,
    RDRH_OTHrs float,
    RDRH_NDHrs float,
    HH_Hrs float,
    HH_OTHrs float,
    HH_NDHrs float,
    RDHH_Hrs float,
    RDHH_OTHrs float,
    RDHH_NDHrs float,
    PaidLeave_Hrs float,
    UnpaidLeave_Hrs float,
    PL_Hrs float,
    BL_Hrs float,
    ML_Hrs float,
    SPL_Hrs float,
    SIL_Hrs float,
    VL_Hrs float,
    SL_Hrs float,
    PayrollPeriod nvarchar(50),
    CONSTRAINT PK_TimeCards PRIMARY KEY (RecordId)
)
GO
CREATE TABLE dbo.TimeSummaries (
    RecordId uniqueidentifier NOT NULL,
    PayrollPeriod nvarchar(50),
    EmpID nvarchar(50),
    RegHrs float,
    SH_Hrs float,
    RH_Hrs float,
    HH_Hrs float,
    RDSH_Hrs float,
    RDRH_Hrs float,
    RDHH_Hrs float,
    Late float,
    UT float,
    VL float,
    SL float,
    SIL float,
    SPL float,
    PL float,
    ML float,
    BL float,
    RegOT_Hrs float,
    SH_OTHrs float,
    RH_OTHrs float,
    RD_OTHrs float,
    HH_OTHrs float,
    RDSH_OTHrs float,
    RDRH_OTHrs float,
    RDHH_OTHrs float,
    Reg_NDHrs float,
    RD_NDHrs float,
    SH_NDHrs float,
    RH_NDHrs float,
    HH_NDHrs float,
    RDSH_NDHrs float,
    RDRH_NDHrs float,
    RDHH_NDHrs float,
    CONSTRAINT PK_TimeSummaries PRIMARY KEY (RecordId)
)
GO
CREATE TABLE dbo.AspNetUsers (
    Id nvarchar(128) NOT NULL,
    Email nvarchar(256),
    EmailConfirmed bit NOT NULL,
    PasswordHash nvarchar(max),
    SecurityStamp nvarchar(max),
    PhoneNumber nvarchar(max),
    PhoneNumberConfirmed bit NOT NULL,
    TwoFactorEnabled bit NOT NULL,
    LockoutEndDateUtc datetime,
    LockoutEnabled bit NOT NULL,
    AccessFailedCount int NOT NULL,
    UserName nvarchar(256) NOT NULL,
    Designation nvarchar(100),
    Lastname nvarchar(100),
    Middlename nvarchar(100),
    Firstname nvarchar(100),
    EmpID nvarchar(50),
    PeriodId nvarchar(50),
    PeriodDesc nvarchar(100),
    CONSTRAINT PK_AspNetUsers PRIMARY KEY (Id)
)
GO
CREATE TABLE dbo.EmpBenefits (
    RecordId uniqueidentifier NOT NULL,
    EmpID nvarchar(50),
    AccountId int,
    AccountName nvarchar(100),
    Description nvarchar(255),
    IsMandatory bit,
    Amount float,
    PayPeriod nvarchar(50),
    CONSTRAINT PK_EmpBenefits PRIMARY KEY (RecordId)
)
GO
CREATE TABLE dbo.PayrollAccounts (
    Id uniqueidentifier NOT NULL,
    AccountId int,
    AccountName nvarchar(100),
    Description nvarchar(255),
    AcctFrom int,
    AcctTo int,
    Inclusion nvarchar(50),
    IsTotal bit,
    IsBenefit bit,
    IsComputed bit,
    CONSTRAINT PK_PayrollAccounts PRIMARY KEY (Id)
)
GO
CREATE TABLE dbo.PayrollPeriods (
    RecordId uniqueidentifier NOT NULL,
    Ctr int,
    Description nvarchar(100),
    DateFrom datetime,
    DateTo datetime,
    PayrollDate datetime,
    IsClosed bit,
    IsLocked bit,
    IsInitialized bit,
    DateClosed datetime,
    DateInitialized datetime,
    CONSTRAINT PK_PayrollPeriods PRIMARY KEY (RecordId)
)
GO
CREATE TABLE dbo.PayrollAdjustments (
    RecordId uniqueidentifier NOT NULL,
    PayrollPeriod nvarchar(50),
    EmpID nvarchar(50),
    EmpName nvarchar(255),
    AccountID int,
    AccountName nvarchar(100),
    Description nvarchar(255),
    Amount float,
    Remarks nvarchar(max),
    IsClosed bit,
    EntryDate datetime,
    CONSTRAINT PK_PayrollAdjustments PRIMARY KEY (RecordId)
)
GO
CREATE TABLE dbo.AspNetRoles (
    Id nvarchar(128) NOT NULL,
    Name nvarchar(256) NOT NULL,
    CONSTRAINT PK_AspNetRoles PRIMARY KEY (Id)
)
GO
CREATE TABLE dbo.AspNetUserRoles (
    UserId nvarchar(128) NOT NULL,
    RoleId nvarchar(128) NOT NULL,
    CONSTRAINT PK_AspNetUserRoles PRIMARY KEY (UserId, RoleId)
)
GO
