/*
 * Builds one drag-drop menu per training entry at fixed positions and passes their icon events up
 * through its own handlers. Drag-drop mode, depth and detach requests go to every menu, while
 * attach goes to the menu whose id matches. Reset, and OnDestroy through it, destroys every menu
 * object. CreateList has to run before the other members, because _list is only assigned there.
 */
using Network;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;

namespace Home.Training
{
	public class TrainingMenuList : MonoBehaviourExtend
	{
		[SerializeField]
		private TrainingDragDropTraining _prefab;

		private List<TrainingDragDropTraining> _list;

        public System.Action<TrainingCharacterIcon> OnIconPressHandler;
		public System.Action<TrainingCharacterIcon> OnIconReleaseHandler;
		public System.Action<string, TrainingDragDropTraining> OnIconDragDropReleaseHandler;

        /// <summary>
        /// Slot i is used for the i-th menu: three in a row at y 237.5 and two below at y 57.
        /// </summary>
        private readonly List<Vector3> _positions = new List<Vector3>()
		{
			new Vector3(-203f, 237.5f),
			new Vector3(0, 237.5f),
			new Vector3(203f, 237.5f),
			new Vector3(-103, 57),
			new Vector3(103, 57)
		};

		public void OnDestroy()
		{
			// Destroying the list also destroys the menu objects it spawned.
			Reset();
		}

		public void Reset()
        {
			// _list stays null until CreateList has run.
			if (_list == null)
            {
				return;
            }

			_list.ForEach(x =>
            {
				if (x != null && x.gameObject != null)
                {
					Destroy(x.gameObject);
				}

			});
			_list.Clear();
        }

		public void Initialize()
		{
			CreateList(DalnomexDataManager.GetTrainingInfo().MenuList);
		}

        /// <summary>
        /// 5種類の特訓メニュー
        /// </summary>
        /// <param name="list"></param>
		public void CreateList(List<TrainingMenuInfo> list)
		{
			// Each call starts a new list, and menus from an earlier call are no longer tracked
			// here.
			_list = new List<TrainingDragDropTraining>();
			int count = 0;
			foreach (var li in list)
			{
				var training = Instantiate(_prefab);
				training.Initialize(li);

				training.transform.SetParent(transform);
				training.transform.localScale = Vector3.one;
				
				// Menus are placed by their order in the source list.
				training.transform.localPosition = _positions[count];
				training.OnIconPressHandler = OnIconPressAction;
				training.OnIconReleaseHandler = OnIconReleaseAction;
				training.OnIconDragDropReleaseHandler = OnIconDragDropReleaseAction;
				
				_list.Add(training);
				count++;
			}
		}

        /// <summary>
        /// 各特訓メニューの演出
        /// </summary>
		public void ShowTween()
		{
			var seq = DOTween.Sequence();
			foreach (var li in _list)
			{
				// Join runs the tweens in parallel, so every menu slides in at the same time.
				seq.Join(DalnomexCommonAnimation.CommonTransition.FadeSlideIn(li.Panel, DalnomexCommonAnimation.SlideDirection.TOP));
			}

			seq.Play();
		}

        /// <summary>
        /// キャラアイコンアタッチ
        /// </summary>
        /// <param name="trainingId"></param>
        /// <param name="characterId"></param>
		public void AttachIcon(string trainingId, string characterId)
		{
			// This finds the first menu whose TrainingId equals trainingId.
			var menu = _list.Find(x => x.TrainingId == trainingId);
			menu.AttachIcon(characterId);
		}

        /// <summary>
        /// キャラアイコンデタッチ
        /// </summary>
        /// <param name="characterId"></param>
		public void DetachIcon(string characterId)
		{
			// Every menu is asked to detach, so the character is removed wherever it sits.
			_list.ForEach(x => x.DetachIcon(characterId));
		}

        /// <summary>
        /// ドラッグドロップ可能な状態へ
        /// </summary>
        /// <param name="active"></param>
		public void ChangeDragDropMode(bool active)
		{
			_list.ForEach(area => area.ChangeDragDropMode(active));
		}

        /// <summary>
        /// 5個の選択UIの深度
        /// </summary>
        /// <param name="depth"></param>
		public void AddDepth(int depth)
        {
			_list.ForEach(area => area.AddDepth(depth));
        }

        /// <summary>
        /// キャラアイコンをプレスした
        /// </summary>
		public void OnIconPressAction(TrainingCharacterIcon icon)
		{
			OnIconPressHandler.InvokeSafe(icon);
		}

        /// <summary>
        /// キャラアイコンを離した
        /// </summary>
        public void OnIconReleaseAction(TrainingCharacterIcon icon)
		{
			OnIconReleaseHandler.InvokeSafe(icon);
		}

		public void OnIconDragDropReleaseAction(string characterId, TrainingDragDropTraining training)
		{
			OnIconDragDropReleaseHandler.InvokeSafe(characterId, training);
		}

        public Vector3 GetMenuPosition()
        {
			// Returns the world position of the first menu.
			return _list[0].transform.position;
        }

        public void SetMenuColliderActive(bool active)
        {
            // The loop starts at 1, so the first menu's collider is never changed here.
            for (int i = 1; i < _list.Count; ++i)
            {
				_list[i].SetColliderActive(active);
			}
		}
    }
}
