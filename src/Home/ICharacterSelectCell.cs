/*
 * Contract for character select cells: setup from a character info with a string selection
 * callback, view mode, favourite number and collider switch.
 */
namespace Home
{
    /// <summary>
    /// キャラクター選択リストのセル用インターフェース
    /// </summary>
    public interface ICharacterSelectCell
    {
        void SetupView(Network.CharacterInfo cInfo, System.Action<string> onSelect);

        void SetViewMode(CharacterSelectCell.ViewType viewType);

        void SetFavoritePanel(int number);

        void SetActiveCollider(bool active);
    }
}
