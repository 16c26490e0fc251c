/*
 * Builds, tints and animates battle character models as a singleton layered over CharacterManager,
 * BattleUtility, BattleResourceManager and Game3DManager. A model build runs as a coroutine that
 * retries a few times. It then picks an override shader from the enemy shader type, turns off
 * colliders, records the model index in a user or non-user id set, and routes the model's FX,
 * voice and shake callbacks back into this manager. Motion playback writes the last motion type
 * per model index into a log that the "already playing" checks read, and a timer clears
 * non-looping entries. Effect callbacks keep one AssetLoader per lowercased prefab name, which
 * ClearFXAssetLoaders later releases.
 */
using TalsaRa;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa.InvokeExtension;
using Character;

namespace Game
{
    /// <summary>
    /// バトル用キャラクターモデル管理クラス
    /// </summary>
	public class BattleCharacterModelManager : MonoBehaviourExtendSingleton<BattleCharacterModelManager> 
    {
        /// <summary>
        /// モデル構築を諦めるまでのリトライ回数
        /// </summary>
        const int MODEL_BUILD_RETRY = 3;

        #region DLG
        static Action<CharacterModelController> AfterModelBuild;
        #endregion

        /// <summary>
        /// 各モデルで流しているモーションのログ
        /// </summary>
        Dictionary<int, BattleResourceManager.CharacterMotionType> _currentPlayingMotions = new Dictionary<int, BattleResourceManager.CharacterMotionType>();

        /// <summary>
        /// 遅延発動コントローラ
        /// 
        /// memo 各モデルごとに管理しているのは、モーションごとに 再生_後 再生_遅延 の２バリエーションがあるため
        /// </summary>
        Dictionary<int, DelayCallHolder> _motionCallHolders = new Dictionary<int, DelayCallHolder>();

        /// <summary>
        /// Entries are only added by _OnPlayMotionFX, keyed by the lowercased prefab name. A null
        /// value is tolerated here and dropped on the next ClearFXAssetLoaders call.
        /// </summary>
        Dictionary<string, FXEntry> _loaders = new Dictionary<string, FXEntry>(); // キー：アセットバンドル名称
        /// <summary>
        /// Model indices that UpdateModel built successfully with isUser true.
        /// DestroyUnmanagedModels spares every index found in this set or the next one.
        /// </summary>
        HashSet<int> _managedUserModelIdSet = new HashSet<int>();
        /// <summary>
        /// Model indices built with isUser false. This is the set that ClearManagedModelIdSet
        /// clears when called with its default argument.
        /// </summary>
        HashSet<int> _managedAnotherModelIdSet = new HashSet<int>();

        /// <summary>
        /// セットアップ
        /// </summary>
        public static void Setup(GameObject parent)
        {
            // A second call never creates another GameObject. It only moves the existing instance
            // under the new parent.
            if (MonoBehaviourExtendSingleton<BattleCharacterModelManager>.HasInstance)
            {
                MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.MoveParentWithLocalTransform(parent);
                return;
            }

            // A new GameObject starts at the scene root and stays there unless a non-null parent
            // is given.
            GameObject obj = new GameObject(nameof(BattleCharacterModelManager));
            BattleCharacterModelManager instance = obj.AddComponent<BattleCharacterModelManager>();

            if (parent != null) instance.MoveParentWithLocalTransform(parent);
        }

        /// <summary>
        /// 破壊時処理
        /// </summary>
        protected override void OnDestroy()
        {
            // The base singleton teardown runs first, then the motion log is wiped.
            base.OnDestroy();

            _currentPlayingMotions.Clear();
            // With enemyOnly false, every loader entry is released whatever its retain flags, and
            // true also unloads the cached asset bundles by name.
            ClearFXAssetLoaders(false, true);
        }

        #region モデル管理
        
        /// <summary>
        /// モデルコントローラの取得
        /// </summary>
		public CharacterModelController GetModel(BattleCharacterInfo character)
        {
            // Resolves through BattleUtility from the battle info. The int overload below goes
            // straight to CharacterManager by index instead.
            return BattleUtility.GetModel(character);
        }

        /// <summary>
        /// モデルコントローラの取得
        /// </summary>
        public CharacterModelController GetModel(int characterIndex)
        {
            return CharacterManager.Instance.GetCharacterModel(characterIndex);
        }

        /// <summary>
        /// キャラクター位置指定
        /// </summary>
        /// <param name="info"></param>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        public void SetCharacterTransform(BattleCharacterInfo info, Vector3 position, Quaternion rotation)
        {
            // A null info is ignored without logging. The int overload below has no such check.
            if (info == null) return;

            // The info's modelIndex is the id that CharacterManager uses for its models.
            CharacterManager.Instance.SetCharacterTransform(info.modelIndex, position, rotation);
        }

        /// <summary>
        /// キャラクター位置指定
        /// </summary>
        /// <param name="id"></param>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
		public void SetCharacterTransform(int id, Vector3 position, Quaternion rotation)
        {
            CharacterManager.Instance.SetCharacterTransform(id, position, rotation);
        }

