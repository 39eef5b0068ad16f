using System.Collections.Generic;
using System.Linq;
using daldaTiaStayExecCommon;

namespace allaLor
{
  /// <summary>
  /// A queue that takes an item only when it duplicates neither a queued item nor the item last
  /// dequeued (the one being served until the next Dequeue); queued items that the new item makes
  /// forfeit are dropped.
  /// </summary>
  class LegitimizingQueue<T> where T : class, IQueueLegitimizable<T>
  {
    private readonly List<T> items = new List<T>();
    private T current;

    public void QueueMessage(T item)
    {
      lock (items)
      {
        if ((current != null && current.Duplicates(item)) || items.Any(queued => queued.Duplicates(item)))
        {
          Log.Debug("duplicate request dropped: " + item.GetType().Name);
          return;
        }
        items.RemoveAll(queued => queued.Forfeits(item));
        items.Add(item);
      }
    }

    /// <summary>
    /// The next item, or null when none is queued.
    /// </summary>
    public T Dequeue()
    {
      lock (items)
      {
        current = items.FirstOrDefault();
        if (current != null)
        {
          items.RemoveAt(0);
        }
        return current;
      }
    }
  }
}
