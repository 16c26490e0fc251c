/*
 * Types a message into a label one character every 0.1 seconds while a parallel timer clears it
 * after waitTime. StartMessage stops both coroutines of any earlier message before starting. The
 * window sprite is visible only while a message is in progress and SetActive(true) is requested.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class MypageMessageWindow : MonoBehaviour
{
    public const float DURING_WAIT_TIME = 0.1f;   //1文字あたりの表示間隔(秒)


    [SerializeField] private UILabel _myLabel;

    private UISprite _sprite;
    private bool _isMessage;
    /// <summary>
    /// Holds both the typing and the hide coroutines so that a new message can stop both.
    /// </summary>
    private List<IEnumerator> _coroutineList = new List<IEnumerator>();

    private void Start()
    {
        _sprite = GetComponent<UISprite>();
    }

    public void StartMessage(string text, float waitTime)
    {
        _StopCoroutines();

        var coroutine = _StartMessage(text, waitTime);
        _coroutineList.Add(coroutine);

        StartCoroutine(coroutine);
    }

    private void _StopCoroutines()
    {
        for (var i = 0; i < _coroutineList.Count; ++i)
        {
            var c = _coroutineList[i];
            if (c != null)
            {
                StopCoroutine(c);
            }
        }
        _coroutineList.Clear();
    }

    private IEnumerator _StartMessage(string text, float waitTime)
    {
        _isMessage = true;

        var coroutine = _StandByHide(waitTime);
        // The timer starts together with typing, so waitTime counts from the first character. For
        // example, with 10 characters and waitTime 0.5, the label is cleared halfway through and
        // then refilled by the next character.
        var executingCoroutine = StartCoroutine(coroutine);
        _coroutineList.Add(coroutine);

        var currentText = string.Empty;
        for (int i = 0; i < text.Length; ++i)
        {
            currentText += text[i];
            _myLabel.text = currentText;
            yield return new WaitForSeconds(DURING_WAIT_TIME);
            // If the object has been deactivated, typing stops and _isMessage stays true.
            if (!gameObject.activeSelf)
            {
                yield break;
            }
        }

        // The method waits for the hide timer before marking the message finished.
        yield return executingCoroutine;
        _isMessage = false;
    }

    public void SetActive(bool active)
    {
        if (active && _isMessage)
        {
            _sprite.alpha = 1.0f;
        }
        else
        {
            _sprite.alpha = 0.0f;
        }
    }

    private IEnumerator _StandByHide(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        FinishMessage();
    }

    public void FinishMessage()
    {
        SetActive(false);
        _myLabel.text = string.Empty;
    }
}