        /// <summary>
        /// 表示するキャラクターの指定
        /// </summary>
        /// <param name="activeList"></param>
		public void SetCharacterActiveList(params int[] activeList)
        {
            // The params array is forwarded as is, so calling with no arguments passes an empty
            // array.
            CharacterManager.Instance.SetCharacterActiveList(activeList);
        }

        /// <summary>
        /// キャラクター位置指定 回転なしver
        /// </summary>
        /// <param name="id"></param>
        /// <param name="position"></param>
        public void SetCharacterPosition(int id, Vector3 position)
        {
            CharacterManager.Instance.SetCharacterPosition(id, position);
        }

        /// <summary>
        /// モデルの表示機能切替
        /// </summary>
        /// <param name="info"></param>
        /// <param name="active"></param>
        public void SetCharacterActive(BattleCharacterInfo info, bool active)
        {
            // When no model exists for the info, nothing happens.
            CharacterModelController controller = GetModel(info);
            if (controller != null) controller.SetModelActive(active);
        }

        /// <summary>
        /// 管理対象モデル情報のクリア
        /// </summary>
        /// <param name="isUser"></param>
        public void ClearManagedModelIdSet(bool isUser = false)
        {
            // Each call clears only one of the two sets. Clearing both needs one call with true
            // and one with false.
            if (isUser) _managedUserModelIdSet.Clear();
            else _managedAnotherModelIdSet.Clear();
        }

        /// <summary>
        /// 不要モデルのクリーンアップ 指定していないものは全部消す
        /// </summary>
        public void DestroyUnmanagedModels()
        {
            // Without a CharacterManager there are no models to inspect, so nothing is destroyed.
            if (!CharacterManager.HasInstance)
            {
                return;
            }

            List<CharacterModelController> modelList = CharacterManager.Instance.GetCharacterModelList();

            foreach (CharacterModelController it in modelList)
            {
                // A model survives if its index is in either set. Example: user set {0} and other
                // set {3}, with models 0, 1 and 3, means only model 1 is destroyed. Before this
                // runs, the sets must already hold every model to keep.
                if (_managedUserModelIdSet.Contains(it.modelIndex)
                    || _managedAnotherModelIdSet.Contains(it.modelIndex))
                {
                    continue;
                }

                CharacterManager.Instance.DestroyCharacter(it.modelIndex);
            }
        }

        /// <summary>
        /// モデル更新
        /// </summary>
        /// <param name="character"></param>
        /// <param name="onComplete"></param>
        /// <returns></returns>
        public YieldInstruction UpdateModel(BattleCharacterInfo character, Action<bool, CharacterModelController> onComplete = null)
        {
            // Runs on this MonoBehaviour. Yielding the returned instruction waits until onComplete
            // has been invoked, and destroying this object stops any build in progress.
            return StartCoroutine(_UpdateModel(character, onComplete));
        }

        /// <summary>
        /// モデル更新
        /// </summary>
        /// <param name="index"></param>
        /// <param name="parts"></param>
        /// <param name="height"></param>
        /// <param name="isUser"></param>
        /// <param name="onComplete"></param>
        /// <returns></returns>
        public YieldInstruction UpdateModel(int index, BattleCharacterModelPartsInfo parts, int height, bool isUser, Action<bool, CharacterModelController> onComplete)
        {
            return StartCoroutine(_UpdateModel(index, parts, height, isUser, onComplete));
        }
        #endregion
        #region モデル更新
        
        /// <summary>
        /// モデル更新
        /// </summary>
        IEnumerator _UpdateModel(BattleCharacterInfo character, Action<bool, CharacterModelController> onComplete)
        {
            // A null character reports failure with a null controller, without touching
            // CharacterManager.
            if (character == null)
            {
                onComplete.InvokeSafe(false, null);
                yield break;
            }

            // Yielding the inner enumerator runs the index-based build as a nested coroutine, so
            // the outer one finishes only after it.
            yield return _UpdateModel(character.modelIndex, character.modelPartsInfo, character.height, character.isUser, onComplete);
        }

