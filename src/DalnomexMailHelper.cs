/*
 * Builds a contact mail with the app's logs attached. ShowContractMailer creates a mail plugin
 * and, only if it can send, picks log files with Pack, newest first, until about 7 MB. It gzips
 * them into one cached .dat file named after the current JST time, and attaches that file or, if
 * packing fails, the raw log files. The logger's writer is closed during packing and reopened
 * afterwards, and the packed file is deleted when the mailer is destroyed. UnityDefaultMailSetting
 * fills the recipient, a localized subject, and a body carrying version, OS, device model and user
 * token.
 */
using UnityEngine;
using System.Collections.Generic;

using System.IO;
using Unity.IO.Compression;

using TalsaRa;
using TalsaRa.InvokeExtension;


public static class DalnomexMailHelper
{
	static UnityMailPlugin _mailer;
	static int BUFFER_SIZE  = 8192 * 2;
	static int MAX_LOG_SIZE = 1024 * 1024 * 7;

	public static void ShowContractMailer(System.Action<UnityMailPlugin.SendMailResultType> onMailResult = null, IUnityMailSetting settings = null)
	{
		// Only one mailer is held in _mailer, so any previous one is released before a new one is
		// created.
		DestoryMailer();

		_mailer = UnityMailPlugin.Create();

		if (_mailer.CanSendMail ())
		{
			ulong nowTick = DalnomexDataManager.GetTimeInfo().Now;
			// The attachment name is the JST time with milliseconds plus ".dat", placed under
			// "mail/" in the cache path.
			string attachmentName = (TimeUtility.ConvertUnixToJST(nowTick)).ToString("yyyy-MM-dd HH:mm:ss :fff") + ".dat";
			
			string[] attachmentFiles = LoggerManager.GetLogFilePaths(true);

			var attachmentPath = Path.Combine(FileUtil.GetCachePath(), "mail/" + attachmentName);

			// The log writer stays closed while Pack reads the log files and is reopened right
			// after, whatever Pack returns.
			MonoBehaviourSingleton<LoggerManager>.Instance.CloseWriter();
			// On success the single gzip file replaces the list of log paths; on failure the raw
			// log files are attached instead.
			if(Pack(attachmentPath, attachmentFiles)) {
				attachmentFiles = new string[1]{attachmentPath};
			}
			MonoBehaviourSingleton<LoggerManager>.Instance.GetWriter();

			_mailer.onDestroy = () => { FileUtil.FileDelete(attachmentPath); };

			_mailer.RegisterOnCallback((UnityMailPlugin.SendMailResultType resultType) =>
									   {
				Debug.Log("SendMailResultType : " + resultType);
				InvocationHelper.InvokeSafe(onMailResult, resultType);
			});

			_mailer.ShowMailForm(settings ?? GetDefaultSetting(), false, attachmentFiles, attachmentFiles.Length);

		}
		else
		{
			// A mailer that cannot send is released at once, leaving _mailer null.
			DestoryMailer();
		}
	}

	public static void DestoryMailer()
	{
		if (_mailer != null)
		{
			_mailer.DestoryMailer();
			_mailer = null;
		}
	}

	static bool Pack(string packeFilePath, params string[] logFiles)
	{
		if(packeFilePath == null) {
			Debug.Log("Pack.packeFilePath == null");
			return false;
		}
		if(logFiles == null) {
			Debug.Log("Pack.logFiles == null");
			return false;
		}
		//ログを過去に遡る。
		List<string> targetLogFiles = new List<string>();
		long totalLogFileLength = 0;
		// Walks from the end of the array and inserts at the front, so chosen files keep their
		// order. The file that crosses MAX_LOG_SIZE is still kept: sizes 3, 3, 3, 2 MB give totals
		// 2, 5, 8 from the end, so the last three are packed and the first is dropped.
		for(int i=logFiles.Length-1; i>-1; i=--i ) {
			FileInfo fileInfo = new FileInfo(logFiles[i]);
			if(!fileInfo.Exists) {
				continue;
			}
			targetLogFiles.Insert(0, logFiles[i]);
			totalLogFileLength += fileInfo.Length;
			
			//転送するログ容量を制限している。
			if(totalLogFileLength > MAX_LOG_SIZE) {
				Debug.Log("over sToRaGe capacity!");
				break;
			}
		}
	
		Debug.Log("pack!:" + totalLogFileLength/1024/1024 +"MByte");
		try
		{
			FileUtil.CreateDirectory(packeFilePath);
				
			using(FileStream writeStream = new FileStream(packeFilePath, FileMode.Create))
			using(GZipStream gzipStream = new GZipStream(writeStream, CompressionMode.Compress)) {
				byte[] buffer = new byte[BUFFER_SIZE];
				int readSize = 0;

				// Every file is written through one gzip stream, so the output is their bytes back
				// to back with no separators.
				for(int i=0; i<targetLogFiles.Count; i=++i) {
					using(FileStream readStream = new FileStream(targetLogFiles[i], FileMode.Open))
					{
						if(!readStream.CanRead) {
							continue;
						}

						while((readSize = readStream.Read(buffer, 0, BUFFER_SIZE)) > 0) {
							gzipStream.Write(buffer, 0, readSize);
						}
					}
				}
			}
		} 
		catch (System.Exception e)
		{
			Debug.LogFormat("pack.exception : {0}", e.Message);
			return false;
		}

		return true;
	}

	public static IUnityMailSetting GetDefaultSetting()
	{
		return new UnityDefaultMailSetting();
	}

	public class UnityDefaultMailSetting : IUnityMailSetting
	{
		public string To { get { return GameDefine.CONTACT_MAIL_ADDRESS; } }
		public string Subject { get { return Localize.Get("contract.mail.subject"); } }
		public string Body { get { return Localize.Get("contract.mail.body", GameDefine.GetVersion(), MailInfo.OperatingSystem, MailInfo.DeviceModel, MailInfo.UserId); } }
	}

	public static class MailInfo
	{
		public static string DeviceModel { get { return SystemInfo.deviceModel; } }
		public static string OperatingSystem { get { return SystemInfo.operatingSystem; } }
		public static string AppVersion { get { return GameDefine.GetVersion(); } }
		/// <summary>
		/// Yields an empty string when the token is null or empty.
		/// </summary>
		public static string UserId { get { return string.IsNullOrEmpty(CAB.SybeVik.UserToken) ? string.Empty : CAB.SybeVik.UserToken; } }
	}
}
