/*
 * Turns one ranked-deck card from any of eight response shapes (tower or event, top or latest
 * list, main or sub card) into a single view. Every constructor builds the card through a
 * UserCardInfo overload and copies the base stats into a ParameterInfo. Only the main-card
 * constructors also build abilityParams, so callers that show ability stats must first know which
 * kind of card they hold.
 */
namespace Network {
	/// <summary>
	/// One card of a ranked deck with its base stats and, for main cards only, its ability stats.
	/// </summary>
	public class TowerWinnerCardInfo {
		public TowerWinnerCardInfo(Dalnomex.Api.TowerGetStageScoreTopListDeckCardsMainResponseData dto) {
			this.card = new Network.UserCardInfo(dto);

			// Base critical_rate is passed through unscaled, unlike the ability value below, so
			// the two stat sets use different critical-rate units in their raw responses.
			this.parameter = new ParameterInfo(
				dto.parameter.health,
				dto.parameter.attack,
				dto.parameter.defense,
				dto.parameter.speed,
				dto.parameter.critical_rate,
				dto.parameter.agility,
				dto.parameter.accuracy);

			//アビリティパラメータ
			this.abilityParams = new ParameterInfo(
				dto.ability_parameter.health,
				dto.ability_parameter.attack,
				dto.ability_parameter.defense,
				dto.ability_parameter.speed,
				(dto.ability_parameter.critical_rate / 10f), //2つと１桁多い
				dto.ability_parameter.agility,
				dto.ability_parameter.accuracy);
		}

		/// <summary>
		/// Sub cards carry no ability stats, so abilityParams stays null for them; callers must
		/// check before use.
		/// </summary>
		public TowerWinnerCardInfo(Dalnomex.Api.TowerGetStageScoreTopListDeckCardsSubResponseData dto) {
			this.card = new Network.UserCardInfo(dto);

			this.parameter = new ParameterInfo(
				dto.parameter.health,
				dto.parameter.attack,
				dto.parameter.defense,
				dto.parameter.speed,
				dto.parameter.critical_rate,
				dto.parameter.agility,
				dto.parameter.accuracy);

		}

		/// <summary>
		/// ハイスコア報酬
		/// </summary>
		public TowerWinnerCardInfo(Dalnomex.Api.TowerGetStageScoreLatestListDeckCardsMainResponseData dto) {
			this.card = new Network.UserCardInfo(dto);
			this.parameter = new ParameterInfo(
				dto.parameter.health,
				dto.parameter.attack,
				dto.parameter.defense,
				dto.parameter.speed,
				dto.parameter.critical_rate,
				dto.parameter.agility,
				dto.parameter.accuracy);

			// Same seven-field mapping as the top-list main card, including the divide-by-ten on
			// ability critical rate, so a raw 150 is stored as 15.0.
			this.abilityParams = new ParameterInfo(
				dto.ability_parameter.health,
				dto.ability_parameter.attack,
				dto.ability_parameter.defense,
				dto.ability_parameter.speed,
				(dto.ability_parameter.critical_rate / 10f), //2つと１桁多い
				dto.ability_parameter.agility,
				dto.ability_parameter.accuracy);

		}

		/// <summary>
		/// Like every sub-card constructor, this leaves abilityParams null.
		/// </summary>
		public TowerWinnerCardInfo(Dalnomex.Api.TowerGetStageScoreLatestListDeckCardsSubResponseData dto) {
			this.card = new Network.UserCardInfo(dto);
			this.parameter = new ParameterInfo(
				dto.parameter.health,
				dto.parameter.attack,
				dto.parameter.defense,
				dto.parameter.speed,
				dto.parameter.critical_rate,
				dto.parameter.agility,
				dto.parameter.accuracy);
		}

		//イベント記録

