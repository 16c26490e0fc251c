/*
 * Plays battle voice lines by resolving a character's voice scene to an asset name and adding an
 * AssetLoader component for each request. A coroutine loads the clip, hands it to the character's
 * model, waits out the clip length and then removes the loader. Running loaders are kept in a
 * shared list so that turning ActiveVoice off can destroy pending loads.
 */
using UnityEngine;//@
using System;//@
using System.Collections;//@
using System.Collections.Generic;
using TalsaRa;//@
using TalsaRa.InvokeExtension;

namespace Game
{
    public class BattleVoice : TalsaRa.MonoBehaviourExtend
    {
        private bool _activeVoice;//@
        public bool ActiveVoice//@
        {//@
            get { return _activeVoice; }//@
            // 만약 보이스가 꺼졌다면 로딩중인거 끊어버림//@
            set//@
            {//@
                // The flag is stored before cleanup, so later PlayVoice calls see the new value;
                // setting true only stores it.
                _activeVoice = value;//@
                if(!value)//@
                {//@
                    DisposeVoices();//@
                }//@
            }//@
        }//@

        private readonly List<AssetLoader> _loaders = new List<AssetLoader>();//@
        private readonly List<CharacterModelController> _talkingModels = new List<CharacterModelController>();//@

        private void DisposeVoices()//@
        {//@
            // Null entries are skipped, and both lists are emptied afterwards so nothing is
            // handled twice.
            _talkingModels.FindAll(model => model != null).ForEach(model => model.StopTalk());//@
            _talkingModels.Clear();//@

            _loaders.FindAll(loader => loader != null).ForEach(loader => Destroy(loader));//@
            _loaders.Clear();//@
        }//@

        private string GetVoiceAssetName(BattleCharacterInfo info, GameEnum.BattleVoiceScene scene)//@
        {//@
            string assetName = info.voice.GetVoice(scene);//@
            // Only CRITICAL_DAMAGE has a fallback, to the DAMAGE clip, which may itself be empty;
            // other scenes return the empty name unchanged.
            if(string.IsNullOrEmpty(assetName))//@
            {//@
                // 크리티컬 피격보이스가 없으면 강제로 피격 보이스 배정//@
                if(scene == GameEnum.BattleVoiceScene.CRITICAL_DAMAGE)//@
                {//@
                    return info.voice.GetVoice(GameEnum.BattleVoiceScene.DAMAGE);//@
                }//@
            }//@

            return assetName;//@
        }//@

        public void PlayVoice(BattleCharacterInfo info, GameEnum.BattleVoiceScene scene)//@
        {//@
            // 각 뼈대에서 보이스 이름 가져오기//@
            if(info == null)//@
            {//@
                return;//@
            }//@
            // Enemy characters stay silent in TOWER battles.
            if(info.isUser == false && BattleManager.Instance.battleType == GameEnum.BattleType.TOWER)//@
            {//@
                return;//@
            }//@

            string voiceAssetName = GetVoiceAssetName(info, scene);//@
            if(string.IsNullOrEmpty(voiceAssetName))//@
            {//@
                Debug.LogWarningFormat("VoiceFile({0}) not found. id={1}", scene, info.name);//@
                return;//@
            }//@
            // 보이스 에셋 이름 가져와서//@
            voiceAssetName = DalnomexResourceDefine.Voice.GetAssetName(voiceAssetName);//@

            // With voices off, short-type voices still play, checked on the converted asset name.
            if(!this.ActiveVoice && !BattleDefine.IsShortTypeVoice(voiceAssetName))//@
            {//@
                return;//@
            }//@

            CharacterModelController model = BattleCharacterModelManager.Instance.GetModel(info);//@

            // Each call gets its own loader, so overlapping voices load independently.
            AssetLoader loader = this.gameObject.AddComponent<AssetLoader>();//@
            // 코루틴에서 보이스 로딩//@
            Utility.StartCoroutineIfExist(loader, PlayAssetVoiceCoroutine(loader, voiceAssetName,//@
                clip =>//@
                {//@
                    // The model is looked up before loading and may be gone when the clip arrives.
                    if(model != null)//@
                    {//@
                        model.PlayTalk(clip, -1);//@
                    }//@
                },//@
                null));//@
        }//@

        private IEnumerator PlayAssetVoiceCoroutine(AssetLoader loader, string assetName, Action<AudioClip> onLoadComplete, Action onPreUnload)//@
        {//@
            // Registering first lets DisposeVoices destroy this loader mid-load.
            _loaders.Add(loader);//@

            float time = 0f;//@
            AudioClip voiceClip = null;//@
            loader.LoadMainAsset<AudioClip>(assetName, (success, clip) =>//@
            {//@
                if(success && clip != null)//@
                {//@
                    voiceClip = clip;//@
                    time = clip.length;//@
                }//@
            });//@

            while(loader.IsLoading)//@
            {//@
                yield return 0;//@
            }//@

            // This runs even when loading fails, passing a null clip.
            onLoadComplete.InvokeSafe(voiceClip);//@

            if(voiceClip != null)//@
            {//@
                // Example: a 2.5 second clip keeps the loader for 2.5 seconds of real time plus
                // one frame.
                yield return new TalsaRa.WaitForSecondsRealtime(time);//@
                yield return 0;//@
            }//@

            onPreUnload.InvokeSafe();//@

            // A loader already destroyed by DisposeVoices compares equal to null in Unity, so it
            // is not destroyed twice.
            if(loader != null)//@
            {//@
                _loaders.Remove(loader);//@
                Destroy(loader);//@
            }//@
        }//@
    }
}
