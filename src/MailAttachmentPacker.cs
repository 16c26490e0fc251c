/*
 * Packs log files into one gzip file inside a coroutine, spreading the work across frames. Files
 * are picked from the end of the list until their total passes MAX_LOG_SIZE, as in the synchronous
 * packer. Each chosen file is then copied in 16 KB chunks, yielding whenever the current frame has
 * used about 90% of a frame's time. The logger's writer is closed while each file is read, and the
 * callback gets true on completion or false on a null argument or an open or write failure.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Unity.IO.Compression;

using UnityEngine;

public class MailAttachmentPacker : MonoBehaviour
{
	/// <summary>
	/// Kept equal to DalnomexMailHelper's values so both packers cut logs the same way.
	/// </summary>
	static int BUFFER_SIZE = 8192 * 2;
	static long MAX_LOG_SIZE = 1024 *  1024 * 7;

	public void PackAsync(string packeFilePath, System.Action<bool> callback, string[] logFiles)
	{
		StartCoroutine(PackAsyncRoutine(packeFilePath, callback, logFiles));
	}

	IEnumerator PackAsyncRoutine(string packeFilePath, System.Action<bool> callback, string[] logFiles)
	{
		float baseTime = Time.realtimeSinceStartup;
		// At a targetFrameRate of 60 the margin is about 16.7 ms, so the routine yields after
		// about 15 ms of work. At -1 the margin is negative, so it yields after every chunk.
		float deltaTimeMargin = 1.0F / Application.targetFrameRate; 
		if(packeFilePath == null) {
			Debug.Log("Pack.packeFilePath == null");
			callback(false);
			yield break;
		}
		if(logFiles == null) {
			Debug.Log("Pack.logFiles == null");

			callback(false);
			yield break;
		}

		//ログを過去に遡る。
		List<string> targetLogFiles = new List<string>();
		long totalLogFileLength = 0;
		for(int i=logFiles.Length-1; i>-1; i-- ) {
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

		TalsaRa.FileUtil.CreateDirectory(packeFilePath);
		byte[] buffer = new byte[BUFFER_SIZE];
		int readSize = 0;
		FileStream writeStream;
		GZipStream gzipStream;
		try {
			writeStream = new FileStream(packeFilePath, FileMode.Create);
			gzipStream = new GZipStream(writeStream, CompressionMode.Compress);
		} catch {
			Debug.LogErrorFormat("pack.exception! (Initialize GZipStream)");
			callback(false);
			yield break;
		}
		for(int i=0; i<targetLogFiles.Count; i++) {
			// The writer is reopened after each file, including an unreadable one, so it is closed
			// only while one file is read.
			TalsaRa.MonoBehaviourSingleton<TalsaRa.LoggerManager>.Instance.CloseWriter();

			FileStream readStream;
			try {
				readStream = new FileStream(targetLogFiles[i], FileMode.Open);
			} catch {
				Debug.LogErrorFormat("pack.exception! (file open => {0})", targetLogFiles[i]);
				callback(false);
				yield break;
			}
			if(!readStream.CanRead) {
				TalsaRa.MonoBehaviourSingleton<TalsaRa.LoggerManager>.Instance.GetWriter();
				continue;
			}

			long tempSize = 0;
			// Caps each file's copy: for a file of 7 MB or more, 448 full chunks reach exactly
			// 7340032 bytes. The 449th chunk exceeds that and is dropped, while smaller files are
			// copied whole.
			long maxSize  = readStream.Length >= MAX_LOG_SIZE ? MAX_LOG_SIZE : readStream.Length;
			while((readSize = readStream.Read(buffer, 0, BUFFER_SIZE)) > 0) {
				tempSize += readSize;
				if(tempSize > maxSize) {
					break;
				}
				// The yield comes before the chunk just read is written, so that chunk is written
				// after resuming.
				if(Time.realtimeSinceStartup - baseTime > deltaTimeMargin * 0.9F) {
					baseTime = Time.realtimeSinceStartup;
					yield return null;
				}
				try {
					gzipStream.Write(buffer, 0, readSize);
				} catch {
					Debug.LogErrorFormat("pack.exception! (gzipStream.Write)");
					callback(false);
					yield break;
				}
			}
			readStream.Close();
			TalsaRa.MonoBehaviourSingleton<TalsaRa.LoggerManager>.Instance.GetWriter();
		}
		// The gzip stream is closed before the file so the compressed tail is written out first.
		gzipStream.Close();
		writeStream.Close();
		callback(true);
	}
}
