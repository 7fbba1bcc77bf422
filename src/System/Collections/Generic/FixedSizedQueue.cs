/*
 * Wraps a Queue<T> with a capacity, Limit. Each Enqueue, or any lowering of Limit, drops items
 * from the front (the oldest) until Count is at most Limit. The other members pass straight
 * through to the inner queue.
 */
using System.Collections;
using System.Collections.Generic;

namespace System.Collections.Generic
{
	[System.Serializable]
	public class FixedSizedQueue<T>
	{
		Queue<T> q;
		int m_Limit;

		public FixedSizedQueue(int size)
		{
			Limit = size;
			q = new Queue<T>(Limit);
		}
		/// <summary>
		/// Limit becomes the item count, so the queue starts full and the next Enqueue drops the
		/// oldest item.
		/// </summary>
		public FixedSizedQueue(IEnumerable<T> collection)
		{
			q = new Queue<T>(collection);
			Limit = q.Count;
		}

		public int Limit
		{
			get { return m_Limit; }
			set
			{
				// Raising the limit keeps every item, while lowering it from 5 to 2 dequeues the
				// three oldest.
				if (value < m_Limit)
				{
					lock (this)
					{
						while (q.Count > value)
						{
							q.Dequeue();
						}
					}
				}

				m_Limit = value;
			}
		}
		public int Count
		{
			get { return q.Count; }
		}
		public void Enqueue(T obj)
		{
			q.Enqueue(obj);
			lock (this)
			{
				while (q.Count > Limit) 
				{ 
					q.Dequeue(); 
				}
			}
		}

		public T Dequeue() 					{return q.Dequeue();}
		public void CopyTo(T[] array, int idx) 	{q.CopyTo(array, idx);}  
		public void Clear() 					{q.Clear();} 
		public bool Contains(T item) 			{return q.Contains(item);} 
		public Queue<T>.Enumerator GetEnumerator() 			{return q.GetEnumerator();} 
		public T Peek() 						{return q.Peek();} 
		public T[] ToArray() 					{return q.ToArray();} 
		public void TrimExcess() 				{q.TrimExcess();} 
		public override bool Equals (object queue)	{FixedSizedQueue<T> other = queue as FixedSizedQueue<T>; return other != null && q.Equals(other.q);} 
		public override int GetHashCode() 		{return q.GetHashCode();}
	}
}
