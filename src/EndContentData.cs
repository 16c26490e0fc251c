/*
 * Holds the player's end-content state from two server responses, a summary (topInfo) and a
 * progress tree (progressInfo), and answers stage, mission, unlock and area questions by joining
 * them with master data from DalnomexDataManager.GetMaster(). Stage and mission lookups walk
 * progressInfo.tops by EC ID, then stages, then missions. Hits are memoized in two dictionaries
 * that are cleared whenever progress is replaced or user data is disposed. A separate
 * area-to-stage dictionary is built from master missions on first use, or replaced by
 * RegisterAreaIdByEcMission.
 */
using System.Collections.Generic;
using UnityEngine;
using Network;

/// <summary>
/// エンドコンテンツデータ
/// </summary>
public class EndContentData
{
    /// <summary>
    /// エリアIDで引かれる各エンドコンテンツのステージ・リスト
    /// </summary>
    private Dictionary<string, string> _ecStageByAreaList;

    /// <summary>
    /// ステージ情報のキャッシュ
    /// </summary>
    private Dictionary<string, EndContentProgressStageInfo> userStageList = new Dictionary<string, EndContentProgressStageInfo>();

    /// <summary>
    /// エンドコンテンツミッション情報
    /// </summary>
    private Dictionary<string, EndContentProgressMissionInfo> userMissionList = new Dictionary<string, EndContentProgressMissionInfo>();

    /// <summary>
    /// 集計情報
    /// </summary>
    public EndContentTopInfo topInfo { get; private set; }

    /// <summary>
    /// 進捗情報
    /// </summary>
    public EndContentProgressInfo progressInfo { get; private set; }

    /// <summary>
    /// 挑戦しているミッションの情報
    /// </summary>
    public EndContentMissionInfo challengingMission { get; set; }

    /// <summary>
    /// ユーザーデータの有無
    /// </summary>
    public bool hasUserData { get { return topInfo != null && progressInfo != null; } }

    /// <summary>
    /// 集計情報の更新
    /// </summary>
    /// <param name="dto">EcTopResponseDto</param>
    public void UpdateInfo(Dalnomex.Api.EcTopResponseDto dto)
    {
        EndContentTopInfo info = null;
        if (dto != null)
        {
            info = new EndContentTopInfo(dto);
        }
        // A null DTO clears the summary, so hasUserData and IsRelease report false until the next
        // update.
        topInfo = info;
    }

    /// <summary>
    /// 進捗情報の更新
    /// </summary>
    /// <param name="dto">EcProgressResponseDto</param>
    public void UpdateInfo(Dalnomex.Api.EcProgressResponseDto dto)
    {
        EndContentProgressInfo info = null;
        if (dto != null)
        {
            info = new EndContentProgressInfo(dto);
        }
        progressInfo = info;
        // Cached stage and mission objects belong to the previous progress tree, so both caches
        // are emptied here; without this, GetStage and GetMission would keep returning stale
        // entries.
        userStageList.Clear();
        userMissionList.Clear();
    }

    /// <summary>
    /// ステージ情報の取得
    /// </summary>
    /// <param name="stageId">ステージID</param>
    public EndContentProgressStageInfo GetStage(string stageId)
    {
        if (string.IsNullOrEmpty(stageId)) return null;
        if (progressInfo == null) return null;
        EndContentProgressStageInfo stage = null;
        // キャッシュの取得
        if (userStageList.TryGetValue(stageId, out stage))
        {
            return stage;
        }

        // The master stage entry supplies ecId, which selects the branch of progressInfo.tops that
        // holds this stage.
        var info = DalnomexDataManager.GetMaster().GetEndContentStageInfo(stageId);
        if (info == null) return null;
        EndContentProgressTopInfo topInfo = null;
        progressInfo.tops.TryGetValue(info.ecId, out topInfo);
        if (topInfo == null) return null;
        // Only found stages are cached, so a stage missing from progress is resolved through the
        // master again on every call; Add cannot collide because the cache was checked above.
        if (topInfo.stages.TryGetValue(stageId, out stage))
        {
            userStageList.Add(stageId, stage);
        }
        return stage;
    }

    /// <summary>
    /// ミッション情報の取得
    /// </summary>
    /// <param name="missionId">ミッションID</param>
    public EndContentProgressMissionInfo GetMission(string missionId)
    {
        if (string.IsNullOrEmpty(missionId)) return null;
        if (progressInfo == null) return null;
        EndContentProgressMissionInfo mission = null;
        // キャッシュの取得
        if (userMissionList.TryGetValue(missionId, out mission))
        {
            return mission;
        }

        // The master mission gives its ecStageId, and GetStage resolves that stage, filling the
        // stage cache as well; the mission is then read from that stage's missions.
        var info = DalnomexDataManager.GetMaster().GetEndContentMissionInfo(missionId);
        if (info == null) return null;

        // ステージの取得
        var stageInfo = GetStage(info.ecStageId);
        if (stageInfo == null) return null;
        if (stageInfo.missions.TryGetValue(missionId, out mission))
        {
            userMissionList.Add(missionId, mission);
        }
        return mission;
    }

