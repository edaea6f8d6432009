namespace VeldaVel.Manager
{
	// 定时器回调
	public delegate void TimerHandler(object[] ps);
}
