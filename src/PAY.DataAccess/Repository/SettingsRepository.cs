/*
 * Reads application settings by name or tag and runs a database backup through a stored procedure.
 * Setting lookups use the base repository's Entity Framework context and map each row to a
 * PAY.Common entity with AutoMapper. The backup bypasses that context and opens its own
 * SqlConnection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.DataAccess.Repository.Base;
using AutoMapper;

namespace PAY.DataAccess.Repository
{
    public class SettingsRepository : CrudRepository<Setting, Model.Setting>, ISettingsRepository
    {
        public SettingsRepository(string connectionString) : base(connectionString)
        {
        }

        public bool BackupDatabase()
        {

            // This uses the "DefaultConnection" entry from the config file, not the connection
            // string passed to the constructor.
            var connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString());
            connection.Open();
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("BackupDatabase", connection);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            try
            {
                var result = cmd.ExecuteNonQuery();
            }
            finally
            {
                // The finally block closes the connection even when the procedure throws. The
                // exception still propagates, so true is returned only after a successful run.
                connection.Close();
            }

            return true;
        }
        public override Setting ConvertToEntity(Model.Setting model)
        {
            return  Mapper.Map<Setting>(model);
        }

        public override Model.Setting ConvertToModel(Setting entity)
        {
            return Mapper.Map<Model.Setting>(entity);
        }

        public Setting GetSettingByName(string settingName)
        {
            var setting = Context.Settings.Where(a=>a.Name == settingName).FirstOrDefault();
            return ConvertToEntity(setting);

        }

        public List<Setting> GetSettingList()
        {
            // ToList pulls every setting row before the in-memory AutoMapper conversion.
            return Context.Settings.ToList().Select(a => ConvertToEntity(a)).ToList();
        }
        public List<Setting> GetSettingListByTag(string tagName)
        {
            // The Tag filter runs in the database, and only the matching rows are converted.
            return Context.Settings.Where(a=>a.Tag == tagName).ToList().Select(a => ConvertToEntity(a)).ToList();
        }
    }
}
