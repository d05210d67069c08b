/*
 * Converts JSON text to response objects with LitJson, and response objects back to JSON. Both
 * decode methods first turn an empty "datas" array into an empty object. Under one shared lock,
 * they register temporary type importers, map the JSON, then unregister the importers. The async
 * variant then yields JumpToUnity before handing the result to its callback. EncodeJson likewise
 * registers a float exporter only around its own ToJson call.
 */
using LitJson;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.Api
{
	/// <summary>
	/// ユーティリティクラス
	/// </summary>
	public class Utils
	{
		/// <summary>
		/// Shared by both decode methods so that one call's UnregisterImporters cannot remove
		/// importers another call is still mapping with.
		/// </summary>
		private static readonly object importerLock = new object();

		/// <summary>
		/// JSONから目的のデータに変換する
		/// </summary>
		/// <typeparam name="T">変換後のデータ型</typeparam>
		/// <param name="json">変換前JSONデータ</param>
		/// <returns>変換後のデータ</returns>
		public static T DecodeJson<T>(string json)
		{
			// なぜか空の配列がくるとロードエラーになるのでオブジェクトに変換する
			json = json.Replace("\"datas\":[]", "\"datas\":{}");

			T response;
			// The int-to-bool importer treats only 1 as true, so 2 becomes false; bool-to-int
			// gives 1 or 0.
			lock (importerLock)
			{
				// string型をfloat型に変換
				JsonMapper.RegisterImporter<string, float>(input => Convert.ToSingle(input));

				// bool型をint型に変換
				JsonMapper.RegisterImporter<bool, int>(input => input ? 1 : 0);

				// int型をbool型に変換
				JsonMapper.RegisterImporter<int, bool>(input => input == 1 ? true : false);

				response = JsonMapper.ToObject<T>(json);

				// 使ったらすぐ解除
				JsonMapper.UnregisterImporters();
			}

			return response;
		}

		/// <summary>
		/// JSONから目的のデータに変換して結果をコールバック関数に渡す
		/// </summary>
		/// <typeparam name="T">変換後のデータ型</typeparam>
		/// <param name="json">変換前JSONデータ</param>
		/// <param name="action_">変換後のデータを渡すコールバック関数</param>
		/// <returns>Coroutine</returns>
		public static IEnumerator DecodeJsonAsync<T>(string json, UnityAction<T> action_)
		{
			// なぜか空の配列がくるとロードエラーになるのでオブジェクトに変換する
			json = json.Replace("\"datas\":[]", "\"datas\":{}");

			T response;
			lock (importerLock)
			{
				// string型をfloat型に変換
				JsonMapper.RegisterImporter<string, float>(input => Convert.ToSingle(input));

				// bool型をint型に変換
				JsonMapper.RegisterImporter<bool, int>(input => input ? 1 : 0);

				// int型をbool型に変換
				JsonMapper.RegisterImporter<int, bool>(input => input == 1 ? true : false);

				response = JsonMapper.ToObject<T>(json);

				// 使ったらすぐ解除
				JsonMapper.UnregisterImporters();
			}

			yield return CielaSpike.Ninja.JumpToUnity;

			try
			{
				// Callback exceptions are logged instead of ending the coroutine with an error.
				action_(response);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError(e);
			}
		}

		/// <summary>
		/// 渡されたオブジェクトをJSONで整形した文字列に変換する
		/// </summary>
		/// <param name="response">整形対象のオブジェクト</param>
		/// <returns>変換後の文字列</returns>
		public static string EncodeJson(Evmelio.Api.Common.ResponseBase response)
		{
			// float型は小数点以下2桁の文字列で出力する
			JsonMapper.RegisterExporter<float>((value, writer) => writer.Write(string.Format("{0:0.00}", value)));
			// With this exporter, 1.5f is written as the string "1.50".
			var json = JsonMapper.ToJson(response);
			JsonMapper.UnregisterExporters();
			return json;
		}
	}
}
