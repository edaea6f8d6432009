/*
 * Static game utilities that the movement and combat code builds on. Pick gives ground height by
 * casting a ray straight down, and Turn gives a yaw-only smooth turn and an XZ-plane angle.
 * SearchTarget collects GameChar components on objects tagged "GameChar" within a horizontal
 * radius and picks the nearest living enemy. TransformUtil sets a layer on a whole hierarchy and
 * sends messages by object name. Xml converts attribute strings into typed values, falling back to
 * a given default.
 */
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;


namespace VeldaVel.Util
{
    /// <summary>
    /// 拾取
    /// </summary>
    public class Pick
    {
        public static float GetHeight(float x, float z)
        {
            // The ray starts at y = 1000 and reaches 10000 units down, so only surfaces between y
            // = 1000 and y = -9000 count.
            Vector3 origin = new Vector3(x, 1000, z);
            Vector3 dir = new Vector3(0, -1, 0);
            Ray ray = new Ray(origin, dir);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 10000))
            {
                Transform hitTransform = hit.transform;
                if (hitTransform == null)
                {
                    return 0;
                }

                // The result is lifted 0.01 above the hit surface; a miss gives 0.
                return hit.point.y + 0.01f;
            }

            return 0;
        }
    }


    public class SearchTarget
    {
        /*
         * <summary>
         * 搜索指定半径内的目标
         * 
         * <parm name="vCenter">中心位置 </param> 
         * <parm name="fRadius">搜索半径 </param> 
         * 
         * <returns>
         * GameChar[] :目标信息 
         * </returns>
         * */
        public static GameChar[] SearchTargets(Vector3 vCenter, float fRadius)
        {
            // Only tagged objects are candidates, and those without a GameChar component are
            // skipped.
            GameObject[] listTarget = GameObject.FindGameObjectsWithTag("GameChar");
            List<GameChar> listRet = new List<GameChar>();
		    for(int i = 0;i<listTarget.Length;i++)
		    {
			    GameObject objTarget = listTarget[i];
			    
			    GameChar charTarget = objTarget.GetComponent<GameChar>();
			    if (charTarget == null)
			    {
				    continue ;
			    }
			    
			    //判断距离
			    Vector3 v = objTarget.transform.position - vCenter ;
			    
			    // Height is ignored, and the radius is inclusive: a target exactly fRadius away is
			    // kept.
			    v.y = 0 ;
			    if (v.magnitude> fRadius )
			    {
				    continue ;
			    }
			    
			    listRet.Add(charTarget) ;
		    }
		
		
        return listRet.ToArray();
    } 
    /// <summary>
    /// 寻找半径内最近的存活敌人
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="fRadius"></param>
    /// <returns></returns>
    public static GameChar SearchEnemyNearest(GameChar owner, float fRadius)
    {
        // Candidates come from a horizontal-radius search, but the comparison below uses full 3D
        // distance.
        GameChar[] listTarget = SearchTargets(owner.transform.position, fRadius);
        GameChar targetRet = null;
        float fDistance = 0;
        for (int k = 0; k < listTarget.Length; k++)
        {
            if (listTarget[k] == owner)
            {
                continue;
            }

            if (!owner.GetFightCtrl().IsEnemy(listTarget[k].GetFightCtrl()))
            {
                continue;
            }

            if (listTarget[k].GetFightCtrl().IsDead())
            {
                continue;
            }
            // The first valid enemy seeds the result, and later ones replace it only when strictly
            // closer, so ties keep the earlier one in search order. No candidate gives null.
            if (targetRet == null)
            {
                targetRet = listTarget[k];
                Vector3 vDis = targetRet.transform.position - owner.transform.position;
                fDistance = vDis.magnitude;
            }
            else
            {
                float fDis = (listTarget[k].transform.position - owner.transform.position).magnitude;
                if (fDis < fDistance)
                {
                    targetRet = listTarget[k];
                    fDistance = fDis;
                }
            }

        }

        return targetRet;
    }
}
    /*
     * transform相关的工具
     * */
    public static class TransformUtil
    {
    /// <summary>
    /// Depth-first recursion over all descendants; a null root changes nothing.
    /// </summary>
    public static void SetLayer(Transform root, int layer)
    {
        if (root == null)
        {
            return;
        }

        //设置自身layer
        root.gameObject.layer = layer;

        //设置子 object layer
        {
            Transform child;
            for (int i = 0; i < root.childCount; i++)
            {
                child = root.GetChild(i);
                if (child == null)
                {
                    continue;
                }

                SetLayer(child, layer);
            }
        }
    } 
    /// <summary>
    /// 向指定名字的对象发送消息
    /// </summary>
    /// <param name="objectName"></param>
    /// <param name="funcName"></param>
    public static void SendObjectMessage(string objectName, string funcName)
    {
        // GameObject.Find matches by name among active objects only; no match makes this a no-op.
        GameObject obj = GameObject.Find(objectName);
        if (obj == null)
        {
            return;
        }
        // DontRequireReceiver avoids an error when no component has the method.
        obj.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
    }
    }

    public class Turn
    {
	    private const float const_fRotSpeed = 5;
	    public static void TurnUpdate(GameChar  owner, Vector3 vTargetPos)
	    {
            TurnUpdate(owner.transform, vTargetPos);
		
	    }
    public static void TurnUpdate(Transform owner, Vector3 vTargetPos)
    {
        Vector3 vTargetDir = vTargetPos - owner.position;


        // A zero direction is skipped because LookRotation can't orient along it.
        if (vTargetDir.sqrMagnitude == 0)
        {
            return;
        }

        {

            // Slerp factor 5 * deltaTime, with the euler reset keeping only yaw.
            owner.rotation = Quaternion.Slerp(owner.rotation, Quaternion.LookRotation(vTargetDir), const_fRotSpeed * Time.deltaTime);
            owner.eulerAngles = new Vector3(0, owner.eulerAngles.y, 0);
        }

    }

    ///计算夹角
    public static float Atan(float x,float z)
    {
	    // The arguments are swapped so the angle runs from +x toward +z in radians; for example
	    // Atan(0, 1) returns π/2.
	    return Mathf.Atan2(z,x);
    }
    }

    public class Xml
    {
	    //转换
	    public static T ToValue<T>(string content, T defValue)
	    {
		    try
		    {
			    // Any failed conversion returns defValue instead of throwing. Numbers are read
			    // with a dot whatever the machine's locale, as the config files write them.
			    return (T)Convert.ChangeType(content, typeof(T), CultureInfo.InvariantCulture);
		    }
		    catch (Exception )
		    {
			    Console.WriteLine("content {0} convert  fail:", content);
			    return defValue;
		    }
	    }
	    
	    //将一个字符绐转换为 三维向量
	    private static Vector3 GetVector3FromString(string s, Vector3 vDef)
	    {
		    // Exactly three comma-separated parts are needed, e.g. "1,2.5,3" gives (1, 2.5, 3);
		    // any other count returns vDef. A part that isn't a number throws from
		    // Convert.ToSingle, since nothing here catches it.
		    string[] subs = s.Split(',') ;
		    if (subs.Length != 3)
		    {
			    return vDef;
		    }
		    
            return new Vector3(Convert.ToSingle(subs[0], CultureInfo.InvariantCulture), Convert.ToSingle(subs[1], CultureInfo.InvariantCulture), Convert.ToSingle(subs[2], CultureInfo.InvariantCulture));
	    }
	    
	    //读取一个属性
	    public static T GetAttribute<T>(XmlNode node, string name, T defValue)
	    {
		    // A missing attribute reads as an empty string, which fails numeric conversion and so
		    // yields defValue.
		    XmlElement e = (XmlElement)node;
		    string strAtt = e.GetAttribute(name);
		    return ToValue(strAtt, defValue);
	    }
	    //读取一个Vector3属性
	    public static Vector3 GetAttributeVector3(XmlNode node, string name, Vector3 vDef)
	    {
		    XmlElement e = (XmlElement)node;
		    string strAtt = e.GetAttribute(name);
		    return GetVector3FromString(strAtt, vDef);
	    }
	    
	    
	    
    }
}
