/*
 * Copies the elements of a weakly typed array, such as one returned by MAPI calls, into a typed,
 * enumerable list. Only elements of type T are kept, and others and nulls are dropped. A non-array
 * or empty input gives an empty collection, and any exception while copying is logged, leaving
 * whatever was copied so far.
 */
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;

namespace seldeRel
{
  public class MAPICollection<T> : IMAPICollection<T>
  {

    private readonly List<T> listMAPIObjects = new List<T>();

    private MAPICollection(object itemsArray)
    {
      try
      {
        if (itemsArray is Array arr && arr.GetLength(0) > 0)
        {
          foreach (var item in arr)
          {
            if (item is T typedItem)
            {
              listMAPIObjects.Add(typedItem);
            }
          }
        }
      }
      catch (Exception e)
      {
        WProdCloudLog.PublishException(ExceptionType.ERR_CATCH, e, e.Message);
      }
    }

    public int Count
    {
      get { return listMAPIObjects.Count; }
    }

    public static IMAPICollection<T> Create(object itemsArray)
    {
      return new MAPICollection<T>(itemsArray);
    }

    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
      return listMAPIObjects.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return listMAPIObjects.GetEnumerator();
    }
  }
}
