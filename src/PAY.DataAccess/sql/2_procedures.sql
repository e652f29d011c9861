-- Stored procedures of the PAY database, each returning the columns its caller in
-- Repository/ reads. The list procedures page by @StartIndex (rows to skip) and @Size (rows to
-- return, 0 for all), treat 'none' in @FilterValue or @Field as no filter, filter by a
-- LIKE match on the named column, and sort by @SortField ('<column> ASC|DESC', as jTable sends
-- it); only the columns named here can be filtered or sorted on.

CREATE PROCEDURE dbo.GetUserList
AS
SELECT ROW_NUMBER() OVER (ORDER BY u.UserName) AS Ctr, u.Id, u.Email, u.UserName, u.Designation,
       u.Firstname, u.Middlename, u.Lastname, ur.RoleId, r.Name AS Role, u.EmpID,
       e.PicturePath AS ProfilePic, u.PeriodId, u.PeriodDesc
FROM dbo.AspNetUsers u
LEFT JOIN dbo.AspNetUserRoles ur ON ur.UserId = u.Id
LEFT JOIN dbo.AspNetRoles r ON r.Id = ur.RoleId
LEFT JOIN dbo.Employees e ON e.EmpID = u.EmpID
GO

CREATE PROCEDURE dbo.GetEmployeeList
    @Size int = 0,
    @StartIndex int = 0,
    @FilterValue nvarchar(100) = 'none',
    @Field nvarchar(50) = 'none',
    @SortField nvarchar(50) = NULL
AS
SELECT T.Ctr, T.EmpID, T.Lastname, T.Firstname, T.Middlename, T.Department, T.Designation,
       T.Location, T.EmploymentStatus, T.ShiftCode, T.DateHired
FROM (SELECT ROW_NUMBER() OVER (ORDER BY
                 CASE WHEN @SortField = 'EmpID ASC' THEN e.EmpID WHEN @SortField = 'Lastname ASC' THEN e.Lastname
                      WHEN @SortField = 'Firstname ASC' THEN e.Firstname WHEN @SortField = 'Middlename ASC' THEN e.Middlename
                      WHEN @SortField = 'Department ASC' THEN e.Department WHEN @SortField = 'Designation ASC' THEN e.Designation
                      WHEN @SortField = 'Location ASC' THEN e.Location WHEN @SortField = 'EmploymentStatus ASC' THEN e.EmploymentStatus
                      WHEN @SortField = 'ShiftCode ASC' THEN e.ShiftCode END,
                 CASE WHEN @SortField = 'EmpID DESC' THEN e.EmpID WHEN @SortField = 'Lastname DESC' THEN e.Lastname
                      WHEN @SortField = 'Firstname DESC' THEN e.Firstname WHEN @SortField = 'Middlename DESC' THEN e.Middlename
                      WHEN @SortField = 'Department DESC' THEN e.Department WHEN @SortField = 'Designation DESC' THEN e.Designation
                      WHEN @SortField = 'Location DESC' THEN e.Location WHEN @SortField = 'EmploymentStatus DESC' THEN e.EmploymentStatus
                      WHEN @SortField = 'ShiftCode DESC' THEN e.ShiftCode END DESC,
                 CASE WHEN @SortField = 'DateHired ASC' THEN e.DateHired END,
                 CASE WHEN @SortField = 'DateHired DESC' THEN e.DateHired END DESC,
                 e.Lastname, e.Firstname, e.EmpID) AS Ctr,
             e.EmpID, e.Lastname, e.Firstname, e.Middlename, e.Department, e.Designation,
             e.Location, e.EmploymentStatus, e.ShiftCode, e.DateHired
      FROM dbo.Employees e
      WHERE @Field = 'none' OR @FilterValue = 'none'
         OR CASE WHEN @Field = 'EmpID' THEN e.EmpID WHEN @Field = 'Lastname' THEN e.Lastname
                 WHEN @Field = 'Firstname' THEN e.Firstname WHEN @Field = 'Middlename' THEN e.Middlename
                 WHEN @Field = 'Department' THEN e.Department WHEN @Field = 'Designation' THEN e.Designation
                 WHEN @Field = 'Location' THEN e.Location WHEN @Field = 'EmploymentStatus' THEN e.EmploymentStatus
                 WHEN @Field = 'ShiftCode' THEN e.ShiftCode END LIKE '%' + @FilterValue + '%') AS T
WHERE @Size <= 0 OR (T.Ctr > @StartIndex AND T.Ctr <= @StartIndex + @Size)
ORDER BY T.Ctr
GO

CREATE PROCEDURE dbo.GetLeaveRequestByEmpId
    @Size int = 0,
    @StartIndex int = 0,
    @FilterValue nvarchar(100) = 'none',
    @Field nvarchar(50) = 'none',
    @SortField nvarchar(50) = NULL,
    @EmpId nvarchar(50)
