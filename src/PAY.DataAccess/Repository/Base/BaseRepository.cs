/*
 * Gives each repository its own EF context, built from a plain SQL Server connection string
 * wrapped in model metadata, and disposes that context along with the repository.
 */
using PAY.DataAccess.Model;
using System;

namespace PAY.DataAccess.Repository.Base
{
    public abstract class BaseRepository : IDisposable
    {
        private bool _isDisposed = false;
        public BaseRepository(string connectionString)
        {
            SetConnectionString(connectionString);
        }

        /// <summary>
        /// Finalizer path: passes false, so the managed context is left alone.
        /// </summary>
        ~BaseRepository()
        {
            Dispose(false);
        }

        #region Public Properties

        protected string _connectionString { get; set; }

        protected PAYTemplateEntities Context { get; set; }

        private bool _ownContext = true;

        #endregion

        #region EF Methods
        public void SetConnectionString(string connectionString)
        {
            // The metadata resources and the SqlClient provider are fixed, and the caller's string
            // goes inside the double quotes, so it must not contain one itself. Data
            // Source=db;Initial Catalog=pay becomes provider connection string="Data
            // Source=db;Initial Catalog=pay".
            string entityString = @"metadata=res://*/Model.PAYDataModel.csdl|res://*/Model.PAYDataModel.ssdl|res://*/Model.PAYDataModel.msl;provider=System.Data.SqlClient;provider connection string=""{ConnectionString}""";
            entityString = entityString.Replace("{ConnectionString}", connectionString);

            _connectionString = entityString;
            // Each call builds a new context in place of the current one.
            Context = new PAYTemplateEntities(_connectionString);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._isDisposed)
            {
                if (disposing)
                {
                    if (_ownContext)
                    {
                        Context.Dispose();
                    }
                }
            }
            // Set on every path, so later calls do nothing.
            this._isDisposed = true;
        }
        #endregion EF Methods

    }
}
