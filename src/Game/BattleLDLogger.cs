/*
 * Scene singleton that appends battle records as comma-separated lines to a Shift_JIS text file.
 * Each static Log overload forwards to a private _Log only when _instance is set, so it does
 * nothing when no logger is in the scene. Each _Log builds its line with CsvStringBuilder or
 * BattleStringUtility and hands it to _WriteLine. _WriteLine opens the writer on first use through
 * WeakInitialize, then writes, and flushes when flushPerLog is set. The component also forces
 * Time.timeScale to speed every frame, and closes the file when destroyed.
 */
namespace Game
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;

	using TalsaRa;

	using Game.AttachEffect;
	using Game.Log;

	using UnityEngine;

	using UnityEngine.SceneManagement;

	/// <summary>
	/// Battle LD logger.
	/// </summary>
	public class BattleLDLogger : MonoBehaviourSingleton<BattleLDLogger>
	{
		public string logDirectory;
		public string fileName;
		
		/// <summary>
		/// Copied into Time.timeScale on every LateUpdate, so the inspector value beats any other
		/// speed change made during the frame.
		/// </summary>
		[Range(0.1f, 50f)]
		public float speed = 20f;
		/// <summary>
		/// When true, each line is flushed at once, so the file holds every line written so far
		/// even if the session ends abruptly.
		/// </summary>
		public bool flushPerLog = true;
		public bool forceAutoPlay = true;

		private StreamWriter _writer;

		/// <summary>
		/// LateUpdate runs after all Update calls, so a timeScale set in Update by other scripts is
		/// overwritten each frame.
		/// </summary>
		void LateUpdate()
		{
			Time.timeScale = speed;
		}

		/// <summary>
		/// Unity calls Reset when the component is added or reset in the editor. For an active
		/// scene named "Battle", this gives Assets/Log/Battle.csv.
		/// </summary>
		protected void Reset()
		{
			logDirectory = "Assets/Log";
			fileName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ".csv";
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Close();
		}

		/// <summary>
		/// Opens the writer at most once and appends to any existing file. With an empty directory
		/// or file name it returns and leaves _writer null, so later writes are dropped.
		/// </summary>
		public void WeakInitialize()
		{
			if (_writer != null)
			{
				return;
			}
			if (string.IsNullOrEmpty(logDirectory) ||
				string.IsNullOrEmpty(fileName))
			{
				return;
			}

			if (!Directory.Exists(logDirectory))
			{
				Directory.CreateDirectory(logDirectory);
			}

			string path = Path.Combine(logDirectory, fileName);
			this._writer = new StreamWriter(path, true, Encoding.GetEncoding("Shift_JIS"));
		}

		/// <summary>
		/// Setting _writer to null lets a later write reopen the same file through WeakInitialize.
		/// An exception here is only logged as a warning.
		/// </summary>
		public void Close()
		{
			try
			{
				if (_writer != null)
				{
					_writer.Close();
					_writer.Dispose();
				}
				_writer = null;
			}
			catch (Exception e)
			{
				Debug.LogWarning(e);
			}
		}

		public static void LogTimestamp()
		{
			if (_instance != null)
			{
				_instance._LogTimestamp();
			}
		}

		private void _LogTimestamp()
		{
			// The row is DateTime.Now in the current culture's format followed by a separator
			// marker, used to start a new section.
			_WriteLine(DateTime.Now + ",================================");
		}

		public static void Log(BattleExecuteInfo info)
		{
			if (_instance != null)
			{
				_instance._Log(info);
			}
		}

		private void _Log(BattleExecuteInfo info)
		{
			_WriteLine(BattleStringUtility.CreateExecuteInfoLog(info));
		}

		public static void Log(BattleFixedInfo info)
		{
			if (_instance != null)
			{
				_instance._Log(info);
			}
		}

		/// <summary>
		/// Writes one row holding "BattleFixedInfo", the stage id and any situation fields. It then
		/// writes the player characters in verbose form and each wave's enemies.
		/// </summary>
		private void _Log(BattleFixedInfo info)
		{
			if (info == null)
			{
				return;
			}

			CsvStringBuilder sb = new CsvStringBuilder();
			sb.Append("BattleFixedInfo").Append(info.stageId);
			if (info.situation != null)
			{
				sb.Appends(info.situation.battleType, info.situation.title, info.situation.subTitle, info.situation.turnLimit);
			}
			_WriteLine(sb);

			_Log(info.characters, true);
			_Log(info.waves);
		}

		private void _Log(ICollection<BattleWaveInfo> waves)
		{
			if (global::Utility.IsNullOrEmpty(waves))
			{
				return;
			}

			// The counter only advances for non-null waves. For example, [w, null, w] gives "Wave
			// 1" and "Wave 2".
			int i = 1;
			foreach (BattleWaveInfo w in waves)
			{
				if (w == null)
				{
					continue;
				}

				_WriteLine("Wave " + i);

				// Each enemy entry is reduced to its character before being logged in verbose
				// form.
				List<BattleCharacterInfo> characters = global::Utility.ConvertList(w.enemies, we => { return we.character; }, true, true);
				_Log(characters, true);

				++i;
			}
		}

		public static void Log(ICollection<BattleCharacterInfo> characters, bool verbose = false)
		{
			if (_instance != null)
			{
				_instance._Log(characters, verbose);
			}
		}

		private void _Log(ICollection<BattleCharacterInfo> characters, bool verbose = false)
		{
			_WriteLine(BattleStringUtility.CreateCharactersLog(characters, verbose).ToString());
		}

		public static void Log(GameEnum.BattleEndType end)
		{
			if (_instance != null)
			{
				_instance._Log(end);
			}
		}

		private void _Log(GameEnum.BattleEndType end)
		{
			CsvStringBuilder sb = new CsvStringBuilder();
			sb.Appends("勝敗", end);
			_WriteLine(sb.ToString());
		}

		private void _Log(BattleCharacterInfo c, bool verbose = false)
		{
			CsvStringBuilder sb = BattleStringUtility.CreateCharacterLog(c, verbose);
			if (sb == null)
			{
				return;
			}
			_WriteLine(sb.ToString());
		}

		public static void Log(int turn, AttachEffectBase.AttachEffectCallbackType type, ICollection<AttachEffectTempResult> results)
		{
			if (_instance != null)
			{
				_instance._Log(turn, type, results);
			}
		}

		/// <summary>
		/// The header row is always written, even with no results. After it, only non-null results
		/// with hasAnyEffect get a row.
		/// </summary>
		private void _Log(int turn, AttachEffectBase.AttachEffectCallbackType type, ICollection<AttachEffectTempResult> results)
		{
			CsvStringBuilder sb = new CsvStringBuilder();
			sb.Appends("Turn", "Type", "RunCharacter", "TargetCharacter");
			sb.Appends("クリティカル回数", "ミス回数", "ダメージ回数", "ダメージ無効果", "復活", "ダメージ合計", "回復量合計", "毒ダメージ合計");
			_WriteLine(sb.ToString());

			foreach (AttachEffectTempResult r in results)
			{
				if (r == null || !r.hasAnyEffect)
				{
					continue;
				}
				_Log(turn, type, r);
			}
		}

		public static void Log(int turn, AttachEffectBase.AttachEffectCallbackType type, AttachEffectTempResult result)
		{
			if (_instance != null)
			{
				_instance._Log(turn, type, result);
			}
		}

		/// <summary>
		/// The cells follow the header order from the collection overload. A missing run or target
		/// character still gets an empty cell from Append(), so later columns stay aligned.
		/// </summary>
		private void _Log(int turn, AttachEffectBase.AttachEffectCallbackType type, AttachEffectTempResult result)
		{
			if (result == null)
			{
				return;
			}

			CsvStringBuilder sb = new CsvStringBuilder();
			sb.Appends(turn, type);
			if (result.runCharacter != null)
			{
				sb.Append(result.runCharacter.baseCharacter.index);
			}
			else
			{
				sb.Append();
			}
			if (result.targetCharacter != null)
			{
				sb.Append(result.targetCharacter.baseCharacter.index);
			}
			else
			{
				sb.Append();
			}
			sb.Appends(result.attackCriticalHitCount, result.attackMissHitCount, result.attackNormalHitCount, result.blockedCount, result.isResurrected, result.sumOfAttackedDamage, result.sumOfHeal, result.sumOfPoisonDamage);
			_WriteLine(sb.ToString());
		}

		public static void Log(int turn, BattleCharacterSkillInfo skill, bool withHeader)
		{
			if (_instance != null)
			{
				_instance._Log(turn, skill, withHeader);
			}
		}

		private void _Log(int turn, BattleCharacterSkillInfo skill, bool withHeader)
		{
			if (skill == null)
			{
				return;
			}
			_WriteLine(BattleStringUtility.CreateSkillLog(turn, skill, withHeader, true));
		}

		public static void Log(string str)
		{
			if (_instance != null)
			{
				_instance._Log(str);
			}
		}

		private void _Log(string str)
		{
			_WriteLine(str);
		}

		public void Flush()
		{
			if (_writer != null)
			{
				_writer.Flush();
			}
		}

		/// <summary>
		/// A null builder writes nothing.
		/// </summary>
		private void _WriteLine(CsvStringBuilder sb)
		{
			if (sb == null)
			{
				return;
			}
			_WriteLine(sb.ToString());
		}

		/// <summary>
		/// Every write ends up here. If the writer cannot be opened, the line is silently dropped.
		/// </summary>
		private void _WriteLine(string str)
		{
			WeakInitialize();

			if (_writer == null)
			{
				return;
			}

			_writer.WriteLine(str);
			if (flushPerLog)
			{
				Flush();
			}
		}
	}
}
