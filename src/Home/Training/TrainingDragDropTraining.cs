/*
 * One training menu slot, built from menu info, that holds up to three character icons. Initialize
 * spawns the thumbnail and hides the drop area; drag-drop mode shows the area and loops a fade on
 * the add marker. Attaching and detaching icons keeps _iconList in order and snaps each icon to a
 * fixed point by its index. Icon press, release and drop events are passed up through the public
 * handlers. AddDepth shifts the child panels captured in Awake along with each icon's panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;

namespace Home.Training
{
	[RequireComponent(typeof(UIPanel), typeof(BoxCollider))]
	public class TrainingDragDropTraining : MonoBehaviourExtend
	{
        // 3つのアイコンの座標
        private readonly List<Vector3> _iconPosList = new List<Vector3>()
        {
            new Vector3(-45, -16, 0),
            new Vector3(45, -16, 0),
            new Vector3(0, 34, 0)
        };

        [SerializeField]
		private TrainingMenuThumbnail _prefab;

		[SerializeField]
		private TrainingCharacterIcon _iconPrefab;

		[SerializeField]
		private GameObject _dropAreaRoot;

		[SerializeField]
		private UIWidget _addIcon;
		private UIPanel _panel;

		/// <summary>
		/// The running fade loop, or null when none is playing.
		/// </summary>
		private DG.Tweening.Sequence _seq;

		// 育成に表示されているキャラアイコン
		private List<TrainingCharacterIcon> _iconList = new List<TrainingCharacterIcon>();

        public System.Action<TrainingCharacterIcon> OnIconPressHandler;
		public System.Action<TrainingCharacterIcon> OnIconReleaseHandler;
		public System.Action<string, TrainingDragDropTraining> OnIconDragDropReleaseHandler;

        public UIPanel Panel
		{
			// The UIPanel is looked up once and then cached.
			get { return _panel ?? (_panel = GetComponent<UIPanel>()); }
		}

		protected UIPanel[] _ui { get; private set; }
        
		public string TrainingId { get; private set; }

		/// <summary>
		/// 起動時に処理
		/// UIPanel.depth値を取得するために必要
		/// </summary>
		private void Awake()
		{
			Debug.Log(TrainingHelper.Message("起動時に取得しておく"));
			// This array only holds panels that exist at Awake, so AddDepth adjusts attached icons
			// separately.
			_ui = GetComponentsInChildren<UIPanel>();
		}

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
		{
			DetachIconAll();
		}

		public void Initialize(Network.TrainingMenuInfo info)
		{
			TrainingId = info.trainingId;

			var prefab = Instantiate(_prefab);
			prefab.transform.SetParent(transform);
			prefab.transform.localScale = Vector3.one;
			prefab.transform.localPosition = Vector3.zero;
			prefab.Initialize(info);
            
            // The drop area stays hidden until ChangeDragDropMode(true) is called.
            _dropAreaRoot.gameObject.SetActive(false);
		}

		/// <summary>
		/// ドラッグドロップ可能な時に状態遷移
		/// </summary>
		/// <param name="active"></param>
		public void ChangeDragDropMode(bool active)
		{
			_dropAreaRoot.gameObject.SetActive(active);
			if (active)
			{
				PlayFlash();
			}
			else
			{
				KillFlash();
			}
		}

		private void PlayFlash()
		{
			// The previous loop is killed first, so repeated activation never stacks fades.
			KillFlash();

			_seq = DalnomexCommonAnimation.LoopFadeAnim(_addIcon);
			_seq.Play();
		}

		private void KillFlash()
		{
			if (_seq != null && _seq.IsActive())
			{
				// Kill(false) stops the tween where it is, without jumping to its end state.
				_seq.Kill(false);
			}

			_seq = null;
		}

        /// <summary>
        /// キャラアイコンアタッチ
        /// </summary>
        /// <param name="characterId"></param>
        public void AttachIcon(string characterId)
		{
			// A fourth attach is logged and ignored, leaving the list unchanged.
			if (_iconList.Count >= 3)
			{
				Debug.LogError("これ以上選択できません");
				return;
			}

			var instance = Instantiate(_iconPrefab);
			instance.Initialize(transform, characterId);
			instance.OnPressHandler = OnIconPressAction;
			instance.OnReleaseHandler = OnIconReleaseAction;
			instance.OnDragDropReleaseHandler = OnIconDragDropReleaseAction;
			instance.RegisterTraining(this);

			_iconList.Add(instance);
			__IconPosUpdate();
		}

		/// <summary>
		/// キャラアイコンデタッチ
		/// </summary>
		/// <param name="characterId"></param>
		public void DetachIcon(string characterId)
		{
			// Find returns the first match, so each call removes at most one icon with this id.
			var icon = _iconList.Find(x => x.CharacterId == characterId);
			if (icon != null)
			{
                _iconList.Remove(icon);
				Destroy(icon.gameObject);

				// The remaining icons close the gap. Removing index 0 of three moves the other two
				// to slots 0 and 1.
				__IconPosUpdate();
			}
		}

		/// <summary>
		/// キャラアイコンをすべてデタッチ
		/// </summary>
		public void DetachIconAll()
        {
			// The loop iterates over a copy because DetachIcon removes entries from _iconList.
			foreach (var icon in _iconList.ToArray())
			{
				DetachIcon(icon.CharacterId);
			}

			_iconList.Clear();
        }

        /// <summary>
        /// キャラアイコンの座標更新
        /// </summary>
		private void __IconPosUpdate()
		{
			for (int i = 0; i < _iconList.Count; ++i)
			{
				if (_iconList[i] != null)
				{
					_iconList[i].transform.localPosition = _iconPosList[i];
				}
			}
		}

		/// <summary>
		/// 画面の深度
		/// </summary>
		/// <param name="depth"></param>
		public void AddDepth(int depth)
		{
			foreach (var ui in _ui)
			{
				// Depth is added, not set. A panel at 10 with AddDepth(5) ends at 15.
				ui.depth += depth;
			}

			foreach (var icon in _iconList)
			{
				icon.Panel.depth += depth;
			}
		}

		public void OnIconPressAction(TrainingDragDropBase dd)
		{
			// The as cast passes null for a press source that is not a TrainingCharacterIcon.
			OnIconPressHandler.InvokeSafe(dd as TrainingCharacterIcon);
		}

		public void OnIconReleaseAction(TrainingDragDropBase dd)
		{
			OnIconReleaseHandler.InvokeSafe(dd as TrainingCharacterIcon);
		}

		public void OnIconDragDropReleaseAction(string characterId, TrainingDragDropTraining training)
        {
			OnIconDragDropReleaseHandler.InvokeSafe(characterId, training);
        }

		public void SetColliderActive(bool active)
        {
			// RequireComponent guarantees this BoxCollider exists.
			var collider = GetComponent<BoxCollider>();
			collider.enabled = active;
        }

	}
}
