/*
 * Base for the response to one request, holding its error, headers, decoded DTO and raw JSON.
 * Success and Error first run the OnSuccess and OnError hooks for subclasses, then the callbacks a
 * subclass has stored. Error falls back to logging when no callback is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaRa
{
	public abstract class ResponseParameterBase<TResponse> where TResponse : ResponseDtoBase
	{

		protected ResponseParameterBase ()
		{
		}

		/// <summary>
		/// エラーが発生した場合は取得できます
		/// </summary>
		public ErrorDto error { get; set; }

		/// <summary>
		/// レスポンスがあればヘッダを取得できます
		/// </summary>
		public Dictionary<string, string> header { get; set; }

		/// <summary>
		/// レスポンスがめれば返却DTO
		/// </summary>
		public TResponse data { get; set; }

		public string json { get; set;}

		protected Action<TResponse> onSuccess{ get; set; }

		/// <summary>
		/// レスポンス成功で呼ばれる
		/// </summary>
		public void Success ()
		{
			OnSuccess ();

			if (onSuccess != null) {
				onSuccess (data);
			}		
		}

		protected virtual void OnSuccess ()
		{
		}

		protected Action<ErrorDto> onError { get; set; }

		/// <summary>
		/// エラーレスポンスで呼ばれる
		/// </summary>
		public void Error ()
		{
			OnError ();

			if (onError != null) {
				onError (error);
			} else {
				// This line needs error to be set before Error is called; a null error throws a
				// NullReferenceException here.
				Debug.LogError(error.code + " " + error.message);
			}
		}

		protected virtual void OnError () {
		}

		public virtual string GetDebugJson () {
			return null;
		}
	}
}
