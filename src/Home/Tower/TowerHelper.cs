/*
 * Opens a tower's top screen from the home scene. First it picks the tower: the one given by id,
 * or else the first one in the enabled period. Next it runs a coroutine on the scene manager that
 * fetches the tower's current state from the server. If that state names a tower story, the story
 * view opens first, and the tower setting screen follows when the script ends. Otherwise the
 * setting screen opens directly.
 */
using System.Collections;
using Dalnomex.Api;
using Network;

namespace Home.Tower
{
    public static class TowerHelper
    {
        public static void TrySwitchTowerTop(HomeSceneManager manager, string towerId = null)
        {
            TowerInfo info = null;
            // With no id, the first tower returned for the ENABLE period is used. An empty result
            // leaves info null.
            if (towerId == null)
            {
                var towerInfos = DalnomexDataManager.GetMaster().GetTowersInPeriod(GameEnum.TowerPeriodType.ENABLE);
                if (towerInfos.Count > 0)
                {
                    info = towerInfos[0];
                }
            }
            else
            {
                info = DalnomexDataManager.GetMaster().GetTowerInfo(towerId);
            }

            // An unknown tower, or one outside its enabled period, ends the call quietly with no
            // request made.
            if (info == null || !info.IsEnablePeriod)
            {
                return;
            }
            // The coroutine runs on the manager, so its lifetime is tied to that MonoBehaviour.
            manager.StartCoroutine(_TrySwitchTowerTop(manager, info.towerId));
        }

        private static IEnumerator _TrySwitchTowerTop(HomeSceneManager manager, string towerId)
        {
            TowerGetByTowerIdResponseDto towerStatus = null;
            var connection = new TowerGetCurrentConnection(towerId, dto =>
            {
                if (dto == null)
                {
                    return false;
                }

                towerStatus = dto;

                return true;
            });

            yield return connection;

            // A failed request stops here and leaves the current display in place.
            if (!connection.IsSuccess)
            {
                yield break;
            }

            if (!string.IsNullOrEmpty(towerStatus.tower_story_id))
            {
                _GoTowerStory(manager, towerStatus);
            }
            else
            {
                _GoTowerTop(manager, towerStatus);
            }
        }

        private static void _GoTowerTop(HomeSceneManager manager, TowerGetByTowerIdResponseDto towerStatus)
        {
            var battleSettingDto = new BattleSetting.BattleSettingDto();
            battleSettingDto.towerId = towerStatus.tower_id;

            // Builds the setting parameter with STAGE as the previous state and attaches the
            // fetched tower status.
            BattleSetting.SelectState prevState = BattleSetting.SelectState.STAGE;
            BattleSetting.BattleSettingParameter dp = new BattleSetting.BattleSettingParameter(prevState, battleSettingDto);
            dp.SetTowerDto(towerStatus);
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.TOWER_SETTING, dp);
        }

        private static void _GoTowerStory(HomeSceneManager manager, TowerGetByTowerIdResponseDto towerStatus)
        {
            var param = new ScriptDisplayParameter();
            param.Type = GameEnum.StoryType.TOWER;
            param.StoryDataId = towerStatus.tower_story_id;
            // The script's success flag is ignored: the tower top opens after the story whether or
            // not it played through.
            param.OnScriptEnd = (isSuccess) => _GoTowerTop(manager, towerStatus);

            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, param);
        }
    }
}