AS
SELECT T.Ctr, T.LeaveRequestNo, T.EmpId, T.NumberOfDays, T.Remarks, T.IsApproved, T.ApprovedBy,
       T.LeaveType, T.DateFiled, T.LeaveDate, T.ApprovalDate
FROM (SELECT ROW_NUMBER() OVER (ORDER BY
                 CASE WHEN @SortField = 'LeaveRequestNo ASC' THEN l.LeaveRequestNo WHEN @SortField = 'LeaveType ASC' THEN l.LeaveType
                      WHEN @SortField = 'ApprovedBy ASC' THEN l.ApprovedBy END,
                 CASE WHEN @SortField = 'LeaveRequestNo DESC' THEN l.LeaveRequestNo WHEN @SortField = 'LeaveType DESC' THEN l.LeaveType
                      WHEN @SortField = 'ApprovedBy DESC' THEN l.ApprovedBy END DESC,
                 CASE WHEN @SortField = 'DateFiled ASC' THEN l.DateFiled WHEN @SortField = 'LeaveDate ASC' THEN l.LeaveDate
                      WHEN @SortField = 'ApprovalDate ASC' THEN l.ApprovalDate END,
                 CASE WHEN @SortField = 'DateFiled DESC' THEN l.DateFiled WHEN @SortField = 'LeaveDate DESC' THEN l.LeaveDate
                      WHEN @SortField = 'ApprovalDate DESC' THEN l.ApprovalDate END DESC,
                 CASE WHEN @SortField = 'NumberOfDays ASC' THEN l.NumberOfDays WHEN @SortField = 'IsApproved ASC' THEN l.IsApproved END,
                 CASE WHEN @SortField = 'NumberOfDays DESC' THEN l.NumberOfDays WHEN @SortField = 'IsApproved DESC' THEN l.IsApproved END DESC,
                 l.LeaveDate DESC, l.LeaveRequestNo) AS Ctr,
             l.LeaveRequestNo, l.EmpId, ISNULL(l.NumberOfDays, 0) AS NumberOfDays, l.Remarks,
             ISNULL(l.IsApproved, 0) AS IsApproved, l.ApprovedBy, l.LeaveType, l.DateFiled,
             l.LeaveDate, l.ApprovalDate
      FROM dbo.LeaveRequests l
      WHERE l.EmpId = @EmpId
        AND (@Field = 'none' OR @FilterValue = 'none'
             OR CASE WHEN @Field = 'LeaveRequestNo' THEN l.LeaveRequestNo WHEN @Field = 'LeaveType' THEN l.LeaveType
                     WHEN @Field = 'Remarks' THEN l.Remarks WHEN @Field = 'ApprovedBy' THEN l.ApprovedBy END
                LIKE '%' + @FilterValue + '%')) AS T
WHERE @Size <= 0 OR (T.Ctr > @StartIndex AND T.Ctr <= @StartIndex + @Size)
ORDER BY T.Ctr
GO

CREATE PROCEDURE dbo.GetOvertimeRequestByEmpId
    @Size int = 0,
    @StartIndex int = 0,
    @FilterValue nvarchar(100) = 'none',
    @Field nvarchar(50) = 'none',
    @SortField nvarchar(50) = NULL,
    @EmpId nvarchar(50)
AS
SELECT T.Ctr, T.EmpId, T.NumberOfHrs, T.Remarks, T.IsApproved, T.ApprovedBy, T.OTRequestNo,
       T.DateFiled, T.DateFrom, T.DateTo, T.ApprovalDate