		/// <summary>
		/// Initializes a new instance of the <see cref="Network.TowerWinnerCardInfo"/> class.
		/// </summary>
		/// <param name="dto">Dto.</param>
		public TowerWinnerCardInfo(Dalnomex.Api.EventGetStageScoreTopListDeckCardsMainResponseData dto) {
			// The event top-list main card mirrors the tower version field for field, so a change
			// to one stat mapping must be made in all four main-card constructors.
			this.card = new Network.UserCardInfo(dto);

			this.parameter = new ParameterInfo(
				dto.parameter.health,
				dto.parameter.attack,
				dto.parameter.defense,
				dto.parameter.speed,
				dto.parameter.critical_rate,
				dto.parameter.agility,
				dto.parameter.accuracy);

			//アビリティパラメータ
			this.abilityParams = new ParameterInfo(
				dto.ability_parameter.health,
				dto.ability_parameter.attack,
				dto.ability_parameter.defense,
				dto.ability_parameter.speed,
				(dto.ability_parameter.critical_rate / 10f), //2つと１桁多い
				dto.ability_parameter.agility,
				dto.ability_parameter.accuracy);
			
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Network.TowerWinnerCardInfo"/> class.
		/// </summary>
		/// <param name="dto">Dto.</param>
		public TowerWinnerCardInfo(Dalnomex.Api.EventGetStageScoreTopListDeckCardsSubResponseData dto) {
			this.card = new Network.UserCardInfo(dto);

			this.parameter = new ParameterInfo(
				dto.parameter.health,
				dto.parameter.attack,
				dto.parameter.defense,
				dto.parameter.speed,
				dto.parameter.critical_rate,
				dto.parameter.agility,
				dto.parameter.accuracy);

		}

		/// <summary>
		/// ハイスコア報酬(イベント)
		/// </summary>
		public TowerWinnerCardInfo(Dalnomex.Api.EventGetStageScoreLatestListDeckCardsMainResponseData dto) {
			this.card = new Network.UserCardInfo(dto);
			this.parameter = new ParameterInfo(
				dto.parameter.health,
				dto.parameter.attack,
				dto.parameter.defense,
				dto.parameter.speed,
				dto.parameter.critical_rate,
				dto.parameter.agility,
				dto.parameter.accuracy);

			// Dividing by the float literal 10f keeps the fraction, so a raw 155 becomes 15.5
			// rather than being truncated to 15.
			this.abilityParams = new ParameterInfo(
				dto.ability_parameter.health,
				dto.ability_parameter.attack,
				dto.ability_parameter.defense,
				dto.ability_parameter.speed,
				(dto.ability_parameter.critical_rate / 10f), //2つと１桁多い
				dto.ability_parameter.agility,
				dto.ability_parameter.accuracy);

		}

		/// <summary>
		/// The last of the four sub-card overloads; it differs from the others only in its DTO
		/// type.
		/// </summary>
		public TowerWinnerCardInfo(Dalnomex.Api.EventGetStageScoreLatestListDeckCardsSubResponseData dto) {
			this.card = new Network.UserCardInfo(dto);
			this.parameter = new ParameterInfo(
				dto.parameter.health,
				dto.parameter.attack,
				dto.parameter.defense,
				dto.parameter.speed,
				dto.parameter.critical_rate,
				dto.parameter.agility,
				dto.parameter.accuracy);
		}

		/// <summary>
		/// Set once in the constructors; abilityParams is non-null only for main cards.
		/// </summary>
		public UserCardInfo card { get; private set; }
		/// <summary>
		/// cardId, phase and level are read through card on each access rather than stored, so they
		/// need card to be set, which every constructor does first.
		/// </summary>
		public string cardId { get { return card.cardId; } }
		public int phase { get { return card.phase; } }
		public int level { get { return card.level; } }
		/// <summary>
		/// parameter is set by every constructor, so unlike abilityParams it is never null after
		/// construction.
		/// </summary>
		public ParameterInfo parameter { get; private set; }
		public ParameterInfo abilityParams { get; private set; }
	}
}