        /// <summary>
        /// モデル更新
        /// </summary>
		IEnumerator _UpdateModel(int index, BattleCharacterModelPartsInfo parts, int height, bool isUser, Action<bool, CharacterModelController> onComplete)
        {
            // 失敗時はリトライする
            bool waitForBuild = true;
            // These locals are captured by the build callback below, which is how the result of
            // each attempt reaches this coroutine.
            bool isSuccess = false;
            int tryCount = 0;
            CharacterModelController controller = null;

            // At most MODEL_BUILD_RETRY (3) attempts. Each one requests a fresh build for the same
            // index.
            while (tryCount < MODEL_BUILD_RETRY)
            {
                ++tryCount;

                // Reset on every attempt, so the previous attempt's result cannot end the wait
                // early.
                waitForBuild = true;
                isSuccess = false;

                // The controller comes back at once, while the success flag arrives later through
                // the callback. The WaitWhile below polls it every frame.
                controller = CharacterManager.Instance.UpdateModel(index, parts.resourceIds, (bool success) =>
                {
                    waitForBuild = false;
                    isSuccess = success;
                },
                new CharacterModelData(true, height));

                // Every attempt parks the model at local position (10000, 10000, 10000). Nothing
                // in this coroutine moves it back; the transform setters above are what place it.
                controller.SetLocalPosition(Vector3.one * 10000.0f);

                yield return new WaitWhile(() => waitForBuild);
                // Stops retrying on the first success. After three failures the loop ends with
                // isSuccess false.
                if (isSuccess) break;
            }

            // On failure the callback still receives the last controller, which may be non-null.
            // None of the setup below is applied to it, and it is not added to an id set, so
            // DestroyUnmanagedModels would remove it.
            if (!isSuccess || controller == null)
            {
                onComplete.InvokeSafe(false, controller);
                yield break;
            }

            // 色設定
            controller.color = Color.white;
            // The ear and tail hide flags come straight from the parts info.
            controller.hideAnimalEar = parts.hideEar;
            controller.hideAnimalTail = parts.hideTail;

            // Dark, shady and ancient are tested in that order, and any other shader type falls to
            // the cyber branch. The color define asset is loaded only inside the branch that runs.
            if (GameEnumExtend.IsDarkShader(parts.shaderType))
            {
                ApplyDarkEffect3D(Resources.Load<BattleColorDefine>(BattleDefine.COLOR_DEFINE_PATH), controller, parts.shaderType);
            }
            else if (GameEnumExtend.IsShadyShader(parts.shaderType))
            {
                ApplyShadyEffect3D(Resources.Load<BattleColorDefine>(BattleDefine.COLOR_DEFINE_PATH), controller, parts.shaderType);
            }
            else if (GameEnumExtend.IsAncientShader(parts.shaderType))
            {
                ApplyAncientEffect3D(Resources.Load<BattleColorDefine>(BattleDefine.COLOR_DEFINE_PATH), controller, parts.shaderType);
            }
            else
            {
                // For a type with no matching cyber entry, the cyber method unregisters any
                // override shader, so that model keeps its normal shading.
                ApplyCyberEffect3D(Resources.Load<BattleColorDefine>(BattleDefine.COLOR_DEFINE_PATH), controller, parts.shaderType);
            }

            // 取得部は使用しないので切る
            controller.SetEnableColliders(false);

            // 管理モデルリストに捕捉
            if (isUser) _managedUserModelIdSet.Add(controller.modelIndex);
            else _managedAnotherModelIdSet.Add(controller.modelIndex);

            // コールバック登録
            controller.fxMotion.onPlayEffect = (EffectDefine effectDefine) =>
                {
                    // isUser is captured per model, so effects started by this model set the
                    // matching retain flag on their FXEntry.
                    _OnPlayMotionFX(effectDefine, isUser);
                };

            // Returns _OnPlayMotionVoice's verdict, which filters by battle type and speed, to the
            // fxMotion that raised the voice.
            controller.fxMotion.onVoice = (AudioClip voice) =>
                    {
                        return _OnPlayMotionVoice(voice, isUser);
                    };

            controller.fxMotion.onPlayShake = (float strength) =>
                    {
                        // Both shake callbacks do nothing when no BattleUIManager exists.
                        if (BattleUIManager.HasInstance)
                        {
                            BattleUIManager.Instance.StartShake3DTexture(strength);
                        }
                    };

            controller.fxMotion.onStopShake = () =>
                    {
                        if (BattleUIManager.HasInstance)
                        {
                            BattleUIManager.Instance.StopShake3DTexture();
                        }
                    };

            // isSuccess is always true here, because every failure path has already returned.
            onComplete.InvokeSafe(isSuccess, controller);
        }
        #endregion
        #region シェーダー制御
        /// <summary>
        /// サイバー演出キャラ作成
        /// </summary>
        public void ApplyCyberEffect3D(BattleColorDefine config, CharacterModelController controller, GameEnum.EnemyShader shaderType)
        {
            // A null controller is a no-op, and any existing override shader is left as it is.
            if (controller == null) return;

            BattleColorDefine.CyberColor cyberSetting = null;
            // Uses the first entry in cyberColors3D whose shaderType matches. A null config counts
            // as no match.
            if (config != null) cyberSetting = config.cyberColors3D.Find(c => c.shaderType == shaderType);
            if (cyberSetting == null)
            {
                // Having no setting removes any earlier override, so a rebuilt model does not keep
                // a cyber look from a previous build.
                controller.UnRegisterOverrideShader();
                return;
            }

            // A null result means no override component was registered, so none of the settings
            // below are applied.
            var shader = controller.RegisterOverrideShader<Character.CharacterCyberShader>();
            if (shader == null) return;

            shader.opaqueShader = cyberSetting.cyberShaderOpaque;        // 不透明レンダリング
            shader.transparentShader = cyberSetting.cyberShaderTransparent;// 半透明レンダリング
            shader.cutoutShader = cyberSetting.cyberShaderCutout;    // カットアウトレンダリング
            shader.lineTexture = cyberSetting.lineTexture;        // 線のテクスチャ
            shader.noiseTexture = cyberSetting.noiseTexture;       // ノイズ用テクスチャ
            shader.speed = cyberSetting.speed;
            shader.cyberColor = cyberSetting.cyberColor;
            // Called after every field has been assigned.
            shader.SetDirty();
        }

