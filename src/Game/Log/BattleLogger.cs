/*
 * Static helpers that pass battle log lines on to TalsaRa.LoggerManager.logger.
 */
using TalsaRa;
using UnityEngine;

namespace Game.Log
{
	public static class BattleLogger
	{
		public static void Log(object log)
		{
			// A null object is dropped instead of logged; any other object is logged through its
			// ToString.
			if (log == null)
			{
				return;
			}
			BattleLogger.Log(log.ToString());
		}

		public static void Log(string log)
		{
			TalsaRa.LoggerManager.logger.Log(log);
		}

		public static void LogFormat(LogType type, string format, params object[] args)
		{
			TalsaRa.LoggerManager.logger.LogFormat(type, format, args);
		}
	}
}
