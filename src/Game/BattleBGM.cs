/*
 * Plays one battle background track at a time by loading an AudioGroupDefine asset through an
 * AssetLoader component and handing it to SoundManager. Each request loads into a pending loader
 * and only replaces the current loader and name after a valid load, so a failed request leaves the
 * playing track untouched. Destroying the component releases both loaders.
 */
using TalsaRa;
using TalsaRa.InvokeExtension;
using UnityEngine;

using System;

namespace Game
{
    public class BattleBGM : MonoBehaviourExtend
    {
        /// <summary>
        /// Null or empty means nothing is playing; StopBGM sets it to empty rather than null, and
        /// IsPlaying treats both alike.
        /// </summary>
        string _currentBgmName = null;
        AssetLoader _currentBgmLoader = null;
        AssetLoader _nextBgmLoader = null;

        public bool IsPlaying
        {
            get { return string.IsNullOrEmpty(_currentBgmName) == false; }
        }

        public void RequestBGM(string bgmName, Action<bool> onPlayBgm = null)
        {
            if (string.IsNullOrEmpty(bgmName))
            {
                Debug.LogError("bgmName is null");
                onPlayBgm.InvokeSafe(false);
                return;
            }

            // After StopBGM the name is empty, so requesting the same track again reloads it.
            if(_currentBgmName == bgmName)
            {
                onPlayBgm.InvokeSafe(true);
                return;
            }
            
            // Discards an earlier request that is still loading, so only the latest request holds
            // the pending slot.
            DestroyAndReleaseReference(ref _nextBgmLoader);

            _nextBgmLoader = AddComponent<AssetLoader>();
            _nextBgmLoader.LoadMainAsset<AudioGroupDefine>(bgmName, (isSuccess, bgmDefine) =>
            {
                if(isSuccess == false)
                {
                    DestroyAndReleaseReference(ref _nextBgmLoader);
                    onPlayBgm.InvokeSafe(false);
                    return;
                }

                if (bgmDefine == null || bgmDefine.main == null)
                {
                    DestroyAndReleaseReference(ref _nextBgmLoader);
                    onPlayBgm.InvokeSafe(false);
                    return;
                }

                // イレギュラーケースだが、バトル間の切り替え時。
                // 新しいバトルではSoundManagerのNativeBackgroundEnableはfalse。
                // 以前のバトルがNativeBackgroundを使用している場合、停止する必要があるので、一度BGMを全て停止する。
                SoundManager.UnLoadAllBGMFile();

                SoundManager.LoadBGMFile(bgmDefine);
                SoundManager.SetBGMFile(bgmDefine.main.shortName);
                SoundManager.PlayBGM(true);

                // The old loader is released only once the new track is playing, and then the
                // pending loader becomes current.
                DestroyAndReleaseReference(ref _currentBgmLoader);

                _currentBgmLoader = _nextBgmLoader;
                _currentBgmName = bgmName;
                _nextBgmLoader = null;
                onPlayBgm.InvokeSafe(true);
            });
        }

        public void StopBGM()
        {
            if(string.IsNullOrEmpty(_currentBgmName) == false)
            {
                SoundManager.StopBGM();
                SoundManager.UnLoadBGMFile(_currentBgmName);

                // The loader stays held until the next successful request or OnDestroy releases
                // it.
                _currentBgmName = string.Empty;
            }
        }

        #region MonoBehaviour

        void Awake()
        {

        }

        void OnDestroy()
        {
            DestroyAndReleaseReference(ref _currentBgmLoader);
            DestroyAndReleaseReference(ref _nextBgmLoader);
        }

        #endregion
    }
}
