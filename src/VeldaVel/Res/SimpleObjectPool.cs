/*
 * Keeps a queue of reusable objects per type: Create<T> dequeues a free instance or builds a new
 * one with the parameterless constructor, and Free queues an object under its runtime type.
 */
using System;
using VeldaVel.Struct;
using System.Collections.Generic;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.Res
{
  public class SimpleObjectPool: Singleton<SimpleObjectPool>
  {
    Dictionary<System.Type, ListObjects> _pools = new Dictionary<System.Type, ListObjects>();

    /// <summary>
    /// Create keys by typeof(T) while Free keys by GetType, so a subclass instance goes back to the
    /// subclass's pool.
    /// </summary>
    public T Create<T>() where T:class
    {
      System.Type t = typeof(T);
      ListObjects listObjects = FindPool(t);
      if (listObjects== null)
        return default(T);
      if(listObjects.frees.Count > 0)
        return listObjects.frees.Dequeue() as T;
      return System.Activator.CreateInstance<T>();
    }
    public void Free (object obj) 
    {
      System.Type t = obj.GetType();
      ListObjects listObjects = FindPool(t);
      if (listObjects== null)
        return ;
      // Past 1024 queued objects the freed one is dropped with an error log.
      if(listObjects.frees.Count > 1024)
      {
        UnityEngine.Debug.LogError(t.ToString() + " pool too much!!!Check it");
        return ;
      }
      listObjects.frees.Enqueue(obj);
    }

    ListObjects FindPool(System.Type t)
    {
      ListObjects found;
      if (_pools.TryGetValue(t, out found))
      {
        return found;
      }
      // The first lookup for a type creates and stores an empty pool.
      _pools[t] = new ListObjects();
      return _pools[t];
    }

  }
}
