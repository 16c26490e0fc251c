/*
 * Builds a battle popup by attaching the concrete window component to a common window frame,
 * creating its content through the subclass, and sizing the frame to a fixed frame height plus the
 * content's own height. Create is the entry point: it links frame and content, initializes the
 * content with optional fixed battle info, then sets size, title and contents, and calls the
 * _OnInitialize hook last so subclasses see a fully built window. Open shows the frame and returns
 * a waiter that lasts while this component exists. OnDestroy clears both references, so later Open
 * or Close calls log an error instead of using the frame.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The self-referencing constraint on WindowType lets the static Create return the concrete
    /// subclass without a cast.
    /// </summary>
    public abstract class AbstBattleUIPopupWindow<WindowType, ContentType> : MonoBehaviour 
        where WindowType : AbstBattleUIPopupWindow<WindowType, ContentType>
        where ContentType : MonoBehaviour, IBattleUIPopupContent
    {
        //=========================================
        // プロパティ
        //=========================================
        public virtual DalnomexCommonWindowBase.WindowSize Width
        {
            get { return DalnomexCommonWindowBase.WindowSize.SIZE_M; }
        }
        public virtual int FrameHeight
        {
            // Height of the frame alone; the content height is added on top, e.g. 184 + a content
            // height of 300 gives 484.
            get { return 184; } // ウィンドウサイズ44 + ボタンサイズ140
        }
        public abstract string TitleLocalizeKey { get; }

        public DalnomexCommonWindowBase frame { get; private set; }
        public ContentType content { get; private set; }

        //=========================================
        // メソッド
        //=========================================
        protected abstract ContentType _CreateContent();

        public static WindowType Create(GameObject parent)
        {
            return AbstBattleUIPopupWindow<WindowType, ContentType>.Create(parent, null);
        }
        public static WindowType Create(GameObject parent, BattleFixedInfo fixedInfo)
        {
            var frame = DalnomexCommonWindowBase.CreateCommonWindow(parent);
            // The component is added before content exists, so _CreateContent runs while frame and
            // content are still null.
            var window = frame.AddComponent<WindowType>();
            var content = window._CreateContent();
            window.frame = frame;
            window.content = content;

            // Content is initialized before its Height is read below, so the height can depend on
            // the fixed info.
            content.Initialize(fixedInfo);

            frame.SetWindowSize(window.Width, window.FrameHeight + content.Height);
            frame.SetTitle(Localize.Get(window.TitleLocalizeKey));
            frame.AddContents(content.gameObject);

            // Runs after size, title and contents are set, so overrides can rely on a finished
            // window.
            window._OnInitialize();

            return window;
        }

        public WaitWhileExist<AbstBattleUIPopupWindow<WindowType, ContentType>> WaitForDestroy()
        {
            return new WaitWhileExist<AbstBattleUIPopupWindow<WindowType, ContentType>>(this);
        }

        /// <summary>
        /// コンテンツの高さが動的に変わる場合にサイズを再調整する。
        /// ウィンドウの幅を変えることは無いはず。
        /// </summary>
        public void AdjustWindowSize()
        {
            // Only the height is recomputed; call this after the content's Height changes.
            this.frame.SetWindowSize(this.Width, this.FrameHeight + this.content.Height);
        }

        public WaitWhileExist<AbstBattleUIPopupWindow<WindowType, ContentType>> Open()
        {
            if (frame == null)
            {
                Debug.LogError("frame == null");
                // Callers that wait on the result must handle null here.
                return null;
            }
            frame.Open();
            return WaitForDestroy();
        }

        public void Close()
        {
            if (frame == null)
            {
                Debug.LogError("frame == null");
                return;
            }
            frame.Close();
        }

        protected virtual void _OnInitialize() { }

        protected virtual void OnDestroy()
        {
            // Clearing these makes Open and Close fall into their null-frame branch after
            // destruction.
            frame = null;
            content = null;
        }
    }
}
