/*
 * Writes Unity log output to a text file through a singleton component that is kept across scene
 * loads. The static logger property wraps the nested TalsaRaLogger handler, which stamps each
 * entry with the local time and log type, encrypts the message while an encryption scope is open,
 * and writes it through GetWriter. GetWriter rebuilds the target path on every call and opens a
 * new append stream when there is no writer or the path differs from the recorded one, so a date
 * change moves writing to a new file. On awake, surplus files in the log directory are deleted,
 * and the writer is closed on pause, quit and destroy and reopened lazily by the next write.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.IO;
using System.Linq;

namespace TalsaRa
{
	/// <summary>
	/// Logger Manager class.
	/// 
	/// ログをファイルへ書き込む
	/// </summary>
	#region logger
	public class LoggerManager : MonoBehaviourSingleton<LoggerManager>
	{
        /// <summary>
        /// File stem relative to the base directory; MakeFilePath adds the date suffix and ".log",
        /// and the "logs/" part becomes a subdirectory that GetWriter creates.
        /// </summary>
        readonly private static string DEFAULT_SAVE_FILE_PATH = "logs/app_log";
        readonly private static SaveFileDirectoryType DEFAULT_SAVE_DIR_TYPE = SaveFileDirectoryType.PrivateDocumentPath;

        // editor上で Application.**Path が取れないので、ハードコードする
        [SerializeField] private string _editorModePersistentDataPath = "app_root/Documents/";
        [SerializeField] private string _editorModeTemporaryCachePath = "app_root/Library/Cache/";
        /// <summary>
        /// Used in the editor as the private-documents base instead of deriving it from
        /// temporaryCachePath as the player build does.
        /// </summary>
        [SerializeField] private string _editorModePrivateDocumentPath = "app_root/Library/Private Documents";

		/// <summary>
		/// Gets the f saver.
		/// </summary>
		private StreamWriter _writer;

        [SerializeField] private string _saveFilePath = DEFAULT_SAVE_FILE_PATH;
        [SerializeField] private SaveFileDirectoryType _saveDirectoryType = DEFAULT_SAVE_DIR_TYPE;

        [SerializeField] private bool ios_SetNoBackupFlag = true;

        /// <summary>
        /// When true, the local date is part of the file name, so each day writes to its own file
        /// and OnAwake prunes old ones.
        /// </summary>
        [SerializeField] private bool _dailyRotate = true;
        /// <summary>
        /// Number of newest files kept at startup; with 9 files in the directory and a limit of 7,
        /// the 2 oldest by creation time are deleted.
        /// </summary>
        [SerializeField] private int _maxArchiveFile = 7;
        /// <summary>
        /// Path of the writer opened by GetWriter, compared against the freshly built path to
        /// decide whether to reopen.
        /// </summary>
        private string _currentSaveFilePath = string.Empty;
        [SerializeField] private bool _autoFlush = true;

        /// <summary>
        /// The setter also updates an open writer so the change applies at once; writers opened
        /// later take the value in GetWriter.
        /// </summary>
        public bool autoFlush
        {
            get { return _autoFlush; }
            set { 
                _autoFlush = value;
                if( null != _writer )
                {
                    _writer.AutoFlush = value;
                }
            }
        }

		protected override void OnAwake()
		{
			// Keeps the manager alive across scene loads, since the static logger's handler holds
			// this instance.
			DontDestroyOnLoad(this.gameObject);

			if (_dailyRotate)
			{
				// Paths come back newest first, so indexes from _maxArchiveFile onward are the
				// older files; null means the directory is missing or empty. Every file in that
				// directory counts, not only log files.
				var paths = GetLogFilePaths();
                if (null != paths && paths.Length > _maxArchiveFile)
				{
					for (var i = _maxArchiveFile; i < paths.Length; i++)
					{
						File.Delete(paths[i]);
					}
				}
			}
		}

		/// <summary>
		/// Gets the writer.
		/// </summary>
		/// <returns>The writer.</returns>
		public StreamWriter GetWriter()
		{
			var isFileChanged = false;
            // ファイルパスを作成する
            var filePath = this.MakeFilePath();

            isFileChanged = filePath != this._currentSaveFilePath;

            // Cleared before the attempt and set again only after a writer opens successfully, so
            // a failed open leaves it empty and the next call sees a changed path and retries.
            this._currentSaveFilePath = string.Empty;

			// Failures are only logged; if CloseWriter ran and opening then failed, _writer is
			// null and that null is returned.
			try
			{
				// Writerがnull、もしくはファイルパスが変更された場合はWriterを作成する
				if (_writer == null || isFileChanged)
				{
					// ファイルハンドルを閉じていなかった場合は閉じる
                    CloseWriter();

					// ディレクトリが存在しない場合はディレクトリを作成する
					var dir = Path.GetDirectoryName(filePath);
					if (!FileUtil.DirExists(dir))
					{
						FileUtil.CreateDirectory(filePath);

                        if( Application.platform == RuntimePlatform.IPhonePlayer
                            && this.ios_SetNoBackupFlag  )
                        {
                        }
					}

					// ライターを取得
					_writer = File.AppendText(filePath);
					// 自動フラッシュ
					_writer.AutoFlush = this.autoFlush;

                    // Recorded only after File.AppendText succeeded.
                    this._currentSaveFilePath = filePath;
				}
			}
			catch (System.Exception ex)
			{
				Debug.LogError (ex);
			}

			return _writer;
		}

		/// <summary>
		/// With daily rotation, stem "logs/app_log" yields &lt;base&gt;/logs/app_log_yyyy-MM-dd.log
		/// for today's local date; without it, &lt;base&gt;/logs/app_log.log.
		/// </summary>
		string MakeFilePath()
		{
			var dirPath = MakeBasePath (this._saveDirectoryType);

			string filePath = null;
            if (this._dailyRotate)
            {
                var dateString = System.DateTime.Now.ToString ("yyyy-MM-dd");
                filePath = Path.Combine (dirPath, this._saveFilePath + "_" + dateString + ".log");
            }
            else
            {
                filePath = Path.Combine (dirPath, this._saveFilePath + ".log");
            }

			return filePath;
		}

        /// <summary>
        /// In a player build the private-documents base is the parent of temporaryCachePath plus
        /// "Private Documents", e.g. ".../Library/Caches" becomes ".../Library/Private Documents".
        /// If the cache path has no '/', LastIndexOf returns -1 and Substring throws.
        /// </summary>
        string MakeBasePath(SaveFileDirectoryType type)
		{
			var dirPath = string.Empty;

            string persistentBasePath, tempBasePath, privateDocumentBasePath;
            if (Application.isEditor)
            {
                persistentBasePath = this._editorModePersistentDataPath;
                tempBasePath = this._editorModeTemporaryCachePath;

                privateDocumentBasePath = this._editorModePrivateDocumentPath;
            }
            else
            {
                persistentBasePath = Application.persistentDataPath;
                tempBasePath = Application.temporaryCachePath;

                // Temporaryのパスよりひとつ上に /Library/Private Documents
                var cachepath = tempBasePath;
                privateDocumentBasePath = cachepath.Substring (0, cachepath.LastIndexOf ('/'));
                privateDocumentBasePath = Path.Combine (privateDocumentBasePath, "Private Documents");
            }

			// A value outside the three cases leaves dirPath empty, so Path.Combine returns the
			// file path unchanged and it resolves against the working directory.
			switch (type)
			{
            case SaveFileDirectoryType.PersistentDataPath:
                // 通常時は消えないフォルダ
                dirPath = persistentBasePath;
				break;

            case SaveFileDirectoryType.TemporaryCachePath:
                // OSの都合で消えることがあるフォルダ
                dirPath = tempBasePath;
				break;

            case SaveFileDirectoryType.PrivateDocumentPath:
                dirPath = privateDocumentBasePath;
				break;
			}

			return dirPath;
		}

        public enum SaveFileDirectoryType
        {
            PersistentDataPath, // Documents
            TemporaryCachePath, // Library/Cache
            PrivateDocumentPath, // /Library/Private Documents
        }

        /// <summary>
        /// Newest first, which OnAwake relies on when pruning.
        /// </summary>
        public static string[] GetLogFilePaths()
        {
            return GetLogFilePaths(false);
        }

        public static string[] GetLogFilePaths(bool isAsc)
        {
            // Goes through the singleton instance because the directory depends on its serialized
            // path settings.
            return MonoBehaviourSingleton<LoggerManager>.Instance._GetLogFilePaths (isAsc);
        }

        /// <summary>
        /// Uses the directory of today's file, which is the same for every date. Returns null for a
        /// missing or empty directory and sorts by file creation time only when there are two or
        /// more files.
        /// </summary>
        string[] _GetLogFilePaths(bool isAsc)
        {
            var dir = Path.GetDirectoryName (this.MakeFilePath ());

            if( false == FileUtil.DirExists (dir))
            {
                return null;
            }

            var paths = Directory.GetFiles (dir);
            if( null == paths || paths.Length == 0 )
            {
                return null;
            }

            if( paths.Length > 1 )
            {
                if (isAsc)
                {
                    paths = paths.OrderBy (p => new System.IO.FileInfo (p).CreationTime.Ticks).ToArray ();
                }
                else
                {
                    paths = paths.OrderByDescending (p => new System.IO.FileInfo (p).CreationTime.Ticks).ToArray ();
                }
            }

            return paths;
        }

		/// <summary>
		/// Can be called repeatedly; _writer is cleared even if Close throws, so the next GetWriter
		/// opens a fresh stream.
		/// </summary>
		public void CloseWriter()
		{
			// ファイルハンドルを閉じる
			if (_writer != null)
			{
				try
				{
					_writer.Close();
				}
				catch (System.Exception ex)
				{
					Debug.LogError(ex);
				}
                _writer = null;
			}
		}

		/// <summary>
		/// 以下、フォーカスとか
		/// </summary>
		#region MonoBehaviour

		protected override void OnDestroy()
		{
			// Base teardown runs first, then the file handle is released.
			base.OnDestroy();
			CloseWriter();
		}

		void OnApplicationQuit()
		{
			CloseWriter();
		}

		/// <summary>
		/// Closing on pause flushes and releases the file while the app is backgrounded; the next
		/// log call reopens it through GetWriter.
		/// </summary>
		void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				CloseWriter();
			}
		}
		#endregion


        /// <summary>
        /// Created on first access and bound to the manager instance that exists at that moment;
        /// logEnabled is switched on so entries are not filtered out.
        /// </summary>
        private static Logger _logger = null;
        /// <summary>
        /// Logger を取得します
        /// </summary>
        /// <value>Logger</value>
        public static Logger logger
        {
            get
            {
                if( null == _logger )
                {
                    _logger = new Logger( new TalsaRaLogger( LoggerManager.Instance ) );
                    _logger.logEnabled = true;
                }

                return _logger;
            }
        }


        public class TalsaRaLogger : ILogHandler
        {
            /// <summary>
            /// Marks encrypted messages so they can be told apart from plain lines in the same
            /// file.
            /// </summary>
            public static string ENCRYPT_PREFIX = "#$"; // 暗号化する場合に文字列の先頭に付加する文字列

            readonly LoggerManager _manager;

            public TalsaRaLogger( LoggerManager manager )
            {
                this._manager = manager;
            }

            /// <summary>
            /// Each entry is a header line "yyyy-MM-dd HH:mm:ss :fff&lt;TAB&gt;Type&lt;TAB&gt;"
            /// followed by the message on its own line; context is not used. A bad format string
            /// throws from string.Format outside the try and reaches the caller.
            /// </summary>
            public void LogFormat( LogType logType, Object context, string format, params object[] args)
            {
                var datetime = System.DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss :fff" );

                var message = string.Format( format, args );
                if(  this._manager.enableEncrypt )
                {
                    message = Encrypt( message );
                }

                var logstr = string.Format ("{0}\t{1}\t\n{2}\n", datetime, logType, message);
                try
                {
                    this._manager.GetWriter().Write(logstr);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError (ex);
                }
            }

            public void LogException( System.Exception exception, Object context )
            {
            }

            /// <summary>
            /// Returns the source unchanged when encryption is off or no crypter is set (the latter
            /// also logs an error); otherwise returns the prefix plus crypter.EncryptBase64 of the
            /// UTF-8 bytes.
            /// </summary>
            public string Encrypt( string source )
            {
                if( this._manager.enableEncrypt )
                {
                    if( null == this._manager.crypter )
                    {
						Debug.LogError( "Logger.crypter == null" );
                        return source;
                    }
                    return ENCRYPT_PREFIX + this._manager.crypter.EncryptBase64( System.Text.Encoding.UTF8.GetBytes(source) );
                }

                return source;
            }
        }

        /// <summary>
        /// Must be assigned before an encryption scope is used, or messages stay plain.
        /// </summary>
        AESCrypt _crypter = null;
        public AESCrypt crypter
        {
            get { return this._crypter; }
            set { this._crypter = value; }
        }


        /// <summary>
        /// Counts open nested scopes; enable is true while the count is above zero. StartScope
        /// returns the counter itself, so using(StartScope()) decrements once on exit: two nested
        /// opens give 2, one exit leaves 1 and still enabled.
        /// </summary>
        public class UsingScopeCount : System.IDisposable
        {
            int _scopeCount = 0;

            public UsingScopeCount()
            {
            }

            public bool enable
            {
                get {
                    return this._scopeCount > 0;
                }
            }

            /// <summary>
            /// Forces the count to zero at once; Dispose calls from scopes still open afterwards
            /// are clamped at zero.
            /// </summary>
            public void ResetScopeCount()
            {
                this._scopeCount = 0;
            }

            public UsingScopeCount StartScope()
            {
                this._scopeCount += 1; // 上限なし
                return this;
            }

            public void Dispose()
            {
                // Clamping stops extra Dispose calls from leaving a negative count that later
                // StartScope calls would have to climb out of.
                this._scopeCount = Mathf.Max( 0, this._scopeCount - 1 ); // 0未満にならないように
            }
        }

        /// <summary>
        /// One counter per manager, shared by every StartEncrypt caller.
        /// </summary>
        readonly UsingScopeCount _encryptScope = new UsingScopeCount();

        public bool enableEncrypt
        {
            get {
                return this._encryptScope.enable;
            }
        }

        /// <summary>
        /// 指定したスコープ内で暗号化のログ出力を行います
        /// using(LoggerManager.StartEncrypt()){ } で使用します。
        /// </summary>
        public static System.IDisposable StartEncrypt()
        {
            // Every call returns the same counter object, and each Dispose of it closes one scope.
            return MonoBehaviourSingleton<LoggerManager>.Instance._encryptScope.StartScope();
        }
	}
	#endregion
}
