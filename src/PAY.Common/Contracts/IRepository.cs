/*
 * Generic contract that each repository interface here extends: insert, update, delete, fetch one,
 * list all, and set a connection string, for any reference type T.
 */
using System;
using System.Collections.Generic;
using PAY.Common.Entities;

namespace PAY.Common.Contracts
{
    public interface IRepository<T> : IDisposable where T : class
    {
        void Insert(T entity);
        void Update(T entity);
        void Delete(T entity);
        /// <summary>
        /// Takes a whole T rather than a key, so the identifying values travel inside an instance.
        /// </summary>
        T GetById(T entity);
        List<T> GetList();
        void SetConnectionString(string connectionString);
    }
}