FROM (SELECT ROW_NUMBER() OVER (ORDER BY
                 CASE WHEN @SortField = 'OTRequestNo ASC' THEN o.OTRequestNo WHEN @SortField = 'ApprovedBy ASC' THEN o.ApprovedBy END,
                 CASE WHEN @SortField = 'OTRequestNo DESC' THEN o.OTRequestNo WHEN @SortField = 'ApprovedBy DESC' THEN o.ApprovedBy END DESC,
                 CASE WHEN @SortField = 'DateFiled ASC' THEN o.DateFiled WHEN @SortField = 'DateFrom ASC' THEN o.DateFrom
                      WHEN @SortField = 'DateTo ASC' THEN o.DateTo WHEN @SortField = 'ApprovalDate ASC' THEN o.ApprovalDate END,
                 CASE WHEN @SortField = 'DateFiled DESC' THEN o.DateFiled WHEN @SortField = 'DateFrom DESC' THEN o.DateFrom
                      WHEN @SortField = 'DateTo DESC' THEN o.DateTo WHEN @SortField = 'ApprovalDate DESC' THEN o.ApprovalDate END DESC,
                 CASE WHEN @SortField = 'NumberOfHrs ASC' THEN o.NumberOfHrs WHEN @SortField = 'IsApproved ASC' THEN o.IsApproved END,
                 CASE WHEN @SortField = 'NumberOfHrs DESC' THEN o.NumberOfHrs WHEN @SortField = 'IsApproved DESC' THEN o.IsApproved END DESC,
                 o.DateFrom DESC, o.OTRequestNo) AS Ctr,
             o.EmpId, ISNULL(o.NumberOfHrs, 0) AS NumberOfHrs, o.Remarks,
             ISNULL(o.IsApproved, 0) AS IsApproved, o.ApprovedBy, o.OTRequestNo, o.DateFiled,
             o.DateFrom, o.DateTo, o.ApprovalDate
      FROM dbo.OvertimeRequests o
      WHERE o.EmpId = @EmpId
        AND (@Field = 'none' OR @FilterValue = 'none'
             OR CASE WHEN @Field = 'OTRequestNo' THEN o.OTRequestNo WHEN @Field = 'Remarks' THEN o.Remarks
                     WHEN @Field = 'ApprovedBy' THEN o.ApprovedBy END
                LIKE '%' + @FilterValue + '%')) AS T
WHERE @Size <= 0 OR (T.Ctr > @StartIndex AND T.Ctr <= @StartIndex + @Size)
ORDER BY T.Ctr
GO

-- Pending requests (IsApproved 0 or unset) of the employees whose Approver is @EmpId, one row
-- per request number with the days of its pending rows added up.
CREATE PROCEDURE dbo.GetTeamLeaveRequest
    @EmpId nvarchar(50)
AS
SELECT DISTINCT l.EmpId, l.LeaveRequestNo,
       ISNULL(e.Lastname, '') + ', ' + ISNULL(e.Firstname, '') AS FullName,
       l.LeaveType, l.Remarks, l.DateFiled,
       (SELECT SUM(ISNULL(d.NumberOfDays, 0)) FROM dbo.LeaveRequests d
        WHERE d.LeaveRequestNo = l.LeaveRequestNo AND ISNULL(d.IsApproved, 0) = 0) AS NumberOfDays
FROM dbo.LeaveRequests l
INNER JOIN dbo.Employees e ON e.EmpID = l.EmpId
WHERE e.Approver = @EmpId AND ISNULL(l.IsApproved, 0) = 0
ORDER BY l.DateFiled, l.LeaveRequestNo
GO

-- Pending overtime requests of the employees whose Approver is @EmpId.
CREATE PROCEDURE dbo.GetTeamOvertimeRequest
    @EmpId nvarchar(50)
AS
SELECT o.EmpId, o.OTRequestNo,
       ISNULL(e.Lastname, '') + ', ' + ISNULL(e.Firstname, '') AS FullName,
       ISNULL(o.NumberOfHrs, 0) AS NumberOfHrs, o.Remarks, o.DateFiled, o.DateFrom, o.DateTo
FROM dbo.OvertimeRequests o
INNER JOIN dbo.Employees e ON e.EmpID = o.EmpId
WHERE e.Approver = @EmpId AND ISNULL(o.IsApproved, 0) = 0
ORDER BY o.DateFiled, o.OTRequestNo
GO

-- Replaces the employee's summary for the period with the totals of the period's time cards;
-- ComputeHrs runs it again after each recomputation.
CREATE PROCEDURE dbo.InsertTimeSummaryByEmployeeId
    @PayrollPeriod nvarchar(50),
    @EmpId nvarchar(50)
AS
DELETE FROM dbo.TimeSummaries WHERE PayrollPeriod = @PayrollPeriod AND EmpID = @EmpId
INSERT INTO dbo.TimeSummaries (RecordId, PayrollPeriod, EmpID,
    RegHrs, SH_Hrs, RH_Hrs, HH_Hrs, RDSH_Hrs, RDRH_Hrs, RDHH_Hrs, Late, UT, VL, SL, SIL, SPL, PL,
    ML, BL, RegOT_Hrs, SH_OTHrs, RH_OTHrs, RD_OTHrs, HH_OTHrs, RDSH_OTHrs, RDRH_OTHrs, RDHH_OTHrs,
    Reg_NDHrs, RD_NDHrs, SH_NDHrs, RH_NDHrs, HH_NDHrs, RDSH_NDHrs, RDRH_NDHrs, RDHH_NDHrs)
