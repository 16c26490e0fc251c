/*
 * Draws one row of the training retry list: the character's face texture, team icon, intimacy
 * level and name, followed by the training name and time. The content calls SetupView first and
 * then SetParamter. SetParamter parents the cell and anchors it to the parent's top edge at a
 * given offset, using the fixed Height of 164. The face texture loaded here is released in
 * OnDestroy.
 */
using TalsaRa;
using UnityEngine;

namespace Home.Training
{
	/// <summary>
	/// リトライ用のセルView.
	/// </summary>
	public class TrainingRetryCell : MonoBehaviourExtend
	{
		/// <summary>
		/// This fixed row height is also used by TrainingRetryContent to step each following cell
		/// downward.
		/// </summary>
		public static readonly int Height = 164;

		/// <summary>
		/// キャラクターID.
		/// </summary>
		public string CharacterId { get; private set; }


		[SerializeField] private UILabel _nameLabel;
		[SerializeField] private UILabel _trainingNameLabel;
		[SerializeField] private UILabel _lvLabel;
		[SerializeField] private UISprite _teamIconSprite;
		[SerializeField] private TextureAssetLoader _loader;


		private void OnDestroy()
		{
			_loader.Unload();
		}

		public void SetupView(Network.CharacterInfo cInfo)
		{
			_loader.LoadAsset( DalnomexResourceDefine.Image.GetCharacterFace(cInfo.assetId) , null);
			_teamIconSprite.spriteName = DalnomexResourceDefine.Image.GetTeamIcon( cInfo.team );

			// The user's own character record must exist for this character id, because its
			// intimacy level is read directly.
			var userChara = DalnomexDataManager.GetUser().GetUserCharacter(cInfo.characterId);
			_lvLabel.text = Localize.Get( "storymap.intimacy_level", userChara.intimacy.level);
			_nameLabel.text = cInfo.name.ja;
		}


		/// <summary>
		/// パラメータを設定.
		/// </summary>
		/// <param name="parent">親オブジェクト.</param>
		/// <param name="trainingId">トレーニング時間のID.</param>
		/// <param name="y">縦の位置.</param>
		public void SetParamter(GameObject parent, string trainingId, int y)
		{
			// Parenting must come before anchoring, because _SetContentsAnchor anchors to
			// transform.parent.
			transform.SetParent(parent.transform);
			SetTraining(trainingId);
			_SetContentsAnchor(y);
		}


		/// <summary>
		/// トレーニングを設定.
		/// </summary>
		/// <param name="trainingId">トレーニング時間のID.</param>
		public void SetTraining(string trainingId)
		{
			// The name and the Japanese-formatted time are joined with no separator.
			_trainingNameLabel.text = TrainingHelper.GetTrainingName(trainingId)+ TrainingHelper.GetTrainingTimeJp(trainingId);
		}

		#region private

		/// <summary>
		/// レイアウトを変更
		/// </summary>
		/// <param name="topMargin">上からのマージン</param>
		private void _SetContentsAnchor(int topMargin)
		{
			var widget = WeakAddComponent<UIWidget>(gameObject);
			// In NGUI, relative 1 means the parent's top edge, so the row spans from topMargin
			// down to topMargin - 164; for example, -100 gives top -100 and bottom -264.
			widget.bottomAnchor.Set(transform.parent.transform, 1, topMargin - Height);
			widget.topAnchor.Set(transform.parent.transform, 1, topMargin);
			widget.ResetAndUpdateAnchors();
		}

		#endregion
	}
}
