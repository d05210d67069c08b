/*
 * When the application resumes after more than fifteen seconds of real time, fetches the current
 * time from a time server and parses it into _serverTime. The gap is measured against
 * _lastRealtime, which starts at zero and is updated only inside the fetch branch.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using Momo.Common;

namespace Momo.Util
{
	public class NTPService : SingletonMonobehaviour<NTPService>
	{
		public const string NTP_SERVER_1 = "https://ntp-a1.nict.go.jp/cgi-bin/time";
		public const string NTP_SERVER_2 = "http://ntp-a1.nict.go.jp/cgi-bin/time";
		public const string NTP_SERVER_3 = "http://ntp-b1.nict.go.jp/cgi-bin/time";
		public const string NTP_PARSE_FORMAT = "ddd MMM dd HH':'mm':'ss yyyy zzz";

		private DateTime _serverTime;
		private float _lastRealtime = 0f;

		void OnEnable()
		{
		}

		void OnDisable()
		{
		}

		IEnumerator OnApplicationPause(bool pauseStatus)
		{
			if( pauseStatus )
			{
			}
			else
			{
				Debug.Log( "Resumed: " + ( Time.realtimeSinceStartup - _lastRealtime ) );

				// 15秒止まってたかを判定
				if( Time.realtimeSinceStartup - _lastRealtime > 15f )
				{
					using( WWW www = new WWW( NTP_SERVER_1 ) )
					{
						yield return www;

						Debug.Log( "www: " + www.text );

						// to DateTime
						string dateTimeString = www.text.Trim();
						// A trailing JST zone name is rewritten as a +0900 offset so that the zzz
						// specifier can parse it.
						string convertedTimeString = Regex.Replace( dateTimeString, "JST$", "+0900" );
						// If parsing fails, TryParseExact sets _serverTime to DateTime.MinValue.
						DateTime.TryParseExact( convertedTimeString,
												NTP_PARSE_FORMAT,
												System.Globalization.DateTimeFormatInfo.InvariantInfo,
												System.Globalization.DateTimeStyles.AllowInnerWhite,
												out _serverTime );
						Debug.Log( "time: " + _serverTime );

						// おやすみにすると realtimeSinceStartup は止まり、timeは進む仕様なので realTime のほうで判定
						_lastRealtime = Time.realtimeSinceStartup;
					}
				}
			}
		}

	}
}
