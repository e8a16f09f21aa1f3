/*
 * Gives every entity type the same add, remove, update and lookup operations over one Entity
 * Framework DbContext, working through the DbSet<T> that the constructor takes from that context.
 * Insert, Delete and Update only change the tracking state of entities in the context; nothing
 * here calls SaveChanges, so rows are written when that context is saved, and repositories built
 * on the same context share one change tracker. Every method catches all exceptions and logs them
 * through ErrorLogFile, so failures never reach the caller: writes fail silently, lookups return
 * null, and the out-parameter lookup returns ErrorCodeApp.EF_CONNECT_FAIL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.StringResource;
using System.Data.Entity.Core;

namespace LorraZo.DataAccess.Repositories
{
    /// <summary>
    /// generic CRUD implementation
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class GenericRepository<T> : IGenericRepository<T> where T : class
    {
        #region private
        /// <summary>
        /// Shared with any other repository built on the same instance; this class never disposes
        /// it.
        /// </summary>
        private readonly BelroNorEntities context;
        /// <summary>
        /// Set for T taken once from the context; internal, so other code in this assembly can
        /// query it directly.
        /// </summary>
        internal readonly DbSet<T> dbSet;
        #endregion

        #region constructor
        /// <summary>
        /// constructor to set all the fields
        /// </summary>
        /// <param name="context"></param>
        public GenericRepository(BelroNorEntities context)
        {
            this.context = context;
            // The context must be non-null; a null context throws here at construction, outside
            // the try blocks of the methods below.
            this.dbSet = this.context.Set<T>();
        }
        #endregion

        #region property
        /// <summary>
        /// dbcontext
        /// </summary>
        protected BelroNorEntities Context
        {
            // Lets derived repositories reach the other sets of the same context, such as
            // Context.ProtCardioDefs, so their queries use the same change tracker as dbSet.
            get { return this.context; }
        }
        #endregion

        /// <summary>
        /// base method to insert 
        /// </summary>
        /// <param name="entity"></param>
        public virtual void Insert(T entity)
        {
            try
            {
                // Only marks the entity Added; a database-generated key is filled in after
                // SaveChanges runs on the context.
                this.dbSet.Add(entity);
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
            
        }

        /// <summary>
        /// base method to delete by primary key
        /// </summary>
        /// <param name="id"></param>
        public virtual void Delete(object id)
        {
            try
            {
                // Find checks the entities already tracked before querying the database; an
                // unknown id gives null, which Delete(T) skips, so deleting a key with no row does
                // nothing and logs nothing.
                T entityToDelete = this.dbSet.Find(id);
                this.Delete(entityToDelete);
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// method used to remove all instances of type T by calling GenericRepository.Delete()
        /// </summary>
        /// <param name="entities">collection of objects to be removed</param>
        public virtual void DeleteAll(List<T> entities)
        {
            try
            {
                // Each entity goes through Delete(T), which catches its own errors, so one failing
                // entity is logged and the loop goes on with the rest; a null list throws here and
                // is logged by the outer catch.
                foreach (T entity in entities)
                {
                    this.Delete(entity);
                }
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// base method used to remove an instance of type T
        /// </summary>
        /// <param name="entity">the object to be removed</param>
        public virtual void Delete(T entity)
        {
            // A null entity is skipped without logging.
            if (entity != null)
            {
                try
                {
                    // Remove throws for an entity the context is not tracking, so a detached
                    // instance, for example one loaded by another context, is first attached as
                    // Unchanged and then marked Deleted.
                    if (this.context.Entry(entity).State == EntityState.Detached)
                    {
                        this.dbSet.Attach(entity);
                    }
                    this.dbSet.Remove(entity);
                }
                catch (EntityException entityex)
                {
                    ErrorLogFile.LogException(entityex);
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
            }
        }

        /// <summary>
        /// base method to update data in the database
        /// </summary>
        /// <param name="entity"></param>
        public virtual void Update(T entity)
        {
            try
            {
                // Attach starts tracking this instance as Unchanged; if another instance with the
                // same key is already tracked, Attach throws and the update is only logged.
                this.dbSet.Attach(entity);
                // Marking the whole entry Modified makes SaveChanges write every mapped column,
                // not just the changed ones, so the instance must carry all current values.
                this.context.Entry(entity).State = EntityState.Modified;
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }
        
        /// <summary>
        /// base method to get the data in the database by the primary key
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual T GetByPrimaryKey(object id)
        {
            try
            {
                // Returns null both when no row has this key and when the lookup fails; callers
                // cannot tell the two apart, which the out-parameter overload does.
                return this.dbSet.Find(id);
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// base method to get data in the database by the integer primary key
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual T GetByPrimaryKey(int id)
        {
            try
            {
                // A call with an int argument binds to this overload rather than the object one,
                // which matters when a subclass overrides only this one, as TemplateTestRepository
                // does.
                return this.dbSet.Find(id);
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Separates not found from failed: a missing row gives Success with value null, any
        /// exception gives DatabaseError with value null.
        /// </summary>
        public virtual ErrorCodeApp GetByPrimaryKey(int id, out T value)
        {
            try
            {
                value = this.dbSet.Find(id);
                return ErrorCodeApp.NONE;
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
                value = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                value = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// base method to get by two primary keys
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        /// <returns></returns>
        public virtual T GetByPrimaryKey(object id1, object id2)
        {
            try
            {
                // Key values must be given in the order of the entity's key columns in the model;
                // a wrong count or type throws, is logged and returns null.
                return this.dbSet.Find(id1, id2);
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// base method to get by two primary keys
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        /// <returns></returns>
        public virtual T GetByPrimaryKey(int id1, int id2)
        {
            try
            {
                return this.dbSet.Find(id1, id2);
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// base method to get all data in the database
        /// </summary>
        /// <returns></returns>
        public virtual IList<T> GetAll()
        {
            try
            {
                // Loads the whole table in one query; an empty table gives an empty list, while
                // null means the query failed.
                return dbSet.ToList();
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// base method to find data in the database
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public virtual IList<T> Find(Expression<Func<T, bool>> predicate)
        {
            try
            {
                // The predicate stays an expression so Entity Framework turns it into SQL; ToList
                // runs the query here, so a predicate that cannot be translated throws inside this
                // try and gives null.
                return dbSet.Where(predicate).ToList();
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }
    }
}
