using System.Collections;
using System.Collections.Generic;

/// <summary>
/// <para>队列，以List及迭代器方式实现</para>
/// <para>实现IEnumerable接口</para>
/// </summary>
public class QueueList<T> : IEnumerable<T>
{

    protected List<T> m_list;

    public QueueList()
    {

        m_list = new List<T>();
    }

    /// <summary>
    /// 清空队列
    /// </summary>
    public void Clear()
    {
        m_list.Clear();
    }

    /// <summary>
    /// 出队
    /// </summary>
    /// <returns>原队列的队首元素</returns>
    public T Dequeue()
    {
        // Throws when empty; RemoveAt(0) shifts every element, so each call costs O(n).
        T temp = m_list[0];
        m_list.RemoveAt(0);
        return temp;
    }

    /// <summary>
    /// 入队
    /// </summary>
    /// <param name="item">新队尾元素</param>
    /// <returns>入队前的队列长度（新元素的下标）</returns>
    public int Enqueue(T item)
    {
        // The returned index stays valid only until the next Dequeue.
        int index = m_list.Count;
        m_list.Add(item);
        return index;
    }

    /// <summary>
    /// 迭代器模板，根据这个模板，读者可以方便的增减几个迭代器
    /// </summary>
    /// <returns>迭代器</returns>
    protected IEnumerable<T> Enumerate()
    {

        // Count is read on every step, so items enqueued during iteration are yielded too, and no
        // modification check is made.
        for (int q = 0; q < m_list.Count; q++)
        {
            yield return m_list[q];
        }
    }

    /// <summary>
    /// IEnumerable接口方法
    /// </summary>
    /// <returns>迭代器</returns>
    public IEnumerator<T> GetEnumerator()
    {
        return Enumerate().GetEnumerator();
    }

    /// <summary>
    /// 非泛型接口，转调泛型版本
    /// </summary>
    /// <returns>迭代器</returns>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    ///*对外可直接使用队列长度，长度等于元素个数，队空则返回0*/
    public int Count
    {

        get { return m_list.Count; }
    }

    /*对外可直接使用偏移量定位队列元素*/
    public T this[int index]
    {
        get { return m_list[index]; }
    }

}
