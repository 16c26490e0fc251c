/*
 * Combines separately instantiated character part prefabs under one GameObject so they share a
 * single skeleton. Each resource is instantiated once and registered in a ChildResourceRoot.
 * Transforms whose names start with J_ or E_ are collected into a name map, and every skinned
 * mesh's bone array is rebound to those shared transforms before a humanoid or generic Avatar is
 * built. After Merge, the public methods mostly fan out to every child resource for playback, mesh
 * switching, visibility, colors, eye highlights, render queues and colliders. Most of them read
 * _rootData without a null check, so Merge must run first.
 */
using TalsaRa.StringExtension;
using CSwing;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Character
{
    /// <summary>
    /// キャラクターの別れたメッシュを結合するクラス
    /// </summary>
    public class CharacterMergedModel : TalsaRa.MonoBehaviourExtend
    {
        /// <summary>
        /// Stored by Merge and handed only to newly created parts: face parts get the face
        /// controller, body parts the body controller, animal parts the animal controller, and
        /// props and every other type the simple controller.
        /// </summary>
        UnityEngine.RuntimeAnimatorController _bodyController;
        UnityEngine.RuntimeAnimatorController _simpleController;
        UnityEngine.RuntimeAnimatorController _faceController;
        UnityEngine.RuntimeAnimatorController _animalController;

        /// <summary>
        /// Positions in _bones of the first bones named BONE_CHRSCALE_NAME and BONE_ROOT_NAME. Both
        /// are reset to -1 at the start of every merge, and UpdateAABB leaves these two bones out
        /// of the box.
        /// </summary>
        int _chrScaleIndex;
        int _jointIndex;

        /// <summary>
        /// Keyed by (int)HumanBodyBones. It is rebuilt empty on every merge and filled only for
        /// human characters, so GetBoneTransform returns null for generic ones.
        /// </summary>
        Dictionary<int, Transform> _humanBodyBoneMap;

        /// <summary>
        /// Holds every instantiated part and its renderer, material and swing collections. It is
        /// created on the first merge, reused by later merges, and cleared in OnDestroy.
        /// </summary>
        ChildResourceRoot _rootData;
        /// <summary>
        /// ボーン名とTransformのマップ
        /// </summary>
        Dictionary<string, BoneData> _boneMap;
        /// <summary>
        /// ボーンのキャッシュ
        /// </summary>
        List<BoneData> _bones;

        /// <summary>
        /// Stencilバッファの初期化用Renderer
        /// 上半身に生やしておく
        /// </summary>
        Renderer _stencilResetRenderer;

        /// <summary>
        /// Rendereのコンバインして作ったバウンディングボックス
        /// </summary>
        Bounds _bounds;

        /// <summary>
        /// 次使うモーションのスケールリセットフラグ
        /// </summary>
        bool _isResetScaleNext;

        /// <summary>
        /// The hip bone and its world position, both captured during a merge while the field is
        /// still null. GetAnimationBasePosition measures hip movement against the captured
        /// position.
        /// </summary>
        Transform _animationBaseTransform;
        Vector3 _animationBaseInitPosition;

        /// <summary>
        /// AABBに追加で加える倍率
        /// </summary>
        const float AABB_EXPAND_RATIO = 0.2f;

        /// <summary>
        /// モーションとのマッピング
        /// </summary>
        static readonly Dictionary<ChildResourceType, MotionDefine.AnimationType> RESOURCE_TO_ANIMATION = new Dictionary<ChildResourceType, MotionDefine.AnimationType>()
        {
            { ChildResourceType.BODY, MotionDefine.AnimationType.BODY },
            { ChildResourceType.FACE, MotionDefine.AnimationType.FACE },
            { ChildResourceType.ANIMAL, MotionDefine.AnimationType.ANIMAL },
            { ChildResourceType.WEAPON, MotionDefine.AnimationType.WEAPON },
            { ChildResourceType.PROP, MotionDefine.AnimationType.PROP },
        };

        /// <summary>
        /// Replaced on every merge that gets past the root check, as a human or a generic avatar
        /// depending on characterData.isHuman.
        /// </summary>
        public Avatar avatar { get; private set; }
        /// <summary>
        /// Never null once a merge has started, because a null argument either keeps the previous
        /// data or creates a default.
        /// </summary>
        public CharacterModelData characterData { get; private set; }

        /// <summary>
        /// Set only when a body part is instantiated, on that part's root transform; reused body
        /// parts keep the value from the earlier merge.
        /// </summary>
        public FXMotion fxMotion { get; private set; }

        /// <summary>
        /// ボディパーツのスケールをそのまま使うかどうか。
        /// </summary>
        public bool useOriginScale = true;

        /// <summary>
        /// オーバーライドでよく使うやつ
        /// </summary>
        CharacterOverrideShaderBase _overrideShader;
        public CharacterOverrideShaderBase overrideShader
        {
            get
            {
                return _overrideShader;
            }
        }

        /// <summary>
        /// 獣耳を非表示にするフラグを操作する
        /// </summary>
        public bool HideAnimalEar
        {
            // Reads as false, and writes are dropped silently, while nothing has been merged or no
            // animal part is registered.
            get
            {
                return _rootData != null && _rootData.animal != null && _rootData.animal.hideEar;
            }
            set
            {
                if (_rootData != null && _rootData.animal != null)
                {
                    _rootData.animal.hideEar = value;
                }
            }
        }

        /// <summary>
        /// 獣しっぽを非表示にするフラグを操作する
        /// </summary>
        public bool HideAnimalTail
        {
            // Same guard as HideAnimalEar: false, and writes are dropped, without merged data or
            // an animal part.
            get
            {
                return _rootData != null && _rootData.animal != null && _rootData.animal.hideTail;
            }
            set
            {
                if (_rootData != null && _rootData.animal != null)
                {
                    _rootData.animal.hideTail = value;
                }
            }
        }

        /// <summary>
        /// Set to false at the start of each merge and back to true only at its end, so it stays
        /// false when a merge stops because no root was found.
        /// </summary>
        public bool initialized
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs only in play mode. When the override shader flags itself, Validate runs before
        /// OnUpdate, so OnUpdate works on the validated materials.
        /// </summary>
        void Update()
        {
            if (Application.isPlaying)
            {
                if (_overrideShader != null && _rootData != null)
                {
                    if (_overrideShader.validate)
                    {
                        _overrideShader.Validate(_rootData.materials);
                    }
                    _overrideShader.OnUpdate(_rootData.materials);
                }
            }
        }

        /// <summary>
        /// Forwards the material list to the override shader's late update under the same play-mode
        /// and null guards as Update.
        /// </summary>
        void LateUpdate()
        {
            if (Application.isPlaying)
            {
                if (_overrideShader != null && _rootData != null)
                {
                    _overrideShader.OnLateUpdate(_rootData.materials);
                }
            }
        }

        /// <summary>
        /// Lets the root data release its parts when this component is destroyed; nothing happens
        /// if no merge ever ran.
        /// </summary>
        void OnDestroy()
        {
            if (_rootData != null)
            {
                _rootData.Clear();
            }
        }

        /// <summary>
        /// Stores the controllers before merging, because _Merge reads them from the fields only
        /// when it creates a part. Parts reused from an earlier merge keep the controller they were
        /// built with.
        /// </summary>
        public void Merge(
            int modelIndex,
            List<GameObject> resources,
            RuntimeAnimatorController bodyController,
            RuntimeAnimatorController faceController,
            RuntimeAnimatorController animalController,
            RuntimeAnimatorController simpleController,
            CharacterModelData characterData
            )
        {
            _bodyController = bodyController;
            _faceController = faceController;
            _animalController = animalController;
            _simpleController = simpleController;
            _Merge(modelIndex, resources, characterData);
        }

        /// <summary>
        /// 各パーツを再結合する
        /// </summary>
        void _Merge(int modelIndex, List<GameObject> resources, CharacterModelData characterData)
        {
            // Resolves the character data. A null argument keeps the data from the previous merge.
            // With no earlier data either, a warning is logged and a default CharacterModelData is
            // created.
            initialized = false;
            if (characterData == null)
            {
                if (this.characterData == null)
                {
                    UnityEngine.Debug.LogWarning("CharacterData not found.");
                    this.characterData = new CharacterModelData(false, 0);
                }
            }
            else
            {
                this.characterData = characterData;
            }

            if (this.characterData == null)
            {
                this.characterData = characterData;
            }

            // Cleared here and set again while bones are scanned; only the first matching name is
            // recorded.
            _chrScaleIndex = -1;
            _jointIndex = -1;

            // The bone map and bone list are reused but emptied, so indices restart at 0 on every
            // merge.
            if (_boneMap == null)
            {
                _boneMap = new Dictionary<string, BoneData>();
            }
            else
            {
                _boneMap.Clear();
            }

            if (_bones == null)
            {
                _bones = new List<BoneData>();
            }
            else
            {
                _bones.Clear();
            }

            _humanBodyBoneMap = new Dictionary<int, Transform>();

            // Assigned on every merge. It receives the human bone map once the avatar is built.
            _colliderController = WeakAddComponent<CharacterColliderController>(gameObject);

            // Captured before any parts are removed. Re-merging a character whose body was visible
            // keeps its renderers on. A first merge, or one with a hidden body, switches every
            // renderer off after rebinding.
            bool wasActive = false;
            if (_rootData != null && _rootData.body != null && _rootData.body.HasActiveRenderer())
            {
                wasActive = true;
            }

            bool isPlaying = Application.isPlaying;
            // On the first merge, every existing child is destroyed. The loop runs from the last
            // child backwards because DestroyImmediate removes each child at once and shifts the
            // indices after it. Later merges keep _rootData and pass the new list to
            // RemoveIfNoExist. Names still found by TryGetValue are reused rather than
            // instantiated again.
            if (_rootData == null)
            {
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(transform.GetChild(i).gameObject);
                }
                _rootData = new ChildResourceRoot();
            }
            else
            {
                _rootData.RemoveIfNoExist(resources);
            }

            // ボーン
            HumanDescription humanDesc = new HumanDescription();

            {
                // すでに追加したボーン
                HashSet<string> addedBoneMap = new HashSet<string>();
                // addedBoneMap spans all resources, so a transform name seen in an earlier part,
                // bone or not, is skipped in every later part. The first occurrence in list order
                // wins.
                foreach (GameObject res in resources)
                {
                    ChildResourceData resData = null;
                    GameObject child = null;
                    // The part type comes from the prefab name, which is also the key used to find
                    // an existing part.
                    string resName = res.name;
                    ChildResourceType type = CharacterModelDefine.GetResourceType(resName);
                    Transform rootCache;

                    // リソースを作成
                    if (!_rootData.TryGetValue(resName, out resData))
                    {
                        // A new part keeps its local transform under this object, and its root is
                        // renamed to BONE_ROOT_NAME. The part is still stored under the prefab
                        // name, resName.
                        child = GameObject.Instantiate(res);
                        AddChildWithLocalTransform(child);
                        child.name = CharacterModelDefine.BONE_ROOT_NAME;
                        rootCache = child.transform;
                        // FACE, BODY, ANIMAL and PROP get their own data classes. WEAPON and any
                        // other type fall through to the base ChildResourceData with the simple
                        // controller.
                        if (type == ChildResourceType.FACE)
                        {
                            resData = new ChildFaceResourceData(modelIndex, resName, rootCache, _faceController, this.characterData);
                        }
                        else if (type == ChildResourceType.BODY)
                        {
                            fxMotion = WeakAddComponent<FXMotion>(rootCache);
                            // A height of 0 means "not set yet", so the first body part to be
                            // loaded seeds the height scale from its prefab's X scale. This branch
                            // uses the current data, which may be the default created above.
                            if (this.characterData.height == 0)
                            {
                                this.characterData.UpdateHeightScale(rootCache.localScale.x);
                            }
                            resData = new ChildBodyResourceData(modelIndex, resName, rootCache, _bodyController, this.characterData);
                        }
                        else if (type == ChildResourceType.ANIMAL)
                        {
                            resData = new ChildAnimalResourceData(modelIndex, resName, rootCache, _animalController, this.characterData);
                        }
                        else if (type == ChildResourceType.PROP)
                        {
                            resData = new ChildPropResourceData(modelIndex, resName, rootCache, _simpleController, this.characterData);
                        }
                        else
                        {
                            resData = new ChildResourceData(modelIndex, resName, type, rootCache, _simpleController, this.characterData);
                        }
                    }
                    else
                    {
                        // For a reused body part, the same height seeding uses the X scale of the
                        // transform that already exists.
                        if (type == ChildResourceType.BODY && this.characterData.height == 0)
                        {
                            this.characterData.UpdateHeightScale(resData.transform.localScale.x);
                        }
                    }

                    // ルートを初期化
                    resData.InitializeRootBone(_boneMap);

                    // Every resource, new or reused, is handed to AddChildData on each merge.
                    _rootData.AddChildData(resData, this);

                    // This runs once per resource, but it only has an effect once the body is
                    // registered. The id "dalnomex" always forces the DALNOMEX idle.
                    SetBodyIdle(CharacterModelDefine.BodyIdleType.TYPE_A);

                    // GetComponentsInChildren returns the part's own root as well, and leaves out
                    // inactive transforms because includeInactive is not passed.
                    Transform[] allChild = resData.transform.GetComponentsInChildren<Transform>();
                    List<Transform> addingChildList = new List<Transform>();

                    foreach (Transform child2 in allChild)
                    {
                        // Ignore already added bone.
                        if (addedBoneMap.Contains(child2.name))
                        {
                            continue;
                        }

                        // Only J_ or E_ names become bones. Each bone's index is its position in
                        // _bones; for example, the third new bone found gets index 2.
                        bool isBone = child2.name.FastStartsWith("J_") || child2.name.FastStartsWith("E_");
                        if (isBone && !_boneMap.ContainsKey(child2.name))
                        {
                            int index = _bones.Count;
                            BoneData data = new BoneData(index, child2);
                            _bones.Add(data);
                            _boneMap.Add(child2.name, data);

                            if (_chrScaleIndex < 0 && child2.name == CharacterModelDefine.BONE_CHRSCALE_NAME) {
                                _chrScaleIndex = index;
                            }
                            if (_jointIndex < 0 && child2.name == CharacterModelDefine.BONE_ROOT_NAME) {
                                _jointIndex = index;
                            }
                        }

                        // The name is marked as added even when the transform is not a bone.
                        addedBoneMap.Add(child2.name);
                        addingChildList.Add(child2);

                        // The first hip found becomes the animation base. A stencil reset box is
                        // loaded from Resources and parented under it, and its renderer is hidden
                        // from the hierarchy view.
                        if (_animationBaseTransform == null && child2.name == CharacterModelDefine.BONE_HIP_NAME)
                        {
                            _animationBaseTransform = child2;
                            _animationBaseInitPosition = child2.position;

                            GameObject stencilReset = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Character/CharacterStencilResetBox"));
                            AddChildWithLocalTransform(stencilReset, child2.gameObject);
                            _stencilResetRenderer = stencilReset.GetComponentInChildren<Renderer>();
                            _stencilResetRenderer.hideFlags = HideFlags.HideInHierarchy;
                        }
                    }
                }
                // ボーン生成
                _rootData.UpdateCollections();

                // Returning here leaves initialized false and skips skin rebinding, avatar
                // building, colliders and layers.
                if (_rootData.root == null)
                {
                    // Rootが存在しない。
                    Debug.LogError("Rootが見つからないため生成を中止します");
                    return;
                }

                // ボーンを割り当てる
                foreach (SkinnedMeshRenderer skin in _rootData.skinRenderers)
                {
                    // Every skinned renderer gets the merged root as its root bone, and each of
                    // its bones is swapped for the same-named transform in _boneMap, so all parts
                    // deform with one skeleton. Names missing from the map are logged and left on
                    // the part's own transform. The array is written back because
                    // SkinnedMeshRenderer.bones returns a copy.
                    skin.rootBone = _rootData.root.transform;
                    Transform[] bones = skin.bones;
                    for (int i = 0; i < bones.Length; i++)
                    {
                        Transform bone = bones[i];
                        BoneData boneData;
                        if (_boneMap.TryGetValue(bone.name, out boneData))
                        {
                            if (boneData.transform == null) {
                                Debug.LogError("Bone error " + bone.name);
                            }
                            bones[i] = boneData.transform;
                        }
                        else
                        {
                            Debug.LogError("Bone is not existed. Mesh:" + skin.name + " Bone:" + bone.name);
                        }
                    }
                    skin.bones = bones;
                }

                // Runs after rebinding, so newly added parts stay hidden until a caller turns them
                // on.
                if (!wasActive)
                {
                    SetRendererActive(false);
                }

                // ワールド座標行列
                List<Matrix4x4> matrixList = new List<Matrix4x4>();
                for (int i = 0; i < _bones.Count; i++)
                {
                    BoneData item = _bones[i];
                    matrixList.Add(item.transform.worldToLocalMatrix);
                }

                // アバターを作る
                if (this.characterData.isHuman)
                {
                    // The skeleton lists the root first and then every mapped bone with its
                    // current local pose. Only bones known to TryGetHumanBodyBone become
                    // HumanBones, and they use default muscle limits.
                    List<HumanBone> hs = new List<HumanBone>();
                    List<SkeletonBone> sks = new List<SkeletonBone>();

                    AddSkeleton(sks, _rootData.root.transform);

                    foreach (KeyValuePair<string, BoneData> e in _boneMap)
                    {
                        AddSkeleton(sks, e.Value.transform);

                        HumanBodyBones hbb;
                        if (CharacterModelDefine.TryGetHumanBodyBone(e.Key, out hbb))
                        {
                            _humanBodyBoneMap[(int)hbb] = e.Value.transform;

                            HumanBone h = new HumanBone();
                            h.humanName = CharacterModelDefine.HumanBodyToString(hbb);
                            h.boneName = e.Key;
                            h.limit.useDefaultValues = true;
                            hs.Add(h);

                            if (hbb == HumanBodyBones.Head)
                            {
                                BoneData boneData = e.Value;
                                // The head's local scale is derived from heightScale by
                                // GetHumanHeadScale.
                                boneData.transform.localScale = CharacterModelDefine.GetHumanHeadScale(this.characterData.heightScale);
                            }
                        }
                        else
                        {
                            // Bones whose names end in _SCL get the inverse of heightScale; for
                            // example, heightScale 1.25 gives a local scale of 0.8.
                            if (e.Key.FastEndsWith("_SCL"))
                            {
                                e.Value.transform.localScale = Vector3.one * (1f / this.characterData.heightScale);
                            }
                        }
                    }

                    humanDesc.human = hs.ToArray();
                    humanDesc.skeleton = sks.ToArray();
                    // Built from the root part's GameObject, so bone names in the description must
                    // be found under that root.
                    avatar = AvatarBuilder.BuildHumanAvatar(_rootData.root.gameObject, humanDesc);
                    avatar.name = "Human Avatar";
                }
                else
                {
                    // Passes an empty root-motion transform name.
                    avatar = AvatarBuilder.BuildGenericAvatar(_rootData.root.gameObject, string.Empty);
                    avatar.name = "Generic Avatar";
                }

                // For generic characters the collider controller receives an empty map.
                _colliderController.UpdateCollider(_humanBodyBoneMap);
                _colliderController.SetEnableColliders(true);

                // Marks the current override shader dirty, because the merged material set may
                // have changed.
                if (_overrideShader != null)
                {
                    _overrideShader.SetDirty();
                }

                // アニメーターのアバターを更新する
                if (_rootData.body != null && _rootData.body.animator != null)
                {
                    // The avatar goes only to the body part's animator; other parts keep their
                    // own.
                    _rootData.body.animator.avatar = avatar;
                }

                // レイヤーを更新。
                SetLayer(gameObject.layer);

                initialized = true;
                // Cleared so the first PlayAnimation after a merge does not restore the stored
                // scales.
                _isResetScaleNext = false;

                if (isPlaying)
                {
                    Debug.Log(TalsaRa.TextUtility.GetUnityColorString(Color.cyan, "=== Complete Mesh Merge ==="));
                }
            }
        }

        /// <summary>
        /// Records the transform's local pose at call time; the avatar is built from the pose the
        /// bones have during the merge.
        /// </summary>
        void AddSkeleton(List<SkeletonBone> skeleton, Transform trans)
        {
            skeleton.Add(new SkeletonBone()
            {
                name = trans.name,
                position = trans.localPosition,
                rotation = trans.localRotation,
                scale = trans.localScale,
            });
        }

        /// <summary>
        /// レンダラーの描画状態を更新する
        /// </summary>
        public void SetRendererActive(bool active)
        {
            // Applies to every registered part, whatever its type.
            foreach (ChildResourceData data in _rootData.children)
            {
                data.SetActiveRenderer(active);
            }
        }

        /// <summary>
        /// 指定されたパーツのレンダラーの描画状態を更新する
        /// </summary>
        public void SetChildRendererActive(ChildResourceType type, bool active)
        {
            // Every part of the given type is changed, not just the first.
            for (int i = 0; i < _rootData.children.Count; i++)
            {
                ChildResourceData child = _rootData.children[i];
                if (child.type == type)
                {
                    child.SetActiveRenderer(active);
                }
            }
        }

        /// <summary>
        /// 揺れ物を取得
        /// </summary>
        public IList<CSwing.CSwingBone> GetSwingBones()
        {
            // Returns the root data's collection itself rather than a new list.
            return _rootData.cswings;
        }

        /// <summary>
        /// モデルのスケールを指定
        /// </summary>
        public void SetRootScale(Vector3 scale)
        {
            // The requested scale is multiplied by heightScale; for example, (1,1,1) with
            // heightScale 1.1 gives 1.1 on each axis.
            if (_rootData != null)
            {
                _rootData.root.transform.localScale = scale * characterData.heightScale;
            }
            else
            {
                Debug.LogWarning("RootBone not found.");
            }
        }

        /// <summary>
        /// アニメーターの再生を有効にする
        /// </summary>
        public void EnableAnimation(string resourceName)
        {
            // Matches against the part's name, which is the prefab name it was created with. An
            // unknown name changes nothing.
            ChildResourceData data = _rootData.children.Find(x => x.name == resourceName);
            if (data == null)
            {
                // Failed.
                return;
            }
            data.EnablePlayer();
        }

        /// <summary>
        /// アニメーターの再生を無効にする
        /// </summary>
        public void DisableAnimation(string resourceName)
        {
            // Same lookup as EnableAnimation; an unknown name is ignored.
            ChildResourceData data = _rootData.children.Find(x => x.name == resourceName);
            if (data == null)
            {
                // Failed.
                return;
            }
            data.DisablePlayer();
        }

        /// <summary>
        /// アニメーションを再生する
        /// </summary>
        public void PlayAnimation(MotionDefine motion , float transitionDuration , bool useAdditiveIdle )
        {
            // Logs an error and stops when the motion has no animations.
            if ( motion.animations == null )
            {
                Debug.LogError("Animation not found");
                return;
            }

            // アニメーションループの場合は表情などのアイドルを加算しない。
            // 人型でない場合もアイドルを加算しない
            if (motion.isLoop || !characterData.isHuman)
            {
                useAdditiveIdle = false;
            }

            foreach (ChildResourceData data in _rootData.children)
            {
                // スケールをリセット
                if (_isResetScaleNext)
                {
                    foreach (ChildResourceTransformData item in data.transforms)
                    {
                        item.transform.localScale = item.scale;
                    }
                }

                MotionDefine.AnimationType animationType;

                // Only BODY, FACE, ANIMAL, WEAPON and PROP parts are mapped to animation types.
                // Parts of any other type are neither played nor stopped.
                if (RESOURCE_TO_ANIMATION.TryGetValue(data.type, out animationType))
                {
                    MotionDefine.AnimationData animationData = motion.GetAnimationData(animationType);

                    if (animationData != null && animationData.clip != null )
                    {
                        // The animal idle layer gets null when the motion has its own animal clip,
                        // and the character id when it does not; the animal part's clip is then
                        // stopped.
                        if (animationType == MotionDefine.AnimationType.ANIMAL && _rootData.animal != null)
                        {
                            _rootData.animal.PlayAnimalIdleLayer(null);
                        }
                        data.PlayClip(animationData.clip , transitionDuration, useAdditiveIdle );
                    }
                    else
                    {
                        if (animationType == MotionDefine.AnimationType.ANIMAL && _rootData.animal != null)
                        {
                            _rootData.animal.PlayAnimalIdleLayer(characterData.id);
                        }
                        data.StopClip();
                    }
                }
            }

            // Saved after the loop so the reset applies to the next motion, not this one.
            _isResetScaleNext = motion.isResetScale;
        }

        public void SeekAnimation(float time)
        {
            foreach (ChildResourceData data in _rootData.children)
            {
                // Seeks every part to the same time.
                data.SeekClip(time);
            }
        }

        public void PauseAnimation()
        {
            foreach (ChildResourceData data in _rootData.children)
            {
                data.PauseClip();
            }
        }

        public void ResumeAnimation()
        {
            foreach (ChildResourceData data in _rootData.children)
            {
                data.ResumeClip();
            }
        }

        /// <summary>
        /// True as soon as any one part reports paused.
        /// </summary>
        public bool IsPauseAnimation()
        {
            foreach (ChildResourceData data in _rootData.children)
            {
                if (data.IsPauseClip())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True as soon as any one part is playing.
        /// </summary>
        public bool IsPlayAnimation()
        {
            foreach (ChildResourceData data in _rootData.children)
            {
                if (data.IsPlayClip())
                {
                    return true;
                }
            }
            return false;
        }

        public void StopAnimation()
        {
            foreach (ChildResourceData data in _rootData.children)
            {
                data.StopClip();
            }
        }

        /// <summary>
        /// Uses only the first registered part's normalized time, and returns 0 when there are no
        /// parts.
        /// </summary>
        public float GetAnimationNormalizedTime()
        {
            if (_rootData.children.Count > 0)
            {
                return _rootData.children[0].GetNormalizedTime();
            }

            return 0f;
        }

        /// <summary>
        /// メッシュ情報を変更する
        /// </summary>
        public void SwitchMesh(CharacterPartsMeshType type)
        {
            foreach (ChildResourceData data in _rootData.children)
            {
                if (data.type == ChildResourceType.FACE)
                {
                    // 顔のメッシュを変更しない
                    continue;
                }
                data.SwitchMesh(type);
            }
        }

        /// <summary>
        /// アイドルタイプを指定
        /// </summary>
        public void SetBodyIdle(CharacterModelDefine.BodyIdleType type)
        {
            if (_rootData.body != null)
            {
                // The comparison is exact and case-sensitive; any other id keeps the requested
                // idle type.
                if (!string.IsNullOrEmpty(characterData.id) && characterData.id == "dalnomex")
                {
                    type = CharacterModelDefine.BodyIdleType.DALNOMEX;
                }

                _rootData.body.SetIdleMotion(type);
            }
        }

        /// <summary>
        /// AABBを更新
        /// </summary>
        public void UpdateAABB()
        {
            // Builds a box around bone positions, not mesh vertices. Each bone offset from the
            // root is inverse-scaled, then inverse-rotated, then moved back by rootPos. As a
            // result, _bounds is centered near rootPos, and the renderer copies subtract rootPos
            // to get root-local bounds.
            ChildResourceData rootData = _rootData.root;
            if (rootData == null)
            {
                Debug.LogWarning("RootData not found.");
                return;
            }

            // AABB用の計算
            Vector3 low = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 high = new Vector3(float.MinValue, float.MinValue, float.MinValue);

            Quaternion invRootRot = Quaternion.Inverse(rootData.transform.rotation);
            Vector3 rootPos = rootData.transform.position;
            Vector3 rootScale = rootData.transform.lossyScale;
            Vector3 invScale = new Vector3(1f / rootScale.x, 1f / rootScale.y, 1f / rootScale.z);
            Matrix4x4 rootMatrix = Matrix4x4.TRS(rootPos, invRootRot, invScale);

            int count = _bones.Count;
            for (int i = 0; i < count; i++)
            {
                BoneData data = _bones[i];

                // Skips the scale and joint bones recorded during the merge.
                if (data.index == _chrScaleIndex || data.index == _jointIndex) { continue; }

                Vector3 localPos = rootMatrix.MultiplyPoint3x4(data.transform.position - rootPos);

                // X
                if (low.x > localPos.x) low.x = localPos.x;
                if (high.x < localPos.x) high.x = localPos.x;

                // Y
                if (low.y > localPos.y) low.y = localPos.y;
                if (high.y < localPos.y) high.y = localPos.y;

                // Z
                if (low.z > localPos.z) low.z = localPos.z;
                if (high.z < localPos.z) high.z = localPos.z;
            }

            Vector3 size = high - low;
            _bounds = new Bounds(low + (size * 0.5f), size);
            // Bounds.Expand adds the amount to the size. For example, a height of 1.6 grows by
            // 0.32 to 1.92, split half above and half below.
            _bounds.Expand(_bounds.size * AABB_EXPAND_RATIO);

            for (int i = 0; i < _rootData.skinRenderers.Count; i++)
            {
                SkinnedMeshRenderer skin = _rootData.skinRenderers[i];
                Bounds newBounds = _bounds;
                newBounds.center = newBounds.center - rootPos;
                // The same local bounds go to every skinned renderer, so culling uses the whole
                // skeleton's extent.
                skin.localBounds = newBounds;
            }
        }

        /// <summary>
        /// StencilバッファのIDを指定する
        /// </summary>
        public void SetStencilResetID(int stencilID)
        {
            // Renderer.material returns this renderer's own material instance, so the stencil id
            // does not reach shared materials.
            if (_stencilResetRenderer != null)
            {
                _stencilResetRenderer.material.SetFloat(PropertyId.STENCIL, stencilID);
            }
        }

        CharacterColliderController _colliderController;

        /// <summary>
        /// 当たり判定の有効状態を変更
        /// </summary>
        public void SetEnableColliders(bool active)
        {
            // Does nothing before the first merge has added the collider controller.
            if (_colliderController != null)
            {
                _colliderController.SetEnableColliders(active);
            }
        }

        /// <summary>
        /// 当たり判定から体のパーツを取得する
        /// </summary>
        public CharacterModelDefine.BodyType GetBodyType(Collider col)
        {
            if (_colliderController != null)
            {
                // Falls back to NONE before the first merge or when no collider controller exists.
                return _colliderController.GetBodyType(col);
            }

            return CharacterModelDefine.BodyType.NONE;
        }

        /// <summary>
        /// ボーンのTransformを更新する
        /// </summary>
        public void UpdateBone()
        {
            // Only parts with more than one bone link are synced. Each linked root copies the
            // target's world position and rotation, and takes its lossyScale as its own local
            // scale.
            for (int i = 0; i < _rootData.children.Count; i++)
            {
                ChildResourceData child = _rootData.children[i];

                List<BoneLinkData> boneLinkList = child.GetBoneLinkList();

                if (boneLinkList.Count > 1)
                {
                    for (int j = 0; j < boneLinkList.Count; j++)
                    {
                        BoneLinkData data = boneLinkList[j];
                        data.rootBone.position = data.targetBone.position;
                        data.rootBone.rotation = data.targetBone.rotation;
                        data.rootBone.localScale = data.targetBone.lossyScale;
                    }
                }
            }
        }


        public void UpdateMaterials(int startQueue , int sortingOrder )
        {
            // Without a face part, every material gets a zero direction with blend 1.
            Vector4 headForward = new Vector4(0, 0, 0, 1);
            if (_rootData.face != null && _rootData.face.transform != null)
            {
                // 頭の傾きが一定量を超えていれば保存中の目線設定を無視する
                Vector3 cameraForward = GameCameraController.Instance.GetActiveCameraTransform().forward;
                cameraForward.Scale(new Vector3(-1, -1, -1));
                Vector3 headDir = _rootData.face.transform.forward;
                // 頭が(超上)を向くほどブレンド率が高くなる
                float blendAmount = Mathf.Clamp01(((Vector3.Dot(headDir, cameraForward) * -1.0f) + 0.75f) * 4.0f);
                // 首が傾いて(×)になると目線が戻る
                float blend2 = Mathf.Clamp01((1.0f - Mathf.Abs(Vector3.Dot(_rootData.face.transform.up, cameraForward)) + 1.25f) * 4.0f);
                blendAmount *= blend2;
                blendAmount = Mathf.Clamp01(blendAmount);
                headForward = new Vector4(headDir.x, headDir.y, headDir.z, blendAmount); // blendAmountは頭の回転情報で動的に決まるので、アニメ情報にはできない（初期Frameだったりするので)
            }

            // RenderQueue設定
            for (int i = 0; i < _rootData.renderers.Count; i++)
            {
               // Every renderer gets the same sorting order.
               _rootData.renderers[i].sortingOrder = sortingOrder;
            }

            for (int i = 0; i < _rootData.materials.Count; i++)
            {
                MaterialData material = _rootData.materials[i];
                // Each material data receives the same base queue and works out its own queue from
                // it.
                material.UpdateRenderQueue(startQueue);
                // 顔の頭のベクトルを共有する
                material.SetHeadForward(headForward);
            }

            if (_stencilResetRenderer != null)
            {
                // The stencil box sits a fixed 9 above the base queue; for example, a base of 2000
                // puts it at 2009.
                _stencilResetRenderer.material.renderQueue = startQueue + 9;
                _stencilResetRenderer.sortingOrder = sortingOrder;
            }
        }

        /// <summary>
        /// 子リソースの更新調整
        /// </summary>
        public void UpdateChildResource()
        {
            for (int i = 0; i < _rootData.children.Count; i++)
            {
                ChildResourceData data = _rootData.children[i];
                data.OnUpdate();
            }
        }

        /// <summary>
        /// 子リソースの更新調整 ( LateUpdate )
        /// </summary>
        public void LateUpdateChildResource()
        {
            // Does nothing without a body part. With useOriginScale, heightScale goes on the body
            // root and the hips are reset to 1. Otherwise the body root stays at 1 and the hips
            // carry the scale.
            if (_rootData.body != null)
            {
                if (useOriginScale)
                {
                    _rootData.body.transform.localScale = Vector3.one * characterData.heightScale;

                    Transform rootBone = GetBoneTransform(HumanBodyBones.Hips);
                    if (rootBone != null)
                    {
                        rootBone.localScale = Vector3.one;
                    }
                    // モーションでスケールが書き変わるので、ここで再更新
                }
                else
                {
                    _rootData.body.transform.localScale = Vector3.one;

                    Transform rootBone = GetBoneTransform(HumanBodyBones.Hips);
                    if (rootBone != null)
                    {
                        Vector3 scale = Vector3.one * characterData.heightScale;
                        rootBone.localScale = scale;
                        // The hip's current local y is multiplied on every call; for example, 0.9
                        // with heightScale 1.1 becomes 0.99.
                        Vector3 pos = rootBone.localPosition;
                        pos.y *= scale.y;
                        rootBone.localPosition = pos;
                    }
                }
            }
        }

        /// <summary>
        /// 色を更新
        /// </summary>
        public void UpdateColor(Color color, Color addColor ,Color outlineColor) {

            // Any alpha below 1 turns on the ENABLE_ALPHA keyword for all materials; an alpha of
            // exactly 1 turns it off.
            bool isEnableAlpha = color.a < 1.0f;

            for (int i = 0; i < _rootData.materials.Count; i++)
            {
                MaterialData materialData = _rootData.materials[i];

                if (isEnableAlpha)
                {
                    materialData.material.EnableKeyword("ENABLE_ALPHA");
                }
                else
                {
                    materialData.material.DisableKeyword("ENABLE_ALPHA");
                }
                materialData.material.SetColor(PropertyId.MULTIPLY_COLOR, color);
                materialData.material.SetColor(PropertyId.ADD_COLOR, addColor);
                materialData.material.SetColor(PropertyId.MULTIPLY_OUTLINE_COLOR, outlineColor); // 輪郭もぬる
            }
        }

        /// <summary>
        /// 目の動きを変更する
        /// </summary>
        public bool UpdateEye(float eyeWater, float eyescale, float perlinScale, float perlinTimeScale)
        {
            // Returns false with no materials, or when no EYE material has a visible renderer. An
            // EYE material with no renderer counts as visible.
            if (_rootData.materials.Count == 0)
            {
                return false;
            }

            bool isVisible = false;
            for (int i = 0; i < _rootData.materials.Count; i++)
            {
                MaterialData materialData = _rootData.materials[i];
                if (materialData.type == MaterialType.EYE)
                {
                    if (materialData.renderer == null || materialData.renderer.isVisible)
                    {
                        isVisible = true;
                        break;
                    }
                }
            }
            
            if ( !isVisible )
            {
                // 目のマテリアルが存在しないか描画されていない
                return false;
            }

            Vector3 dir = Vector3.zero;
            if (_rootData.face != null && _rootData.face.transform != null)
            {
                // 頭の傾き補正
                Vector3 cameraForward = GameCameraController.Instance.GetActiveCameraTransform().forward;
                cameraForward.Scale(new Vector3(-1, -1, -1));
                Vector3 headUp = _rootData.face.transform.up;
                float dirRatio = Vector3.Dot(headUp, cameraForward);
                // The result always lies between 0 and 0.2 because of the Abs; for example, a dot
                // product of −0.5 gives 0.1.
                dir.y = Mathf.Clamp(Mathf.Abs(dirRatio) * 0.2f, -0.2f, 0.2f);
            }

            // eyeWater is clamped to 0..1 and scales the Perlin jitter. Each noise sample is
            // shifted by 0.5 to roughly center on zero, so eyeWater 0 removes the jitter and
            // leaves only the tilt offset.
            float ew = Mathf.Clamp01(eyeWater);
            Vector3 eyeOffset = new Vector3((Mathf.PerlinNoise(Time.time * perlinTimeScale, 0) - 0.5f) * perlinScale * ew, (Mathf.PerlinNoise(0, Time.time * perlinTimeScale) - 0.5f) * perlinScale * ew) + dir;
            Quaternion rot = Quaternion.identity;

            Vector3 scale = new Vector3(eyescale, eyescale, 1.0f);
            // Multiplied in this order, a point is first moved by +0.5, then scaled by eyescale in
            // X and Y and offset, then moved back by −0.5. With eyescale 1 and no offset the
            // matrix is the identity.
            Matrix4x4 eye = Matrix4x4.TRS(new Vector3(-0.5f, -0.5f, 0), Quaternion.identity, Vector3.one);
            eye = eye * Matrix4x4.TRS(eyeOffset, rot, scale);
            eye = eye * Matrix4x4.TRS(new Vector3(0.5f, 0.5f, 0), Quaternion.identity, Vector3.one);

            for (int i = 0; i < _rootData.materials.Count; i++)
            {
                MaterialData materialData = _rootData.materials[i];
                if (materialData.type == MaterialType.EYE)
                {
                    materialData.material.SetFloat(PropertyId.HIGH_LIGHT_LEVEL, Mathf.Clamp01(eyeWater + 1)); // Eye hitデフォルトを1.0にしたのでその分上乗せ
                    materialData.material.SetMatrix(PropertyId.HIGH_LIGHT_MATRIX, eye);
                }
            }
            return true;
        }

        /// <summary>
        /// オーバーライドシェードを登録
        /// </summary>
        public T RegisterOverrideShader<T>(T overrideShader, CharacterModelController controller) where T : CharacterOverrideShaderBase
        {
            // An existing override shader is unregistered first. The new one is then initialized
            // with the controller, and its materials are handed over only if a merge has already
            // created root data.
            if (_overrideShader != null)
            {
                // 古いシェードは初期化
                UnRegisterOverrideShader();
            }

            _overrideShader = overrideShader;
            _overrideShader.Initialize(controller);
            if (_rootData != null)
            {
                _overrideShader.OnInitialize(_rootData.materials);
            }

            return overrideShader;
        }

        /// <summary>
        /// オーバーライドシェードを登録
        /// </summary>
        public T RegisterOverrideShader<T>(CharacterModelController controller) where T : CharacterOverrideShaderBase
        {
            // The new component is added before registration, so unregistering an older shader
            // runs while both components exist.
            T shader = AddComponent<T>();
            return RegisterOverrideShader(shader, controller);
        }

        /// <summary>
        /// オーバーライドシェードの登録解除
        /// </summary>
        public void UnRegisterOverrideShader()
        {
            // Materials are reset before the component goes away. The component destroyed is
            // whichever CharacterOverrideShaderBase GetComponent finds on this GameObject.
            if (_overrideShader != null && _rootData != null)
            {
                _overrideShader.Reset(_rootData.materials);
            }

            CharacterOverrideShaderBase shader = GetComponent<CharacterOverrideShaderBase>();
            if (shader != null)
            {
                DestroyImmediate(shader);
            }

            _overrideShader = null;
        }

        /// <summary>
        /// HumanBodyBonesからTransformを取得する
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones hbb)
        {
            Transform obj = null;
            // Null before the first merge, for generic characters, or for bones the mapping does
            // not cover.
            if (_humanBodyBoneMap != null && _humanBodyBoneMap.TryGetValue((int)hbb, out obj))
            {
                return obj;
            }

            return null;
        }

        /// <summary>
        /// ボーン名からTransform を取得する
        /// </summary>
        public Transform GetBoneTransformByBoneName(string boneName)
        {
            BoneData data;
            // Only names that passed the J_/E_ rule in the last merge can be found.
            if (_boneMap != null && _boneMap.TryGetValue(boneName, out data))
            {
                return data.transform;
            }

            return null;
        }

        /// <summary>
        /// 頭リソースを取得する
        /// </summary>
        public ChildFaceResourceData GetHeadResource()
        {
            // Null when the last merge had no face part.
            return _rootData.face;
        }

        /// <summary>
        /// 指定したタイプのリソースを取得する
        /// </summary>
        public ChildResourceData GetChildResource(ChildResourceType type)
        {
            // Returns the first part of that type in registration order, or null.
            foreach (ChildResourceData item in _rootData.children)
            {
                if (item.type == type)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// 指定したタイプのリソースを全て取得する
        /// </summary>
        public List<ChildResourceData> GetChildResources(ChildResourceType type)
        {
            // Returns a new list on each call, so callers may change it freely.
            List<ChildResourceData> result = new List<ChildResourceData>();

            foreach (ChildResourceData item in _rootData.children)
            {
                if (item.type == type)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        public Vector3 GetAnimationBasePosition()
        {
            // With a hip, this is the hip's world displacement since it was captured. Without one,
            // it is this object's absolute world position instead.
            if (_animationBaseTransform != null)
            {
                return _animationBaseTransform.position - _animationBaseInitPosition;
            }

            return transform.position;
        }

        public Bounds GetCurrentBounds()
        {
            // Holds the value from the last UpdateAABB call, or a default Bounds if UpdateAABB has
            // never run.
            return _bounds;
        }
    }
}
