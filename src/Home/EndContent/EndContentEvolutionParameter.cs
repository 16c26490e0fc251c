/*
 * Carries what EndContentEvolutionDisplay needs: the evolved card ID it loads and shows, and the
 * map parameter it passes on when the player taps to return to the end-content map.
 */
using TalsaRa;

namespace Home.EndContent
{
    public class EndContentEvolutionParameter : IDisplayChangeParameter
    {
        public EndContentEvolutionParameter(EndContentMapParameter mapParam, string cardId)
        {
            this.mapParam = mapParam;
            this.afterCardId = cardId;
        }
        
        /// <summary>
        /// 表示したい進化後カードのID
        /// </summary>
        public string afterCardId { get; private set; }

        /// <summary>
        /// 進化演出の後に移動するエンドコンテンツマップのパラメータ
        /// </summary>
        public EndContentMapParameter mapParam { get; private set; }
    }
}
