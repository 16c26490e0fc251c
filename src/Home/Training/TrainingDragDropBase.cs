/*
 * Extends NGUI's UIDragDropItem so that subclasses get simple hooks: OnPress or OnRelease when the
 * press state changes, DragDropStart when a drag begins, and DragDropRelease with the training
 * slot found on the drop surface. The base records the position when a drag starts and restores it
 * on release. AddDepth shifts the depth of every child panel collected in Awake.
 */
using System;

using UnityEngine;
using TalsaRa;
using Network;
using TalsaRa.InvokeExtension;

namespace Home.Training
{
	/// <summary>
	/// トレーニングドラッグドロップ基底
	/// </summary>
	[RequireComponent(typeof(UIPanel))]
	[RequireComponent(typeof(BoxCollider))]
	public class TrainingDragDropBase : UIDragDropItem
	{
		public bool enabledCollider
		{
			get { return mCollider.enabled; }
			set { mCollider.enabled = value; }
		}

		public Action<TrainingDragDropBase> OnPressHandler;
		public Action<TrainingDragDropBase> OnReleaseHandler;

		// パネル
		private UIPanel _panel;
		public UIPanel Panel
		{
			// Looks up the UIPanel on first access and caches it for later calls.
			get { return _panel = _panel ?? GetComponent<UIPanel>(); }
		}

		// 子パネル
		protected UIPanel[] _ui;

		protected Vector3 _startPosition;

		/// <summary>初期化</summary>
		protected override void Awake()
		{
			base.Awake();
			_ui = GetComponentsInChildren<UIPanel>();
		}

		/// <summary>階層を上げる</summary>
		public void AddDepth(int depth)
		{
			foreach (var ui in _ui)
			{
				ui.depth += depth;
			}
		}

		/// <summary>プレス時</summary>
		protected override void OnPress(bool isPressed)
		{
			base.OnPress(isPressed);
			if ( mPressed )
			{
				OnPress();
			}
			else
			{
				// A release while still dragging stops the drag before OnRelease runs.
				if (mDragging) StopDragging(null);
				OnRelease();
			}
		}

		protected virtual void OnPress()
		{
			OnPressHandler.InvokeSafe(this);
		}

		protected virtual void OnRelease()
		{
			OnReleaseHandler.InvokeSafe(this);
		}

		/// <summary>サーフェス確認</summary>
		private TrainingDragDropTraining TrainingFromSurface(GameObject surface)
		{
			if (surface == null) return null;
			// Returns null when the surface has no TrainingDragDropTraining, so drops outside a
			// slot reach subclasses as null.
			return surface.GetComponent<TrainingDragDropTraining>();
		}

		/// <summary>ドラッグドロップ開始</summary>
		protected override void OnDragDropStart()
		{
			base.OnDragDropStart();
			_startPosition = transform.localPosition;
			DragDropStart();
		}

		protected virtual void DragDropStart()
		{
		}

		/// <summary>ドラッグドロップリリース</summary>
		protected override void OnDragDropRelease(GameObject surface)
		{
			base.OnDragDropRelease(surface);
			// Every drop, on a slot or not, snaps back to the drag start; subclasses decide what
			// the drop means.
			transform.localPosition = _startPosition;
			DragDropRelease(TrainingFromSurface(surface));
		}

		protected virtual void DragDropRelease(TrainingDragDropTraining training)
		{
		}
	}
}
