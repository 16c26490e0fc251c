/*
 * Shows the wave counter animation with the current and total wave numbers written digit by digit.
 * Play activates the object, writes the digits and starts the Animator state picked by how many
 * digits max has. It then waits until IsEnd is set, either by a state-enter callback for the end
 * state or by a call to Stop. The state hashes are static and computed by the first Awake for all
 * instances.
 */
using System.Collections;

using UnityEngine;

namespace Game
{
  public class BattleUIWave : MonoBehaviour
  {
    private const string Animation100State = "wave000-000";
    private const string Animation10State = "wave00-00";
    private const string Animation1State = "wave0-0";

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private UILabel _numberLeft100;

    [SerializeField]
    private UILabel _numberLeft10;

    [SerializeField]
    private UILabel _numberLeft1;

    [SerializeField]
    private UILabel _numberRight100;

    [SerializeField]
    private UILabel _numberRight10;

    [SerializeField]
    private UILabel _numberRight1;

    private AnimatorStateHandler _handlerCache;

    private AnimatorStateHandler Handler
    {
      get
      {
        if (_handlerCache == null)
        {
          _handlerCache = _animator.GetBehaviour<AnimatorStateHandler>();
        }
        return _handlerCache;
      }
    }

    /// <summary>
    /// -1 marks hashes not yet computed; Awake fills all four together.
    /// </summary>
    private static int _ANIMATION_100_HASH = -1;
    private static int _ANIMATION_10_HASH = -1;
    private static int _ANIMATION_1_HASH = -1;
    private static int _END_HASH = -1;

    public bool IsEnd { get; private set; }

    public void Awake ()
    {
      if (_ANIMATION_100_HASH == -1)
      {
        _ANIMATION_100_HASH = Animator.StringToHash(Animation100State);
        _ANIMATION_10_HASH = Animator.StringToHash(Animation10State);
        _ANIMATION_1_HASH = Animator.StringToHash(Animation1State);
        _END_HASH = Animator.StringToHash("end");
      }
      Hide ();
    }

    public void Show ()
    {
      gameObject.SetActive (true);
    }

    public void Hide ()
    {
      gameObject.SetActive (false);
    }

    public IEnumerator Play (int num, int max)
    {
      Show ();
      yield return StartCoroutine (_Play (num, max));
    }

    public void Stop ()
    {
      _animator.Stop ();
      IsEnd = true;
      Hide ();
    }

    private IEnumerator _Play (int num, int max)
    {
      IsEnd = false;
      SetNumber (num, max);
      _animator.Play (GetAnimationState (max));
      // Without the state handler nothing sets IsEnd from the animation, so only Stop ends the
      // wait below.
      if (Handler != null)
      {
        Handler.RegisterStateEnterCallback (_END_HASH, (arg1, arg2, arg3) =>
          {
            IsEnd = true;
            if (Handler != null)
            {
              // The callback removes itself once it fires, so a later Play registers a fresh one.
              Handler.UnregisterStateEnterCallback (_END_HASH);
            }
          });
      }

      while (!IsEnd)
      {
        yield return 0;
      }
    }

    private int GetAnimationState (int max)
    {
      // Digit count of max picks the state: e.g. 8 gives 1, 12 gives 2 and 150 gives 3; longer
      // counts clamp to the three-digit state.
      int length = Mathf.Clamp (max.ToString ().Length, 1, 3);

      switch (length)
      {
        case 1:
          return _ANIMATION_1_HASH;
        case 2:
          return _ANIMATION_10_HASH;
        case 3:
          return _ANIMATION_100_HASH;
        default:
          return _ANIMATION_1_HASH;
      }
    }

    private void SetNumber (int num, int max)
    {
      // Current
      const string format100 = "{0:D3}";
      // D3 zero-pads to three digits: num 7 gives "007", so the left labels read 0, 0, 7.
      char[] numbers = string.Format (format100, num).ToCharArray ();
      _numberLeft100.text = numbers [0].ToString ();
      _numberLeft10.text = numbers [1].ToString ();
      _numberLeft1.text = numbers [2].ToString ();

      const string format = "{0,-3}";
      // {0,-3} left-aligns max in three characters padded with spaces: 5 gives "5  ", so the right
      // labels read 5 and two blanks.
      char[] maxNumbers = string.Format (format, max).ToCharArray ();
      _numberRight100.text = maxNumbers [0].ToString ();
      _numberRight10.text = maxNumbers [1].ToString ();
      _numberRight1.text = maxNumbers [2].ToString ();
    }
  }
}
