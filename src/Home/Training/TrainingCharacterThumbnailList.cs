/*
 * Keeps a scrollable grid of draggable thumbnails for master-data characters that are not in
 * training, and forwards their press, release and drop events to its own handlers. Create walks
 * the master character list, removes thumbnails of characters found in the status list, updates or
 * creates the rest, and then asks the grid to reposition. Other methods act on every thumbnail at
 * once, such as depth, mask and colliders, or on one found by character ID, such as marking it
 * selected or scrolling to it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using TalsaRa;
using Network;
using DG.Tweening;
using TalsaRa.InvokeExtension;

namespace Home.Training
{
	/// <summary>
	/// トレーニングキャラクターリスト
	/// </summary>
	public class TrainingCharacterThumbnailList : MonoBehaviourExtend
	{
		[SerializeField] private TrainingDragDropCharacter _prefab;
		[SerializeField] private UIGrid _grid;
		[SerializeField] private UIScrollView _scrollView;
		[SerializeField] private UIWidget _container;
		// プレス時イベント
		public Action<TrainingDragDropCharacter> OnPressHandler;
		// リリース時イベント
		public Action<TrainingDragDropCharacter> OnReleaseHandler;
		// ドラッグドロップ開始時イベント
		public Action<TrainingDragDropCharacter> OnDragDropStartHandler;
		// ドラッグドロップ終了時
		// 引数リターンタイプ => 1. キャラクターID 2. トレーニングID
		public Action<string,string> OnDragDropReleaseHandler;

		private List<TrainingDragDropCharacter> _list = new List<TrainingDragDropCharacter>();

		public void OnDestroy()
		{
			Destroy();
		}

		/// <summary>破棄</summary>
		private void Destroy()
		{
			_list.ForEach( x =>
				{
					if ( x != null && x.gameObject != null )
					{
						// This call takes an argument, so it reaches Unity's Object.Destroy and
						// not the parameterless method it sits in.
						Destroy(x.gameObject);
					}
				});
			_list.Clear();
		}

		/// <summary>
		/// 初期化実行
		/// </summary>
		/// <param name="info">情報</param>
		public void Initialize(TrainingStatusList info)
		{
			Create(info);
			_scrollView.ResetPosition();
		}

		/// <summary>生成</summary>
		private void Create(TrainingStatusList info)
		{
			var count = 0;
			// 全キャラクター情報分乗る
			foreach (var character in DalnomexDataManager.GetMaster().characterList)
			{
				// count rises for every master character, including removed ones, so the third
				// master character's thumbnail gets the prefab instance name followed by 03.
				count++;
				var isTraining = info.List.Exists(training => training.CharacterId == character.characterId);
				if ( isTraining )
				{
					// Repeated Initialize calls also drop thumbnails for characters that started
					// training since the previous call.
					Remove(character.characterId);
				}
				else
				{
					// Existing thumbnails are refreshed in place rather than duplicated, so there
					// is one per character ID.
					var thmb = _list.Find(x => x.characterId == character.characterId);
					if (thmb != null)
					{
						thmb.UpdateView(character, isTraining);
					}
					else
					{
						var instantiateThmb = CreateThmbnail(character, isTraining );
						instantiateThmb.name = string.Format("{0}{1:00}",instantiateThmb.name, count);
						_list.Add(instantiateThmb);
						_grid.AddChild( instantiateThmb.transform );
					}
				}
			}
			// Makes the grid lay out its children again, which covers both added and removed
			// thumbnails.
			_grid.repositionNow = true;
		}

		/// <summary> スレッド生成 </summary>
		private TrainingDragDropCharacter CreateThmbnail(Network.CharacterInfo character, bool isTraining)
		{
			var thumbnail = Instantiate(_prefab);
			thumbnail.Initialize(character, isTraining);
			thumbnail.SetScrollvew(_scrollView);
			thumbnail.SetParent(transform);
			thumbnail.OnPressHandler = OnPressAction;
			thumbnail.OnReleaseHandler = OnReleaseAction;
			thumbnail.OnDragDropStartHandler = OnDragDropStartAction;
			thumbnail.OnDragDropReleaseHandler = OnDragDropReleaseAction;
			thumbnail.AddDepth( 10 );
			return thumbnail;
		}

		/// <summary>キャラクター削除</summary>
		/// <param name="characterId"></param>
		private void Remove(string characterId)
		{
			var thmb = _list.Find(x => x.characterId == characterId);
			if (thmb == null)
			{
				return;
			}
			_list.Remove(thmb);
			_grid.RemoveChild(thmb.transform);
			Destroy(thmb.gameObject);
		}

		/// <summary> ポップアップトランジション</summary>
		public void ButtonTween()
		{
			// Colliders stay off while the container slides in from the bottom, so thumbnails
			// cannot be pressed or dragged during the animation.
			var seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn( _container, DalnomexCommonAnimation.SlideDirection.BOTTOM )
				.OnStart(()=>{
					_list.ForEach(button=> button.enabledCollider = false);
				})
				.OnComplete(()=>{
					_list.ForEach(button=> button.enabledCollider = true);
				});
			seq.Play();
		}

		public void Selected(string characterId)
		{
			// Matching is by substring, and the first thumbnail whose ID contains the given text
			// is used.
			var character = _list.Find(chara => chara.characterId.Contains(characterId));
			character.Selected();
		}

		public void Released(string characterId)
		{
			var character = _list.Find(chara => chara.characterId.Contains(characterId));
			character.Released();
		}

		/// <summary>階層を上げる</summary>
		public void AddDepth(int depth)
		{

			_list.ForEach( thmb =>
			{
				thmb.AddDepth( depth );
			});
		}

		/// <summary>マスク</summary>
		public void SetMaskActive(bool active)
		{
			_list.ForEach( thmb => thmb.SetMaskActive(active) );
		}

		/// <summary> スレッドプレス時 </summary>
		private void OnPressAction(TrainingDragDropBase dd)
		{
			// The as cast gives null for any item that is not a TrainingDragDropCharacter; every
			// thumbnail wired in CreateThmbnail is one.
			OnPressHandler.InvokeSafe(dd as TrainingDragDropCharacter);
		}

		/// <summary> スレッドリリース時</summary>
		private void OnReleaseAction(TrainingDragDropBase dd)
		{
			OnReleaseHandler.InvokeSafe(dd as TrainingDragDropCharacter);
		}

		/// <summary> ドラッグドロップ開始時 </summary>
		private void OnDragDropStartAction(TrainingDragDropCharacter thumbnail)
		{
			OnDragDropStartHandler.InvokeSafe(thumbnail);
		}

		/// <summary> キャラクタードラッグドロップ終了時</summary>
		/// <param name="characterId">キャラクターID</param>
		/// <param name="trainingId">トレーニングID</param>
		private void OnDragDropReleaseAction(string characterId,string trainingId)
		{
			OnDragDropReleaseHandler.InvokeSafe( characterId, trainingId );
		}

		public void ScrollDisable()
		{
			_scrollView.enabled = false;
		}

		public TrainingDragDropCharacter SetScrollPosition(string characterId)
		{
			var index = _list.FindIndex( a => a.characterId.Equals( characterId ) );
			// Scrolls left by one cell width per index; with 100-wide cells, the character at
			// index 3 moves the view by -300 on x.
			_scrollView.MoveRelative( new Vector3( -1 * _grid.cellWidth * index, 0, 0 ) );
			return _list[ index ];
		}

		public void CharacterColliderDisable(string enableCharacterId)
		{
			// Every thumbnail except the one with the given ID becomes unclickable; that one keeps
			// its current collider state.
			foreach( var character in _list )
			{
				if( !character.characterId.Equals( enableCharacterId ) )
				{
					character.enabledCollider = false;
				}
			}
		}

		public void ResetScroll()
		{
			_scrollView.enabled = true;
			// Re-enables scrolling and every collider, undoing ScrollDisable and
			// CharacterColliderDisable.
			_scrollView.MoveRelative( Vector3.zero );
			foreach( var character in _list )
			{
				character.enabledCollider = true;
			}
		}
	}
}
