/*
 * Drives one character standing in a numbered training slot. Setup waits for a load handler to
 * supply a model index, places the model and an effect root for the slot, and on a new character
 * loads four fixed motions into a name-keyed map. The motion played by Play comes separately from
 * MotionLoad(string). Complete and OnDestroy release the loaders and reset the model. Movement,
 * voice and effect coroutines all reach the model through the shared CharacterManager by the
 * stored model index, where -1 means no model.
 */
using UnityEngine;
using System;
using System.Collections;
using TalsaRa.InvokeExtension;
using System.Collections.Generic;
using DG.Tweening;


namespace Home.Training
{
using SlotType = Slot;

/// <summary>
/// Stores the slot number, the character id, the model index and the current motion, and uses them
/// to place, animate and voice one training character.
/// </summary>
public class TrainingCharacter : MonoBehaviour
{
    [SerializeField] private int _modelIndex;
    public int ModelIndex { get { return _modelIndex; } }

    [SerializeField] private int _slot;
    public int Slot { get { return _slot; } }

    [SerializeField] private string _characterId;
    public string CharacterId { get { return _characterId; } }
    
    [SerializeField] private string _motionName;
    public string MotionName { get { return _motionName; } }

    /// <summary>
    /// Loads the motion that Play uses; it is created once in Start, whereas the four loaders below
    /// are recreated each time Setup loads a new character.
    /// </summary>
    private TalsaRa.AssetLoader _motionLoader;
    private TalsaRa.AssetLoader _startMotLoader;
    private TalsaRa.AssetLoader _cheerMotLoader;
    private TalsaRa.AssetLoader _completeMotLoader;
    private TalsaRa.AssetLoader _endMotLoader;
    private TrainigCharacterLoadHandler _characterLoadhandler = null;
    private MotionDefine _motion;
    private bool _changeMotion;
    private Dictionary<string, MotionDefine> _motionMap = null;

    /// <summary>
    /// Must run before Setup, because Setup calls the handler stored here and indexes the slot
    /// arrays with the slot.
    /// </summary>
    public void Initialize(TrainigCharacterLoadHandler handler, int slot)
    {
        _characterLoadhandler = handler;
        _motionName = string.Empty;
        _changeMotion = false;
        _slot = slot;
    }

    private System.Action OnDestroyAction = null;

    private void Start()
    {
        _motionLoader = gameObject.AddComponent<TalsaRa.AssetLoader>();
        _modelIndex = -1;
        // Resets the model index to -1, so GetCharacterModel returns null until Setup assigns a
        // model.
        _voicePlaying = false;
    }

