/*
 * Reads and writes overtime requests, using stored procedures over a config-sourced ADO.NET
 * connection for the paged and team lists, and the base class's Context for single lookup,
 * counting, approval and saving. Besides their DateTime values, entities carry dFrom and dTo, the
 * string forms of the start and end times, which the read methods fill. SaveOvertimeRequest
 * inserts one row, derives OTDate from DateFrom and bumps the OTRequestCtr setting in the same
 * SaveChanges, while SaveApproval updates a single request.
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
    public class OvertimeRepository : CrudRepository<OvertimeRequest, Model.OvertimeRequest>, IOvertimeRepository
    {
        public OvertimeRepository (string connectionString)
            :base(connectionString)
        {
            
        }

        /// <summary>
        /// AutoMapper's static Mapper does both conversions, so a map between the two
        /// OvertimeRequest types must already be registered.
        /// </summary>
        public override OvertimeRequest ConvertToEntity(Model.OvertimeRequest model)
        {
            return Mapper.Map<OvertimeRequest>(model);
        }

        public override Model.OvertimeRequest ConvertToModel(OvertimeRequest entity)
        {
            return Mapper.Map<Model.OvertimeRequest>(entity);
        }
        public System.Collections.Generic.List<OvertimeRequest> GetOvertimeRequestByEmpId(string empId, string filterValue, string field, int rowSize, int startIndex, string sortField)
        {
            // The connection string comes from the DefaultConnection config entry, not from the
            // constructor argument.
            string constr = ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString();
            DataSet ds = new DataSet("OvertimeRequestList");
            SqlConnection con = new SqlConnection(constr);

            // Fill leaves an already open connection open, so the finally block after it is what
            // closes the connection, even on failure.
            con.Open();
            SqlCommand comm = new SqlCommand("GetOvertimeRequestByEmpId", con);
            // The timeout is in seconds: 1800 allows the procedure up to 30 minutes.
            comm.CommandTimeout = 1800;
            comm.Parameters.AddWithValue("@Size", rowSize);
            comm.Parameters.AddWithValue("@StartIndex", startIndex);
            comm.Parameters.AddWithValue("@FilterValue", filterValue);
            comm.Parameters.AddWithValue("@Field", field);
            // Here the caller's sortField goes to the procedure as given.
            comm.Parameters.AddWithValue("@SortField", sortField);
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
            var OTList = new System.Collections.Generic.List<OvertimeRequest>();
            // Only the first result set is read. Ctr, NumberOfHrs and IsApproved are parsed from
            // their string form, and DBNull becomes an empty string, so these columns need a value
            // in every row.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                OvertimeRequest ot = new OvertimeRequest
                {
                    Ctr = Convert.ToInt32(ds.Tables[0].Rows[i]["Ctr"].ToString()),
                    EmpId = ds.Tables[0].Rows[i]["EmpId"].ToString(),
                    NumberOfHrs = Convert.ToDouble(ds.Tables[0].Rows[i]["NumberOfHrs"].ToString()),
                    Remarks = ds.Tables[0].Rows[i]["Remarks"].ToString(),
                    IsApproved = Convert.ToInt32(ds.Tables[0].Rows[i]["IsApproved"].ToString()),
                    ApprovedBy = ds.Tables[0].Rows[i]["ApprovedBy"].ToString(),
                    OTRequestNo = ds.Tables[0].Rows[i]["OTRequestNo"].ToString()
                };
                if (!DBNull.Value.Equals(ds.Tables[0].Rows[i]["DateFiled"]))
                {
                    ot.DateFiled = Convert.ToDateTime(ds.Tables[0].Rows[i]["DateFiled"].ToString());
                }
                // When DateFrom is present, both the DateTime and its string form are set; dFrom
                // keeps the cell's ToString text, which follows the current culture's date format.
                // The DateTo branch works the same way.
                if (!DBNull.Value.Equals(ds.Tables[0].Rows[i]["DateFrom"]))
                {

                    ot.DateFrom = Convert.ToDateTime(ds.Tables[0].Rows[i]["DateFrom"].ToString());

                    ot.dFrom = ds.Tables[0].Rows[i]["DateFrom"].ToString();
                }
                if (!DBNull.Value.Equals(ds.Tables[0].Rows[i]["DateTo"]))
                {
                    ot.DateTo = Convert.ToDateTime(ds.Tables[0].Rows[i]["DateTo"].ToString());
                    ot.dTo = ds.Tables[0].Rows[i]["DateTo"].ToString();
                }
                if (!DBNull.Value.Equals(ds.Tables[0].Rows[i]["ApprovalDate"]))
                {
                    ot.ApprovalDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["ApprovalDate"].ToString());
                }
                OTList.Add(ot);
            }
            return OTList;
        }

        public OvertimeRequest GetOvertimeRequestById(string otNo)
        {
            // Takes the first row with the number. After mapping, dFrom and dTo are rebuilt from
            // the model's dates; a DateFrom without a value gives an empty dFrom, since it is a
            // nullable DateTime.
            PAY.DataAccess.Model.OvertimeRequest ot = Context.OvertimeRequests.Where(a => a.OTRequestNo == otNo).FirstOrDefault();
            PAY.Common.Entities.OvertimeRequest ote = ConvertToEntity(ot);
            ote.dFrom =  ot.DateFrom.ToString();
            ote.dTo = ot.DateTo.ToString();
            return ote;
        }

        public System.Collections.Generic.List<TeamOvertimeRequestModel> GetTeamOvertimeRequest(string approver)
        {
            string constr = ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString();
            DataSet ds = new DataSet("OTRequestList");
            SqlConnection con = new SqlConnection(constr);

            con.Open();
            SqlCommand comm = new SqlCommand("GetTeamOvertimeRequest", con);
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
            var team = new System.Collections.Generic.List<TeamOvertimeRequestModel>();
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // Every date here, DateFrom and DateTo included, is converted without a DBNull
                // check, so the procedure must return all three for each row.
                TeamOvertimeRequestModel teamOvertime = new TeamOvertimeRequestModel
                {
                    EmpId = ds.Tables[0].Rows[i]["EmpId"].ToString(),
                    OTRequestNo = ds.Tables[0].Rows[i]["OTRequestNo"].ToString(),
                    FullName = ds.Tables[0].Rows[i]["FullName"].ToString(),
                    NumberOfHrs = Convert.ToDouble(ds.Tables[0].Rows[i]["NumberOfHrs"].ToString()),
                    Remarks = ds.Tables[0].Rows[i]["Remarks"].ToString(),
                    DateFiled = Convert.ToDateTime(ds.Tables[0].Rows[i]["DateFiled"].ToString()),
                    DateFrom = Convert.ToDateTime(ds.Tables[0].Rows[i]["DateFrom"].ToString()),
                    DateTo = Convert.ToDateTime(ds.Tables[0].Rows[i]["DateTo"].ToString()),
                    dFrom = ds.Tables[0].Rows[i]["DateFrom"].ToString(),
                    dTo = ds.Tables[0].Rows[i]["DateTo"].ToString()
                };

                team.Add(teamOvertime);
            }
            return team;
        }
        public int GetTotalOvertimeRequestCountByEmpId(string empId)
        {
            // Loads all of the employee's overtime rows and counts them in memory, with no filter
            // applied.
            return (from a in Context.OvertimeRequests
                    where a.EmpId == empId
                    select a).ToList().Count();
        }

        public bool SaveApproval(string otNo, string note, int approval, string approvedBy)
        {
            // Only the first row with the number is updated, whereas leave approvals update every
            // matching row. ApprovalDate is today's local date at midnight.
            Model.OvertimeRequest or = Context.OvertimeRequests.Where(a => a.OTRequestNo == otNo).FirstOrDefault();
            or.ApprovalNote = note;
            or.IsApproved = approval;
            or.ApprovalDate = DateTime.Today;
            or.ApprovedBy = approvedBy;
            Context.SaveChanges();
            return true;
        }
        public bool SaveOvertimeRequest(OvertimeRequest overtime)
        {
            // RecordId and IsApproved from the caller are replaced. OTDate keeps only the date
            // part of DateFrom, so a start at 18:30 gives 00:00 on the same day. DateFrom must
            // have a value, or .Value throws.
            var ot = ConvertToModel(overtime);
            ot.RecordId = Guid.NewGuid();
            ot.IsApproved = 0;
            ot.OTDate = ot.DateFrom.Value.Date;
            Context.OvertimeRequests.Add(ot);

            // OTRequestCtr is a number kept as a string and goes up by one per saved request, for
            // example "7" to "8". It is committed in the same SaveChanges as the new row.
            Model.Setting s = Context.Settings.Where(a => a.Name == "OTRequestCtr").FirstOrDefault();
            s.Value = (Convert.ToInt32(s.Value) + 1).ToString();
            Context.SaveChanges();
            return true;
        }
    }
}
