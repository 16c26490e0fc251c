/*
 * Shows a big boss quest result as a sequence of counting-up numbers. SetParam must run first: it
 * stores the result and puts every element into its starting state. The total is invisible, both
 * counters are at zero, the grade sprite and bonus label are hidden, and the no-support bonus box
 * is sized. startAnimation then reveals the elements in order: the damage count-up, an optional
 * second count-up for the no-support bonus, the grade spine, the grade sprite, the grade bonus
 * count-up, the total pop-in, and the best-score arrow. The two int properties write their label
 * on every assignment, which is how DOTween's per-step setter makes the labels count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using DG.Tweening;
using Network;
using Home.Quest;

namespace Home.Event
{
	// ビックボスクエストのリザルトコンテンツ.
	public class BigBossResultContent : MonoBehaviourExtend
	{
		[SerializeField] private UIWidget _container;
		[SerializeField] private UILabel		_totalPoint;
		[SerializeField] private UISprite       _totalArrow;
		[SerializeField] private UIWidget		_totalContainer;

		//点数の色用.
		[SerializeField] private DalnomexLabelColor _pointColor;
		//(今回)撃破スコア.
		[SerializeField] private UILabel		_damagePoint;

		//応援無し（サポートキャラクター未選択）時の与ダメージ倍率のお知らせ
		[SerializeField] private UIWidget		_noSupportBox;
		[SerializeField] private UILabel		_noSupportValue;

		//Grade.
		[SerializeField] private UISprite _gradeSprite;
		//Gradeボーナススコア.
		[SerializeField] private UILabel _gradebonusPoint;

		//連続戦闘回数のお知らせ箇所の表示非表示制御.
		[SerializeField] private UIWidget _continueMessage;

		/// <summary>
		/// Set by SetParam and read throughout startAnimation.
		/// </summary>
		private QuestEndInfo _info;
		//ダメージポイント表示用のテンポラリ.
		private int _tmpDamagePoint;
		//グレードボーナスポイント表示用のテンポラリ.
		private int _tmpgradebonusPoint;
		//応援無し時の与ダメージ倍率.
		private float _noSupportBonus;

		//前回ハイスコアを更新したかどうか.
		private bool _isBestScore;

		//Gradeに出力する時のSpineのクラス.
		private RankGetSpine _gradeSpine;

		//撃破スコア.
		private int damagePoint 
		{
			get 
			{
				return _tmpDamagePoint;
			}
			// Every assignment, including each step of a DOTween.To count-up, rewrites the label,
			// so the stored value and the shown text always agree.
			set
			{
				_tmpDamagePoint = value;
				_damagePoint.text = Localize.Get ("home.bigboss.result_popup.point", TalsaRa.Utility.ConvertCommaNumberString(value));
			}
		}

		//ボーナススコア. 値変更時に、text値も変更する.
		private int gradebonusPoint 
		{
			get 
			{
				return _tmpgradebonusPoint;
			}
			set
			{
				_tmpgradebonusPoint = value;
				_gradebonusPoint.text = Localize.Get ("home.bigboss.result_popup.point", TalsaRa.Utility.ConvertCommaNumberString(value));
			}
		}

		// コンテンツ生成.
		public static BigBossResultContent Create(GameObject parent)
		{
			var prefab = Resources.Load<BigBossResultContent>("Prefabs/Window/BigBossResultContent");
			BigBossResultContent instance = GameObject.Instantiate(prefab);
			instance.MoveParentWithLocalTransform (parent);
			instance.SetLayer (parent.layer);
			return instance;
		}

		public void SetParam(QuestEndInfo info, bool isTower = false)
		{
			_info = info;

			// Extra width added to the measured text width of the total. For example, a printed
			// width of 180 gives 400 for a tower and 300 otherwise.
			int pointReduction = 0;

			if(isTower){
				pointReduction = 220;
			}else{
				pointReduction = 120;
			}

			// Example: a score of 12000 and a bonus of 3000 give a total of 15000.
			int totalPoint = _info.score + _info.bonusScore;

			_totalPoint.text = Localize.Get ("home.bigboss.result_popup.point", TalsaRa.Utility.ConvertCommaNumberString(totalPoint));
			_totalPoint.MakePixelPerfect();
			_totalArrow.gameObject.SetActive (false);

			// The text is set and made pixel-perfect before printedSize is read, so the width
			// reflects the new number.
			Vector2 size  = _totalPoint.printedSize;
			_totalPoint.rightAnchor.absolute = Mathf.CeilToInt(size.x + pointReduction);
			_totalContainer.width   = Mathf.CeilToInt(size.x + pointReduction);
			// The best-score colour and the later arrow need both a tower result and a total above
			// the previous best. For example, a tower total of 15000 against a best of 14000
			// qualifies; a total equal to the best does not.
			if(totalPoint > info.bestScore.score && isTower != false){
				_pointColor.UpdateColorType (DalnomexLabelColor.ColorType.STRONG_BLUE_NUM, true);
				_isBestScore = true;
			}else{
				_pointColor.UpdateColorType (DalnomexLabelColor.ColorType.NORMAL_GRAY_NUM, true);
				_isBestScore = false;
			}
			// The total stays invisible until the last step of startAnimation sets its alpha to 1.
			_totalPoint.alpha    = 0f;

			damagePoint   = 0;

			// When the prefab has no no-support box, _noSupportBonus keeps its default of 0, so
			// the bonus checks in startAnimation are skipped.
			if(_noSupportBox != null){
				StageInfo stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(info.preData.stageId);
				_noSupportBonus = stageInfo.area.noSupportBonus;
				// All three conditions must hold for the bonus box to show. Otherwise the box is
				// hidden, the container is shorter (254 instead of 306), and the multiplier is
				// forced to 1 so no second count-up runs.
				if(_noSupportBonus > 1f && stageInfo.hasNoSupportBonus && info.supporter == null)
				{
					_noSupportBox.gameObject.SetActive(true);
					_container.height = 306;
					_noSupportValue.text = Localize.Get("home.quest_result.no_support_bonus.value", _noSupportBonus);
				}else{
					_noSupportBox.gameObject.SetActive(false);
					_container.height = 254;
					_noSupportBonus = 1f;
				}
				_noSupportValue.gameObject.SetActive(false);
			}

			// The spine is created only when the best grade's value exceeds this result's grade.
			// rewards takes the last entry whose grade matches, stays null if none match, and
			// SetRewards is skipped entirely when gradeRewards is null.
			if(info.bestScore.grade > info.grade){
				_gradeSpine = RankGetSpine.Create(this.gameObject);
				//Grade報酬枠のリスト.
				List<RewardInfo> rewards = null;
				if (info.gradeRewards != null)
				{
					for(int i = 0;i < info.gradeRewards.Count;i++)
					{
						if(info.gradeRewards[i].grade == info.grade)
						{
							rewards = info.gradeRewards[i].rewardList;
						}
					}
					_gradeSpine.SetRewards(rewards);
				}
			}

			//グレードスプライト選定.
			//指定スプライトをグレードスプライトにセットする.
			_gradeSprite.spriteName = info.grade.GetSpriteName ();
			_gradeSprite.gameObject.SetActive (false);
			//先にボーナスポイントのテキスト値を0に設定する.
			gradebonusPoint = 0;
			_gradebonusPoint.gameObject.SetActive(false);

			// With no continues, the message is hidden and the container sits at the origin.
			// Otherwise only y is moved to 40, keeping x and z.
			if(info.continueCount == 0){
				if(_continueMessage != null){
					_continueMessage.gameObject.SetActive(false);
				}
				_container.transform.localPosition = Vector3.zero;
			}else{
				Vector3 pos =  _container.transform.localPosition;
				pos.y =  40f;
				_container.transform.localPosition = pos;
			}
		}

		// シーケンス作成（アニメーションする場合はこれを使って）.
		public IEnumerator startAnimation()
		{
			yield return new WaitForSeconds(0.3f);
			int baseDamage = _info.score;
			if(_noSupportBonus > 1f)
			{
				// The first count-up stops short of the final score. For example, with a score of
				// 15000 and a multiplier of 1.5, it counts to 10000 first, and the bonus step
				// later raises it to 15000.
				baseDamage = Mathf.FloorToInt(baseDamage / _noSupportBonus);
			}

			//ダメージ数値.
			Sequence seq = DOTween.Sequence ();
			seq.Append(DOTween.To (()=>{return damagePoint;}, (int x) => {damagePoint = x;}, baseDamage, 0.5f).SetEase(Ease.OutQuad));
			yield return seq.Play ().WaitForCompletion ();

			yield return new WaitForSeconds(0.3f);

			//ダメージ数値（応援ありボーナス）.
			if(_noSupportBonus > 1f)
			{
				_noSupportValue.gameObject.SetActive (true);
				yield return new WaitForSeconds(0.5f);
				seq = DOTween.Sequence ();
				seq.Append(DOTween.To (()=>{return damagePoint;}, (int x) => {damagePoint = x;}, _info.score, 0.5f).SetEase(Ease.OutQuad));
				yield return seq.Play ().WaitForCompletion ();
				yield return new WaitForSeconds(0.3f);
			}

			//グレードアニメーション.
			if(_gradeSpine != null){
				// The grade sprite waits for the spine animation to finish when one was created.
				yield return StartCoroutine(_gradeSpine.StartAnimation(_info.grade));
			}

			_gradeSprite.gameObject.SetActive (true);
			_gradeSprite.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
			seq = DOTween.Sequence ();
			seq.Append(DalnomexCommonAnimation.CommonTransition.FadeZoomIn (_gradeSprite));
			yield return seq.Play ().WaitForCompletion ();

			//グレード値.
			_gradebonusPoint.gameObject.SetActive(true);
			seq = DOTween.Sequence ();
			seq.Append(DOTween.To (()=>{return gradebonusPoint;}, (int x) => {gradebonusPoint = x;}, _info.bonusScore, 0.5f).SetEase(Ease.OutQuad));
			yield return seq.Play ().WaitForCompletion ();
			yield return new WaitForSeconds(0.5f);

			//updateと同時に、後ろに表示して見やすく.
			_totalPoint.alpha = 1f;
			seq = DOTween.Sequence();
			// The scale jumps to 1.2 times its current value, grows to 1.5 over 0.2 s, then
			// settles to 1 over 0.4 s.
			_totalPoint.transform.localScale *= 1.2f;
			seq.Append(_totalPoint.transform.DOScale(Vector3.one * 1.5f, 0.2f).SetEase(Ease.OutQuad));
			seq.Append (_totalPoint.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.InQuart));
			yield return seq.Play ().WaitForCompletion ();
			yield return new WaitForSeconds(0.3f);

			//前回ハイスコア更新時.
			if(_isBestScore){
				_totalArrow.gameObject.SetActive(true);
			}
		}
	}
}
