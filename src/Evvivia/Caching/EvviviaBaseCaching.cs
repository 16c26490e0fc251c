/*
 * Keeps a disk cache of downloaded files, one file per bucket, stored in a directory named by the
 * bucket's hex form, inside a subdirectory named by that hex form's last character, next to a
 * ".meta" file that holds the entry's last-used date. The constructor prepares the directories and
 * queues a thread-pool scan that loads every entry into the dictionary and the date-sorted list;
 * until the scan finishes, IsCached reads a bucket's directory on demand. A download first
 * reserves space with BookOccupied, is written to the download directory, and is then moved into
 * place by DefiniteOccupied or released with FreeOccupied. When auto delete is on, expiration and
 * the size cap evict the oldest unlocked entries first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Evvivia.Data;
using Evvivia.Util;

namespace Evvivia.Caching
{
	#region Storage
	class EvviviaBaseCaching
	{
		/// <summary>
		/// One cached file with its size and date. State starts as Retrieving and becomes Ready in
		/// SetData; RetrieveEndEvent lets a second caller wait while another thread is loading the
		/// same bucket.
		/// </summary>
		sealed class Storage
		{
			public enum State { Ready, Retrieving, Locked, Deleting }

			public string path;
			public volatile int size;
			public DateTime date;

			public volatile State state = State.Retrieving;
			public volatile ManualResetEvent RetrieveEndEvent;

			string _metaPath;
			static public readonly string MetaFileName = ".meta";

			public Storage(){}
			public Storage(FileInfo fi) {
				SetData(fi, 0, false);
			}
			public Storage(FileInfo fi, int size, bool forceUpdateDate) {
				SetData(fi, size, forceUpdateDate);
			}

			public bool IsEmpty { get { return size == 0; } }
			/// <summary>
			/// Decodes the parent directory name from hex, which reverses the naming done by
			/// GetDirectoryPath.
			/// </summary>
			public string Bucket { get {
				string bucketHex = Path.GetFileName(Path.GetDirectoryName(path));
				return bucketHex.HexToString();
			} }
			public string FileName { get { return Path.GetFileName(path); } }
			/// <summary>
			/// Computed once and then kept, so path must already be set when this is first read.
			/// </summary>
			string MetaPath { get {
				if(_metaPath == null)
					_metaPath = Path.Combine(Path.GetDirectoryName(path), MetaFileName);
				return _metaPath;
			} }
			/// <summary>
			/// A size of zero or less means the file length is used instead. The date comes from
			/// the meta file; the current time is used, and the meta file rewritten, when
			/// forceUpdateDate is set or the meta file is missing or unreadable.
			/// </summary>
			public void SetData(FileInfo fi, int size = 0, bool forceUpdateDate = false) {
				if(size <= 0)
					size = (int)fi.Length;
				this.path = fi.FullName;
				this.size = size;
				state = State.Ready;
				if(forceUpdateDate || !File.Exists(MetaPath)) {
					UpdateDate();
					return;
				}
				var bytes = FileUtil.ReadAllBytes(MetaPath);
				if(bytes == null) {
					UpdateDate();
					return;
				}
				// The meta file holds the 8 bytes of DateTime.ToBinary in little-endian order. A
				// file shorter than 8 bytes, or one holding an invalid value, raises
				// ArgumentException, and the date is reset to now.
				try {
					bytes = bytes.ReverseIfNotLittleEndian();
					date = DateTime.FromBinary(BitConverter.ToInt64(bytes, 0));
				}
				catch(ArgumentException ae) {
					EvviviaManager.Logger.LogWarningFormat(Tag, "Meta file is corrupted and will be recoverd: path={0}, error={1}", MetaPath, ae.ToString());
					UpdateDate();
				}
			}
			public void UpdateDate() {
				date = DateTime.Now;
				WriteMetaAsync();
			}

			/// <summary>
			/// The write runs on the thread pool so callers do not wait on disk I/O.
			/// </summary>
			void WriteMetaAsync() {
				ThreadPool.QueueUserWorkItem((state) => WriteMeta());
			}
			int isWritingMeta;
			/// <summary>
			/// If a write is already in progress, this request returns without writing anything, so
			/// overlapping updates produce one write, not several.
			/// </summary>
			void WriteMeta() {
				if(Interlocked.CompareExchange(ref isWritingMeta, 1, 0) == 1)
					return;

				var bytes = BitConverter.GetBytes(date.ToBinary());
				bytes = bytes.ReverseIfNotLittleEndian();
				var error = FileUtil.WriteAllBytes(MetaPath, bytes);
				isWritingMeta = 0;
				if(error != null) {
					EvviviaManager.Logger.LogWarningFormat(Tag, "Error occured while writing meta: path={0}, err={1}", MetaPath, error);
					return;
				}
			}
			/// <summary>
			/// With a delay of 3600 s, an entry dated two hours ago is expired and one dated ten
			/// minutes ago is not.
			/// </summary>
			public bool IsExpired(TimeSpan delay) {
				return date < DateTime.Now.Subtract(delay);
			}
		}
		#endregion

		/// <summary>
		/// Starting capacity of both the dictionary and the sorted list.
		/// </summary>
		const int IntialCapacity = 10000;
		static readonly string Tag = "Evvivia/EvviviaBaseCaching";

		/// <summary>
		/// Expiration delay (seconds)
		/// </summary>
		public int ExpirationDelay {
			get { return (int)m_ExpirationDelay.TotalSeconds; }
			// In full cache mode, or with a value of 0, expiration is turned off. Shortening the
			// delay, or enabling it from zero, runs CheckExpiration at once because entries may
			// already be past the new limit; going from 7200 to 3600 triggers the check, while
			// going from 3600 to 7200 does not.
			set {
				if(!_isAutoDelete || value == 0) {
					m_ExpirationDelay = TimeSpan.Zero;

					if(!_isAutoDelete) EvviviaManager.Logger.LogWarning(Tag, "ExpirationDelay has been ignored. Because Caching Type is FullCache");
					return;
				}
				var p = m_ExpirationDelay;
				m_ExpirationDelay = TimeSpan.FromSeconds(value);
				if((p.TotalSeconds > value) || (p == TimeSpan.Zero))
					CheckExpiration();
			}
		}
		/// <summary>
		/// Gets or sets the maximum disk space available to the cache.
		/// </summary>
		public long MaximumAvailableDiskSpace {
			get { return m_MaximumAvailableDiskSpace; }
			// Negative values, and any value in full cache mode, store 0; BookOccupied only
			// refuses a reservation when this is above 0.
			set {
				if(!_isAutoDelete || value < 0) {
					m_MaximumAvailableDiskSpace = 0;

					if(!_isAutoDelete) EvviviaManager.Logger.LogWarning(Tag, "MaximumAvailableDiskSpace has been ignored. Because Caching Type is FullCache");
					return;
				}
				m_MaximumAvailableDiskSpace = value;
			}
		}
		/// <summary>
		/// Gets the free space remaining in the cache.
		/// </summary>
		public long SpaceFree { get { 
				// Can be negative when occupied space is above the cap; with a 1 GiB cap and 300
				// MiB occupied it returns 724 MiB.
				return _isAutoDelete ? m_MaximumAvailableDiskSpace - _spaceOccupied : 0; } }
		/// <summary>
		/// Gets the occupied space of the cache.
		/// </summary>
		public long SpaceOccupied { get { return _spaceOccupied; } }
		/// <summary>
		/// Gets a value indicating whether this <see cref="Evvivia.Caching.EvviviaBaseCaching"/> IsReady.
		/// </summary>
		public bool IsReady { get { return true; } }

	
		
		/// <summary>
		/// Default cap of 1 GiB (1024 × 1024 × 1024 bytes).
		/// </summary>
		private long m_MaximumAvailableDiskSpace = 1024 * 1024 * 1024;
		private TimeSpan m_ExpirationDelay = TimeSpan.Zero;
		/// <summary>
		/// Sum of the stored files' sizes plus any reservations from BookOccupied that have not
		/// been released.
		/// </summary>
		private long _spaceOccupied;
		private Dictionary<string, Storage> _storageDictionary;
		/// <summary>
		/// Holds the same entries as the dictionary, oldest date first, so CheckExpiration and
		/// AutoDelete can evict from the front.
		/// </summary>
		private List<Storage> _sortStorageList;
		private string _saveDirectory;
		private string _downloadDirectory;
		private bool _isAutoDelete;
		/// <summary>
		/// While true, CheckExpiration does nothing, so entries are not evicted before the list is
		/// complete and sorted.
		/// </summary>
		private bool _isConstructing;
		/// <summary>
		/// While true, IsCached loads a bucket from disk rather than trusting the dictionary, which
		/// the scan may not have filled yet.
		/// </summary>
		bool _needToRetrieve = true;
		/// <summary>
		/// Directories found when the scan starts. Each slot is set to null when the scan takes it,
		/// so CleanCache only deletes directories the scan has not reached.
		/// </summary>
		DirectoryInfo[] _initialDirectories;

		/// <summary>
		/// Prepares the directory.
		/// </summary>
		public EvviviaBaseCaching(EvviviaSettings settings, bool isAutoDelete) {
			_isAutoDelete = isAutoDelete;
			_saveDirectory = FileUtil.UnsafePathCombine(FileUtil.GetCachePath(), "v1", settings.appId);
			_downloadDirectory = FileUtil.UnsafePathCombine(FileUtil.GetCachePath(), "d");
			_isConstructing = true;

			// Full cache mode turns off both expiration and the size cap.
			if(!isAutoDelete) {
				m_ExpirationDelay = TimeSpan.Zero;
				m_MaximumAvailableDiskSpace = 0;
			}

			PrepareDirectory();

			_spaceOccupied = 0;
			_storageDictionary = new Dictionary<string, Storage>(IntialCapacity);
			_sortStorageList = new List<Storage>(IntialCapacity);
			// The scan runs on the thread pool, so the constructor returns before the disk has
			// been read.
			WaitCallback thread = ReadyThread;
			ThreadPool.QueueUserWorkItem(thread);
		}
		/// <summary>
		/// Files left in the download directory from an earlier run are removed each time. If this
		/// app's directory is missing but sibling directories exist, the newest sibling by creation
		/// time is renamed to take its place, and the other siblings are then deleted.
		/// </summary>
		void PrepareDirectory() {
			try {
				var downloadPath = new DirectoryInfo(_downloadDirectory);
				if(downloadPath.Exists)
					downloadPath.Delete(true);
				downloadPath.Create();

				var storagePath = new DirectoryInfo(_saveDirectory);
				var parentPath = storagePath.Parent;
				DirectoryInfo[] parentDirs;
				if(!parentPath.Exists || (parentDirs = parentPath.GetDirectories()).Length == 0) {
					storagePath.Create();
					return;
				}

				if(!storagePath.Exists) {
					if(parentDirs.Length > 1) {
						// Multiplying by -1 reverses the comparison, so index 0 holds the most
						// recently created directory.
						Array.Sort(parentDirs, (DirectoryInfo a, DirectoryInfo b) => a.CreationTime.CompareTo(b.CreationTime) * -1);
					}
					EvviviaManager.Logger.LogFormat(Tag, "Migrating in-v1 cache: {0} => {1}", parentDirs[0].Name, storagePath.Name);
					parentDirs[0].MoveTo(_saveDirectory);
				}

				if(parentDirs.Length > 1) {
					foreach(var di in parentDirs) {
						if(di.Name != storagePath.Name) {
							EvviviaManager.Logger.LogFormat(Tag, "Deleting unknown v1 cache: {0}", di.Name);
							di.Delete(true);
						}
					}
				}
			}
			catch(Exception e) {
				// Errors are logged and not rethrown, so construction continues.
				EvviviaManager.Logger.LogWarning(Tag, "Exception while creating cache directory: " + e.ToString());
			}
			finally {
			}
		}
		/// <summary>
		/// Loose files in the root and in the first level of directories are deleted, because only
		/// bucket directories are expected there. Directories whose names are 1 or 2 characters
		/// long are grouping directories and are skipped; every other directory is loaded as a
		/// bucket.
		/// </summary>
		void ReadyThread(object state) {
			var timer = Stopwatch.StartNew();
			try {
				var di = new DirectoryInfo(_saveDirectory);
				if(!di.Exists) return;

				FileUtil.DeleteAllFiles(di);
				foreach(var dir in di.GetDirectories())
					FileUtil.DeleteAllFiles(dir);

				_initialDirectories = di.GetDirectories("*", SearchOption.AllDirectories);
				for(int i = 0, len = _initialDirectories.Length ; i < len ; i++) {
					if(_initialDirectories == null)
						break;
					DirectoryInfo subDi;
					lock(_initialDirectories) {
						if(_initialDirectories == null)
							break;
						// Taking the slot and nulling it together stops CleanCache from deleting a
						// directory while it is being scanned.
						subDi = Interlocked.Exchange(ref _initialDirectories[i], null);
					}
					if(subDi == null)
						continue;
					if(subDi.Name.Length > 2)
						RetrieveDirectory(subDi);
				}
				// Once every directory is loaded, the list is sorted oldest first and the flags
				// are cleared; only then can expiration and the size cap run.
				lock(this) {
					_initialDirectories = null;
					_sortStorageList.Sort((a, b) => a.date.CompareTo(b.date));
					_isConstructing = false;
					_needToRetrieve = false;
				}
				CheckExpiration();
				AutoDelete();

			}
			catch(Exception e) {
				EvviviaManager.Logger.LogWarningFormat(Tag, "Exception occured while initializing caching={0}", e.ToString());
			}
			finally {
				// Cleared here as well so that an exception cannot leave CheckExpiration disabled
				// for good.
				_isConstructing = false;
				timer.Stop();
				EvviviaManager.Logger.LogFormat(Tag, "Evvivia caching is ready: occupied={0}, duration={1}ms", _spaceOccupied, timer.ElapsedMilliseconds);
			}
		}
		/// <summary>
		/// A directory name that is not valid hex causes the directory to be deleted and null to be
		/// returned.
		/// </summary>
		Storage RetrieveDirectory(DirectoryInfo di) {
			Storage storage;
			try {
				var bucket = di.Name.HexToString();
				storage = RetrieveDirectory(di, bucket);
			}
			catch(ArgumentException) {
				EvviviaManager.Logger.LogWarning(Tag, "Delete directory with invalid name: " + di.FullName);
				di.Delete(true);
				storage = null;
			}
			return storage;
		}
		Storage RetrieveDirectory(string bucket) {
			var path = GetDirectoryPath(bucket);
			var di = new DirectoryInfo(path);
			return RetrieveDirectory(di, bucket);
		}
		/// <summary>
		/// Under the lock, the first caller registers an empty Retrieving entry. A later caller
		/// that finds the entry still Retrieving creates RetrieveEndEvent so it can wait for the
		/// first.
		/// </summary>
		Storage RetrieveDirectory(DirectoryInfo di, string bucket) {
			Storage storage;
			lock(this) {
				if(!_storageDictionary.TryGetValue(bucket, out storage)) {
					storage = new Storage();
					SafeAddStorage(bucket, storage);
				}
				else if(storage.state == Storage.State.Retrieving && storage.RetrieveEndEvent == null) {
					storage.RetrieveEndEvent = new ManualResetEvent(false);
				}
			}
			if(storage.state != Storage.State.Retrieving) {
				storage.RetrieveEndEvent = null;
				return storage;
			}

			// Waits up to 250 ms for the other load to finish. If that load filled the entry, it
			// is returned; otherwise this call reads the directory itself.
			if(storage.RetrieveEndEvent != null) {
				bool success = storage.RetrieveEndEvent.WaitOne(250);
				storage.RetrieveEndEvent = null;
				if(!success)
					EvviviaManager.Logger.LogWarning(Tag, "Timeouted for waiting signal: bucket=" + bucket);
				if(!storage.IsEmpty)
					return storage;
			}
			try {
				// A missing directory leaves the entry empty and still Retrieving, so IsCached
				// reports None.
				if(!di.Exists)
					return storage;

				FileInfo[] fiArray = di.GetFiles();
				// A valid bucket directory holds exactly two files, the data file and .meta; any
				// other count deletes the whole directory.
				if(fiArray.Length != 2) {
					EvviviaManager.Logger.Log(Tag, "Delete directory with invalid file count: " + di.FullName);
					di.Delete(true);
					return storage;
				}

				FileInfo fi = (fiArray[0].Name == Storage.MetaFileName ) ? fiArray[1] : fiArray[0];

				storage.SetData(fi);
				_spaceOccupied += storage.size;
				return storage;
			}
			finally {
				// Runs on every exit path, so waiting callers are released even when the directory
				// is missing or has been deleted.
				if(storage.RetrieveEndEvent != null)
					storage.RetrieveEndEvent.Set();
			}
		}
		/// <summary>
		/// A duplicate bucket throws from Add before the list is touched, so the dictionary and the
		/// list stay in step.
		/// </summary>
		void SafeAddStorage(string bucket, Storage storage) {
			try {
				_storageDictionary.Add(bucket, storage); // may throw arg exception: added by Retrieve()
				_sortStorageList.Add(storage);
			}
			catch(ArgumentException) {}
		}

		/// <summary>
		/// Deletes from cache a given bucket.
		/// </summary>
		internal bool DeleteCache(string bucket) {
			Storage storage = null;
			if(!_storageDictionary.TryGetValue(bucket, out storage))
				return false;
			return DeleteCache(storage);
		}

		/// <summary>
		/// Deletes from cache a given bucket.
		/// </summary>
		bool DeleteCache(Storage storage) {
			// Locked entries, and entries that hold no file yet, are never deleted. Counters, list
			// and dictionary change only when the file delete succeeds.
			if(storage.state == Storage.State.Locked || storage.path == null) return false;
			lock(this) {
				if(FileUtil.FileDelete(storage.path)) {
					_spaceOccupied -= storage.size;
					_sortStorageList.Remove(storage);
					// Storage.Bucket decodes the bucket from the directory name, giving the same
					// key the entry was added under.
					_storageDictionary.Remove(storage.Bucket);
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Check data is cached.
		/// </summary>
		internal CacheState IsCached(string bucket, string fileName, long size) {
			Storage storage = null;
			// Before the scan finishes, the bucket is read from disk directly.
			if(_needToRetrieve) {
				storage = RetrieveDirectory(bucket);
			}
			else if(!_storageDictionary.TryGetValue(bucket, out storage)) {
				return CacheState.None;
			}

			if(storage.IsEmpty) return CacheState.None;

			// Latest requires the same size and file name, and, when expiration is set, an
			// unexpired date; for example, size 2048 and a matching name with a delay of 0 give
			// Latest. Any other loaded entry is Old.
			if(size == storage.size && fileName == storage.FileName) {
				if(m_ExpirationDelay <= TimeSpan.Zero || !storage.IsExpired(m_ExpirationDelay))
					return CacheState.Latest;
			}
			return CacheState.Old;
		}

		/// <summary>
		/// Cleans all cached files.
		/// </summary>
		public bool CleanCache() {
			EvviviaManager.Logger.Log("Start cleaning cache");
			bool success = true;
			lock(this) {
				// The loop runs backward because DeleteCache removes items from the list. Any
				// locked entry, or one that holds no file yet, makes the result false.
				for(int i = _sortStorageList.Count - 1; i >= 0; i--) {
					if(!DeleteCache(_sortStorageList[i]))
						success = false;
				}
			}
			// Directories the scan has not reached are deleted directly, and the array is cleared
			// so the scan loop stops.
			if(_initialDirectories != null){
				lock(_initialDirectories) {
					foreach(var di in _initialDirectories) {
						if(di != null && di.Exists && di.Name.Length > 2) {
							di.Delete(true);
							di.Refresh();
						}
					}
					_initialDirectories = null;
				}
			}
			return success;
		}

		/// <summary>
		/// Evicts first to make room for the requested size, then refuses only if a cap is set and
		/// the size still exceeds the free space. With a 100 MB cap, 90 MB occupied and a request
		/// of 20 MB, entries are evicted until at most 80 MB is occupied. The reservation stays
		/// counted until FreeOccupied is called.
		/// </summary>
		internal bool BookOccupied(long size) {
			AutoDelete(size);
			if(m_MaximumAvailableDiskSpace > 0 && size > SpaceFree) {
				return false;
			}

			_spaceOccupied += size;
			return true;
		}

		/// <summary>
		/// Space was already counted by BookOccupied, so it is not added again here. A failed move
		/// deletes the download and releases the reservation.
		/// </summary>
		internal Error DefiniteOccupied(string bucket, string fileName, int size) {
			var storagePath = GetStorageFilePath(bucket, fileName);
			var downloadPath = GetDownloadDestination(bucket);
			try {
				FileUtil.CreateDirectory(storagePath);
				File.Move(downloadPath, storagePath);
			}
			catch(Exception e) {
				FileUtil.FileDelete(downloadPath);
				FreeOccupied(size);
				return new Error("evvivia.io.unknown_reason", "Failed to move file: src={0} dst={1} e={2}", downloadPath, storagePath, e.Message);
			}

			var fi = new FileInfo(storagePath);
			Storage storage = null;
			// An existing entry keeps its place in the list but gets a new date; a new entry is
			// appended to the end, the newest position.
			if(_storageDictionary.TryGetValue(bucket, out storage)) {
				storage.SetData(fi, size);
				storage.UpdateDate();
			}
			else {
				storage = new Storage(fi, size, true);
				SafeAddStorage(bucket, storage);
			}
			return null;
		}
		/// <summary>
		/// Set the available caching space to be confiscated or redistributed.
		/// </summary>
		internal void FreeOccupied(long size) {
			_spaceOccupied -= size;
		}

		/// <summary>
		/// Moving the entry to the end keeps the list oldest first, so this entry becomes the last
		/// one to be evicted.
		/// </summary>
		internal bool UpdateReferenceDate(string bucket) {
			Storage storage = null;
			if(_storageDictionary.TryGetValue(bucket, out storage)) {
				storage.UpdateDate();
				_sortStorageList.Remove(storage);
				_sortStorageList.Add(storage);
				return true;
			}
			return false;
		}

		#region Internal functions
		/// <summary>
		/// Walks the sorted list and stops at the first entry that is not older than the limit.
		/// After a deletion the index steps back because the list has shifted. Locked entries, and
		/// entries with no file, are skipped.
		/// </summary>
		void CheckExpiration() {
			if(_isConstructing || !_isAutoDelete) return;
			if(m_ExpirationDelay == TimeSpan.Zero) return;
			var limit = DateTime.Now.Subtract(m_ExpirationDelay);
			for(int i = 0; i < _sortStorageList.Count; i++) {
				//List will be sorted by date by ascending
				var storage = _sortStorageList[i];
				if(limit <= storage.date)
					break;

				if(DeleteCache(storage)) i--;
			}
		}

		/// <summary>
		/// Evicts from the oldest entry while the occupied space plus additionalSpace is over the
		/// cap; an entry that cannot be deleted moves the index forward. With a cap of 100, 95
		/// occupied and 10 more requested, entries are evicted until at most 90 is occupied, or
		/// until the list runs out.
		/// </summary>
		void AutoDelete(long additionalSpace = 0) {
			if(!_isAutoDelete || _sortStorageList.Count == 0) return;
			lock(this) {
				int i = 0;
				while(_spaceOccupied + additionalSpace > m_MaximumAvailableDiskSpace && i < _sortStorageList.Count) {
					Storage storage = _sortStorageList[i];
					if(!DeleteCache(storage)) i++;
				}
			}
		}
		#endregion

		/// <summary>
		/// Because of the Conditional attribute, calls to this method are removed unless
		/// EVVIVIA_LOG_TRACE_CACHING is defined.
		/// </summary>
		[Conditional("EVVIVIA_LOG_TRACE_CACHING")]
		void AddLog(string log) {
		}

		#region Internal

		/// <summary>
		/// Downloads are kept flat under the bucket's hex name, and DefiniteOccupied moves them
		/// from here.
		/// </summary>
		internal string GetDownloadDestination(string bucket) {
			string bucketHex = bucket.StringToHex();
			return FileUtil.UnsafePathCombine(_downloadDirectory, bucketHex);
		}

		string GetDirectoryPath(string bucket) {
			string bucketHex = bucket.StringToHex();
			// A bucket with hex form "a1b2c3" maps to <save>/3/a1b2c3.
			return FileUtil.UnsafePathCombine(_saveDirectory, bucketHex[bucketHex.Length - 1], bucketHex);
		}

		internal string GetStorageFilePath(string bucket, string fileName) {
			string bucketHex = bucket.StringToHex();
			return FileUtil.UnsafePathCombine(_saveDirectory, bucketHex[bucketHex.Length - 1], bucketHex, fileName);
		}
		#endregion
		#region Storage Lock
		/// <summary>
		/// The argument is looked up as a bucket key, and unknown keys are ignored. Locked entries
		/// are skipped by DeleteCache, so they survive expiration, the size cap and CleanCache.
		/// </summary>
		internal void LockStorage(string storageFileName) {
			Storage storage = null;
			if(_storageDictionary.TryGetValue(storageFileName, out storage)) {
				storage.state = Storage.State.Locked;
			}
		}

		internal bool UnlockStorage(string storageFileName) {
			Storage storage = null;
			if(_storageDictionary.TryGetValue(storageFileName, out storage)) {
				// Sets Ready whatever the previous state was; returns false only for an unknown
				// key.
				storage.state = Storage.State.Ready;
				return true;
			}
			return false;
		}
		#endregion


	}
}
