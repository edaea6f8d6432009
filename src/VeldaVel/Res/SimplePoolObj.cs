/*
 * Reference-counted base that cleans up and returns itself to SimpleObjectPool when its count hits
 * zero.
 */
using VeldaVel.Struct;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.Res
{
  public class SimplePoolObj: ISimplePoolObj
  {
    int _iRef = 0;
    public virtual void spoInit()
    {
      _iRef = 0;
    }
    public void AddRef()
    {
      _iRef++;
    }

    public void InitAndAddRef ()
    {
      spoInit();
      AddRef();
    }
    /// <summary>
    /// Example: InitAndAddRef gives 1, then Free returns 0 after spoCleanup and pooling; only an
    /// exact zero triggers this.
    /// </summary>
    public int Free () 
    {
      _iRef--;
      if (_iRef == 0)
      {
        spoCleanup();
        Singleton<SimpleObjectPool>.It.Free(this);
      }
      return _iRef;
    }

    public virtual void spoCleanup()
    {
    }
  }
}
