/*
 * Yield instructions that keep a coroutine waiting while a Unity object still exists; the
 * non-generic form accepts any UnityEngine.Object.
 */
using UnityEngine;

/// <summary>
/// Custom yield instruction.
/// </summary>
public class WaitWhileExist : WaitWhileExist<Object>
{
  public WaitWhileExist (Object target) : base (target)
  {
  }
}

public class WaitWhileExist<T> : CustomYieldInstruction where  T :Object
{
  public WaitWhileExist (T target)
  {
    Target = target;
  }

  /// <summary>
  /// The target.
  /// </summary>
  public T Target { get; private set; }

  public override bool keepWaiting
  {
    get
    {
      if (Target != null)
      {
        return true;
      }
      // Drops the reference once Unity reports the target destroyed.
      Target = default(T);
      return false;
    }
  }
}
