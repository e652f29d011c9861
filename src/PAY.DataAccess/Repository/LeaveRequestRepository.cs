/*
 * Reads and writes leave requests in two ways. The paged list and the team list come from stored
 * procedures, run over a separate ADO.NET connection taken from the DefaultConnection config
 * entry, and each result row is copied field by field into an object. Lookups by request number,
 * counts, approvals and new filings go through the base class's Context, with AutoMapper
 * converting between the shared entity and the data model. SaveLeaveRequest adds the new rows and
 * bumps the LeaveRequestCtr setting in one SaveChanges, and SaveApproval stamps every row that
 * shares a request number.
 */
using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.Common.Model;
using PAY.DataAccess.Repository.Base;
using System;
using System.Linq;
using AutoMapper;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace PAY.DataAccess.Repository
{
    /// <summary>
    /// Pairs the shared LeaveRequest entity with the data-layer Model.LeaveRequest; the constructor
    /// hands the connection string to the base class, which supplies Context.
    /// </summary>
    public class LeaveRequestRepository : CrudRepository<LeaveRequest, Model.LeaveRequest>, ILeaveRequestRepository
    {
        public LeaveRequestRepository(string connectionString)
            : base(connectionString)
        {

        }

        /// <summary>
        /// Both directions use AutoMapper's static Mapper, so a map between the two LeaveRequest
        /// types must be registered before either conversion is called.
        /// </summary>
        public override LeaveRequest ConvertToEntity(Model.LeaveRequest model)
        {
            return Mapper.Map<LeaveRequest>(model);
        }

        public override Model.LeaveRequest ConvertToModel(LeaveRequest entity)
        {
            return Mapper.Map<Model.LeaveRequest>(entity);
        }

        public System.Collections.Generic.List<LeaveRequest> GetLeaveRequestByEmpId(string empId, string filterValue, string field, int rowSize, int startIndex, string sortField)
        {
            // The connection string comes from the DefaultConnection config entry, not from the
            // string given to the constructor.
            string constr = ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString();
            DataSet ds = new DataSet("LeaveRequestList");
            SqlConnection con = new SqlConnection(constr);

            // The connection is opened before Fill, and Fill leaves an already open connection
            // open, so the finally block is what closes it, even when Fill throws.
            con.Open();
            SqlCommand comm = new SqlCommand("GetLeaveRequestByEmpId", con);
            // CommandTimeout is in seconds, so the procedure may run for up to 30 minutes before
            // the command gives up.
            comm.CommandTimeout = 1800;
            comm.Parameters.AddWithValue("@Size", rowSize);
            comm.Parameters.AddWithValue("@StartIndex", startIndex);
            comm.Parameters.AddWithValue("@FilterValue", filterValue);
            comm.Parameters.AddWithValue("@Field", field);
            // The procedure always receives LeaveDate DESC as its sort, whatever sortField holds.
            comm.Parameters.AddWithValue("@SortField", "LeaveDate DESC");
            comm.Parameters.AddWithValue("@EmpId", empId);
            comm.CommandType = CommandType.StoredProcedure;

            SqlDataAdapter da = new SqlDataAdapter(comm);
            try
            {
                da.Fill(ds);
            }
            finally
            {
                con.Close();
            }
            var LRList = new System.Collections.Generic.List<LeaveRequest>();
            // Only the first result set is read. Ctr, NumberOfDays and IsApproved are parsed from
            // their string form, and DBNull turns into an empty string, so these columns must hold
            // a value in every row. Null text columns simply become empty strings.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                LeaveRequest lr = new LeaveRequest
                {
                    Ctr = Convert.ToInt32(ds.Tables[0].Rows[i]["Ctr"].ToString()),
                    LeaveRequestNo = ds.Tables[0].Rows[i]["LeaveRequestNo"].ToString(),
                    EmpId = ds.Tables[0].Rows[i]["EmpId"].ToString(),
                    NumberOfDays = Convert.ToDouble(ds.Tables[0].Rows[i]["NumberOfDays"].ToString()),
                    Remarks = ds.Tables[0].Rows[i]["Remarks"].ToString(),
                    IsApproved = Convert.ToInt32(ds.Tables[0].Rows[i]["IsApproved"].ToString()),
                    ApprovedBy = ds.Tables[0].Rows[i]["ApprovedBy"].ToString(),
                    LeaveType = ds.Tables[0].Rows[i]["LeaveType"].ToString()
                };
                // The three dates may be null in the result, so a DBNull leaves the property at
                // its default instead of reaching Convert.ToDateTime.
                if (!DBNull.Value.Equals(ds.Tables[0].Rows[i]["DateFiled"]))
                {
                    lr.DateFiled = Convert.ToDateTime(ds.Tables[0].Rows[i]["DateFiled"].ToString());
                }
                if (!DBNull.Value.Equals(ds.Tables[0].Rows[i]["LeaveDate"]))
                {
                    lr.LeaveDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["LeaveDate"].ToString());
                }
                if (!DBNull.Value.Equals(ds.Tables[0].Rows[i]["ApprovalDate"]))
                {
                    lr.ApprovalDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["ApprovalDate"].ToString());
                }
                LRList.Add(lr);
            }
            return LRList;
        }

        public System.Collections.Generic.List<LeaveRequest> GetLeaveRequestById(string lrNo)
        {
            // ToList runs the query in the database first, so the AutoMapper conversion happens in
            // memory on the loaded rows; an unknown number gives an empty list.
            return Context.LeaveRequests.Where(a => a.LeaveRequestNo == lrNo).ToList().Select(a => { return ConvertToEntity(a); }).ToList();
        }

        public System.Collections.Generic.List<TeamLeaveRequestModel> GetTeamLeaveRequest(string approver)
        {
            string constr = ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString();
            DataSet ds = new DataSet("LeaveRequestList");
            SqlConnection con = new SqlConnection(constr);

            con.Open();
            SqlCommand comm = new SqlCommand("GetTeamLeaveRequest", con);
            comm.CommandTimeout = 1800;
            comm.Parameters.AddWithValue("@EmpId", approver);
            comm.CommandType = CommandType.StoredProcedure;

            SqlDataAdapter da = new SqlDataAdapter(comm);
            try
            {
                da.Fill(ds);
            }
            finally
            {
                con.Close();
            }
            var team = new System.Collections.Generic.List<TeamLeaveRequestModel>();
            // Unlike the employee list, DateFiled is converted here without a DBNull check, so the
            // procedure must return a filing date for every row.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                TeamLeaveRequestModel teamLeave = new TeamLeaveRequestModel
                {
                    EmpId = ds.Tables[0].Rows[i]["EmpId"].ToString(),
                    LeaveRequestNo = ds.Tables[0].Rows[i]["LeaveRequestNo"].ToString(),
                    FullName = ds.Tables[0].Rows[i]["FullName"].ToString(),
                    LeaveType = ds.Tables[0].Rows[i]["LeaveType"].ToString(),
                    NumberOfDays = Convert.ToDouble(ds.Tables[0].Rows[i]["NumberOfDays"].ToString()),
                    Remarks = ds.Tables[0].Rows[i]["Remarks"].ToString(),
                    DateFiled = Convert.ToDateTime(ds.Tables[0].Rows[i]["DateFiled"].ToString())
                    
                }; 
                team.Add(teamLeave);
            }
            return team;
        }
        public int GetTotalLeaveRequestCountByEmpId(string empId)
        {
            // Loads every row for the employee and counts them in memory; no filter value is
            // applied, unlike in the paged query.
            return (from a in Context.LeaveRequests
                    where a.EmpId == empId
                    select a).ToList().Count();
        }

        /// <summary>
        /// Records an approval decision on every leave row filed under this request number.
        /// </summary>
        public bool SaveApproval(string lrNo, string note, int approval, string approvedBy)
        {
            // ToList loads the rows before they change. Every row with the number gets the same
            // note, status, approver and ApprovalDate, which is DateTime.Today, the local date at
            // midnight. With no match nothing is changed, and true is still returned.
            foreach (Model.LeaveRequest lr in Context.LeaveRequests.Where(a => a.LeaveRequestNo == lrNo).ToList())
            {
                lr.ApprovalNote = note;
                lr.IsApproved = approval;
                lr.ApprovalDate = DateTime.Today;
                lr.ApprovedBy = approvedBy;
            }
            Context.SaveChanges();
            return true;
        }
        public bool SaveLeaveRequest(string empId, System.Collections.Generic.List<LeaveRequest> leaves)
        {
            // Each entity is mapped to a new model row, then given a fresh RecordId, IsApproved 0
            // and IsPaid false, so any values the caller set for these are replaced.
            var lrList = leaves.Select(a => { return ConvertToModel(a); }).ToList();

            foreach (Model.LeaveRequest lr in lrList)
            {
                lr.RecordId = Guid.NewGuid();
                lr.IsApproved = 0;
                lr.IsPaid = false;
                Context.LeaveRequests.Add(lr);
            }
            // LeaveRequestCtr is a number stored as a string, and it rises by one per call, not
            // per row: saving three leaves moves "41" to "42", and so does an empty list. The
            // single SaveChanges writes the new rows and the counter together.
            Model.Setting s = Context.Settings.Where(a => a.Name == "LeaveRequestCtr").FirstOrDefault();
            s.Value = (Convert.ToInt32(s.Value) + 1).ToString();
            Context.SaveChanges();
            return true;
        }
    }
}