        /// <summary>
        /// ダーク演出キャラ作成
        /// </summary>
        public void ApplyDarkEffect3D(BattleColorDefine config, CharacterModelController controller, GameEnum.EnemyShader shaderType)
        {
            // The config parameter is not read by this method. The preset depends only on
            // shaderType.
            if (controller == null) return;

            var shader = controller.RegisterOverrideShader<Character.CharacterDarkShader>();
            if (shader == null) return;

            // BERSERK gets the DARK_BERSERK preset, and every other dark type gets DARK_PANAMA.
            shader.OverrideByPreset(shaderType == GameEnum.EnemyShader.BERSERK
                ? Character.CharacterDarkShader.PresetType.DARK_BERSERK
                : Character.CharacterDarkShader.PresetType.DARK_PANAMA);

            shader.SetDirty();
        }

        /// <summary>
        /// 神秘的演出キャラ作成
        /// </summary>
        public void ApplyShadyEffect3D(BattleColorDefine config, CharacterModelController controller, GameEnum.EnemyShader shaderType)
        {
            if (controller == null) return;

            var shader = controller.RegisterOverrideShader<Character.CharacterShadyShader>();
            if (shader == null) return;

            // Only registers the override and marks it dirty, without setting any parameters.
            shader.SetDirty();
        }

        /// <summary>
        /// 古代演出キャラ作成
        /// </summary>
        public void ApplyAncientEffect3D(BattleColorDefine config, CharacterModelController controller, GameEnum.EnemyShader shaderType)
        {
            if (controller == null) return;

            var shader = controller.RegisterOverrideShader<Character.CharacterAncientShader>();
            if (shader == null) return;

            // Same pattern as the shady version: register, then mark dirty, with no parameters.
            shader.SetDirty();
        }
        #endregion
        #region モーション再生制御
        /// <summary>
        /// Returns false for a null info, a missing model or a hidden model, even when the log
        /// still holds an entry for that index.
        /// </summary>
        public bool IsPlaying(BattleCharacterInfo info, BattleResourceManager.CharacterMotionType motionType)
        {
            if (info == null) return false;

            CharacterModelController model = BattleUtility.GetModel(info);
            if (model == null) return false;
            if (!model.GetModelActive()) return false;

            return IsPlaying(model.modelIndex, motionType);
        }

        /// <summary>
        /// True only when the last motion logged for the index equals motionType. Looping motions
        /// stay logged until they are overwritten or cleared.
        /// </summary>
        public bool IsPlaying(int modelIndex, BattleResourceManager.CharacterMotionType motionType)
        {
            BattleResourceManager.CharacterMotionType messageSender;

            return _currentPlayingMotions.TryGetValue(modelIndex, out messageSender)
                            && messageSender == motionType;
        }

        /// <summary>
        /// モーション再生履歴をクリアする
        /// </summary>
        /// <returns></returns>
        public void ClearLastPlayMotionLog()
        {
            // Clears the log for every model, so any later request is no longer skipped as
            // "already playing".
            _currentPlayingMotions.Clear();
        }

        /// <summary>
        /// モーション再生履歴をクリアする
        /// </summary>
        /// <returns></returns>
        public bool ClearLastPlayMotionLog(int characterIndex)
        {
            // Returns false when the index had no logged motion.
            return _currentPlayingMotions.Remove(characterIndex);
        }

        /// <summary>
        /// 状態のチェック自体をしない遅延モーション再生
        /// </summary>
        /// <param name="info"></param>
        /// <param name="motionSelector"></param>
        /// <param name="duration">再生中のモーションの長さ（この後に切り替える）</param>
        /// <param name="delay">さらに待つ時間</param>
        /// <param name="transition"></param>
        /// <param name="onComplete"></param>
        public void PlayMotionDelay(BattleCharacterInfo info,
            Func<BattleResourceManager.CharacterMotionType> motionSelector,
            float duration,
            float delay = 0.0f,
            float transition = 0.0f,
            Action<BattleCharacterInfo> onComplete = null)
        {
            // Even on a null info, onComplete is invoked, with null, so callers waiting on it
            // still continue.
            if (info == null)
            {
                Debug.LogError("info == null");
                onComplete.InvokeSafe(info);
                return;
            }

            // deley call
            _DelayCall(BattleUtility.GetModel(info), duration + delay, () =>
            {
                // The motion type is chosen when the timer fires, not when this method is called.
                BattleResourceManager.CharacterMotionType step = motionSelector.InvokeSafe();
                MotionDefine damageMotion = BattleResourceManager.Instance.GetMotionDefine(info, step);
                if (damageMotion == null)
                {
                    Debug.LogError("damageMotion == null");
                    onComplete.InvokeSafe(info);
                    return;
                }

                // Plays with resetCameraScale true, which puts the camera base scale back to 1.
                PlayMotion(info, step, damageMotion, transition, true, onComplete);
            });
        }

