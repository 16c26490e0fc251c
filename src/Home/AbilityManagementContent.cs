/*
 * Lets the player equip or remove one ability on a character, and wires the enhance and sell
 * buttons for the window that holds it. SetAbility records whether the ability already sits in one
 * of the character's slots and which slot a request targets. The setup button then starts a
 * coroutine that sends one slot change to the server and reports back through OnSetEnd. The sell
 * button also serves as a change button, depending on which setter ran last.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Dalnomex.Api;
using Network;
using UnityEngine;
using GameEnum;

namespace Home
{
    public class AbilityManagementContent : MonoBehaviourExtend
    {
        #region publicvars

        public System.Action<bool> OnSetEnd { get; set; } // bool は外したときにAbilityRecommendWindowを開くかどうか

        #endregion

        #region privatevars

        [SerializeField]
        private AbilityManagementWindowDetailObject _abilityDetail;

        [SerializeField]
        private DalnomexButtonBase _setupButton;

        [SerializeField]
        private DalnomexButtonBase _enhanceButton;

        [SerializeField]
        private DalnomexButtonBase _sellButton;

        [SerializeField]
        private UISprite _setupButtonSprite;

        [SerializeField]
        private UILabel _setupButtonLabel;

        [SerializeField]
        private UILabel _sellButtonLabel;
        
        /// <summary>
        /// True when the character already has this ability in a slot; it decides both the button
        /// view and whether the request sends an empty id or the ability id.
        /// </summary>
        private bool _isSet;

        private UserCharacterInfo _userCharacterInfo;

        /// <summary>
        /// Key in the character's ability dictionary that the request targets.
        /// </summary>
        private int _selectedIndex;

        private string _selectedId;

        #endregion

        #region publicmethods

        public static AbilityManagementContent Create(GameObject parent)
        {
            var obj = Instantiate(Resources.Load("Prefabs/Window/AbilityManagementContent")) as GameObject;
            var script = obj.GetComponent<AbilityManagementContent>();
            script.MoveParentWithLocalTransform(parent);
            script.SetLayer(parent.layer);
            return script;
        }

        #endregion

        #region privatemethods

        void Start()
        {
            _setupButton.onClick = OnSetUpButton;
        }

        public AbilityManagementContent SetAbility(UserAbilityInfo abilityInfo, UserCharacterInfo characterInfo,
            int selectedIndex)
        {
            _abilityDetail.SetView(abilityInfo);
            _userCharacterInfo = characterInfo;
            _selectedId = abilityInfo.abilityId;
            _isSet = characterInfo.ability.ContainsValue(abilityInfo.abilityId);
            SetSetUpButtonView(_isSet);
            // If the ability is already equipped, the slot it occupies replaces the caller's
            // selectedIndex; the first matching key is taken.
            if (_isSet)
            {
                foreach (var kvp in _userCharacterInfo.ability)
                {
                    if (kvp.Value == _selectedId)
                    {
                        _selectedIndex = kvp.Key;
                        break;
                    }
                }
            }
            else
            {
                _selectedIndex = selectedIndex;
            }

            return this;
        }

        private void SetSetUpButtonView(bool isSet)
        {
            _setupButtonSprite.spriteName = isSet ? "btn_popup_b" : "btn_popup_o";
            _setupButtonLabel.text = isSet ? Localize.Get("ability.management.window.remove") : Localize.Get("ability.management.window.set");
        }
        


        private void OnSetUpButton()
        {
            StartCoroutine(AbilitySetCoroutine());
        }

        private IEnumerator AbilitySetCoroutine()
        {
            // All three buttons are disabled before the request so no second request or other
            // action can start during it; nothing here enables them again.
            _setupButton.Disable();
            _sellButton.Disable();
            _enhanceButton.Disable();
            var list = new List<AbilitySetAbilitiesDto>();
            // One entry only: the target slot with an empty id when the ability is already set, or
            // the selected id otherwise.
            list.Add(AbilityHelper.GetAbilitySetAbilitiesDto(_selectedIndex, _isSet ? string.Empty : _selectedId));
            var connection = new AbilitySetConnection(_userCharacterInfo.characterId, list,
                (AbilitySetResponseDto dto, MissionCheckResponseDto dto2) =>
                {
                    // A null response makes the callback return false; otherwise missions are
                    // updated through the HomeSceneManager found among the parents.
                    if (dto == null)
                    {
                        return false;
                    }

                    GetComponentInParent<HomeSceneManager>().missionHelper.UpdateCheckedMission(dto2, true);
                    return true;
                });
            yield return connection;
            // OnSetEnd runs once the connection yields, with no check of the callback's result
            // here, and receives _isSet as it was before the request.
            if (OnSetEnd != null)
            {
                OnSetEnd(_isSet);
            }
        }

        #endregion

        #region publicmethods

        public void SetEnhanceButton(System.Action action)
        {
            _enhanceButton.onClick = action;
        }

        public void SetSellButton(System.Action action)
        {
            _sellButtonLabel.text = Localize.Get("ability.button.sell");
            _sellButton.onClick = action;
        }

        /// <summary>
        /// An inactive button stays visible at 0.3 alpha with its collider off.
        /// </summary>
        public void SetActiveEnhanceButton(bool active)
        {
            _enhanceButton.enabledCollider = active;
            _enhanceButton.widget.alpha = active ? 1.0f : 0.3f;
        }

        public void SetActiveSellButton(bool active)
        {
            _sellButton.enabledCollider = active;
            _sellButton.widget.alpha = active ? 1.0f : 0.3f;
        }

        /// <summary>
        /// Shares _sellButton with SetSellButton, so whichever runs last sets the label and the
        /// action.
        /// </summary>
        public void SetChangeButton(System.Action action)
        {
            _sellButtonLabel.text = Localize.Get("ability.button.change");
            _sellButton.onClick = action;
        }

        #endregion
    }
}
