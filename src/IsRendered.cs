/*
 * Counts OnWillRenderObject calls, which Unity sends while a camera renders this object. Each
 * Update reports whether any arrived since the previous Update.
 */
using UnityEngine;

public class IsRendered : MonoBehaviour {
	bool m_bLastRender = false;
	int m_iRenderSerial = 0;
	int m_iUpdateSerial = 0;

	public bool bIsRendered
	{get{return m_bLastRender;}}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		UpdateRendered();
	}

	void	UpdateRendered()
	{
		if(m_iRenderSerial != m_iUpdateSerial){
			m_bLastRender = true;	
			m_iUpdateSerial = m_iRenderSerial;
		}else{
			m_bLastRender = false;
		}
	}

	void OnWillRenderObject()
	{
		m_iRenderSerial ++;
	}
}
