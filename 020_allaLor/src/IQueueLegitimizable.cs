/*
 * Two tests one queued item applies to another item of the same type.
 */
namespace allaLor
{
  interface IQueueLegitimizable<T>
  {
    bool Forfeits(T standard);
    bool Duplicates(T standard);
  }
}
