/*
 * Carries push-notification commands as a dictionary of named parameters and passes them to
 * registered handlers. RxNotificationCMD is built either from a command name with sender and
 * recipient ids, or from a received parameter string that may be Base64. ToVarStr and ToSendStr
 * turn it back into text. RxNotificationSubscription pairs a command name and an item id with a
 * callback and its user data, and forwards only matching commands.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin;
using XLabs.Enums;
using XLabs.Forms.Controls;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Media;
using XLabs.Serialization;

namespace Dementia
{
	public class RxNotificationSubscription
	{
		private object _UserData = null;
		private Action<RxNotificationCMD, string, object> _Action = null;
		public string _CMD = string.Empty;
		public string _ID = string.Empty;

			public RxNotificationSubscription(string pCmd, string pItemId, object pData, Action<RxNotificationCMD, string, object> pActionOnCmd)
			{
				_ID = pItemId;
				_UserData = pData;
				_CMD = pCmd;
				_Action = pActionOnCmd;
			}

			/// <summary>
			/// Returns true only when the command name equals this subscription's _CMD, a callback
			/// is set and the callback returns without throwing. An exception is written to the
			/// console and reported through Insights with the command and id, and then false is
			/// returned, so a failing handler never reaches the caller.
			/// </summary>
			public bool Send(RxNotificationCMD pCMD)
			{
			if (pCMD._CMD != _CMD)
				return false;

				try
				{
					if (_Action != null)
					{
					_Action(pCMD, _ID, _UserData);
						return true;
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("RxNotificationCMD.SendCMD:" + ex);
					Insights.Report(ex, _CMD, _ID);
				}
				return false;
			}
	};

	public class RxNotificationCMD
	{
		/// <summary>
		/// Values set through Set are strings and values set through SetInt are boxed ints. The
		/// named fields below stay in step with this dictionary only for the cmd, fid and tid keys.
		/// </summary>
		private Dictionary<string, object> _Vars = new Dictionary<string, object>();
		public string _Message = string.Empty;
		public string _CMD = string.Empty;
		public string _FromID = string.Empty;
		public string _ToID = string.Empty;
		public DateTime _Sent = DateTime.Now;
		public object _UserData;
		public string _ObjectID;

		public long _Ticks;

		public RxNotificationCMD()
		{
		}

		//=============================================================
		public RxNotificationCMD(string pCmd, string pFromID, string pToID)
		{
			this.Set ("fid", pFromID);
			this.Set ("tid", pToID);
			this.Set ("cmd", pCmd);
			// The send time is stored as text under "dt", and the receiving constructor parses it
			// back into _Sent.
			this.Set ("dt", DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss"));
		}

		//=============================================================
		public RxNotificationCMD(string pStr, bool Decode64Flag = true)
		{
			var lStr = pStr;

			if (Decode64Flag)
			{
				lStr = RxConversion.Base64Decode(lStr);
			}

			// The parsed dictionary replaces the empty one, and the Get calls that follow copy
			// cmd, tid and fid into their fields, using an empty-string default.
			this._Vars = RxConversion.StringToParams(lStr);
			this._CMD = this.Get("cmd");
			this._ToID = this.Get ("tid");
			this._FromID = this.Get ("fid");
			this._Sent = RxConversion.ExtractDateTimeParam(this.Get("dt"));
		}

		//=============================================================
		public string ToVarStr (bool pEncode64Flag = true)
		{
			if (!pEncode64Flag) {
				return RxConversion.ParamsToString (this._Vars);
			}
			return RxConversion.Base64Encode (RxConversion.ParamsToString (this._Vars));
		}

		//=============================================================
		public string ToSendStr(string pMessageStr = "")
		{
			// Example: with _ToID "abc" and message "hi there", this yields
			// "?tags=abc&msg=hi%20there&cmd=" followed by the escaped Base64 parameter string. A
			// null message is sent as empty.
			return "?tags=" + this._ToID + "&msg=" + Uri.EscapeDataString(pMessageStr ?? string.Empty) + "&cmd=" + Uri.EscapeDataString(ToVarStr());
		}

		//=============================================================
		public int GetInt(string pVarName)
		{
			return RxConversion.ExtractIntParam(this._Vars, pVarName, 0);
		}

		//=============================================================
		public string Get(string pVarName)
		{
			var lStr = RxConversion.ExtractStringParam(this._Vars, pVarName, String.Empty);
			// Reading one of the mirrored keys also overwrites its field, so the field and the
			// dictionary agree after any Get.
			if (pVarName == "cmd") this._CMD = lStr;
			if (pVarName == "fid") this._FromID = lStr;
			if (pVarName == "tid") this._ToID = lStr;
			return lStr;
		}

		//=============================================================
		public void SetInt(string pVarName, int pValue)
		{
			this._Vars[pVarName] = pValue;
		}

		//=============================================================
		public void Set(string pVarName, string pValue)
		{
			if (pVarName == "cmd") this._CMD = pValue;
			if (pVarName == "fid") this._FromID = pValue;
			if (pVarName == "tid") this._ToID = pValue;
			this._Vars[pVarName] = pValue;
		}

		//=============================================================
	};
}
