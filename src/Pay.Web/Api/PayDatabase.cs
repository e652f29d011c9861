using System.Configuration;

namespace PAY.Web.Api
{
    /// <summary>
    /// The PAY database's plain SQL Server connection string (Web.config "DefaultConnection"), in
    /// the form the repositories' constructors take.
    /// </summary>
    static class PayDatabase
    {
        public static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString; }
        }
    }
}
