using UnityEngine;

namespace VeldaVel.Sound
{
	/// <summary>
	/// 声音循环对象，简单的单声源循环音频
	/// 主要是配合3dsound使用，因此外部会做3d朝向平移等等
	/// 缺陷很多，比如多声源循环音频就木有办法；比如触发音源的时机什么的木有***想
	/// </summary>
	public class SoundLoop
	{
		public SoundPlayLoopTask task;

		public AudioSource		source;

		// 声源的音量单位是 0-1
		public float			fVolume;

		// 是否是背景avcb
		public bool				bMusic;
	}
}