        /// <summary>
        /// モーション再生 1モデル1モーションで直接使うやつ
        /// </summary>
        public bool PlayMotion(MotionDefine motion, CharacterModelController model, float transition = 0.0f)
        {
            // Returns false without touching the log when either argument is null.
            if (motion == null || model == null) return false;

            // 再生ログのクリア
            _currentPlayingMotions.Remove(model.modelIndex);

            // Unlike the info-based overloads, this plays directly on the model rather than
            // through Game3DManager.PlayMotionDefine, and it writes no log entry. Later requests
            // for this model are therefore never skipped as duplicates.
            model.PlayMotion(motion, transition, false);

            // カメラのアニメーションがあった場合は反映
            MotionDefine.AnimationData camAnimation = motion.GetAnimationData(MotionDefine.AnimationType.CAMERA);
            if (camAnimation != null)
            {
                // The camera clip is scaled by this model's height scale, whereas the info-based
                // PlayMotion with resetCameraScale sets it to 1.
                Game3DManager.Instance.GetCameraController().baseScale = model.characterHeightScale; // 直接使う場合の初期値は自分のスケール
                Game3DManager.Instance.GetCameraController().PlayAnimationClip(camAnimation.clip);
            }

            // 音再生
            if (motion.audio != null) SoundManager.PlayVoice(motion.audio);

            // 武器を持たない演出を再生させるときは武器のオンオフを切り替える
            if (BattleDefine.IsNonWeaponMotion(motion.name))
            {
                // Only hides the weapon. Nothing in this class turns it back on.
                model.SetChildModelActive(ChildResourceType.WEAPON, false);
            }

            return true;
        }

        /// <summary>
        /// モーション再生
        /// </summary>
        public float PlayMotion(BattleCharacterInfo info, BattleResourceManager.CharacterMotionType motionType, Action<BattleCharacterInfo> onComplete = null)
        {
            if (info == null)
            {
                Debug.LogError("info == null");
                onComplete.InvokeSafe(info);
                return 0f;
            }

            // The motion may be null. The overload called next logs a warning and still invokes
            // onComplete.
            MotionDefine motion = BattleResourceManager.Instance.GetMotionDefine(info, motionType);

            // No transition and no camera reset.
            return PlayMotion(info, motionType, motion, 0f, false, onComplete);
        }
        
        /// <summary>
        /// モーション再生
        /// </summary>
        public float PlayFlowMotion(BattleCharacterInfo info, params BattleResourceManager.CharacterMotionType[] motions)
        {
            if (info == null)
            {
                Debug.LogError("info == null");
                return 0f;
            }

            if (motions == null || motions.Length == 0)
            {
                Debug.LogError("motions == null || motions.Length == 0");
                return 0f;
            }

            // The first motion starts now, and its returned length becomes the start time of the
            // second. A failed first play returns 0, so the second is scheduled immediately.
            float time = PlayMotion(info, motions[0], null);

            BattleResourceManager.CharacterMotionType beforeMotionType = motions[0];
            // Each later motion is scheduled at the cumulative length of those before it. Example:
            // lengths 1.0, 0.5 and 2.0 start at 0, 1.0 and 1.5, and 3.5 is returned.
            for (int i = 1; i < motions.Length; i++)
            {
                BattleResourceManager.CharacterMotionType motionType = motions[i];
                MotionDefine motion = BattleResourceManager.Instance.GetMotionDefine(info, motionType);

                // A motion with no definition is skipped and adds no time. The next motion then
                // checks against the last one that was found.
                if (motion == null)
                {
                    continue;
                }

                // A per-iteration copy, so each closure checks its own predecessor rather than the
                // loop's final value.
                BattleResourceManager.CharacterMotionType captureBeforeMotion = beforeMotionType;
                beforeMotionType = motionType;

                // Scheduled through the shared DelayCaller, not a per-model holder.
                DelayCaller.DelayCall(time, () =>
                {
                    // 直前のモーションが動いていなければ、もう切る
                    if (!Instance.IsPlaying(info, captureBeforeMotion))
                    {
                        return;
                    }

                    // Steps after the first reset the camera base scale to 1.
                    PlayMotion(info, motionType, motion, 0f, true);
                });

                // The time still grows when a later step is aborted, so the return value is the
                // planned total.
                time += motion.length;
            }

            return time;
        }

