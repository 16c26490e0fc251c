/*
 * Shows either the normal or the boss wave counter by raising the panel alpha while its Play
 * coroutine runs, and hides it again afterwards or on Skip.
 */
using System.Collections;
using UnityEngine;

namespace Game
{
  public class BattleUIWavePanel : MonoBehaviour
  {
    [SerializeField]
    private BattleUIWave _gameWave;

    [SerializeField]
    private BattleUIWave _bossWave;

    private BattleUIWave _current = null;
    private UIPanel _panel;

    private void Start ()
    {
      _panel = GetComponent<UIPanel> ();
      _panel.alpha = 0;
    }

    public IEnumerator ShowWave (bool isBoss, int waveCount, int allWaveCount)
    {
      // rendEnabledすると描画アタマからSpineが描画されてしまうので、alphaで制御する
      _panel.alpha = 1;
      {
        _current = (!isBoss) ? _gameWave : _bossWave;
        yield return StartCoroutine (_current.Play(waveCount+1, allWaveCount));
        _current.Hide ();
        _current = null;
      }
      _panel.alpha = 0;

    }

    public void Skip ()
    {
      // Stop sets IsEnd, which ends the running Play so ShowWave can finish.
      if (_current != null)
      {
        _current.Stop ();
      }
      _panel.alpha = 0;
    }
  }
}
