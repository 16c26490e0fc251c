/*
 * Holds one intimacy view per training frame and keeps their visibility in step with the training
 * statuses. Start places each view at a fixed position by its order in the list and hides it.
 * UpdateView then shows, fills and starts the countdown for each view whose frame holds an owned
 * character, and hides the others it is given.
 */
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using Network;

namespace Home.Training
{
    /// <summary>
    /// ImtimacyView郡.
    /// </summary>
    public class ImtimacyViewList : MonoBehaviourExtend
    {
        [SerializeField]
        private List<ImtimacyView> _list = new List<ImtimacyView>();

        private readonly List<Vector3> _imtimacyPos = new List<Vector3>
        {
            new Vector3(-200,-310,0),
            new Vector3(0,  -240,0),
            new Vector3(200,-180,0),
        };

        private void Start()
        {
            int cnt = 0;
            _list.ForEach(x =>
            {
                // Views beyond the third would index past _imtimacyPos and throw.
                x.transform.localPosition = _imtimacyPos[cnt];
                cnt++;
                x.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="list"></param>
        public void Initialize(List<TrainingStatus> list)
        {
            UpdateView(list);
            SetEnableCollider(false);
        }

        /// <summary>
        /// トレーニングスロットの表示を更新.
        /// </summary>
        /// <param name="list"></param>
        public void UpdateView(List<TrainingStatus> list)
        {
            foreach (TrainingStatus context in list)
            {
                // frameId is 1-based, so frame "1" drives _list[0]. A non-numeric id, or one past
                // the end of the list, throws.
                int index = int.Parse(context.frameId) - 1;

                // characterIdが中身があり、所持済みキャラだったら表示
                if (!string.IsNullOrEmpty(context.CharacterId) &&
                    DalnomexDataManager.GetUser().HasCharacter(context.CharacterId))
                {
                    // The view is activated before SetRemaind because a coroutine cannot start on
                    // an inactive GameObject.
                    _list[index].gameObject.SetActive(true);
                    _list[index].SetData(context.CharacterId);
                    _list[index].SetRemaind(context);
                }
                else
                {
                    _list[index].gameObject.SetActive(false);
                }
            }
        }

        public void SetActive(bool active)
        {
            _list.ForEach(x => x.gameObject.SetActive(active));
        }

        /// <summary>
        /// ドロップ検知を行うColliderの更新を行う.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        public void SetEnableCollider(bool enable)
        {
            _list.ForEach(x => x.SetEnableCheerItemDrop(enable));
        }
    }
}