        /// <summary>
        /// モーション再生
        /// </summary>
        public float PlayMotion(BattleCharacterInfo info, BattleResourceManager.CharacterMotionType motionType, MotionDefine motion, float transition = 0.0f, bool resetCameraScale = false, Action<BattleCharacterInfo> onComplete = null)
        {
            if (info == null)
            {
                Debug.LogError("info == null");
                onComplete.InvokeSafe(info);
                return 0f;
            }

            if (motion == null)
            {
                Debug.LogWarningFormat("motion == null, {0}, {1}", info.motionSetId, motionType);
                onComplete.InvokeSafe(info);
                return 0f;
            }

            CharacterModelController model = GetModel(info);
            if (model == null)
            {
                Debug.LogError("model == null");
                onComplete.InvokeSafe(info);
                return 0f;
            }

            // 再生中なら飛ばす
            if (_IsPlaying(model, motionType))
            {
                onComplete.InvokeSafe(info);
                return motion.length;
            }

            // モーション再生
            bool isSucess = Game3DManager.Instance.PlayMotionDefine(motion, model, transition);

            // On failure nothing is logged, and onComplete runs at once.
            if (!isSucess)
            {
                onComplete.InvokeSafe(info);
                return 0f;
            }

            // カメラが動かない演出を再生する時はカメラを戻す
            if (resetCameraScale)
            {
                // Puts the camera scale back to 1, as opposed to the model-height scale used by
                // the direct overload.
                Game3DManager.Instance.GetCameraController().baseScale = 1f;
            }

            // 武器を持たない演出を再生させるときは武器のオンオフを切り替える
            if (BattleDefine.IsNonWeaponMotion(motion.name))
            {
                model.SetChildModelActive(ChildResourceType.WEAPON, false);
            }

            // コールバック
            if (onComplete != null)
            {
                // Fires after motion.length whatever the isLoop setting, so looping motions
                // complete after one cycle as far as callers can tell.
                DelayCaller.DelayCall(motion.length, () =>
                {
                    onComplete.InvokeSafe(info);
                });
            }

            // モーション再生履歴登録
            _RegisterPlayingMotionLog(model, motionType, motion.isLoop, motion.length);

            // Also the value that PlayFlowMotion accumulates to schedule its next step.
            return motion.length;
        }

        /// <summary>
        /// 特別な一部モデル演出の再生
        /// 
        /// 寝た状態で開始や復活演出に使用
        /// </summary>
        public float PlayCharacterMotion(BattleCharacterInfo info, BattleResourceManager.CharacterMotionType motionType, float transition = 0.0f, float delay = 0.0f)
        {
            var motion = BattleResourceManager.Instance.GetMotionDefine(info, motionType);
            if (motion == null)
            {
                return 0f;
            }

            var model = BattleUtility.GetModel(info);
            if (model == null)
            {
                return 0f;
            }

            // 再生中なら飛ばす
            if (_IsPlaying(model, motionType))
            {
                // Returns the same total as a fresh play, including the requested delay.
                return motion.length + delay;
            }

            // Delays no greater than float.Epsilon count as zero and play immediately.
            if (delay > float.Epsilon)
            {
                // Queued on the model's own holder, so the action runs only while that holder is
                // processing.
                _DelayCall(model, delay, () =>
                {
                    model.PlayMotion(motion, transition, false);
                    // Resuming right after playing makes the motion run even when the model was
                    // paused earlier, for example by PauseAllMotions.
                    model.ResumeMotion();

                    // 武器を持たない演出を再生させるときは武器のオンオフを切り替える
                    if (BattleDefine.IsNonWeaponMotion(motion.name))
                    {
                        model.SetChildModelActive(ChildResourceType.WEAPON, false);
                    }
                });
            }
            else
            {
                model.PlayMotion(motion, transition, false);
                model.ResumeMotion();

                // 武器を持たない演出を再生させるときは武器のオンオフを切り替える
                if (BattleDefine.IsNonWeaponMotion(motion.name))
                {
                    model.SetChildModelActive(ChildResourceType.WEAPON, false);
                }
            }

            // モーション再生履歴登録
            _RegisterPlayingMotionLog(model, motionType, motion.isLoop, motion.length + delay);

            // The log entry is written immediately, so IsPlaying already reports this motion
            // during the delay. It expires at length + delay: a 2 s motion with a 0.5 s delay is
            // released at 2.5 s.
            return motion.length + delay;
        }

        public void ResumeMotion(int modelIndex)
        {
            // A missing model is ignored.
            CharacterModelController model = CharacterManager.Instance.GetCharacterModel(modelIndex);
            if (model != null) model.ResumeMotion();
        }

        public void ResumeMotion(BattleCharacterInfo character)
        {
            CharacterModelController model = BattleUtility.GetModel(character);
            if (model != null) model.ResumeMotion();
        }

        public void PauseMotion(BattleCharacterInfo character)
        {
            CharacterModelController model = BattleUtility.GetModel(character);
            // Pausing does not touch the motion log. Only PauseAllMotions clears it.
            if (model != null) model.PauseMotion();
        }

        public void PauseAllMotions()
        {
            // Also wipes the whole log, which makes pending PlayFlowMotion steps abort and lets
            // any motion be replayed.
            CharacterManager.Instance.GetCharacterModelList().ForEach(c => c.PauseMotion());
            _currentPlayingMotions.Clear();
        }

