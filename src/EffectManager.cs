/*
 * Starts loading an effect by name for a BaseEffect, either from an asset bundle under the
 * "effects" folder or as a prefab under "Prefab/effect", chosen by bCreatePrefabEffect at each
 * call. Both create methods return null at once, and the loaded object reaches the effect through
 * the load notify object or the idle task. The manager also owns one global EffectController,
 * which its Update advances.
 */
using UnityEngine;

using VeldaVel.Res;
using VeldaVel.Struct;
using VeldaVel.Base.Effect;
using System.Text;
using VeldaVel.Effect;

public class EffectManager : Singleton<EffectManager>
{
    public bool bCreatePrefabEffect = false;
    public GameObject uiEffectRoot;

    EffectController _ctrlGlobal;
    string effectFolder = "effects";


    public EffectManager()
    {
       _ctrlGlobal = new EffectController();
    }

    public GameObject CreateEffectFromStream(string str, BaseEffect effect)
    {
        StringBuilder pathBuider = new StringBuilder(200);
        // For example, the name "fire" becomes "effects/fire".
        pathBuider.AppendFormat("{0}/{1}", effectFolder, str);
        string filePath = pathBuider.ToString();

        Singleton <SAssetBundleMgr>.It.LoadRes(ResCategoryMgr.It.effect, filePath, new LoadEffectResNotify(effect), typeof(GameObject));
        return null;
    }

    public GameObject CreateEffectFromPrefab(string str, BaseEffect effect)
    {
        StringBuilder pathBuider = new StringBuilder(200);
        pathBuider.AppendFormat("Prefab/effect/{0}", str);

        Debug.Log("load:" + pathBuider.ToString());
        IdleTaskMgr.It.AddTask(new CTask_EffectLoadPrefab(pathBuider.ToString(), effect));
        return null;
    }

   

    //--------------------------------------------------
    public void CreateEffect(string str, BaseEffect effect)
    {
		if(bCreatePrefabEffect)
		{
			CreateEffectFromPrefab(str, effect);
		}
		else
		{
			CreateEffectFromStream(str, effect);
		}
    }

    public  EffectController GetGlobalCtrl()
    {
        return _ctrlGlobal;
    }

    public void Update()
    {
        _ctrlGlobal.Update();
    }
}
