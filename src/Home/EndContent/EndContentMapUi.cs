/*
 * Runs the end-content world map: creates stage icons once on a pannable container over a
 * background, marks icons by stage state, pans the container by input within the background's
 * bounds, and plays the searchlight sequence that opens a stage. Bounds are computed after the
 * background loads and stay zero until then, pinning the container at the origin. Searchlights
 * come from a pool handed out by GetFreeLoadLight and reclaimed together by ResetLight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Network;
using UnityEngine;
using TalsaRa.InvokeExtension;

namespace Home.EndContent
{
	public class EndContentMapUI: MonoBehaviourExtend 
	{
		[SerializeField] private EndContentMapDisplay _display;
		[SerializeField] private GameObject _container;
		[SerializeField] private GameObject _lightContainer;
		[SerializeField] private TextureAssetLoader _bg;
		[SerializeField] private EndContentMapIcon _iconPrefab;

        // ローディングエフェクト始点を中央に持ってくるためのエフェクト
        [SerializeField] private EndContentMapLoadLight _lightPrefab;

        private bool _isCreated = false;
		private float _scrollableWidth;
		private float _scrollableHeight;
		private List<EndContentMapIcon> _createdIcons = new List<EndContentMapIcon>();

		// 表示済みの移動ゲートサーチライトエフェクトをすべて記録しておく
		private List<EndContentMapLoadLight> _reservedLoadLights = new List<EndContentMapLoadLight>();
		private int _freeLoadLightIndex = 0;

        private string _ecId;

		private void Update()
		{
            // EC以外のマップページが表示されている
            if(!_display.isMapActive)
            {
                return;
            }

            // コンテナを指の移動に合わせてスクロールさせる
            Vector3 pos = _container.transform.localPosition;
			// Input delta is scaled by 0.8, so a 10 unit drag moves the map 8 units before
			// clamping.
			SetContainerPosition(pos.x + InputManager.delta.x * 0.8f, pos.y + InputManager.delta.y * 0.8f);

			for(int i=0; i<_createdIcons.Count; i++)
			{
				_createdIcons[i].CheckLogoEnable();
			}
		}

		public void Create(Action callback)
		{
			// The flag is set before loading starts, so any later call just invokes the callback
			// at once.
			if(_isCreated)
			{
				callback.InvokeSafe();
				return;
			}

			_isCreated = true;
			StartCoroutine(_Create(callback));
		}

		private IEnumerator _Create(Action callback)
		{
			bool bgLoaded = false;
			_bg.LoadAsset("img_bg_ui-ec-map-01", (s) => bgLoaded = true);

			int _iconLoaded = 0;
			int _iconCreate = 0;
			for(int i=0; i<EndContentDefine.MAP_ICON_POSITION.Count; ++i)
			{
				Vector3 pos = EndContentDefine.MAP_ICON_POSITION[i];

				// Iconを作ってコンテナに放り込んでから位置をセットしている
				var icon = Instantiate(_iconPrefab);
				AddChildWithLocalTransform(icon.gameObject, _container);
				icon.transform.localPosition = pos;
				_iconCreate++;

				icon.Initialize(i, () => _iconLoaded++);
				_createdIcons.Add(icon);
			}

			// 背景ができるのを待ってスクロール幅を設定
			yield return new WaitUntil(() => bgLoaded);

			// 背景の端に余白を残す
			_scrollableWidth = Mathf.Floor(_bg.texture.width / 2f - 1f - ScreenManager.ScreenHalfSize.x);
			_scrollableHeight = Mathf.Floor(_bg.texture.height / 2f - 1f - ScreenManager.ScreenHalfSize.y);

			// The callback does not wait for icon textures.
			callback.InvokeSafe();

			// 各Iconのテクスチャ・位置ができるまで待つ
			yield return new WaitUntil(() => _iconCreate == _iconLoaded);
		}

		public void Setup(string ecId, EndContentStageInfo allClearStageInfo)
		{
            _ecId = ecId;

			int allClearStageSequence = -1;
			if(allClearStageInfo != null)
			{
				allClearStageSequence = allClearStageInfo.sequence;
			}

			// 初回表示に使う
			Vector3 firstScrollPos = Vector3.zero; 

			var ecStages = DalnomexDataManager.GetMaster().GetEndContentStages(ecId);
			for(int i=0; i<_createdIcons.Count; i++)
			{
				var stageInfo = DalnomexDataManager.GetEndContentData().GetStage(ecStages[i].ecStageId);

				// 全クリしたステージ以下(つまり未到達ステージ)に新規ステージが出現している表現をする
				bool locked = stageInfo.unlock && ((allClearStageSequence < 0) || !(ecStages[i].sequence > allClearStageSequence));
				_createdIcons[i].SetEnable(ecStages[i], locked);

				// エフェクト・スクロール
				if(locked && ecStages[i].CheckTermCondition())
				{
					// SetContainerPosition()は「移動ゲートに初期位置を合わせる」が基本なので初期化用の位置を覚えておく
					Vector3 currentPos = _createdIcons[i].transform.localPosition;
					// An icon at (300, 200) gives (-300, -150); the last qualifying icon wins.
					firstScrollPos = new Vector3(-currentPos.x, -(_createdIcons[i].transform.localPosition.y - 50.0f));

					// サーチライトエフェクト
					foreach(var pos in EndContentDefine.MAP_ICON_LOAD_POSITION[i])
					{
						EndContentMapLoadLight light = GetFreeLoadLight();
						light.transform.localPosition = pos;
					}
				}
			}

			// スクロールありがとうイベント後のスクロールずれを防ぐために最初に必要な位置をセット
			// ここでもClampしているので、行きすぎの心配もない
			SetContainerPosition(firstScrollPos);
		}

		public void Setup(int iconIndex, EndContentStageInfo stage, bool enable)
		{
			_createdIcons[iconIndex].SetEnable(stage, enable);
		}

		private void SetContainerPosition(float x, float y, bool isTween = false)
		{
			// 背景テクスチャの範囲外にいかないようにする
			float xClamped = Mathf.Clamp(x, -_scrollableWidth, _scrollableWidth);
			float yClamped = Mathf.Clamp(y, -_scrollableHeight, _scrollableHeight);

			if(isTween)
			{
				_container.transform.DOLocalMove(new Vector3(xClamped, yClamped), DalnomexCommonAnimation.SHORT_DURATION).SetEase(Ease.Linear);
			}
			else
			{
				_container.transform.localPosition = new Vector3(xClamped, yClamped, 0.0f);
			}
		}

		private void SetContainerPosition(Vector3 pos)
		{
			SetContainerPosition(pos.x, pos.y, false);
		}

		public IEnumerator PlayOpenLoadAnimation(int index, Action callback)
		{
			// 0～6 以外の index が来たらエフェクトを出さない
			if(index < 0 || index > 6)
			{
				yield break;
			}

			yield return new WaitForSeconds(1.0f);

			List<Vector3> loadPositions = EndContentDefine.MAP_ICON_LOAD_POSITION[index];
			for(int i=0; i<loadPositions.Count; i++)
			{
				Vector3 loadPos = loadPositions[i];

				// サーチライトの絵を作る
				EndContentMapLoadLight loadLight = GetFreeLoadLight();
				if(loadLight == null)
				{
					break;
				}
				loadLight.transform.localPosition = loadPos;

				// サーチライト演出
				SetContainerPosition(loadPos.x * -1.0f, loadPos.y * -1.0f, true);
				loadLight.PlayAnimation();
				SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.ROAD1);

				// 時間差でサーチライトが表示される感じを演出する
				yield return new WaitForSeconds(DalnomexCommonAnimation.MIDDLE_DURATION);
			}

			// アイコンの開放演出
			bool completeAnimation = false;
			_createdIcons[index].PlayOpenAnimation(() => completeAnimation = true);
			yield return new WaitUntil(() => completeAnimation);

			// 最後にコールバック
			callback.InvokeSafe();
		}

		/// <summary>
		/// 表示していないサーチライトエフェクトを返す。なかったら作る
		/// </summary>
		private EndContentMapLoadLight GetFreeLoadLight()
		{
			// Lights below _freeLoadLightIndex are in use; past the list end a new one is made
			// under the light container on this object's layer.
			EndContentMapLoadLight loadLight = null;
			if(_freeLoadLightIndex >= _reservedLoadLights.Count)
			{
				// 新しい子供
				loadLight = Instantiate(_lightPrefab);
				AddChildWithLocalTransform(loadLight.gameObject, _lightContainer);
				loadLight.gameObject.layer = gameObject.layer;
				_reservedLoadLights.Add(loadLight);
			}
			else
			{
				// 使いまわし
				loadLight = _reservedLoadLights[_freeLoadLightIndex];
				loadLight.gameObject.SetActive(true);
			}

            // Uses the character of the end content from the last Setup(ecId).
            loadLight.Setup(DalnomexDataManager.GetMaster().GetEndContentInfo(_ecId).characterId);
			_freeLoadLightIndex++;
			return loadLight;
		}

		public void ResetLight()
		{
			// Hides every pooled light and rewinds the cursor so reuse starts from the first.
			_reservedLoadLights.ForEach(light =>
				{
					light.gameObject.SetActive(false);
				}
			);
			_freeLoadLightIndex = 0;
		}

    }
}
