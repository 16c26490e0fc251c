/*
 * Spreads effect creation over frames. Enqueue adds non-null effects and re-enables the component.
 * Each Update dequeues up to creationLine effects, creates each one and gives it a zero-time
 * manager update. Once the queue runs dry, the component disables itself, so Update stops running
 * until the next Enqueue.
 */
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

public class BishamonCreationQueue : MonoBehaviourExtendSingleton<BishamonCreationQueue>
{
    private readonly Queue<BishamonEffect> _creationQueue = new Queue<BishamonEffect>();

    private int _creationLine = 2;
    public int creationLine
    {
        get { return _creationLine; }
        set { _creationLine = value; }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _creationQueue.Clear();
    }

    private void Update()
    {
        // Any value below 1 still creates one effect per frame. The default of 2 creates two per
        // frame.
        var createCount = Mathf.Max(_creationLine, 1);
        for (var i = 0; i < createCount; i++)
        {
            var effect = _NextInitializeTarget();
            if (effect == null)
            {
                // Disabling stops Unity from calling Update, so an idle queue costs nothing until
                // Enqueue wakes it.
                _Sleep();
                return;
            }
            effect.Create();
            UnityBishamon.Manager.UpdateEffect(effect, 0f);
        }
    }

    public void Enqueue(BishamonEffect effect)
    {
        if (effect != null)
        {
            _creationQueue.Enqueue(effect);
            _Wakeup();
        }
    }

    private void _Sleep()
    {
        enabled = false;
    }

    private void _Wakeup()
    {
        enabled = true;
    }

    private BishamonEffect _NextInitializeTarget()
    {
        // Entries that compare equal to null are dropped rather than returned, so one call may
        // discard several entries before finding a usable one.
        while (_creationQueue.Count > 0)
        {
            var effect = _creationQueue.Dequeue();
            if (effect != null)
            {
                return effect;
            }
        }
        return null;
    }
}
