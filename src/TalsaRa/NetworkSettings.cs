/*
 * Every member is virtual, so a TalsaRaNetworkSettings subclass can override only the parts it
 * supplies; any member it leaves alone still logs and returns its placeholder.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TalsaRa
{
	/// <summary>
	/// Fallback settings, used when no TalsaRaNetworkSettings type resolves. Every member logs an
	/// error and returns null, false, default or -1, so a working setup overrides all of them.
	/// </summary>
	public class NetworkSettings : INetworkSettings
	{
		public NetworkSettings ()
		{
		}

		/// <summary>
		/// Each call logs again, so a member that is not overridden logs once for every use, not
		/// once per run.
		/// </summary>
		private void Error ()
		{
			Debug.LogError ("NetworkSettings is not defined. Please define TalsaRaNetworkSettings class override this.");
		}

		public virtual void PreProcessConnection ()
		{
			Error ();
		}

		public virtual void PostProcessConnection ()
		{
			Error ();
		}

		public virtual string GetAuthUser ()
		{
			Error ();
			return null;
		}

		public virtual string GetAutoPassword ()
		{
			Error ();
			return null;
		}

		public virtual string GetHostName ()
		{
			Error ();
			return null;
		}

		public virtual Dictionary<string, string> GetCommonHeader ()
		{
			Error ();
			return null;
		}

		public virtual string GetEncryptCode ()
		{
			Error ();
			return null;
		}

		public virtual string GenerateEncryptParameter ()
		{
			Error ();
			return null;
		}

		/// <summary>
		/// The null result reaches the caller in place of a serialized body.
		/// </summary>
		public virtual string JsonSerialize (Dictionary<string, object> obj)
		{
			Error ();
			return null;
		}

		/// <summary>
		/// default(T) is null for reference types and zero or empty for value types.
		/// </summary>
		public virtual T JsonDeserialize<T> (string json)
		{
			Error ();
			return default(T);
		}

		public virtual byte[] CompressBinary (byte[] src)
		{
			Error ();
			return null;
		}

		public virtual byte[] DecompressBinary (byte[] src)
		{
			Error ();
			return null;
		}

		/// <summary>
		/// Returning false reports every input as uncompressed.
		/// </summary>
		public virtual bool IsCompress (byte[] src)
		{
			Error ();
			return false;
		}

		public virtual byte[] EncryptBinary (byte[] src)
		{
			Error ();
			return null;
		}

		/// <summary>
		/// The decryptCode and decryptParameter arguments are ignored here; only an override uses
		/// them.
		/// </summary>
		public virtual byte[] DecryptBinary (byte[] src, string decryptCode, string decryptParameter)
		{
			Error ();
			return null;
		}

		/// <summary>
		/// RequestTimeout is a property, so every read of it logs the error and yields -1.
		/// </summary>
		public virtual float RequestTimeout {
			get {
				Error ();
				return -1;
			}
		}
	}
}
