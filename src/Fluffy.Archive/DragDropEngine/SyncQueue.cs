/*
 * Blocking queue: each Enqueue adds an item under a lock and releases one semaphore count, which
 * Dequeue waits on before taking an item. Once the latest Enqueue passed isFinished and the queue
 * is drained, Dequeue returns default(T) instead of blocking.
 */
using System.Collections.Generic;
using System.Threading;

namespace Fluffy.Archive.DragDropEngine
{
	internal class SyncQueue<T>
	{
		readonly Queue<T> _data = new Queue<T>();
		readonly Semaphore _semaphore = new Semaphore(0, int.MaxValue);

		bool _isFinished;

		public void Enqueue(T item, bool isFinished)
		{
			lock(_data)
			{
				_data.Enqueue(item);
				_isFinished = isFinished;
			}
			_semaphore.Release();
		}

		public T Dequeue()
		{
			lock (_data)
			{
				if (_isFinished && _data.Count == 0)
				{
					return default(T);
				}
			}
			_semaphore.WaitOne();
			lock (_data)
			{
				return _data.Dequeue();
			}
		}
	}
}