        /// <summary>
        /// モーション再生履歴登録
        /// </summary>
        void _RegisterPlayingMotionLog(CharacterModelController model, BattleResourceManager.CharacterMotionType motionType, bool isLoop, float releaseTime)
        {
            // A null model leaves the log unchanged.
            if (model == null) return;

            // Overwrites any earlier entry, because the log keeps one motion per model index.
            _currentPlayingMotions[model.modelIndex] = motionType;

            // Looping motions get no timer and stay logged until replaced or cleared.
            if (!isLoop)
            {
                // モーションの終了は時間から算出
                DelayCaller.DelayCall(releaseTime, () =>
                {
                    BattleResourceManager.CharacterMotionType currentMotion;

                    // Removes only if the same type is still logged. Example: A (2 s) at t=0, then
                    // B at t=1, means the timer at t=2 sees B and leaves it. Replaying A before
                    // t=2 would still be cleared at t=2.
                    if (_currentPlayingMotions.TryGetValue(model.modelIndex, out currentMotion)
                        && currentMotion == motionType)
                    {
                        _currentPlayingMotions.Remove(model.modelIndex);
                    }
                });
            }
        }

        /// <summary>
        /// The same check as IsPlaying(int), but from a controller, and false for null.
        /// </summary>
        bool _IsPlaying(CharacterModelController model, BattleResourceManager.CharacterMotionType motionType)
        {
            if (model == null) return false;

            BattleResourceManager.CharacterMotionType currentMotion;
            return _currentPlayingMotions.TryGetValue(model.modelIndex, out currentMotion)
                                     && currentMotion == motionType;
        }

        /// <summary>
        /// DelayCall
        /// 
        /// memo 数が膨れあがるとまずいのでモデルインデックス単位で管理
        /// </summary>
        void _DelayCall(CharacterModelController model, float delay, Action action)
        {
            // With a null model the action is dropped and never runs.
            if (model == null) return;

            DelayCallHolder callHolder;
            // One holder per model index, created on first use. It is never removed from the
            // dictionary in this class.
            if (!_motionCallHolders.TryGetValue(model.modelIndex, out callHolder))
            {
                callHolder = new DelayCallHolder();
                _motionCallHolders[model.modelIndex] = callHolder;
            }

            // Every delayed action for this model is queued on the same holder.
            callHolder.DelayCall(delay, action);
        }
        #endregion
        #region エフェクト
        public void StopEffects(BattleCharacterInfo info)
        {
            // Resolves the model from the info. A missing model ends in the null check of the
            // overload below.
            StopEffects(GetModel(info));
        }

        public void StopEffects(CharacterModelController model)
        {
            if (model == null || model.fxMotion == null) return;
            // Stops every effect on this model's fxMotion, passing true.
            model.fxMotion.StopAll(true);
        }

        /// <summary>
        /// アセットローダーの破棄
        /// </summary>
        public void ClearFXAssetLoaders(bool enemyOnly, bool withReleaseCache = false)
        {
            // Entries are collected first and removed afterwards, because removing from a
            // Dictionary while enumerating it throws InvalidOperationException.
            List<KeyValuePair<string, FXEntry>> releaseList = new List<KeyValuePair<string, FXEntry>>();

            foreach (var it in _loaders)
            {
                // Null entries are always dropped, whatever enemyOnly is.
                if (it.Value == null)
                {
                    releaseList.Add(it);
                }
                else if (!enemyOnly)
                {
                    // When not limited to enemies, every entry is released.
                    releaseList.Add(it);
                }
                else if (!it.Value.RetainByUser)
                {
                    // With enemyOnly, only entries never retained by a user model are released.
                    // Example: retained by enemy only means released, and retained by both means
                    // kept.
                    releaseList.Add(it);
                }
            }

            foreach (var it in releaseList)
            {
                if (it.Value != null)
                {
                    // プレハブキャッシュは常に手動開放
                    if (it.Value.Prefab != null && CachingEffector.HasInstance)
                    {
                        // The prefab is released from CachingEffector even when withReleaseCache
                        // is false.
                        CachingEffector.Instance.Release(it.Value.Prefab);
                    }

                    // キャッシュも解放する場合
                    if (withReleaseCache && CachingAssetBundleEffector.HasInstance)
                    {
                        // The bundle is unloaded by its name, which is the dictionary key.
                        CachingAssetBundleEffector.Instance.Unload(it.Key);
                    }

                    // Dispose destroys the AssetLoader component and drops the references.
                    it.Value.Dispose();
                }

                // Removal also runs for null entries, so the dictionary holds no null values
                // afterwards.
                _loaders.Remove(it.Key);
            }
        }

