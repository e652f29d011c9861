/*
 * Provides employee reads and writes for the payroll data layer. Most methods query
 * Context.Employees, EmpBenefits, PayrollAccounts or Settings through Entity Framework and convert
 * rows with the AutoMapper-based ConvertToEntity and ConvertToModel. GetEmployeeListByPage instead
 * runs the GetEmployeeList stored procedure over ADO.NET. Saving a new employee also increments
 * the EmployeeCtr setting, and one SaveChanges call commits the insert and the counter change
 * together.
 */
using AutoMapper;
using PAY.Common.Contracts;
using PAY.DataAccess.Repository.Base;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

namespace PAY.DataAccess.Repository
{
    using PAY.Common.Entities;
    using PAY.Common.Model;
    using PAY.DataAccess.Model;

    public class EmployeeRepository : CrudRepository<Common.Entities.Employee, Model.Employee>, IEmployeeRepository
    {
        public EmployeeRepository(string connectionString)
            : base(connectionString)
        {
        }

        public override Common.Entities.Employee ConvertToEntity(Model.Employee model)
        {
            return Mapper.Map<Common.Entities.Employee>(model);
        }
        public override Model.Employee ConvertToModel(Common.Entities.Employee entity)
        {
            return Mapper.Map<Model.Employee>(entity);
        }
        public List<Common.Entities.Employee> GetApproverList()
        {
            // Approvers are employees whose Position is exactly "MGR" or "SUP". The filter runs in
            // the database, and conversion happens after ToList.
            return (from a in Context.Employees.Where(a => a.Position.Equals("MGR") || a.Position.Equals("SUP")).ToList()
                    select ConvertToEntity(a)).ToList();
        }
        public List<EmployeeBenefitModel> GetEmployeeBenefitList(string empId)
        {
            // Benefit rows are copied field by field into EmployeeBenefitModel, without
            // AutoMapper.
            var benefitlist = Context.EmpBenefits.Where(a => a.EmpID == empId).ToList();
            EmployeeBenefitModel emodel;
            List<EmployeeBenefitModel> elist = new List<EmployeeBenefitModel>();
            foreach(var benefit in benefitlist)
            {
                emodel = new EmployeeBenefitModel
                {
                    EmpID = benefit.EmpID,
                    AccountId = benefit.AccountId,
                    AccountName = benefit.AccountName,
                    Description = benefit.Description,
                    IsMandatory = benefit.IsMandatory,
                    Amount = benefit.Amount,
                    PayPeriod = benefit.PayPeriod
                };
                elist.Add(emodel);
            }
            // Descending order on IsMandatory puts mandatory benefits (true) ahead of optional
            // ones. The sort is stable, so each group keeps the order in which the rows were
            // loaded.
            return elist.OrderByDescending(a => a.IsMandatory).ToList();
        }
        public Common.Entities.Employee GetEmployeeDetails(string empId)
        {
            var data = Context.Employees.Where(a => a.EmpID == empId).FirstOrDefault();
            return ConvertToEntity(data);
        }
        public List<Common.Entities.Employee> GetEmployeeList()
        {
            // Only employees whose EmploymentStatus is "ACT" are returned.
            return (from a in Context.Employees.Where(a => a.EmploymentStatus == "ACT").ToList()
                    select ConvertToEntity(a)).ToList();
        }
        public List<Common.Entities.Employee> GetEmployeeListByPage(string filterValue, string field, int rowSize, int startIndex, string sortField)
        {
            // The connection string comes from the DefaultConnection entry in the configuration
            // file, not from the string passed to the constructor.
            var connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString();
            DataSet ds = new DataSet("EmployeeList");
            SqlConnection cn = new SqlConnection(connectionString);
            cn.Open();
            SqlCommand cmd = new SqlCommand("GetEmployeeList", cn);
            // A timeout of 1800 seconds gives the procedure up to 30 minutes.
            cmd.CommandTimeout = 1800;
            // Size and StartIndex pick the page. The filter value, field name and sort field are
            // passed through to the procedure unchanged.
            cmd.Parameters.AddWithValue("@Size", rowSize);
            cmd.Parameters.AddWithValue("@StartIndex", startIndex);
            cmd.Parameters.AddWithValue("@FilterValue", filterValue);
            cmd.Parameters.AddWithValue("@Field", field);
            cmd.Parameters.AddWithValue("@SortField", sortField);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            // The finally block closes the connection whether or not Fill throws.
            try
            {
                da.Fill(ds);
            }
            finally
            {
                cn.Close();
            }
            var list = new List<Common.Entities.Employee>();
            Common.Entities.Employee item;
            // Only the first result set is read, and columns are looked up by name. A NULL text
            // column becomes "" through DBNull.ToString(). Ctr must hold a number, because
            // Convert.ToInt32("") throws.
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                item = new Common.Entities.Employee
                {
                    Ctr = Convert.ToInt32(row["Ctr"].ToString()),
                    EmpID = row["EmpID"].ToString(),
                    Lastname = row["Lastname"].ToString(),
                    Firstname = row["Firstname"].ToString(),
                    Middlename = row["Middlename"].ToString(),
                    Department = row["Department"].ToString(),
                    Designation = row["Designation"].ToString(),
                    Location = row["Location"].ToString(),
                    EmploymentStatus = row["EmploymentStatus"].ToString(),
                    ShiftCode = row["ShiftCode"].ToString()
                };
                // DateHired is set only when the column is not NULL; otherwise the entity keeps
                // its default. The value is parsed back from its string form using the current
                // culture.
                if (!Equals(DBNull.Value, row["DateHired"]))
                    item.DateHired = Convert.ToDateTime(row["DateHired"].ToString());
                list.Add(item);
            }
            return list;
        }
        public string GetRestDay(string empId)
        {
            var data = Context.Employees.Where(a => a.EmpID == empId).FirstOrDefault();
            // This assumes the employee exists. When there is no match, data is null and reading
            // Restday throws.
            return data.Restday;
        }
        public string GetShift(string empId)
        {
            // The projection fetches only ShiftCode. The result is null when no employee matches.
            return Context.Employees.Where(a => a.EmpID == empId).Select(a => a.ShiftCode).FirstOrDefault();
        }
        public double GetBasicPay(string empId)
        {
            // The nullable column is combined with ?? 0, so both a missing employee and a NULL
            // BasicPay return 0.
            return Context.Employees.Where(a => a.EmpID == empId).Select(a => a.BasicPay).FirstOrDefault() ?? 0;
        }
        public double GetDailyRate(string empId)
        {
            return Context.Employees.Where(a => a.EmpID == empId).Select(a => a.DailyRate).FirstOrDefault() ?? 0;
        }
        public double GetHourlyRate(string empId)
        {
            return Context.Employees.Where(a => a.EmpID == empId).Select(a => a.HourlyRate).FirstOrDefault() ?? 0;
        }
        public int GetTotalEmployeeCount(string status)
        {
            // Matching rows are loaded and then counted in memory.
            var count = Context.Employees.Where(a => a.EmploymentStatus == status).ToList().Count();
            return count;
        }
        public bool SaveEmployeeBenefit(EmployeeBenefitModel empBenefit)
        {
            try
            {
                // AccountId is held as text and converted to an int to find the payroll account;
                // for example, "12" becomes 12.
                var id = Convert.ToInt32(empBenefit.AccountId);
                var payrollAcct = Context.PayrollAccounts.Where(a => a.AccountId == id).FirstOrDefault();
                // AccountName and Description are copied from the payroll account, not from the
                // input. A benefit added here is always marked not mandatory and gets a new
                // RecordId.
                var data = new Model.EmpBenefit
                {
                    EmpID = empBenefit.EmpID,
                    AccountId = empBenefit.AccountId,
                    AccountName = payrollAcct.AccountName,
                    Description = payrollAcct.Description,
                    IsMandatory = false,
                    Amount = empBenefit.Amount,
                    PayPeriod = empBenefit.PayPeriod,
                    RecordId = Guid.NewGuid()
                };
                Context.EmpBenefits.Add(data);
                Context.SaveChanges();
                return true;
            }
            catch
            {
                // Any exception returns false instead of propagating: a non-numeric AccountId, a
                // missing payroll account (null dereference), or a failed save.
                return false;
            }
        }
        public bool SaveEmployeeDetails(Common.Entities.Employee empDetails, string editMode, bool updatePic)
        {
            Model.Employee empModel;
            // Only the exact string "New" inserts a record; any other editMode updates the
            // existing employee.
            if (editMode == "New")
            {
                empModel = ConvertToModel(empDetails);
                Context.Employees.Add(empModel);
                // The EmployeeCtr setting must exist. Its text value is incremented, so "41"
                // becomes "42", and it is saved in the same SaveChanges as the new employee.
                var setting = Context.Settings.Where(a => a.Name == "EmployeeCtr").FirstOrDefault();
                setting.Value = (Convert.ToInt32(setting.Value) + 1).ToString();
            }
            else
            {
                // The tracked entity is loaded and its fields are overwritten, so change tracking
                // detects the edits. EmpID and any fields not listed here, such as DailyRate and
                // HourlyRate, keep their stored values.
                empModel = Context.Employees.Where(a => a.EmpID == empDetails.EmpID).FirstOrDefault();
                empModel.Lastname = empDetails.Lastname;
                empModel.Firstname = empDetails.Firstname;
                empModel.Middlename = empDetails.Middlename;
                empModel.Suffix = empDetails.Suffix;
                empModel.BasicPay = empDetails.BasicPay;
                empModel.DateHired = empDetails.DateHired;
                empModel.Designation = empDetails.Designation;
                empModel.Department = empDetails.Department;
                empModel.Position = empDetails.Position;
                empModel.PayrollTerms = empDetails.PayrollTerms;
                empModel.EmploymentStatus = empDetails.EmploymentStatus;
                empModel.EmploymentType = empDetails.EmploymentType;
                empModel.ShiftCode = empDetails.ShiftCode;
                empModel.PagIbigNo = empDetails.PagIbigNo;
                empModel.SSSNo = empDetails.SSSNo;
                empModel.TIN = empDetails.TIN;
                empModel.Location = empDetails.Location;
                empModel.MaritalStatus = empDetails.MaritalStatus;
                // The stored picture path changes only when updatePic is true, so other edits keep
                // the existing picture.
                if (updatePic)
                    empModel.PicturePath = empDetails.PicturePath;
                empModel.RegularizationDate = empDetails.RegularizationDate;
                empModel.GracePeriod = empDetails.GracePeriod;
                empModel.InactiveDate = empDetails.InactiveDate;
                empModel.SIL = empDetails.SIL;
                empModel.VL = empDetails.VL;
                empModel.SL = empDetails.SL;
                empModel.SPL = empDetails.SPL;
                empModel.BRL = empDetails.BRL;
                empModel.ML = empDetails.ML;
                empModel.Offset = empDetails.Offset;
                empModel.PL = empDetails.PL;
                empModel.Restday = empDetails.Restday;
                empModel.Approver = empDetails.Approver;
            }
            // A single SaveChanges commits every change. Exceptions propagate, so the method
            // returns true only when the save succeeds.
            Context.SaveChanges();
            return true;
        }
    }
}
