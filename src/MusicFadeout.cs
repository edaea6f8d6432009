using UnityEngine;

public class MusicFadeout : MonoBehaviour {

    /// <summary>
    /// 音频输出
    /// </summary>
    public AudioSource source;
    public float fFadeSpeed;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (source == null)
            return;
        
        float fVolume = source.volume;
        // fFadeSpeed is volume per second. From 1 at 0.5/s, the fade takes 2 s.
        fVolume -= fFadeSpeed * Time.deltaTime;
        
        if (fVolume < 0)
            fVolume = 0;
        
        source.volume = fVolume;
        
        if (fVolume == 0)
            Destroy(this);
	}
}
