/*
 * Lays out character cells in a vertical scroll view and connects a team menu that scrolls to each
 * team's block. SetupCharacterList creates one cell per id, 150 units apart, and records each
 * cell's GameObject in _cells. SetupTeamMenu then maps a team button to an index in that list.
 * Every cell gets the same decide handler, which first turns off the colliders of all cells and
 * then passes the id on.
 */
namespace Home
{
    using System.Collections;
    using System.Collections.Generic;
    using TalsaRa;
    using Network;
    using UnityEngine;

    public class CharacterSelectContent : MonoBehaviourExtend
    {
        [SerializeField]
        private GameObject _cellPrefab;

        [SerializeField]
        private UIScrollView _scrlView;

        [SerializeField]
        private TeamMenu _teamMenu;

        [SerializeField]
        private TeamMenu _oldTeamMenu;

        private const int CELL_HEIGHT = 150;

        protected System.Action<string> _onDecideChara;

        protected List<GameObject> _cells;

        /// <summary>
        /// Multicast delegate with one entry per cell, added by SetDisableColider. Calling it turns
        /// off every cell's collider.
        /// </summary>
        private System.Action _disableCollider;

        private void OnDestroy()
        {
            if (_cells != null)
            {
                _cells.Clear();
                _cells = null;
            }
        }

        public void SetupTeamMenu(GameObject parent, bool isNew = false)
        {
            // Only one of the two menus is active. The default isNew = false uses the old menu.
            _oldTeamMenu.SetActive(!isNew);
            _teamMenu.SetActive(isNew);
            var menu = isNew ? _teamMenu : _oldTeamMenu;
            menu.SetupMenu(parent);

            menu.OnClickButton = (viewType) =>
            {
                // Team n maps to the first cell of its block. For example, CAT (1) with
                // TEAM_MEMBER_NUM = 5 gives index 5. SetupCharacterList must already have filled
                // _cells.
                var index = (int)viewType * GameDefine.TEAM_MEMBER_NUM;
                var targetGo = _cells[index];
                ScrollTargetTop(targetGo.transform);
            };
        }

        private void ScrollTargetTop(Transform target)
        {
            // Finds the panel's visible center in its local space and a target point based on the
            // cell. The target is the cell's y minus half the panel height plus half a cell. For
            // example, a cell at y = -300 in a 600-high panel gives -300 - 300 + 75 = -525.
            var t = _scrlView.panel.cachedTransform;
            var corners = _scrlView.panel.worldCorners;
            var pos = (corners[2] + corners[0]) * 0.5f;

            var targetPos = new Vector3(0f, target.localPosition.y - _scrlView.panel.height / 2f + CELL_HEIGHT / 2, 0);
            Vector3 offset = t.InverseTransformPoint(pos);
            var moveAmount = targetPos - offset;

            // Springs the panel (strength 8) by the difference between the two points, so the view
            // scrolls smoothly instead of jumping.
            SpringPanel.Begin(_scrlView.panel.cachedGameObject, t.localPosition - moveAmount, 8f);
        }

        /// <summary>
        /// ボタン非表示リスナーの追加
        /// </summary>
        protected void SetDisableColider<T>(T c) where T : MonoBehaviourExtend, ICharacterSelectCell
        {
            _disableCollider += () => c.SetActiveCollider(false);
        }

        protected T CreateCharacterCell<T>(Network.CharacterInfo cInfo, CharacterSelectCell.ViewType viewType = CharacterSelectCell.ViewType.INTIMACY, int favNum = -1) where T : MonoBehaviourExtend, ICharacterSelectCell
        {
            // Each cell is a new copy of _cellPrefab and must carry a component of type T.
            GameObject cell = Instantiate(_cellPrefab);
            T c = cell.GetComponent<T>();
            if (cInfo != null)
            {
                c.SetupView(cInfo, OnButtonDecide);
                c.SetViewMode(viewType);
            }
            else
            {
                // A null cInfo (an id with no master data) still gets a cell, but in NONE mode, so
                // the slot stays in the layout while nothing is shown.
                c.SetViewMode(CharacterSelectCell.ViewType.NONE);
            }

            c.MoveParentWithLocalTransform(_scrlView.gameObject);
            c.SetLayer(_scrlView.gameObject.layer);

            if (favNum > 0)
            {
                c.SetFavoritePanel(favNum);
            }

            return c;
        }

        /// <summary>
        /// 全キャラクターのセルを並べ、チームメニューを親に付ける
        /// </summary>
        public void SetupCharacterList<T>(GameObject parent, System.Action<string> onSelect, CharacterSelectCell.ViewType viewType, List<string> favList) where T : MonoBehaviourExtend, ICharacterSelectCell
        {
            var idList = new List<string>();
            // Takes every character in master order, so a cell's index in _cells matches the order
            // the team menu expects.
            foreach (var chara in DalnomexDataManager.GetMaster().characterList)
            {
                idList.Add(chara.characterId);
            }
            SetupCharacterList<T>(idList, onSelect, viewType, favList);
            SetupTeamMenu(parent);
        }

        /// <summary>
        /// 指定したキャラクターのセルを上から順に並べる. お気に入りに入っているキャラにはその番号(1から)を付ける.
        /// </summary>
        public void SetupCharacterList<T>(List<string> idList, System.Action<string> onSelect, CharacterSelectCell.ViewType viewType = CharacterSelectCell.ViewType.INTIMACY, List<string> favList = null) where T : MonoBehaviourExtend, ICharacterSelectCell
        {
            _onDecideChara = onSelect;
            _cells = new List<GameObject>();

            for (int i = 0; i < idList.Count; i++)
            {
                var cInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(idList[i]);
                // IndexOf returns -1 when an id is missing, which gives favNum 0 and no badge. The
                // first favorite gets 1. A null favList gives -1.
                int favNum = (favList != null) ? favList.IndexOf(idList[i]) + 1 : -1;
                T cell = CreateCharacterCell<T>(cInfo, viewType, favNum);
                // Cells are stacked downward. For example, i = 2 is placed at y = -300.
                cell.transform.localPosition = new Vector3(0f, -CELL_HEIGHT * i, 0f);
                SetDisableColider(cell);
                _cells.Add(cell.gameObject);
            }
        }

        /// <summary>
        /// Waits one frame at a time until the scroll view and then every cell are active. It waits
        /// one more frame before resetting the scroll position, so the reset uses the final layout.
        /// </summary>
        public IEnumerator WaitForListReposition()
        {
            if (_scrlView == null)
            {
                yield break;
            }

            while (!NGUITools.GetActive(_scrlView.gameObject))
            {
                yield return 0;
            }

            foreach (var cell in _cells)
            {
                while (!NGUITools.GetActive(cell))
                {
                    yield return 0;
                }
            }

            yield return 0;
            _scrlView.ResetPosition();
        }

        private void OnButtonDecide(string charaId)
        {
            // Turning off all colliders first keeps a second cell from being selected while the
            // first choice is handled.
            _disableCollider();

            if (_onDecideChara != null)
            {
                _onDecideChara(charaId);
            }
        }
    }
}
