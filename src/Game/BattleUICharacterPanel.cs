/*
 * Builds and runs the battle-screen UI for every combatant and for the floating damage numbers.
 * Initialize creates one UI element per ally and enemy, with big bosses placed under their own
 * root, and later calls find those elements by characterIndex to change alpha, selection state, HP
 * and death animations, and input handlers. Damage numbers come from a fixed pool of eight
 * containers made in Awake; PlayDamage fills free containers round-robin and starts each one after
 * a staggered delay. Update moves every active element each frame, and Show and Hide fade the
 * panel alpha. Initialize must run before SetActiveMode, UpdateAllState or the Register methods,
 * because those loop over _characters without a null check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Game.AttachEffect;
using TalsaRa;
using DebugString;

namespace Game
{
  public class BattleUICharacterPanel : TalsaRa.MonoBehaviourExtend
  {
    const int CHARACTER_Y_DISTANCE = 108;

    public BattleUICharacter characterPrefab;
    public BattleUIDamageContainer damagePrefab;
    [SerializeField] GameObject _characterGroup;
    [SerializeField] BattleUISkillGroup _skillGroup;
    /// <summary>
    /// Big boss elements are parented here, not under _characterGroup, so the SetActive calls on
    /// the group in Show and Hide do not reach them.
    /// </summary>
    [SerializeField] UIWidget _bigBossUIRoot;
    [SerializeField] BattleUIBigBoss _bigBossPrefab;

    /// <summary>
    /// Scale passed to each element's SetPosition; the down-mode scale shrinks x and y to 0.7 and
    /// keeps z at 1.
    /// </summary>
    Vector3 _UI_SCALE_DEFAULT = Vector3.one;
    Vector3 _UI_SCALE_BIGBOSS_DOWNMODE = new Vector3(0.7f, 0.7f, 1.0f);

    public Transform CharacterGroup
    {
      get {
        return _characterGroup.transform;
      }
    }

    public BattleUISelectingEffector SelectingEffector
    {
      get {
        // Returns the cached component and adds one through WeakAddComponent only when the cache
        // is null; Awake normally fills the cache first.
        if (_selectingEffector != null) {
          return _selectingEffector;
        } else {
          return _selectingEffector = WeakAddComponent<BattleUISelectingEffector>();
        }
      }
    }

    public BattleLoopSEPlayer LoopSePlayer
    {
      get {
        // Created on first use, which is the first idle-effect start or stop.
        if (_loopSePlayerCache != null) {
          return _loopSePlayerCache;
        } else {
          return  _loopSePlayerCache = WeakAddComponent<BattleLoopSEPlayer>();
        }
      }
    }

    /// <summary>
    /// Allies first, then enemies, in the order Initialize creates them; null until the first
    /// Initialize.
    /// </summary>
    List<BattleUICharacter> _characters;
    BattleExecuteInfo _executeInfo;
    /// <summary>
    /// Fixed pool of eight damage containers; no more than eight damage displays can be in use at
    /// the same time.
    /// </summary>
    List<BattleUIDamageContainer> _damages;
    /// <summary>
    /// ダメージ表示の位置オフセット
    /// </summary>
    public Vector3 DamageOffset { get; set; }
    BattleUISelectingEffector _selectingEffector;
    BattleLoopSEPlayer _loopSePlayerCache;
    UIPanel _panel;
    Tween _fadeTween;

    /// <summary>
    /// ボスの降臨スキル中であるかどうかの判定
    /// </summary>
    bool _hasDownmodeBigboss;

    /// <summary>
    /// The panel starts fully transparent, and Show fades it in. Each pooled container is prepared
    /// and then switched off until PlayDamage needs it.
    /// </summary>
    void Awake()
    {
      _panel = GetComponent<UIPanel>();
      _panel.alpha = 0.0f;

      _selectingEffector = WeakAddComponent<BattleUISelectingEffector>();

      _damages = new List<BattleUIDamageContainer>();
      for (int i = 0; i < 8; ++i) {
        var damage = UnityEngine.Object.Instantiate(damagePrefab);
        AddChildWithLocalTransform(damage.gameObject);
        damage.Prepare(1);
        damage.gameObject.SetActive(false);
        _damages.Add(damage);
      }
    }

    /// <summary>
    /// Kill with false stops the fade without completing it, so the OnComplete handler set by Hide
    /// does not run during teardown.
    /// </summary>
    void OnDestroy()
    {
      _panel = null;

      characterPrefab = null;
      damagePrefab = null;
      _characterGroup = null;
      _skillGroup = null;
      _characters = null;
      _executeInfo = null;
      if (_fadeTween != null) {
        DG.Tweening.TweenExtensions.Kill(_fadeTween, false);
        _fadeTween = null;
      }
      DestroyAndReleaseReference<BattleUISelectingEffector>(ref _selectingEffector);
      if ((_damages != null)) {
        foreach (var current in _damages) {
          if ((current != null)) {
            UnityEngine.Object.Destroy(current);
          }
        }
        _damages.Clear();
        _damages = null;
      }
    }

    /// <summary>
    /// Repositions every frame so UI elements follow their characters' current screen placement.
    /// </summary>
    void Update()
    {
      SetCharacterUIPosition();
    }

    /// <summary>
    /// Can be called again for a new battle: elements from the last call are destroyed before the
    /// new ones are built. Each element gets (its index in its side's list, that list's size); the
    /// third of four allies gets (2, 4).
    /// </summary>
    public void Initialize(BattleExecuteInfo info)
    {
      _executeInfo = info;
      if (_characters == null)
      {
        _characters = new List<BattleUICharacter>();
      }
      if (_characters != null && _characters.Count > 0)
      {
        foreach (var current in _characters)
        {
          UnityEngine.Object.Destroy(current.gameObject);
        }
        _characters.Clear();
      }
      List<BattleCharacterInfo> allyCharacter = _executeInfo.GetAllyCharacter(0);
      for (int i = 0; i < allyCharacter.Count; i++)
      {
        BattleUICharacter battleUICharacter = UnityEngine.Object.Instantiate<BattleUICharacter>(characterPrefab);
        AddChildWithLocalTransform(battleUICharacter.gameObject, _characterGroup);
        battleUICharacter.Initialize(allyCharacter[i], new Vector2((float)i, (float)allyCharacter.Count));
        _characters.Add(battleUICharacter);
      }
      List<BattleCharacterInfo> enemyCharacter = _executeInfo.GetEnemyCharacter(0, false);
      // True when at least one enemy big boss has big-boss info in down mode;
      // SetCharacterUIPosition then uses the 0.7 scale.
      _hasDownmodeBigboss = enemyCharacter.Exists(ene => {
        if (!ene.isBigBoss) {
          return false;
        }
        var bigboss = _executeInfo.FindBigBossInfo(ene);
        return bigboss != null && bigboss.isDownMode;
      });
      for (int j = 0; j < enemyCharacter.Count; j++)
      {
        if (enemyCharacter[j].isBigBoss)
        {
          BattleUIBigBoss battleUIBigBoss = UnityEngine.Object.Instantiate<BattleUIBigBoss>(_bigBossPrefab);
          AddChildWithLocalTransform(battleUIBigBoss.gameObject, _bigBossUIRoot.gameObject);
          // Enemy indices count within the enemy list, shared by bosses and normal enemies, so a
          // boss in slot 1 of three enemies gets (1, 3).
          battleUIBigBoss.Initialize(enemyCharacter[j], new Vector2((float)j, (float)enemyCharacter.Count));
          _characters.Add(battleUIBigBoss);
        }
        else
        {
          BattleUICharacter battleUICharacter = UnityEngine.Object.Instantiate<BattleUICharacter>(characterPrefab);
          AddChildWithLocalTransform(battleUICharacter.gameObject, _characterGroup);
          battleUICharacter.Initialize(enemyCharacter[j], new Vector2((float)j, (float)enemyCharacter.Count));
          _characters.Add(battleUICharacter);
        }
      }
      // DamageOffset is raised by 0.5 on y as soon as one big boss is not in down mode; otherwise
      // it stays zero. PlayDamage applies it only to enemy-side numbers.
      if (!_executeInfo.hasBigBoss)
      {
        DamageOffset = Vector3.zero;
      }
      else
      {
        DamageOffset = Vector3.zero;
        foreach (var bigboss in _executeInfo.bigBosses)
        {
          if (!bigboss.isDownMode)
          {
            DamageOffset = new Vector3(0.0f, 0.5f, 0.0f);
            break;
          }
        }
      }
    }

    public BattleUICharacter GetUICharacter(int characterIndex)
    {
      // Returns null before Initialize, for an empty list, or when no element has that
      // characterIndex; Find returns the first match.
      if (this._characters == null || this._characters.Count == 0)
      {
        return null;
      }
      return this._characters.Find((BattleUICharacter c) => c.characterIndex == characterIndex);
    }

    public void SetActiveAttributeColor(GameEnum.Attribute attribute)
    {
      this._skillGroup.SetAttributeColor(attribute);
    }

    /// <summary>
    /// 生存キャラクターをアクティブ時にしていたのを無効状態に戻す
    /// </summary>
    public void SetDisableActiveMode()
    {
      // Dead characters are hidden, living ones are shown with their compatibility marks cleared,
      // and then SetActiveMode(null) returns every element to NORMAL.
      this.SetVisibility(false, (BattleCharacterInfo c) => {
        return c.isDie;
      }, true);
      this.SetVisibility(true, (BattleCharacterInfo c) => {
        return c.isDie == false;
      }, true);

      this.SetActiveMode(null);
    }

    public void SetActiveMode(BattleCharacterSkillInfo skill)
    {
      // A null skill or a skill without a caster only resets every element to NORMAL and inactive.
      if (skill == null || skill.character == null) {
        for (int i = 0; i < this._characters.Count; i++) {
          var uicharacter = this._characters[i];
          uicharacter.SetActiveMode(BattleUICharacter.SelectState.NORMAL, false);
        }
        return;
      }
      var caster = skill.character;
      for (int i = 0; i < this._characters.Count; ++i) {
        var uicharacter = this._characters[i];
        var character = uicharacter.GetCharacterInfo();
        var selectState = BattleUICharacter.SelectState.NORMAL;
        bool isActive = false;
        // Alpha shows whether AttachEffectManager allows this character as a target of the skill.
        if (AttachEffectManager.CanSelectSkillTarget(character, skill)) {
          uicharacter.SetAlpha(1.0f);
          isActive = true;
        } else {
          uicharacter.SetAlpha(0.0f);
          isActive = false;
        }

        // The caster always moves FORWARD, even when it is not a valid target; other characters
        // stay NORMAL if they can be targeted and go BACK if they cannot.
        if (uicharacter.characterIndex == caster.index) {
          selectState = BattleUICharacter.SelectState.FORWARD;
        } else {
          if (isActive) {
            selectState = BattleUICharacter.SelectState.NORMAL;
          } else {
            selectState = BattleUICharacter.SelectState.BACK;
          }
        }

        // Compatibility is shown only when a user-side caster looks at a non-user character; every
        // other pairing hides it with NONE.
        if (caster.isUser && !character.isUser) {
          var compat = BattleUtility.GetCompatibility(TalsaRa.MonoBehaviourExtendSingleton<BattleManager>.Instance.battleType, caster, character);
          uicharacter.SetActiveCompatibility(true, compat);
        } else {
          uicharacter.SetActiveCompatibility(false, GameEnum.Compatibility.NONE);
        }
        uicharacter.SetActiveMode(selectState, isActive);
      }
    }

    /// <summary>
    /// キャラクターの表示(NULL許容)/非表示を切り替える
    /// </summary>
    /// <param name="isVisible">表示=ON、 非表示=OFF</param>
    /// <param name="isChangeTarget">変更判定コールバック</param>
    public void SetVisibility(bool isVisible, Func<BattleCharacterInfo, bool> isChangeTarget, bool hideCompatibility = false)
    {
      // Logs and does nothing when called before Initialize or without a predicate. Elements or
      // infos that are null are skipped.
      if (_characters == null || isChangeTarget == null)
      {
        Debug.LogError("(_characters == null) || (isChangeTarget == null)", this);
        return;
      }
      for (int i = 0; i < _characters.Count; ++i)
      {
        var c = _characters[i];
        if (c == null) {
          continue;
        }
        var characterInfo = c.GetCharacterInfo();
        if (characterInfo == null) {
          continue;
        }
        if (!isChangeTarget(characterInfo)) {
          continue;
        }
        var alpha = (isVisible) ? 1.0F : 0.0F;
        c.SetAlpha(alpha);
        // hideCompatibility only matters when showing; hiding sets alpha to 0 and leaves
        // compatibility marks as they are.
        if (isVisible) {
          if (hideCompatibility) {
            c.HideCompatibility();
          }
        }
      }
    }

    public YieldInstruction UpdateAllState()
    {
      // Returns the coroutine so the caller can yield until the HP and death animations have
      // finished.
      return base.StartCoroutine(_UpdateAllState());
    }

    private IEnumerator _UpdateAllState()
    {
      // Only the last non-null tween of each phase is awaited. If nobody dies, tween still holds
      // the phase-one HP tween at the second wait.
      Tween tween = null;
      foreach (var chara in _characters) {
        chara.RefreshChargeGauge();
        var tw = chara.PlayUpdateHpGauge();
        if (tw != null) {
          tween = tw;
        }
      }
      if (tween != null) {
        yield return tween.WaitForCompletion();
      }
      // Resurrection and death are checked only after the HP gauges have finished, so death plays
      // on an emptied gauge.
      foreach (var chara in _characters) {
        var character = chara.GetCharacterInfo();
        chara.CheckResurrection(character);
        if (character.isDie) {
          tween = chara.PlayDie();
        }
      }
      if (tween != null) {
        yield return tween.WaitForCompletion();
      }
    }

    public void PlayDamage(Dictionary<int, AttachEffectTempResult> modelIndexAndEffectResults)
    {
      // Counts, for each side, the targets that have something to display. A count above one later
      // turns on the vertical stagger.
      int allyAttackHitCount = this._Count(modelIndexAndEffectResults, (index, result) => {
        if (!result.targetCharacter.baseCharacter.isUser) {
          return false;
        }
        return result.isAttacked || result.sumOfPoisonDamage != 0 || result.sumOfHeal != 0 || result.hasSuccessEffect || result.hasMissEffect;
      });
      int enemyAttackHitCount = this._Count(modelIndexAndEffectResults, (index, result) => {
        if (result.targetCharacter.baseCharacter.isUser) {
          return false;
        }
        return result.isAttacked || result.sumOfPoisonDamage != 0 || result.sumOfHeal != 0 || result.hasSuccessEffect || result.hasMissEffect;
      });

      int effectOffsetCount = 0;
      int playerIndex;
      int findingIndex = -1;
      foreach (var pair in modelIndexAndEffectResults) {
        // Start delay grows by 0.04s for each result already shown; a heal adds 0.35s, so the
        // third shown result with a heal starts after 2*0.04+0.35 = 0.43s.
        float interval = effectOffsetCount * 0.04f;
        var attachEffectTempResult = pair.Value;
        if (attachEffectTempResult == null || attachEffectTempResult.targetCharacter == null || attachEffectTempResult.targetCharacter.baseCharacter == null) {
          continue;
        }
        // When every pooled container is busy, this result is not shown and the delay counter does
        // not advance.
        if (!this._TryFindReusableDamageIndex(ref findingIndex, out playerIndex)) {
          continue;
        }
        var player = this._damages[playerIndex];
        player.gameObject.SetActive(true);
        // Set from the attack miss first; the miss-effect check below can also turn it on.
        player.HasMiss = attachEffectTempResult.hasAttackMiss;
        if (attachEffectTempResult.isAttacked) {
          player.RegisterDamage(attachEffectTempResult.sumOfAttackedDamage, attachEffectTempResult.hasCritical, attachEffectTempResult.compatibility, GameEnumExtend.GetDamageColor(attachEffectTempResult.attackAttribute));
        }
        if (attachEffectTempResult.sumOfPoisonDamage != 0) {
          player.RegisterDamage(attachEffectTempResult.sumOfPoisonDamage, false, GameEnum.Compatibility.NORMAL, DalnomexLabelColor.ColorType.DAMAGE_COMMON);
        }
        if (attachEffectTempResult.sumOfHeal != 0) {
          interval += 0.35f;
          player.RegisterHeal(attachEffectTempResult.sumOfHeal, false);
        }

#region アタッチエフェクトの対象から復活状態(リザレクション)の有無を判定
        bool isResurrectionTween = AttachEffectManager.CheckFlag(attachEffectTempResult.missEffects, Game.AttachEffect.AttachEffectBase.EffectFlag.RESURRECTION)
                                || AttachEffectManager.CheckFlag(attachEffectTempResult.successEffects, AttachEffectBase.EffectFlag.RESURRECTION);
#endregion

        // 復活演出再生中は生存判定
        if (attachEffectTempResult.targetCharacter.baseCharacter.isAlive || isResurrectionTween)
        {
          if (attachEffectTempResult.hasSuccessEffect)
          {
            foreach (var effect in attachEffectTempResult.successEffects)
            {
              if (!EffectTypeManager.IsAttackType(effect.sourceType) && EffectTypeManager.IsRegisterResultLabel(effect.sourceType))
              {
                player.RegisterAttachResult(effect.sourceType, effect.signedEffectValue, effect.signedRank);
              }
            }
          }
          // Damage cut comes from an attribute-less impregnable rank, or otherwise from the
          // highest attribute rank (Item2) being positive.
          if (0 < attachEffectTempResult.noneAttributeImpregnableRank)
          {
            player.HasDamageCut = true;
          }
          else if ((attachEffectTempResult.impregnableRanks != null) && (0 < attachEffectTempResult.impregnableRanks.Count))
          {
            var maxAttributeImpregrableRank = attachEffectTempResult.maxAttributeImpregrableRank;
            if (maxAttributeImpregrableRank.Item2 > 0)
            {
              player.HasDamageCut = true;
            }
          }
          if (attachEffectTempResult.hasMissEffect)
          {
            // Miss is forced only when nothing landed: no block, no critical, no normal hit and no
            // successful effect.
            if (!attachEffectTempResult.hasBlock && !attachEffectTempResult.hasCritical && !attachEffectTempResult.hasNormalHit)
            {
              if (!attachEffectTempResult.hasSuccessEffect)
              {
                player.HasMiss = true;
              }
            }
            player.HasResist = attachEffectTempResult.hasResistEffect;
          }
          if (attachEffectTempResult.hasImmunityBuffEffect) {
            player.HasImmunityBuff = attachEffectTempResult.hasImmunityBuffEffect;
          }
          if (attachEffectTempResult.hasImmunityDebuffEffect) {
            player.HasImmunityDebuff = attachEffectTempResult.hasImmunityDebuffEffect;
          }
        }
        if (attachEffectTempResult.isPreemptive) {
          player.RegisterAttachResult(Game.AttachEffect.AttachEffectType.PREEMPTIVE_ATTACK, 0, 0);
        }
        // When nothing registered can play, the container is cleared and stays free, so later
        // results can use the same slot.
        if (player.IsPlayable() == false) {
          player.UnregisterAll();
          continue;
        }
        bool isUser = attachEffectTempResult.targetCharacter.baseCharacter.isUser;
        bool isBigBossChild = attachEffectTempResult.targetCharacter.baseCharacter.isBigBossChild;

        // 大ボスの最大HPの小さいキャラ群では、ダメージ数字のオフセットも変更する
        var bigBossChildOffset = !isBigBossChild ? Vector3.zero : new Vector3(0.0f, -0.4f, 0.0f);

        // PC側はBigBossのダメージオフセットなし
        var damageOffset = !isUser ? DamageOffset : Vector3.zero;
        int index = pair.Key;
        float downPos;
        // When more than one target on the same side shows numbers, odd model indices drop 0.04 so
        // labels next to each other do not overlap.
        if ((isUser && 1 < allyAttackHitCount) || (!isUser && 1 < enemyAttackHitCount)) {
          downPos = (index % 2 == 1) ? 0.04f : 0.0f;
          // The getter recomputes the character's 2D position each time it is called, adding the
          // big boss offset and the child offset.
          player.basePositionGetter = () => {
            Vector3 pos = BattleDefine.GetCharacter2DPosition(index, isUser, true, isBigBossChild) + damageOffset + bigBossChildOffset;
            pos.y -= downPos;
            return pos;
          };
        }
        else {
          player.basePositionGetter = () => {
            return BattleDefine.GetCharacter2DPosition(index, isUser, true, isBigBossChild) + damageOffset + bigBossChildOffset;
          };
        }

        // Places the container once before it plays, using the getter just set.
        player.UpdatePosition ();
        DelayCaller.DelayCall(interval, () =>
        {
          player.Play();
        });
        effectOffsetCount++;

      }
      // Containers that are still free after this pass were not used, so they are switched off
      // again.
      for (int i = 0; i < this._damages.Count; i++)
      {
        var replayData = this._GetReusableDamage(i);
        if (replayData != null)
        {
          replayData.gameObject.SetActive(false);
        }
      }
    }

    bool _TryFindReusableDamageIndex(ref int findingIndex, out int reusableIndex)
    {
      // Round-robin search: scans from the cursor to the end, then wraps from 0 up to, but not
      // including, the starting cursor. A start of -1 scans the whole pool from 0.
      int startIndex = findingIndex;
      if (findingIndex > -1)
      {
        while (findingIndex < this._damages.Count)
        {
          var replayData = this._GetReusableDamage(findingIndex);
          if (replayData != null)
          {
            reusableIndex = findingIndex;
            // Leaves the cursor one past the slot found; with eight free slots, successive calls
            // return 0, 1, 2 and so on.
            findingIndex++;
            return true;
          }
          findingIndex++;
        }
      }
      int count = this._damages.Count;
      if (startIndex > -1) count = startIndex;
      findingIndex = 0;
      while (findingIndex < count)
      {
        var replayData = this._GetReusableDamage(findingIndex);
        if (replayData != null)
        {
          reusableIndex = findingIndex;
          findingIndex++;
          return true;
        }
        findingIndex++;
      }
      reusableIndex = -1;
      return false;
    }

    BattleUIDamageContainer _GetReusableDamage(int index)
    {
      BattleUIDamageContainer result;
      // A slot is free only when it exists, is not null, is not playing and holds no playable
      // registered content; anything else returns null.
      if (Utility.TryGet<BattleUIDamageContainer>(this._damages, index, out result)
      && result != null && !result.IsPlaying() && !result.IsPlayable())
      {
        return result;
      }
      return null;
    }

    /// <summary>
    /// Counts the entries whose key and value satisfy the predicate.
    /// </summary>
    int _Count<T1, T2>(Dictionary<T1, T2> modelIndexAndEffectResults, Func<T1, T2, bool> action)
    {
      int result = 0;
      foreach (var pair in modelIndexAndEffectResults)
      {
        if (action(pair.Key, pair.Value)) result++;
      }
      return result;
    }

    /// <summary>
    /// バフアイコンの更新
    /// </summary>
    public void RefreshBuffGauges()
    {
      // Logs a red error and returns when called before Initialize.
      if (_characters == null) {
        Debug.LogError("_characters == null".Red());
        return;
      }
      for (int i = 0, imax = _characters.Count; i < imax; ++i)
      {
        if (_characters[i] != null)
        {
          _characters[i].RefreshBuffGauge();
        }
      }
    }

    void _PlayIdleEffects()
    {
      if (_characters == null) {
        return;
      }
      for (int i = 0, imax = _characters.Count; i < imax; ++i)
      {
        if (_characters[i] != null)
        {
          _characters[i].RefreshIdleEffects();
        }
      }
      // After the visual idle effects, looped sounds start for the characters' info list.
      LoopSePlayer.PlayByBattleCharacters(Utility.ConvertList<BattleUICharacter, BattleCharacterInfo>(_characters, c => c.GetCharacterInfo(), true, true));
    }

    /// <summary>
    /// Mirrors _PlayIdleEffects: stops each element's idle effects, then every looped sound.
    /// </summary>
    void _StopIdleEffects()
    {
      if (_characters == null) {
        return;
      }
      for (int i = 0, imax = _characters.Count; i < imax; ++i)
      {
        if (_characters[i] != null)
        {
          _characters[i].StopIdleEffects();
        }
      }
      LoopSePlayer.StopAll();
    }

    public void Show()
    {
      // The group is activated right away and the alpha rises from its current value to 1 over
      // 0.2s.
      _PlayIdleEffects();
      // A running fade is killed so that two tweens never write alpha at the same time.
      if (_fadeTween != null) {
        DG.Tweening.TweenExtensions.Kill(_fadeTween, false);
        _fadeTween = null;
      }
      _characterGroup.SetActive(true);
      _fadeTween = DG.Tweening.DOTween.To(() => _panel.alpha, val => _panel.alpha = val, 1.0f, 0.2f).SetEase(Ease.InCirc);
    }

    public void Hide()
    {
      // Idle effects and the selection marker stop before the fade starts.
      _StopIdleEffects();
      _selectingEffector.HideSelection();
      if (_fadeTween != null) {
        DG.Tweening.TweenExtensions.Kill(_fadeTween, false);
        _fadeTween = null;
      }
      _fadeTween = DG.Tweening.DOTween.To(() => _panel.alpha, val => _panel.alpha = val, 0.0f, 0.2f).SetEase(Ease.InCirc);
      // The group is switched off only when the fade ends; if Show kills this tween first, the
      // callback never runs and the group stays active.
      DG.Tweening.TweenSettingsExtensions.OnComplete<DG.Tweening.Tween>(_fadeTween, delegate
      {
        if (_characterGroup != null) {
          _characterGroup.SetActive(false);
        }
      });
    }

    public BattleUISkillGroup GetSkillPanel()
    {
      return _skillGroup;
    }

    /// <summary>
    /// キャラ一覧の表示位置を座標計算して決める
    /// </summary>
    public void SetCharacterUIPosition()
    {
      if (_characters == null) {
        return;
      }
      // One scale is used for every element, based on the down-mode flag set in Initialize.
      var scale = _hasDownmodeBigboss ? _UI_SCALE_BIGBOSS_DOWNMODE : _UI_SCALE_DEFAULT;
      for (int i = 0, imax = _characters.Count; i < imax; ++i)
      {
        // Elements that are inactive or disabled are not repositioned.
        if (_characters[i].isActiveAndEnabled) {
          _characters[i].SetPosition(scale);
        }
      }
    }

    // クリック情報を登録する
    public void RegisterClick(BattleUICharacter.CharacterAction action)
    {
      // Handlers attach only to elements that exist now; a later Initialize builds new elements
      // without them, so register again after each Initialize.
      foreach (var current in _characters)
      {
        current.onClick += action;
      }
    }

    // クリック情報を解除する
    public void UnRegisterClick(BattleUICharacter.CharacterAction action)
    {
      // Removal needs the same delegate instance that was registered.
      foreach (var current in _characters)
      {
        current.onClick -= action;
      }
    }

    // プレス情報を登録する
    public void RegisterPress(BattleUICharacter.CharacterAction action)
    {
      // Uses the same rule as RegisterClick: only current elements get the handler.
      foreach (var current in _characters)
      {
        current.onPress += action;
      }
    }

    // プレス情報を解除する
    public void UnRegisterPress(BattleUICharacter.CharacterAction action)
    {
      foreach (var current in _characters)
      {
        current.onPress -= action;
      }
    }

    // サブボタンのプレス情報を登録する
    public void RegisterSubPress(BattleUICharacter.CharacterAction action)
    {
      // Sub-button handlers follow the same rule: register after Initialize.
      foreach (var current in _characters)
      {
        current.onPressSubButton += action;
      }
    }

    // サブボタンのプレス情報を解除する
    public void UnRegisterSubPress(BattleUICharacter.CharacterAction action)
    {
      foreach (var current in _characters)
      {
        current.onPressSubButton -= action;
      }
    }

    // リリース情報を登録する
    public void RegisterRelease(BattleUICharacter.CharacterAction action)
    {
      // Release handlers also attach only to the elements present at call time.
      foreach (var current in _characters)
      {
        current.onRelease += action;
      }
    }

    // リリース情報を解除する
    public void UnRegisterRelease(BattleUICharacter.CharacterAction action)
    {
      foreach (var current in _characters)
      {
        current.onRelease -= action;
      }
    }
  }
}
