/*
 * Generic base DAO giving insert, update and delete for entity type T through an EntityHelper
 * obtained from DAOBase. These operations therefore join the DAO's transaction when one is set;
 * subclasses must supply ReadAll.
 */
using EVDANO.Common;
using System;
using System.Collections.Generic;

namespace EVDANO.DAC
{
    /// <summary>
    /// 简单CRUD操作的DAO基类
    /// </summary>
    internal abstract class DAOSimpleCRUD<T> : DAOBase where T : class
    {
        public abstract List<T> ReadAll();
        public virtual void Create(T obj)
        {
            EntityHelper eh = GetEntityHelper();
            try
            {
                eh.Insert(obj);
            }
            catch (Exception e)
            {

                // The failure is logged and then rethrown with a bare throw, which keeps the
                // original stack trace for the caller.
                Logger.LogException("插入数据失败", e);
                throw;
            }
        }

        public virtual void Update(T obj)
        {
            EntityHelper eh = GetEntityHelper();
            try
            {
                eh.Update(obj);
            }
            catch (Exception e)
            {

                Logger.LogException("更新数据失败", e);
                throw;
            }
        }

        public virtual void Delete(T obj)
        {
            EntityHelper eh = GetEntityHelper();
            try
            {
                eh.Delete(obj);
            }
            catch (Exception e)
            {

                Logger.LogException("删除数据失败", e);
                throw;
            }
        }
    }
}
