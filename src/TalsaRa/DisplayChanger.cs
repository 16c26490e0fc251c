/*
 * Runs one display change as a temporary GameObject. The static Switch methods build a change
 * logic and pass it to CreateChanger, which places the changer under the old display's parent with
 * an input-blocking collider. When Start runs, the changer runs the logic's coroutine, then the
 * caller's endAction, then ChangeEnd. It then destroys itself, taking the blocker and anything the
 * logic parented to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TalsaRa
{

    /// <summary>
    /// DisplayBaseの表示状態を切り替える場合に使うメソッド群です。
    /// 各クラスの実装で、消去時と表示開始時の更新に実装漏れが出ないよう使って下さい。
    /// </summary>
    public class DisplayChanger : MonoBehaviourExtend
    {

        private DisplayChangeLogicBase _changeLogic;
        private System.Action _endAction;

        #region 切り替えメソッド群

        /// <summary>
        /// slideして切り替えるシーンを作成します。
        /// </summary>
        /// <param name="delta">正ならばfromが右へ、toが左から入る。負ならば逆向き</param>
        public static DisplayChanger SwitchSlide(DisplayBase from, DisplayBase to, float time, float delta, IDisplayChangeParameter parameter, System.Action endAction)
        {
            DisplayChangeLogicBase logic = new DisplayChangeSlide(from, to, time, delta, parameter);
            return CreateChanger(logic, endAction,1000);
        }

        /// <summary>
        /// 瞬時にシーンが切り替わります。
        /// </summary>
        public static DisplayChanger SwitchQuick(DisplayBase from, DisplayBase to, IDisplayChangeParameter parameter, System.Action endAction)
        {
            DisplayChangeLogicBase logic = new DisplayChangeQuick(from, to, parameter);
            return CreateChanger(logic, endAction,1000);
        }

        /// <summary>
        /// 暗転して、暫くしたのちにシーンが切り替わります。
        /// </summary>
        public static DisplayChanger SwitchBlack(DisplayBase from, DisplayBase to, float time, IDisplayChangeParameter parameter, System.Action endAction)
        {
            // This overload uses render queue 3500, not the 3200 default in DisplayChangeBlack's
            // constructors.
            return SwitchBlack(from, to, time, 3500, parameter, endAction);
        }

        /// <summary>
        /// 暗転して、暫くしたのちにシーンが切り替わります。
        /// </summary>
        public static DisplayChanger SwitchBlack(DisplayBase from, DisplayBase to, float time, int renderQueue, IDisplayChangeParameter parameter, System.Action endAction)
        {
            DisplayChangeLogicBase logic = new DisplayChangeBlack(from, to, time, renderQueue, parameter);
            return CreateChanger(logic, endAction,1000);
        }
        #endregion



        /// <summary>
        /// 上記で実装済みの切り替えを行いたい場合は、上記を使用して下さい。
        /// 新規のシーン切り替えを作成したい場合は、割り当てるのも良い。
        /// </summary>
        /// <param name="logic">行いたいシーン切り替えを行うロジックのクラスのインスタンス。</param>
        public static DisplayChanger CreateChanger(DisplayChangeLogicBase logic, System.Action endAction, int panelDepth = 1000)
        {
            GameObject changerObj = new GameObject("SceneChanger");
            // Taken from the old display so the blocking collider below is on the same layer as
            // the UI it covers.
            changerObj.layer = logic.FromDisplay.gameObject.layer;
            DisplayChanger changer = changerObj.AddComponent<DisplayChanger>();
            changer._changeLogic = logic;
            changer._endAction = endAction;

            // The old display must have a parent, or this line throws.
            changer.MoveParentWithLocalTransform(logic.FromDisplay.transform.parent.gameObject); //(UI)1階層を考えているので親の親はparentで一つ辿っている

            //Changerに対してPanelを追加し、画面全体を覆うコライダーで切り替え中の入力を遮る
            UIPanel panel = changerObj.AddComponent<UIPanel>();
            // Every Switch method passes 1000 here.
            panel.depth = panelDepth;

            GameObject screenCollider = new GameObject("ScreenCollider");
            screenCollider.layer = changerObj.layer;
            screenCollider.transform.SetParent(changerObj.transform, false);
            BoxCollider pnt = screenCollider.AddComponent<BoxCollider>();
            pnt.isTrigger = true;
            // A 2000×2000 trigger at z -500, with a UIWidget beside it, takes clicks inside that
            // area for as long as the changer exists.
            pnt.center = new Vector3(0, 0, -500);
            pnt.size = new Vector3(2000, 2000, 1f);
            screenCollider.AddComponent<UIWidget>();

            return changer;
        }

        void Start()
        {
            // The change begins only when Unity calls Start, after CreateChanger has already
            // returned the changer.
            StartCoroutine(MainCoroutine());
        }

        IEnumerator MainCoroutine()
        {
            yield return StartCoroutine(_changeLogic.ChangeCoroutine(this));
            // endAction runs before ChangeEnd, so at this point the new display's OnEnableComplete
            // has not been called yet.
            if (_endAction != null) _endAction();
            _changeLogic.ChangeEnd(this);
            Destroy(gameObject);
        }

    }
}
