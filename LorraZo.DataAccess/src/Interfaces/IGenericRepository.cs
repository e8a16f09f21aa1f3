using System;
using System.Collections.Generic;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of generic methods for any type of DB access.
    /// </summary>
    /// <typeparam name="T">The entity to be accessed.</typeparam>
    public interface IGenericRepository<T>
    {
        /// <summary>
        /// Inserts a new row for a specific entity into a DB.
        /// </summary>
        /// <param name="entity">The entity to be inserted.</param>
        void Insert(T entity);

        /// <summary>
        /// Deletes a specific row from a DB.
        /// </summary>
        /// <param name="id">The primary key of the row to be deleted.</param>
        void Delete(object id);

        /// <summary>
        /// Deletes a list of rows from a DB.
        /// </summary>
        /// <param name="entities">The query defining the rows to delete in the DB.</param>
        void DeleteAll(List<T> entities);

        /// <summary>
        /// Deletes a specific row from a DB.
        /// </summary>
        /// <param name="entity">The entity to be deleted.</param>
        void Delete(T entity);

        /// <summary>
        /// Updates an existing row of a specific entity in a DB.
        /// </summary>
        /// <param name="entity">The entity to be updated.</param>
        void Update(T entity);

        /// <summary>
        /// Gets a row for a entity by a specific primary key from a DB.
        /// </summary>
        /// <param name="id">The primary key of the row.</param>
        /// <returns>An entity with ID = id</returns>
        T GetByPrimaryKey(object id);

        /// <summary>
        /// Gets a row for a entity by a specific primary key from a DB.
        /// </summary>
        /// <param name="id">The primary key of the row.</param>
        /// <returns>An entity with ID = id</returns>
        T GetByPrimaryKey(int id);

        /// <summary>
        /// Gets a row for a entity by a specific primary key from a DB.
        /// </summary>
        /// <param name="id">The primary key of the row.</param>
        /// <param name="value">The row.</param>
        /// <returns>An entity with ID = id</returns>
        ErrorCodeApp GetByPrimaryKey(int id, out T value);

        /// <summary>
        /// Gets a row for a entity by a specific primary key from a DB.
        /// </summary>
        /// <param name="id1">The first part of the primary key of the row.</param>
        /// <param name="id2">The second part of the primary key of the row.</param>
        /// <returns>An entity with ID1 = id1 undID2=id2</returns>
        T GetByPrimaryKey(object id1, object id2);

        /// <summary>
        /// Gets a row for a entity by a specific primary key from a DB.
        /// </summary>
        /// <param name="id1">The first part of the primary key of the row.</param>
        /// <param name="id2">The second part of the primary key of the row.</param>
        /// <returns>An entity with ID1 = id1 undID2=id2</returns>
        T GetByPrimaryKey(int id1, int id2);

        /// <summary>
        /// Gets all rows for a specific entity from a DB.
        /// </summary>
        /// <returns>All rows for the specific entity.</returns>
        IList<T> GetAll();

        /// <summary>
        /// Gets all rows for a specific entity from a DB optionally filtered with a given predicate.
        /// </summary>
        /// <param name="predicate">The filter for the query.</param>
        /// <returns>All rows for the specific entity which match the query.</returns>
        IList<T> Find(System.Linq.Expressions.Expression<Func<T, bool>> predicate);
    }
}
