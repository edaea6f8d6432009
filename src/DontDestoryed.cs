using UnityEngine;

//游戏控制层
public class DontDestoryed : MonoBehaviour {

    public bool BOnly = true;
    static bool bInit = false;

	// Use this for initialization
	void Start () 
    {
        // With BOnly set, only the first instance survives scene loads, because bInit is static
        // and shared by every instance.
        if (BOnly && bInit)
        {             //使不同场景之间的对象分开管理  
            Destroy(gameObject);
            return;
        }

        bInit = true;
        DontDestroyOnLoad(gameObject);              //物体不销毁, 适合一些全局控制层的对象创建  
    }

	// Update is called once per frame
	void Update () 
    {
	
	}
}
