-- Sample data for the PAY database, run after src/PAY.DataAccess/sql when the stand-in creates it.
-- These rows stand for what the wider system's other modules write (a user of the sign-in and
-- the employee it is), so that the site can be tried: sign in as "admin", a manager whose current
-- payroll period is the one below.

INSERT INTO dbo.PayrollPeriods (RecordId, Ctr, Description, DateFrom, DateTo, PayrollDate, IsClosed, IsLocked, IsInitialized)
VALUES ('6f1c2a4e-0b1d-4c55-9a1e-3f0a2b7c9d01', 1, 'January 1-15, 2025', '2025-01-01', '2025-01-15', '2025-01-20', 0, 0, 0)
GO
INSERT INTO dbo.Employees (EmpID, Lastname, Firstname, Middlename, Department, Position, Designation, BasicPay, VL, SL, PL, ML, BRL, SPL, Offset, SIL, PayrollTerms, EmploymentType, DailyRate, HourlyRate, ShiftCode, GracePeriod, EmploymentStatus, DateHired, MaritalStatus, Restday, Location)
VALUES ('MNL0001', 'Santos', 'Maria', 'Reyes', 'ADM', 'MGR', 'Office manager', 40000, 15, 15, 7, 105, 3, 7, 0, 5, 'SM', 'REG', 1818.18, 227.27, 'DAY', 15, 'ACT', '2020-06-01', 'S', '6,7', 'MNL')
GO
INSERT INTO dbo.AspNetUsers (Id, Email, EmailConfirmed, PhoneNumberConfirmed, TwoFactorEnabled, LockoutEnabled, AccessFailedCount, UserName, Designation, Lastname, Middlename, Firstname, EmpID, PeriodId, PeriodDesc)
VALUES ('b3d5e0c2-7a44-4f0e-8f53-1c2d3e4f5a60', 'admin@example.com', 1, 0, 0, 0, 0, 'admin', 'Office manager', 'Santos', 'Reyes', 'Maria', 'MNL0001', '6f1c2a4e-0b1d-4c55-9a1e-3f0a2b7c9d01', 'January 1-15, 2025')
GO
