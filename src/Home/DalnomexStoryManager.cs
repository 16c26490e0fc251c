/*
 * Plays story scripts. Play starts a coroutine that clears battle objects, spawns a StoryEngine
 * from the prefab, and seeds it with user settings and the dress-overwrite hook. The coroutine
 * then registers an end listener, downloads and loads the script's resources, runs the optional
 * caller step and starts playback. The engine lives in _engine until RequestDestroy removes it.
 * The end callback in _onScriptEnd fires at most once per assignment. _OverwriteActorModelData is
 * handed to the engine so actor parts can be swapped for the player's own dresses.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;

using TalsaRa;

using CAB;

using Game;

using ScriptEngine.Story;



namespace Home

{

    public class DalnomexStoryManager : MonoBehaviourSingleton<DalnomexStoryManager>

    {

        /// <summary>
        /// A caller-supplied coroutine that runs after resource loading and before playback; _Play
        /// waits for it to finish.
        /// </summary>
        public delegate IEnumerator OnLoadEndAction();



        [SerializeField]

        private ScriptEngine.Story.StoryEngine _enginePrefab = null;

        /// <summary>
        /// Holds the current engine. It is null until the first Play and null again after
        /// RequestDestroy.
        /// </summary>
        private ScriptEngine.Story.StoryEngine _engine = null;

        private System.Action<StoryEndParam> _onScriptEnd = null;



        /// <summary>
        /// Write-only. The value is cleared once it has been invoked, so it must be assigned again
        /// for each story whose end should be reported.
        /// </summary>
        public System.Action<StoryEndParam> OnScriptEnd

        {

            set { _onScriptEnd = value; }

        }



        protected override void OnAwake()

        {

        }

        

        /// <summary>

        /// ストーリー再生開始

        /// </summary>

        /// <param name="storyText">ストーリー内容</param>

        /// <param name="onLoadEnd">ロード終了時の追加処理</param>

        public void Play(string storyText, OnLoadEndAction onLoadEnd = null)

        {

            // Returns at once; loading and playback continue in the coroutine over later frames.
            StartCoroutine(_Play(storyText, onLoadEnd));

        }

        

        /// <summary>

        /// ストーリー再生開始の実処理

        /// </summary>

        /// <param name="storyText"></param>

        /// <param name="onLoadEnd"></param>

        /// <returns></returns>

        private IEnumerator _Play(string storyText, OnLoadEndAction onLoadEnd = null)

        {

            // 飛び先でリソースに影響出るのは怖いので飛び先のリソース読み込み前に出していい物は全部出す

            BattleObjectExporter.RequestDestroy();



            // Each play spawns a new engine from the prefab and stores it in _engine, so
            // RequestDestroy acts on the most recent one.
            _engine = Instantiate<ScriptEngine.Story.StoryEngine>(_enginePrefab);

            // The user name, dress flag and volumes are set right after instantiation, so they are
            // in place before LoadScript and Play run.
            _SetUserData();

            // Exposes the stat URL to the script as the variable staturl.
            _engine.Expression.SetVariable("staturl", GameDefine.GetStatURL());

            _engine.Actor.OverwriteActorModelData = _OverwriteActorModelData; // 全キャラ着せ替え衣装を着せる設定

            // The listener builds a StoryEndParam from the engine camera's selected VR mode and
            // the engine's skip flag.
            _engine.OnScriptEnd.AddListener(() =>

            {

                if (_onScriptEnd != null)

                {

                    _onScriptEnd(new StoryEndParam(_engine.Camera.SelectedVRMode, _engine.StorySkipped));

                    // Clearing after the call makes the callback one-shot: a second end event with
                    // no new assignment reports nothing.
                    _onScriptEnd = null;

                }



                // ストーリスクリプトが中断されたとしてもここを通るので、直前まで流れていた SE を停止させる

                TalsaRa.SoundManager.StopSE();



                // キャッシュエフェクトの停止

                CachingEffector.Instance.StopAll();

            });

            // Playback cannot begin until every pre-download, load and temporary download in
            // LoadAsync has finished.
            yield return StartCoroutine(LoadAsync(storyText));



            // ロード終了時に任意の処理を挟み込む

            if (onLoadEnd != null)

            {

                yield return StartCoroutine(onLoadEnd());

            }



            _engine.Play();

        }



        /// <summary>

        /// 全キャラ着せ替え衣装を着せる設定

        /// </summary>

        /// <param name="modelData"></param>

        private void _OverwriteActorModelData(ScriptEngine.Story.ActorManager.ActorModelData modelData)

        {

            // Without a face id the character cannot be found, so the model is left as the script
            // set it.
            if (string.IsNullOrEmpty(modelData.Face))

            {

                return;

            }



            // The face resource identifies the character. Only a FACE-type dress entry is
            // accepted, so a face id belonging to any other dress type also leaves the model
            // unchanged.
            var dressInfo = DalnomexDataManager.GetMaster().GetDressInfoByResourceId(modelData.Face, null);

            if (dressInfo == null || dressInfo.type != GameEnum.DressType.FACE)

            {

                return;

            }



            var characterId = dressInfo.characterId;

            var characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(characterId);

            var userCharacter = DalnomexDataManager.GetUser().GetUserCharacter(characterId);

            // A player who has no record of this character keeps the script's default look.
            if (userCharacter == null)

            {

                return;

            }



            // Each owned dress slot maps to a dress info id, and that entry's resourceId replaces
            // or extends the matching part. Example: dresses {BODY: b, HAIR: h} set Body to b's
            // resource. Hair becomes h's resource only if the script's hair equals the character's
            // master default hair.
            foreach (var dress in userCharacter.dresses)

            {

                var dressInfoId = dress.Value;

                var resourceId = DalnomexDataManager.GetMaster().GetDressInfo(dressInfoId).resourceId;



                switch (dress.Key)

                {

                    case GameEnum.DressType.BODY:

                        modelData.Body = resourceId;

                        break;

                    case GameEnum.DressType.FACE:

                        modelData.Face = resourceId;

                        break;

                    case GameEnum.DressType.HAIR:

                        // 元のシナリオの髪型が着せ替え可能キャラの時だけ差し替える。不可能キャラは差し替えない

                        if (modelData.Hair == characterInfo.dresses.GetResourceId(dress.Key))

                        {

                            modelData.Hair = resourceId;

                        }

                        break;

                    case GameEnum.DressType.ACCE_FACE:

                    case GameEnum.DressType.ACCE_HEAD:

                    case GameEnum.DressType.ACCE_HAND:

                        // Accessory slots are added only when no option already holds an accessory
                        // of the same dress type; option ids with no dress info are skipped.
                        // Example: the options contain a face accessory and the user owns
                        // ACCE_FACE and ACCE_HAND, so only the hand accessory is added.
                        var exist = modelData.Options.Exists(resourceIdInOption =>

                        {

                            var dressTypeInfo = DalnomexDataManager.GetMaster().GetDressInfoByResourceId(resourceIdInOption, null);

                            if (dressTypeInfo == null)

                            {

                                return false;

                            }

                            return dressTypeInfo.type == dress.Key;

                        });

                        if (!exist)

                        {

                            modelData.AddModel(resourceId);

                        }

                        break;

                }

            }

        }



        /// <summary>

        /// ストーリーを破棄

        /// </summary>

        public void RequestDestroy()

        {

            // Only an idle engine is torn down. While a story plays the call does nothing, and the
            // engine stays until a later call finds it stopped.
            if (_engine != null && _engine.IsPlaying == false)

            {

                _engine.Clear();

                Destroy(_engine.gameObject);

                _engine = null;

            }

        }



        /// <summary>

        /// ユーザーデータをストーリースクリプトの再生に設定 

        /// </summary>

        private void _SetUserData()

        {

            // Settings are read anew on every play, so changes made between stories take effect on
            // the next one.
            var userInfo = DalnomexDataManager.GetUser();

            var localSetting = DalnomexDataManager.GetLocalSetting();



            _engine.Expression.SetVariable("user", userInfo.name);

            _engine.Expression.SetVariable("overwritemodel", localSetting.storyIsNowDress);

            _engine.Sound.MasterBGMVolume = localSetting.bgmVolume;

            _engine.Sound.MasterSEVolume = localSetting.seVolume;

            _engine.Sound.MasterVoiceVolume = localSetting.voiceVolume;

        }



        /// <summary>

        /// ロード処理

        /// </summary>

        private IEnumerator LoadAsync(string script)

        {

            // The resource lists below are read only after LoadScript has run.
            _engine.LoadScript(script);

            ResourceManager resourceManager = _engine.Resource;

            List<ResourceFile> resources = resourceManager.ResourceList;

            int count = resources.Count;

            var yields = new YieldInstruction[count];



            // All pre-downloads start in this loop before any is awaited, so they run side by
            // side. With three files taking 2, 1 and 3 seconds, the wait below lasts about 3
            // seconds, not 6.
            for (int i = 0; i < count; i++)

            {

                ResourceFile file = resources[i];

                // 事前ダウンロード、再生があるかもしれないので先に全部落とす

                yields[i] = StartCoroutine(PreDownload(file.AssetBundleName));

            }



            // 事前ダウンロード分の完了を待つ

            // 直接キャッシュとダウンロード片方のコードに Wait を書くと

            // iosで 初回起動であかん系の処理がはいるとストーリーを見れない

            for (int i = 0; i < count; i++)

            {

                // Yielding the handles in order still ends as soon as the slowest download has
                // finished.
                yield return yields[i];

            }



            // Loads run one at a time in list order, each awaited before the next.
            for (int i = 0; i < count; i++)

            {

                ResourceFile file = resources[i];

                // DownloadOnly の物はダウンロードと全キャッシュに書き込み負荷をなくすための専用キャッシュのパスに置くのでここで読み込まない

                if (file.DownloadOnly == false)

                {

                    yield return resourceManager.Load(file);

                }

            }



            // 優先度の低い（事前ロードの必要がない）リソースのダウンロード

            foreach (var file in resourceManager.TemporaryList)

            {

                // Temporary-cache downloads run last and one after another, still before Play.
                yield return resourceManager.DownloadToTemporaryCache(file);

            }

        }

        

        /// <summary>

        /// 事前ダウンロードリクエスト

        /// </summary>

        /// <param name="assetBundleName"></param>

        /// <returns></returns>

        private IEnumerator PreDownload(string assetBundleName)

        {

            // Turns the callback-based pre-download into a coroutine. The flag is set whether or
            // not the download succeeded, so a failure does not hold up the story.
            var finish = false;

            Network.EvviviaConnectionManager.Instance.PreDownloadAssetbundle(assetBundleName, (isSuccess) =>

            {

                finish = true;

            });



            // WaitUntil checks the flag once per frame.
            yield return new WaitUntil(() => finish);

        }

    }

}