        /// <summary>
        /// モーション再生 エフェクト発生
        /// </summary>
        void _OnPlayMotionFX(EffectDefine effectDefine, bool isUser)
        {
            // プレハブ名取得
            if (effectDefine == null || effectDefine.prefab == null || effectDefine.prefab.name == null)
            {
                // Definitions without a prefab or a prefab name are ignored.
                return;
            }

            // アセットバンドル名称取得
            string assetBundleName = effectDefine.prefab.name.ToLower();

            FXEntry entry;
            // An existing entry only gains a retain flag. Example: enemy first, then user, leaves
            // RetainByUser true, so an enemy-only clear keeps it.
            if (_loaders.TryGetValue(assetBundleName, out entry) && entry != null)
            {
                entry.Retain(isUser);
                return;
            }

            // アセットバンドルの存在確認
            if (!BattleUtility.IsAssetBundleExists(assetBundleName))
            {
                // A missing bundle records nothing, so the existence check runs again on the next
                // call.
                return;
            }

            // Each bundle gets its own AssetLoader component on this GameObject, and Load is given
            // a null callback.
            AssetLoader loader = this.AddComponent<AssetLoader>();
            loader.Load(assetBundleName, null);

            // プレハブ保持領域も作っておく
            FXEntry newEntry = new FXEntry(assetBundleName, loader, effectDefine.prefab);
            // The side that triggered the load is marked at once.
            newEntry.Retain(isUser);

            _loaders.Add(assetBundleName, newEntry);
        }

        /// <summary>
        /// モーション再生 ボイス発生
        /// </summary>
        bool _OnPlayMotionVoice(AudioClip clip, bool isUser)
        {
            // ボイスが存在しない場合は飛ばす
            if (clip == null) return false;

            if (BattleManager.Instance.battleType == GameEnum.BattleType.TOWER
                && !isUser)
            {
                // In TOWER battles, only user models pass voice through.
                return false;
            }

            // 倍速時はボイスを抑制する
            if (BattleManager.Instance.speedIndex > 1 && !BattleDefine.IsShortTypeVoice(clip.name))
            {
                // With speedIndex above 1, only voices whose clip name passes IsShortTypeVoice
                // remain. Example: speedIndex 2 blocks every other voice.
                return false;
            }

            // Reached only for a non-null clip that passed both filters.
            return true;
        }
        #endregion
        #region モーションユーティリティ

        /// <summary>
        /// MotionDefineからエフェクトの発動時間を取得
        /// </summary>
        public float FindEventTime(string eventName, MotionDefine motion)
        {
            // Returns 0 for bad input, which is the same value as an event placed at time 0.
            if (string.IsNullOrEmpty(eventName) || motion == null || motion.animations == null)
                return 0f;

            // Animations are searched in list order, and the first matching event wins.
            foreach (MotionDefine.AnimationData anim in motion.animations)
            {
                if (anim == null || anim.clip == null)
                    continue;

                foreach (AnimationEvent ev in anim.clip.events)
                {
                    if (ev.functionName == eventName)
                    {
                        // The event's time within its clip, in seconds.
                        return ev.time;
                    }
                }
            }

            return 0f;
        }

        public bool HasCameraMotion(BattleCharacterSkillInfo skill)
        {
            // The motion is looked up by the skill's resourceId rather than by a character and
            // motion type.
            MotionDefine motion = BattleResourceManager.Instance.GetMotionDefine(skill.resourceId);
            if (motion == null)
            {
                return false;
            }

            return HasCameraMotion(motion);
        }

        public bool HasCameraMotion(MotionDefine motion)
        {
            if (motion == null)
            {
                return false;
            }

            MotionDefine.AnimationData animation = motion.GetAnimationData(MotionDefine.AnimationType.CAMERA);
            // True only when the motion has camera animation data.
            return animation != null;
        }
        #endregion
        #region クラス
        /// <summary>
        /// エフェクト本体と付属品
        /// </summary>
        private class FXEntry : IDisposable
        {
            /// <summary>
            /// アセットバンドルの名称
            /// </summary>
            public readonly string assetBundleName;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public FXEntry(string name, AssetLoader loader, GameObject prefab)
            {
                // Stored read-only, so the entry always matches the dictionary key it was added
                // under.
                this.assetBundleName = name;

                this.Loader = loader;
                // The same prefab is later released through CachingEffector when the entry is
                // cleared.
                this.Prefab = prefab;
            }

            /// <summary>
            /// アセットローダー
            /// </summary>
            public AssetLoader Loader { get; private set; }

            /// <summary>
            /// エフェクトのプレハブ
            /// </summary>
            public GameObject Prefab { get; private set; }

            /// <summary>
            /// 自分が握っているか
            /// </summary>
            public bool RetainByUser { get; private set; }

            /// <summary>
            /// 敵が握っているか
            /// </summary>
            public bool RetainByEnemy { get; private set; }

            /// <summary>
            /// 対象を定める
            /// </summary>
            public void Retain(bool byUser)
            {
                // Flags are only ever set, never reset. Once a side has retained an entry, it
                // counts until the entry is disposed.
                if (byUser)
                {
                    this.RetainByUser = true;
                }
                else
                {
                    this.RetainByEnemy = true;
                }
            }

            /// <summary>
            /// 破棄
            /// </summary>
            public void Dispose()
            {
                // The prefab reference is dropped before the loader is destroyed.
                this.Prefab = null;

                if (Loader != null)
                {
                    // Object.Destroy on the component takes effect at the end of the current
                    // frame, not immediately.
                    UnityEngine.Object.Destroy(this.Loader);
                }

                // A nulled Loader makes a second Dispose skip the destroy.
                this.Loader = null;
            }
        }
        #endregion
    }
}
