/*
 * Lazily creates named root GameObjects kept across scene loads by DontDestroyOnLoad. Unity's null
 * check is true for destroyed objects, so a destroyed root is recreated on next access.
 */
using UnityEngine;

public class GlobalRoot
{
	protected static GameObject _globalRoot;
	protected static GameObject _globalCacheRoot;

	public static GameObject globalRoot
	{get{if(_globalRoot == null){
				_globalRoot = new GameObject();
				_globalRoot.name = "GlobalRoot";
				Object.DontDestroyOnLoad(_globalRoot);
			}
			return _globalRoot;}
	}

	//声音资源
	protected static GameObject _globalSoundRoot;
	public static GameObject globalSoundRoot {
		get {
			if (_globalSoundRoot == null) {
				_globalSoundRoot = new GameObject ();
				_globalSoundRoot.name = "GlobalSoundRoot";
				Object.DontDestroyOnLoad (_globalSoundRoot);
			}
			return _globalSoundRoot;
		}
	}
}