SELECT NEWID(), @PayrollPeriod, @EmpId,
       ISNULL(SUM(Reg_Hrs), 0), ISNULL(SUM(SH_Hrs), 0), ISNULL(SUM(RH_Hrs), 0),
       ISNULL(SUM(HH_Hrs), 0), ISNULL(SUM(RDSH_Hrs), 0), ISNULL(SUM(RDRH_Hrs), 0),
       ISNULL(SUM(RDHH_Hrs), 0), ISNULL(SUM(Late), 0), ISNULL(SUM(Undertime), 0),
       ISNULL(SUM(VL_Hrs), 0), ISNULL(SUM(SL_Hrs), 0), ISNULL(SUM(SIL_Hrs), 0),
       ISNULL(SUM(SPL_Hrs), 0), ISNULL(SUM(PL_Hrs), 0), ISNULL(SUM(ML_Hrs), 0),
       ISNULL(SUM(BL_Hrs), 0), ISNULL(SUM(Reg_OTHrs), 0), ISNULL(SUM(SH_OTHrs), 0),
       ISNULL(SUM(RH_OTHrs), 0), ISNULL(SUM(RD_OTHrs), 0), ISNULL(SUM(HH_OTHrs), 0),
       ISNULL(SUM(RDSH_OTHrs), 0), ISNULL(SUM(RDRH_OTHrs), 0), ISNULL(SUM(RDHH_OTHrs), 0),
       ISNULL(SUM(Reg_NDHrs), 0), ISNULL(SUM(RD_NDHrs), 0), ISNULL(SUM(SH_NDHrs), 0),
       ISNULL(SUM(RH_NDHrs), 0), ISNULL(SUM(HH_NDHrs), 0), ISNULL(SUM(RDSH_NDHrs), 0),
       ISNULL(SUM(RDRH_NDHrs), 0), ISNULL(SUM(RDHH_NDHrs), 0)
FROM dbo.TimeCards
WHERE PayrollPeriod = @PayrollPeriod AND EmpID = @EmpId
GO

CREATE PROCEDURE dbo.GetTimeSummary
    @PeriodId nvarchar(50)
AS
SELECT s.EmpID, ISNULL(e.Lastname, '') + ', ' + ISNULL(e.Firstname, '') AS FullName, s.PayrollPeriod,
       ISNULL(s.RegHrs, 0) AS RegHrs, ISNULL(s.SH_Hrs, 0) AS SH_Hrs, ISNULL(s.RH_Hrs, 0) AS RH_Hrs,
       ISNULL(s.HH_Hrs, 0) AS HH_Hrs, ISNULL(s.RDSH_Hrs, 0) AS RDSH_Hrs,
       ISNULL(s.RDRH_Hrs, 0) AS RDRH_Hrs, ISNULL(s.RDHH_Hrs, 0) AS RDHH_Hrs,
       ISNULL(s.Late, 0) AS Late, ISNULL(s.UT, 0) AS UT, ISNULL(s.VL, 0) AS VL,
       ISNULL(s.SL, 0) AS SL, ISNULL(s.SIL, 0) AS SIL, ISNULL(s.SPL, 0) AS SPL,
       ISNULL(s.PL, 0) AS PL, ISNULL(s.ML, 0) AS ML, ISNULL(s.BL, 0) AS BL,
       ISNULL(s.RegOT_Hrs, 0) AS RegOT_Hrs, ISNULL(s.SH_OTHrs, 0) AS SH_OTHrs,
       ISNULL(s.RH_OTHrs, 0) AS RH_OTHrs, ISNULL(s.RD_OTHrs, 0) AS RD_OTHrs,
       ISNULL(s.HH_OTHrs, 0) AS HH_OTHrs, ISNULL(s.RDSH_OTHrs, 0) AS RDSH_OTHrs,
       ISNULL(s.RDRH_OTHrs, 0) AS RDRH_OTHrs, ISNULL(s.RDHH_OTHrs, 0) AS RDHH_OTHrs,
       ISNULL(s.Reg_NDHrs, 0) AS Reg_NDHrs, ISNULL(s.RD_NDHrs, 0) AS RD_NDHrs,
       ISNULL(s.SH_NDHrs, 0) AS SH_NDHrs, ISNULL(s.RH_NDHrs, 0) AS RH_NDHrs,
       ISNULL(s.HH_NDHrs, 0) AS HH_NDHrs, ISNULL(s.RDSH_NDHrs, 0) AS RDSH_NDHrs,
       ISNULL(s.RDRH_NDHrs, 0) AS RDRH_NDHrs, ISNULL(s.RDHH_NDHrs, 0) AS RDHH_NDHrs
FROM dbo.TimeSummaries s
LEFT JOIN dbo.Employees e ON e.EmpID = s.EmpID
WHERE s.PayrollPeriod = @PeriodId
ORDER BY e.Lastname, e.Firstname, s.EmpID
GO
