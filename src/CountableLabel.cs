/*
 * Shows an integer on the attached UILabel, counting toward each newly set value with an IntTween
 * over tweenDuration. The label and tween are created on first use, and every tween update writes
 * the ConvertLunaText result of the value to the label.
 */
using TalsaRa;
using CountTween;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class CountableLabel : MonoBehaviourExtend
{
  private UILabel _label;
  private UILabel _Label
  {
    get
    {
      if (_label != null)
      {
        return _label;
      }
      else
      {
        return _label = GetComponent<UILabel>();
      }
    }
  }

  private IntTween _tween;
  private IntTween _Tween
  {
    get
    {
      if (_tween != null)
      {
        return _tween;
      }

      _tween = WeakAddComponent<IntTween>(this);
      _tween.onUpdateValue += updated =>
      {
        _Label.text = Utility.ConvertLunaText(updated);
      };

      return _tween;
    }
  }

  public float tweenDuration;

  public void SetValueImmediate(int value)
  {
    _Tween.To(value, -1.0f);
  }

  public int value
  {
    get
    {
      // Returns the tween's target, not the number currently shown partway through a count.
      return _Tween.DistValue;
    }
    set
    {
      _Tween.To(value, tweenDuration);
    }
  }
}
