/*
 * Scrolls a UILabel through a list of ticker texts in an endless loop. Each text slides in from
 * baseWidth to x = 0, waits, then slides off to the left over a time set by its length, and the
 * next text follows, wrapping to the first after the last. SetInfo supplies the list, and
 * ExecuteMoving starts or restarts the loop from the first entry.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Network;
using TalsaRa;
using UnityEngine;

public class MypageTicker : MonoBehaviour
{
    [SerializeField]
    private float _moveTime;
    [SerializeField]
    private float _waitTime;
    private int _nextTickerIndex = 0;
    UILabel _myLabel;
    List<TickerInfo> _tickerList = new List<TickerInfo>();
    
    Coroutine _tickerRoutine = null;
    Tweener _tickerTweener = null;

    private void Awake() {
        _myLabel = gameObject.GetComponent<UILabel>();
    }
    
    public void SetInfo(List<TickerInfo> tickerInfoList) {
       _tickerList = tickerInfoList; 
    }

    public void ExecuteMoving() {
        // A restart stops the running loop and its tween and puts the label back at the start, so
        // two loops never move the same transform.
        if(_tickerRoutine != null)
        {
            StopCoroutine(_tickerRoutine);
            _tickerRoutine = null;
            if(_tickerTweener != null && _tickerTweener.IsPlaying()) _tickerTweener.Kill();
            InitializePosition();
        }
        
        _nextTickerIndex = 0;
        _tickerRoutine = StartCoroutine(_ExecuteMoving());
    }

    /// <summary>
    /// moveTime秒かけて右から移動させ、WaitTimeだけ待つ。
    /// (文字数+2)*0.2秒かけて左へ移動させたら次のティッカーへ進む。
    /// </summary>
    IEnumerator _ExecuteMoving() {
        while(true) {
            // An empty list ends the coroutine; only another ExecuteMoving starts it again.
            if(_tickerList.Count == 0)
            {
                yield break;
            }

            //擬似アニメーションのために初期化するが、動かないように見える
            InitializePosition();

            //Labelの文字列設定
            _myLabel.text = _tickerList[_nextTickerIndex].text;
            _nextTickerIndex++;
            if(_nextTickerIndex >= _tickerList.Count) {
                _nextTickerIndex = 0;
            }

            //移動ティッカー
            _tickerTweener = transform.DOLocalMoveX(0, _moveTime).SetEase( Ease.Linear );

            yield return new WaitForSeconds(_moveTime + _waitTime);

            // For a 10-character text with fontSize 20, the label moves to x = -(12 * 20) = -240
            // over 12 * 0.2 = 2.4 seconds.
            _tickerTweener = transform.DOLocalMoveX(- (_myLabel.text.Length + 2) * _myLabel.fontSize , (_myLabel.text.Length + 2) * 0.2f).SetEase( Ease.Linear );

            yield return new WaitForSeconds((_myLabel.text.Length + 2) * 0.2f);

            
            yield return new WaitForEndOfFrame();
        }
    }

    private void InitializePosition() {
        Vector3 pos = transform.localPosition;
        pos.x = ScreenManager.Instance.baseWidth;
        transform.localPosition = pos;
    }
}