    /// <summary>
    /// ミッションクリア確認
    /// </summary>
    /// <param name="missionId">ミッションID</param>
    public bool CheckClearMission(string missionId)
    {
        var mission = GetMission(missionId);
        // A mission that cannot be resolved (empty ID, no progress, or unknown to the master or to
        // progress) counts as not cleared.
        if (mission == null)
            return false;

        return mission.isCleared;
    }

    /// <summary>
    /// ステージクリア確認
    /// </summary>
    /// <param name="stageId">ステージID</param>
    public bool CheckClearStage(string stageId)
    {
        var stage = GetStage(stageId);
        if (stage == null)
            return false;

        return stage.isCleared;
    }

    /// <summary>
    /// エンドコンテンツが解放されてるか
    /// </summary>
    /// <param name="ecId">EC_ID</param>
    public bool IsRelease(string ecId)
    {
        if (topInfo == null) return false;
        EndContentTopDetailInfo detail;
        // ecId must not be null, since Dictionary.TryGetValue throws on a null key; an unknown or
        // locked EC yields false.
        topInfo.details.TryGetValue(ecId, out detail);
        return detail != null && detail.unlock;
    }

    /// <summary>
    ///　挑戦中ステージID取得
    /// </summary>
    /// <param name="ecId">EC_ID</param>
    public string GetChallengingStage(string ecId)
    {
        if (progressInfo == null) return null;
        EndContentProgressTopInfo info;
        progressInfo.tops.TryGetValue(ecId, out info);
        if (info == null) return null;

        // 挑戦中ステージ取得
        string challengingStage = null;
        var stages = DalnomexDataManager.GetMaster().GetEndContentStages(ecId);
        foreach (var item in stages)
        {
            EndContentProgressStageInfo stage;
            info.stages.TryGetValue(item.ecStageId, out stage);
            // Stages are scanned in master order, and the scan stops at the first one that is
            // missing from progress or still locked. Example: A unlocked, B unlocked, C locked, D
            // unlocked gives B; a locked first stage gives null.
            if (stage == null || !stage.unlock) break;
            challengingStage = item.ecStageId;
        }
        
        return challengingStage;
    }

    /// <summary>
    ///　エリアIDからECリストでのステージIDを取得
    /// </summary>
    /// <param name="areaId">エリアID</param>
    public string GetEcStageByAreaId(string areaId)
    {
        if(string.IsNullOrEmpty(areaId))
        {
            return null;
        }
        // The lookup is built from the master only when it is null, so a dictionary set by
        // RegisterAreaIdByEcMission, even an empty one, is used as is.
        if (_ecStageByAreaList == null)
            CreateEcStageByAreaList();

        string result = null;
        _ecStageByAreaList.TryGetValue(areaId, out result);
        return result;
    }

    /// <summary>
    ///　EC専用のエリアIDリスト作成
    /// </summary>
    private void CreateEcStageByAreaList()
    {
        _ecStageByAreaList = new Dictionary<string, string>();
        // Every mission in the master list is visited, and a later mission mapping to the same
        // area overwrites an earlier one; other categories add nothing.
        var list = DalnomexDataManager.GetMaster().GetEndContentMissions(null);
        foreach (var mission in list)
        {
            // For MERGE missions detail.targetId is used directly as the area key.
            if (mission.category == GameEnum.EcMissionCategory.MERGE)
            {
                _ecStageByAreaList[mission.detail.targetId] = mission.ecStageId;
            }
            // ステージクリアの感情値は、自分自身のエリアIDを使う
            else if (mission.category == GameEnum.EcMissionCategory.STAGE_CLEAR)
            {
                // STAGE_CLEAR missions name a stage, so the key is that stage's areaId; a stage
                // unknown to the master is skipped.
                var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(mission.detail.targetId);
                if (stageInfo != null)
                {
                    _ecStageByAreaList[stageInfo.areaId] = mission.ecStageId;
                }
            }
        }
    }

    /// <summary>
    ///　感情値ミッション取得時にエリアIDを登録する
    /// </summary>
    public void RegisterAreaIdByEcMission(Network.EndContentMissionInfo mission)
    {
        // Replaces the whole lookup with one holding at most this mission's area; a null mission
        // leaves it empty but non-null, which stops GetEcStageByAreaId from rebuilding it.
        _ecStageByAreaList = new Dictionary<string, string>();
        if(mission == null)
        {
            return;
        }
        if (mission.category == GameEnum.EcMissionCategory.MERGE)
        {
            _ecStageByAreaList[mission.detail.targetId] = mission.ecStageId;
        }
        // ステージクリアの感情値は、自分自身のエリアIDを使う
        else if (mission.category == GameEnum.EcMissionCategory.STAGE_CLEAR)
        {
            var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(mission.detail.targetId);
            if (stageInfo != null)
            {
                _ecStageByAreaList[stageInfo.areaId] = mission.ecStageId;
            }
        }
    }

    /// <summary>
    /// ゲームデータ破棄
    /// </summary>
    public void DisposeUserData()
    {
        // Only the caches and the two server snapshots are reset; challengingMission and the area
        // lookup keep their values.
        userStageList.Clear();
        userMissionList.Clear();
        topInfo = null;
        progressInfo = null;
    }
}
