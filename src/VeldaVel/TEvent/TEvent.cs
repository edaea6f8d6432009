using System;
using System.Xml;
using VeldaVel.Log;

// 事件模式的简单实现
namespace VeldaVel.TEvent
{
// 每个事件对象的代理函数
public delegate void TEventHandlerDelegate(ITEvent eve,System.Object arg);

// 事件对象
public interface ITEvent   
{
	// 获取事件类型
	String GetTypeName();
	
	// 动态事件唯一需要实现的：
	// 创造一个事件对象的接口
	ITEvent New();		

	/// <summary>
	/// Fills the event's fields from an XmlNode; each implementation sets the node layout.
	/// </summary>
	void LoadFromXml(XmlNode node);
};

// 事件对象代理回调接口
public interface ITEventHandler	
{
	// 注册一种事件到事件回调接口
	// name 是类型 TEventHandlerDelegate是事件的回调函数
	void RegisterHandler(String name, TEventHandlerDelegate handle);
	// 处理一个事件，arg是用于事件的具体对象
	bool Handle(ITEvent eve,System.Object arg);
}
}
