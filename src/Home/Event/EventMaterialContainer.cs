/*
 * Chooses which event material panels to show for an event and forwards their button presses.
 * SetData shows the key panel only when the event's area has a key item. It shows exactly one of
 * the box gacha or exchange panels according to enableBoxGachaInfo, passing that panel both the
 * data and the key flag.
 */
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using System;

using Network;


namespace Home.Event
{
    public class EventMaterialContainer : MonoBehaviour
    {
        [SerializeField]
        private EventMaterialPanelExchange _exchange = null;
        [SerializeField]
        private EventMaterialPanelGacha _gacha = null;
        [SerializeField]
        private EventMaterialPanelKey _keyContainer = null;
        [SerializeField]
        private EventTotalScoreContainer _totalScore = null;
        [SerializeField]
        private EventBigBossContainer _bigBossScore = null;

        public Action OnExchangeButtonClickHandler = null;
        public Action OnBoxGachaButtonClickHandler = null;

        private void Start()
        {
            // Both panels' exchange buttons share one handler; only the gacha panel gets the box
            // gacha handler.
            _exchange.GoExchangeHandler = new Action(OnExchangeButtonAction); 
            _gacha.GoExchangeHandler = new Action(OnExchangeButtonAction);
            _gacha.GoBoxGachaHandler = new Action(OnBoxGachaButtonAction);
        }

        public void SetData(EventDataInfo info)
        {
            var master = DalnomexDataManager.GetMaster();
            // A missing area counts as having no key item.
            AreaInfo area = master.GetAreaInfo(info.areaId);
            bool keyExchange = (area != null && !string.IsNullOrEmpty(area.keyItemId));
            if (keyExchange)
            {
                _keyContainer.SetupThumbnail(area.keyItemId);
                _keyContainer.gameObject.SetActive(true);
            }
            else
            {
                _keyContainer.gameObject.SetActive(false);
            }

            if (info.enableBoxGachaInfo)
            {
                _gacha.gameObject.SetActive(true);
                _gacha.SetData(info, keyExchange);
                _exchange.gameObject.SetActive(false);
            }
            else
            {
                _exchange.gameObject.SetActive(true);
                _exchange.SetData(info, keyExchange);
                _gacha.gameObject.SetActive(false);
            }
        }

        private void OnExchangeButtonAction()
        {
            // These handlers are public fields set by the owner; InvokeSafe is used since they
            // default to null.
            OnExchangeButtonClickHandler.InvokeSafe();
        }

        private void OnBoxGachaButtonAction()
        {
            OnBoxGachaButtonClickHandler.InvokeSafe();
        }
    }
}
