/*
 * Defines the EF context for the payroll database, with one DbSet per stored record type and a
 * call to the GetUserList database function. The model is read from the metadata in the connection
 * string, not built from these classes, which is why model creation throws; BaseRepository
 * supplies a string carrying that metadata.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects;
using System.Linq;

namespace PAY.DataAccess.Model
{
    public partial class PAYTemplateEntities : DbContext
    {
        /// <summary>
        /// Reads the connection string named PAYTemplateEntities from the application
        /// configuration.
        /// </summary>
        public PAYTemplateEntities()
            : base("name=PAYTemplateEntities")
        {
        }

        public PAYTemplateEntities(string connectionString)
            : base(connectionString)
        {
        }
    
        /// <summary>
        /// Runs only if EF tries to build the model from the classes, so a string without model
        /// metadata fails here.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<Lookup> Lookups { get; set; }
        public virtual DbSet<Setting> Settings { get; set; }
        public virtual DbSet<Holiday> Holidays { get; set; }
        public virtual DbSet<LeaveRequest> LeaveRequests { get; set; }
        public virtual DbSet<TimeEntry> TimeEntries { get; set; }
        public virtual DbSet<Shift> Shifts { get; set; }
        public virtual DbSet<OvertimeRequest> OvertimeRequests { get; set; }
        public virtual DbSet<Employee> Employees { get; set; }
        public virtual DbSet<TimeCard> TimeCards { get; set; }
        public virtual DbSet<TimeSummary> TimeSummaries { get; set; }
        public virtual DbSet<AspNetUser> AspNetUsers { get; set; }
        public virtual DbSet<EmpBenefit> EmpBenefits { get; set; }
        public virtual DbSet<PayrollAccount> PayrollAccounts { get; set; }
        public virtual DbSet<PayrollPeriod> PayrollPeriods { get; set; }
        public virtual DbSet<PayrollAdjustment> PayrollAdjustments { get; set; }
    
        /// <summary>
        /// Runs the GetUserList function import and returns its rows as an ObjectResult, which can
        /// be enumerated only once.
        /// </summary>
        public virtual ObjectResult<GetUserList_Result> GetUserList()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<GetUserList_Result>("GetUserList");
        }
    }
}