    public System.Collections.IEnumerator Setup(string characterId)
    {
        // Motions are reloaded only for a non-empty id that differs from the previous one, so
        // calling Setup again with the same character keeps the existing motion map.
        bool loadMotion = !string.IsNullOrEmpty(characterId) && _characterId != characterId;
        _characterId = characterId;

        bool finished = false;
        // The handler's return value is the model index; its callback only signals completion, and
        // the id it passes is ignored. If the callback fires synchronously, the wait loop ends at
        // once.
        int modelId = _characterLoadhandler(_characterId, (int id) => 
        {
            finished = true;
        });
        while (!finished)
        {
            yield return null;
        }

        // A result of -1 ends Setup early, leaving the model index and motions unchanged although
        // the character id has already been replaced.
        if (modelId == -1)
        {
            yield break;
        }

        _modelIndex = modelId;
        RestDefaultPosition();
        var model = GetCharacterModel(_modelIndex);
        if (model != null)
        {
            model.ResetModel();
        }

        // The effect roots are created only once per component, at the slot's position. Example:
        // slot 2 gets x offset 0 and scale 1.3, while slot 1 gets x offset 0.22 and scale 1.0. A
        // slot outside 0 to 2 throws here.
        if (_finisheRoot == null)
        {
            _finisheRoot = new GameObject("FinisheRoot");
            _finisheRoot.transform.SetParent(transform);
            _finisheRoot.transform.localPosition = GetPotision();
            _finisheRoot.transform.localScale = Vector3.one;

            _finisheMoveRoot = new GameObject("FinisheMoveRoot");
            _finisheMoveRoot.transform.SetParent(_finisheRoot.transform);
            _finisheMoveRoot.transform.localPosition = new Vector3(_effectPosOffsetX[_slot], 1.7f, 0f);
            float scale = _effectScale[_slot];
            _finisheMoveRoot.transform.localScale = new Vector3(scale, scale, scale);
        }

        if (loadMotion)
        {
            _motionMap = new Dictionary<string, MotionDefine>();
            _startMotLoader = gameObject.AddComponent<TalsaRa.AssetLoader>();
            _cheerMotLoader = gameObject.AddComponent<TalsaRa.AssetLoader>();
            _completeMotLoader = gameObject.AddComponent<TalsaRa.AssetLoader>();
            _endMotLoader = gameObject.AddComponent<TalsaRa.AssetLoader>();

            // Counts the outstanding loads; each completion callback decrements the count, and
            // Setup finishes only after it returns to zero.
            int loadCount = 0;

            ++loadCount;
            StartCoroutine(MotionLoad(DalnomexResourceDefine.Motion.GetTrainingStretch(), _startMotLoader, () => 
            {
                -- loadCount;
            }));

            ++loadCount;
            StartCoroutine(MotionLoad(DalnomexResourceDefine.Motion.GetTrainingThanks(characterId), _cheerMotLoader, () => 
            {
                -- loadCount;
            }));

            ++loadCount;
            StartCoroutine(MotionLoad(DalnomexResourceDefine.Motion.GetTrainingFinish(characterId), _completeMotLoader, () => 
            {
                -- loadCount;
            }));

            ++loadCount;
            StartCoroutine(MotionLoad(DalnomexResourceDefine.Motion.GetTrainingEnd(characterId), _endMotLoader, () => 
            {
                -- loadCount;
            }));

            while (loadCount != 0)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Adds the loaded asset to the motion map under its name whether or not the load succeeded.
    /// Add throws on a duplicate key, so the four motion names have to differ.
    /// </summary>
    private System.Collections.IEnumerator MotionLoad(string motionName, TalsaRa.AssetLoader loader, System.Action callback)
    {
        bool loaded = false;
        loader.LoadMainAsset<MotionDefine>(motionName, (isSuccess, asset) =>
        {
            _motionMap.Add(motionName, asset);
            loaded = true;
        });
        while (!loaded)
        {
            yield return null;
        }
        callback.InvokeSafe();
    }

    public void RestDefaultPosition()
    {
        // Converts the slot number to a place type by its numeric value and looks up the fixed
        // position, so the slot numbers must match the place type values.
        TrainingDefine.PlaceType type = (TrainingDefine.PlaceType)System.Enum.ToObject(typeof(TrainingDefine.PlaceType), _slot);
        TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterPosition(_modelIndex , _characterPositionList[type]);
        // Restores the model's rotation to identity, undoing any rotation applied by MoveRotation.
        TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterRotation(_modelIndex, Quaternion.Euler(0f, 0f, 0f));
    }
    /// <summary>
    /// Ends the session. It hides the model, clears the character id, the motion name and the
    /// motion map, and destroys the four Setup loaders. After this, IsTraining is false and the
    /// next Setup reloads the motions.
    /// </summary>
    public void Complete()
    {
        _characterId = null;
        CharacterModelController model = GetCharacterModel(_modelIndex);
        if (model != null)
        {
            model.ResetModel();
            model.SetModelActive(false);
        }
        _modelIndex = -1;
        _motionName = string.Empty;
        _motionMap = null;
        _changeMotion = false;

        DestroyLoader();
    }

    private void DestroyLoader()
    {
        Destroy(_startMotLoader);
        Destroy(_cheerMotLoader);
        Destroy(_completeMotLoader);
        Destroy(_endMotLoader);
    }

    /// <summary>
    /// Runs any cleanup that a voice left behind, so a voice object still playing is destroyed
    /// along with this component. The model is reset but not hidden.
    /// </summary>
    private void OnDestroy()
    {
        Destroy(_motionLoader);
        DestroyLoader();
        OnDestroyAction.InvokeSafe();
        OnDestroyAction = null;
        var model = GetCharacterModel(_modelIndex);
        if (model != null)
        {
            model.ResetModel();
        }
    }

    public void ForceReset()
    {
        var model = GetCharacterModel(_modelIndex);
        if (model != null)
        {
            model.ResetModel();
        }
    }

    /// <summary>
    /// Loads the motion for Play and sets the motion name, which makes IsTraining true.
    /// </summary>
    public IEnumerator MotionLoad(string motionName)
    {
        bool finished = false;
        _motionLoader.LoadMainAsset<MotionDefine>(motionName, (success, motion) => 
        {
            _motion = motion;
            _changeMotion = true;
            _motionName = motionName;
            finished = true;
        });

        while (!finished)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Only looks up motions preloaded by Setup, so the motion map must exist. An unknown name
    /// exits without calling motionFinished. A null entry plays nothing and calls back after zero
    /// seconds.
    /// </summary>
    public IEnumerator PlayInstantMotion(string motionName, System.Action motionFinished, float duration)
    {
        float length = 0f;
        MotionDefine motion = null;
        if (!_motionMap.TryGetValue(motionName, out motion))
        {
            yield break;
        }

        var model = GetCharacterModel(_modelIndex);
        if (model == null)
        {
            Debug.LogError("not found model" + _modelIndex);
            yield break;
        }
        if (motion != null)
        {
            model.PlayMotion(motion, duration);
            length = motion.length;
        }

        // The timer runs on the TrainingCharacterManager's ActionCallback, started from this
        // component, and fires after the motion's length in seconds.
        StartCoroutine(TalsaRa.MonoBehaviourSingleton<TrainingCharacterManager>.Instance.ActionCallback(new WaitForSeconds(length), () => 
        {
            motionFinished.InvokeSafe();
        }));
    }

    /// <summary>
    /// Plays the motion from MotionLoad(string) and turns on the colliders. The finished callback
    /// waits for that motion's length even when there is no model.
    /// </summary>
    public void Play(System.Action finished, float duration)
    {
        var model = GetCharacterModel(_modelIndex);
        if (model != null)
        {
            model.PlayMotion(_motion, duration);
            model.SetEnableColliders(true);
        }
        _changeMotion = false;

        StartCoroutine(TalsaRa.MonoBehaviourSingleton<TrainingCharacterManager>.Instance.ActionCallback(new WaitForSeconds(_motion.length), finished));
    }

    public bool IsTraining()
    {
        return !string.IsNullOrEmpty(_motionName);
    }

    public UnityEngine.Vector3 GetPotision()
    {
        TrainingDefine.PlaceType type = (TrainingDefine.PlaceType)System.Enum.ToObject(typeof(TrainingDefine.PlaceType), _slot);
        return _characterPositionList[type];
    }
    /// <summary>
    /// Gives the target position when another slot is raised. The raised slot keeps its own
    /// position, and the others shift to a place chosen by numeric value. Example: a CENTER
    /// character shifts to place value 2 when slot 0 is raised, and to place value 0 when RIGHT is
    /// raised.
    /// </summary>
    public UnityEngine.Vector3 GetLeavePosition(Slot upedSlot)
    {
        // 自分のポジション
        if (_slot == (int)upedSlot)
        {
            return GetPotision();
        }

        // アップされたポジションに動く(移動は同期して行われる)
        TrainingDefine.PlaceType type = (TrainingDefine.PlaceType)System.Enum.ToObject(typeof(TrainingDefine.PlaceType), _slot);
        switch ((Slot)_slot)
        {
            case SlotType.CENTER:
                if ((int)upedSlot == 0)
                {
                    type = (TrainingDefine.PlaceType)System.Enum.ToObject(typeof(TrainingDefine.PlaceType), 2);
                }
                else if (upedSlot == SlotType.RIGHT)
                {
                    type = (TrainingDefine.PlaceType)System.Enum.ToObject(typeof(TrainingDefine.PlaceType), 0);
                }
                break;
            case SlotType.LEFT:
                if (upedSlot == SlotType.CENTER)
                {
                    type = (TrainingDefine.PlaceType)System.Enum.ToObject(typeof(TrainingDefine.PlaceType), 2);
                }
                break;
            case SlotType.RIGHT:
                if (upedSlot == SlotType.CENTER)
                {
                    type = (TrainingDefine.PlaceType)System.Enum.ToObject(typeof(TrainingDefine.PlaceType), 0);
                }
                break;
        }
        return _characterPositionList[type];
    }

    /// <summary>
    /// Tweens the model to an absolute Euler rotation and yields until the tween is killed. The
    /// overload below instead adds a relative rotation at once.
    /// </summary>
    public IEnumerator MoveRotation(Vector3 rotation, float dulation)
    {
        var model = TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_modelIndex);
        if (model == null)
        {
            yield break;
        }
        var t = model.transform.DORotate(rotation, dulation);
        yield return t.WaitForKill();
    }

    public void MoveRotation(Vector3 rotation)
    {
        var model = TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_modelIndex);
        if (model == null)
        {
            return;
        }

        model.transform.Rotate(rotation);
    }


    /// <summary>
    /// Onfinished is called only when a tween starts. There is no call when the model is missing,
    /// when this slot is the raised one, or when the target equals the current slot position.
    /// </summary>
    public void ExecuteLeave(Slot upedSlot, float duration, System.Action Onfinished)
    {
        var model = GetCharacterModel(_modelIndex);
        if (model == null)
        {
            return;
        }

        // 自分のポジション
        if (_slot == (int)upedSlot)
        {
            return;
        }

        // アップされたポジションに動く(移動は同期して行われる)
        var dst = GetLeavePosition(upedSlot);
        if (dst == GetPotision())
        {
            return;
        }

        // Tweens the world position, not the local position, toward the target over the given
        // duration.
        DG.Tweening.DOTween
            .To(() => model.transform.position, v => model.transform.position = v, dst, duration);
        StartCoroutine(TalsaRa.MonoBehaviourSingleton<TrainingCharacterManager>.Instance.ActionCallback(new WaitForSeconds(duration), Onfinished));
    }

    public IEnumerator PlayVoice(TrainingVoiceController voice, GameEnum.VoiceSituationType type, List<Vector3> posList, System.Action callback, bool onText)
    {
        // Only one voice plays at a time. A second request is dropped at once: its voice object is
        // destroyed and its callback runs.
        if (_voicePlaying)
        {
            callback.InvokeSafe();
            Destroy(voice.gameObject);
            yield break;
        }

        // If this component is destroyed mid-playback, OnDestroy runs this action so the voice
        // object does not outlive the character. It is cleared once playback ends normally.
        OnDestroyAction = () => {
            if (voice != null)
            {
                Destroy(voice.gameObject);
            }
        };
        Vector3 pos = Vector3.zero;
        if (posList != null && posList.Count != 0)
        {
            // Picks the slot's entry from posList, which needs at least slot+1 entries. A null or
            // empty list uses the origin.
            pos = posList[_slot];
        }
        // Takes x and z from the list position and keeps the voice's current world y.
        voice.transform.localPosition = new Vector3(
            pos.x, 
            voice.transform.position.y, 
            pos.z);
        bool finished = false;
        bool voiceFinished = false;
        _voicePlaying = true;
        var model = GetCharacterModel(_modelIndex);
        if (model == null)
        {
            Debug.LogError("not found model" + _modelIndex);
            _voicePlaying = false;
            OnDestroyAction = null;
            Destroy(voice.gameObject);
            callback.InvokeSafe();
            yield break;
        }
        // The first callback starts the talk animation, the second marks the whole voice run
        // finished, and the third marks the audio finished.
        StartCoroutine(voice.Execute(_characterId, type, () => 
        {
            model.PlayTalk();
        }, () => 
        {
            finished = true;
        }, () => 
        {
            voiceFinished = true;
        }, onText, 0f));

        while (!voiceFinished)
        {
            yield return null;
        }

        // The talk animation stops as soon as the audio ends. The loop below then waits for the
        // rest of the voice run before releasing the voice lock.
        model.StopTalk();
        while (!finished || !voiceFinished)
        {
            yield return null;
        }
        _voicePlaying = false;
        callback.InvokeSafe();

        OnDestroyAction = null;
    }

    /// <summary>
    /// A negative index, such as the -1 used for no model, returns null without asking the
    /// CharacterManager.
    /// </summary>
    private CharacterModelController GetCharacterModel(int index)
    {
        if (index < 0)
        {
            return null;
        }
        return TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(index);
    }


    private bool _voicePlaying = false;

    /// <summary>
    /// Plays the preloaded end motion and turns the model back to zero rotation over 0.3 seconds.
    /// It runs at most once per component, and only while the current motion name contains the
    /// training menu marker.
    /// </summary>
    public void OnEnd()
    {
        if (_playEndMotion)
        {
            return;
        }
        if (_motionName.Contains(DalnomexResourceDefine.Motion.TRAINIG_MENU_MOTION))
        {
            _playEndMotion = true;
            string name = DalnomexResourceDefine.Motion.GetTrainingEnd(_characterId);
            StartCoroutine(PlayInstantMotion(name, null, 0.3f));
            StartCoroutine(MoveRotation(Vector3.zero, 0.3f));
        }
    }

    private bool _playEndMotion = false;

    /// <summary>
    /// Fixed positions for each place type, looked up by slot in RestDefaultPosition, GetPotision
    /// and GetLeavePosition.
    /// </summary>
    private Dictionary<TrainingDefine.PlaceType, Vector3> _characterPositionList = new Dictionary<TrainingDefine.PlaceType, Vector3>
    {
        {TrainingDefine.PlaceType.LEFT, new Vector3(1.13f, 0, -3f)},
        {TrainingDefine.PlaceType.CENTER, new Vector3(0, 0, -5f)},
        {TrainingDefine.PlaceType.RIGHT, new Vector3(-1.13f, 0, -7f)},
    };

    private GameObject _finisheRoot = null;
    private GameObject _finisheMoveRoot = null;

    private const float _leaveDistance = 2f;


    private CachingEffect _finishEffect = null;
    private bool _finishEffectPlayed = false;
    /// <summary>
    /// Indexed by slot; these values are the resting x offset and scale of the effect root, which
    /// OnBlurEffect restores.
    /// </summary>
    private readonly float[] _effectPosOffsetX = {0f ,0.22f, 0f};
    private readonly float[] _effectScale = {0.7f ,1.0f, 1.3f};

    /// <summary>
    /// The played flag stops a second start. StopFinishEffect clears it, so the effect can be
    /// started again after a stop.
    /// </summary>
    public void StartFinisheEffect()
    {
        if (_finishEffectPlayed)
        {
            return;
        }
        _finishEffectPlayed = true;
        StartCoroutine(_StartFinisheEffect());
    }

    private IEnumerator _StartFinisheEffect()
    {
        yield return _PrepareFinisheEffect();
        yield return _PlayFinisheEffect();
    }

    private IEnumerator _PrepareFinisheEffect()
    {
        bool finished = false;
        // Prepares the effect before playing it. The success flag is ignored, so playback is
        // attempted either way.
        TalsaRa.MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.PrepareByEffectId(DalnomexResourceDefine.Effect.Home.TRAINING_FINISH, (bool _) => 
        {
            finished = true;
        });
        yield return new WaitUntil(() => finished);
    }

    private IEnumerator _PlayFinisheEffect()
    {
        bool finished = false;
        // The effect is parented to the slot's move root, so the focus and blur tweens move and
        // scale it with that root.
        TalsaRa.MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.PlayEffectByEffectId(DalnomexResourceDefine.Effect.Home.TRAINING_FINISH, _finisheMoveRoot.transform, (CachingEffect effect) => 
        {
            _finishEffect = effect;
            _finishEffect.SetLayer(GetCharacterModel(_modelIndex).gameObject.layer);
            _finishEffect.SetLocalPosition(Vector3.zero);
            // If StopFinishEffect ran while the effect was still loading, the flag is already
            // false, and the effect that has just arrived is stopped at once.
            if (!_finishEffectPlayed)
            {
                StopFinishEffect();
            }
            finished = true;
        });
        yield return new WaitUntil(() => finished);
    }

    public void StopFinishEffect()
    {
        _finishEffectPlayed = false;
        if (_finishEffect != null)
        {
            _finishEffect.Stop(true);
        }
    }


    /// <summary>
    /// Moves the effect root's x to 0 and its scale to 1 together over the duration. The y stays
    /// fixed at 1.7. OnBlurEffect reverses this back to the slot's values.
    /// </summary>
    public IEnumerator OnFocusEffect(float duration)
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(
            DOTween.To(
                () => _finisheMoveRoot.transform.localPosition.x,
                x => _finisheMoveRoot.transform.localPosition = new Vector3(x, 1.7f, 0f),
                0f,
                duration
            )
        );
        seq.Join(
            DOTween.To(
                () => _finisheMoveRoot.transform.localScale.x,
                (scale) => _finisheMoveRoot.transform.localScale = new Vector3(scale, scale, scale),
                1f,
                duration
            )
        );
        seq.Play();
        yield return seq.WaitForCompletion();
    }

    /// <summary>
    /// Returns the effect root to the slot's resting x offset and scale. Example: slot 0 goes back
    /// to x 0 and scale 0.7.
    /// </summary>
    public IEnumerator OnBlurEffect(float duration)
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(
            DOTween.To(
                () => _finisheMoveRoot.transform.localPosition.x,
                x => _finisheMoveRoot.transform.localPosition = new Vector3(x, 1.7f, 0f),
                _effectPosOffsetX[_slot],
                duration
            )
        );
        seq.Join(
            DOTween.To(
                () => _finisheMoveRoot.transform.localScale.x,
                (scale) => _finisheMoveRoot.transform.localScale = new Vector3(scale, scale, scale),
                _effectScale[_slot],
                duration
            )
        );
        seq.Play();
        yield return seq.WaitForCompletion();
    }
}
}
