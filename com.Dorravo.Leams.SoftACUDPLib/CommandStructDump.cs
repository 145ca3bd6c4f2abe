/*
 * Turns the SoftAC command and reply structs into one-line log text, with one static overload per
 * struct type so the compiler picks the formatter from the argument's declared type. Structs that
 * contain other structs are formatted by calling the matching overloads for their fields, so a
 * change to an inner format shows up in every outer dump that embeds it. Several overloads print
 * only the type name and ignore their argument, and the card-list overload walks a fixed ten
 * entries.
 */
using System;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.SoftACUDPLib
{
	/// <summary>
	/// 结构量Dump输出.
	/// </summary>
	public class CommandStructDump
	{
		public static string Dump(PROJECTINFO cp)
		{
			return String.Format (
				"PROJECTINFO: type {0} id:{1}",cp.type, cp.id);
		}
		public static string Dump(USERINFO cp)
		{
			return String.Format (
				"USERINFO: card {0}",cp.card);
		}
		public static string Dump(LOGONINFO cp)
		{
			return String.Format (
				"LOGONINFO: {0} operationID:{1}",CommandStructDump.Dump(cp.userInfo),cp.operationID.ToString());
		}
		public static string Dump(FEEDBACK cp)
		{
			return String.Format (
				"FEEDBACK: {0}",cp.equipmentStatus);
		}
		public static string Dump(COMMAND_AUTHENTICATION cp)
		{
			return String.Format (
				"COMMAND_AUTHENTICATION: card {0}",cp.card);
		}
		public static string Dump(REPLY_CMD_EQUIPMENTKEY cp)
		{
			return String.Format (
				"REPLY_CMD_EQUIPMENTKEY: equipmentID {0}",cp.equipmentID);
		}
		public static string Dump(REPLY_CMD_AUTH cp)
		{
			// Two nested dumps follow the reply code, so the text is the REPLY_CMD_AUTH prefix
			// followed by each inner struct's own labelled text.
			return String.Format (
				"REPLY_CMD_AUTH: reply {0} {1} {2}",
				cp.reply, CommandStructDump.Dump(cp.userInfo),CommandStructDump.Dump(cp.lastProject));
		}
		public static string Dump(COMMAND_ON cp)
		{
			return String.Format (
				"COMMAND_ON: card {0} {1} operationID {2}",
				cp.card, CommandStructDump.Dump(cp.project),cp.operationID.ToString());
		}

		public static string Dump(REPLY_CMD_ON cp)
		{
			return String.Format (
				"REPLY_CMD_ON: reply {0} {1}",
				cp.reply, CommandStructDump.Dump(cp.logonInfo));
		}
		public static string Dump(COMMAND_OFF cp)
		{
			return String.Format (
				"COMMAND_OFF: card {0} {1} operationID {2}",
				cp.card, CommandStructDump.Dump(cp.feedback),cp.operationID.ToString());
		}
		public static string Dump(REPLY_CMD cp)
		{
			return String.Format (
				"REPLY_CMD: reply {0}",
				cp.reply);
		}
		
		public static string Dump(COMMAND_ON_OFFLINE cp)
		{
			return String.Format(
				"COMMAND_ON_OFFLINE: {0} {1}",CommandStructDump.Dump(cp.onCmd),CommandStructDump.Dump(cp.onTime)
			);
		}
		/// <summary>
		/// Relies on SYSTEMTIME's own ToString; if that type does not override it, the output is
		/// just the type name.
		/// </summary>
		public static string Dump(SYSTEMTIME cp)
		{
			return String.Format(
				"Time: {0}",cp.ToString()
			);
		}

		public static string Dump(COMMAND_OFF_OFFLINE cp)
		{
			return String.Format(
				"COMMAND_OFF_OFFLINE: {0} {1}",CommandStructDump.Dump(cp.offCmd),CommandStructDump.Dump(cp.offTime)
			);
		}
		/// <summary>
		/// Lists the nonzero card numbers of a CARDREGISTRY separated by commas. For cards
		/// {5,0,7,0,0,0,0,0,0,0} the result is "CARDREGISTRY: 5,7", and an all-zero list gives
		/// "CARDREGISTRY: " with nothing after the space.
		/// </summary>
		public static string Dump(CARDREGISTRY cp)
		{
			string s = "";
			// The bound is fixed at 10 rather than cards.Length, so cards must hold at least ten
			// entries or indexing throws, and entries past the tenth are never shown.
			for (int ii=0;ii<10;ii++)
			{
				// A value of 0 is treated as an empty slot and skipped, so gaps in the list do not
				// produce empty items between commas.
				if (cp.cards[ii] != 0)
				{
					// The first printed number gets no leading comma. s stays empty until a
					// nonzero entry is met, so its length tells whether one has been written.
					if (s.Length <= 0)
					{
						s = cp.cards[ii].ToString();
					}
					else
					{
						s += "," + cp.cards[ii].ToString();
					}
				}
			}
			return "CARDREGISTRY: "+s;
		}
		public static string Dump(COMMAND_CARDREGISTRY cp)
		{
			return String.Format(
				"COMMAND_CARDREGISTRY: {0}",CommandStructDump.Dump(cp.cards)
			);
		}
		/// <summary>
		/// The argument is not read; commands with no fields worth logging just print their type
		/// name, as in the other name-only overloads below.
		/// </summary>
		public static string Dump(COMMAND_GET_CARDREG cp)
		{
			return String.Format(
				"COMMAND_GET_CARDREG");
		}
		public static string Dump(REPLY_CMD_GET_CARDREG cp)
		{
			return String.Format(
				"REPLY_CMD_GET_CARDREG: reply {0} {1}", cp.reply, CommandStructDump.Dump(cp.cards)
			);
		}
		public static string Dump(COMMAND_REMOTE_SHUTDOWN cp)
		{
			return String.Format(
				"COMMAND_REMOTE_SHUTDOWN");
		}
		public static string Dump(COMMAND_REMOTE_OPEN cp)
		{
			return String.Format(
				"COMMAND_REMOTE_OPEN");
		}
		public static string Dump(COMMAND_GET_LOGSTATUS cp)
		{
			return String.Format(
				"COMMAND_GET_LOGSTATUS");
		}
		public static string Dump(REPLY_CMD_GET_LOGSTATUS cp)
		{
			return String.Format(
				"REPLY_CMD_GET_LOGSTATUS: reply {0} status:{1}", cp.reply, cp.status);
		}
		public static string Dump(COMMAND_REGISTRY cp)
		{
			return String.Format(
				"COMMAND_REGISTRY");
		}
		public static string Dump(COMMAND_UNREGISTRY cp)
		{
			return String.Format(
				"COMMAND_UNREGISTRY");
		}
		public static string Dump(COMMAND_GETEQUIPMENTUSERS cp)
		{
			return String.Format(
				"COMMAND_GETEQUIPMENTUSERS: nextUserNo {0}",cp.nextUserNo);
		}
		public static string Dump(REPLY_CMD_GETEQUIPMENTUSERS cp)
		{
			return String.Format(
				"REPLY_CMD_GETEQUIPMENTUSERS: reply {0} totalUsers:{1}",cp.reply,cp.totalUsers);
		}
		
		public static string Dump(GINAVERSION cp)
		{
			return String.Format(
				"GINAVERSION: {0}",cp.ToString());
		}
		public static string Dump(COMMAND_GETVERSION cp)
		{
			return String.Format(
				"COMMAND_GETVERSION");
		}
		public static string Dump(REPLY_COMMAND_GETVERSION cp)
		{
			return String.Format(
				"REPLY_COMMAND_GETVERSION: reply {0} {1}", cp.reply,CommandStructDump.Dump(cp.version));
		}
		
		public static string Dump(COMMAND_GETUPDATEGINA cp)
		{
			return String.Format(
				"COMMAND_GETUPDATEGINA: nextBufferPos {0}",cp.nextBufferPos);
		}
		/// <summary>
		/// Only the reply code and totalBufferLen are printed; any other fields of the struct stay
		/// out of the log.
		/// </summary>
		public static string Dump(REPLY_COMMAND_GETUPDATEGINA cp)
		{
			return String.Format(
				"REPLY_COMMAND_GETUPDATEGINA: reply {0} totalBufferLen {1}",cp.reply, cp.totalBufferLen);
		}
		public static string Dump(COMMAND_GET_APPOINTMENTINFO cp)
		{
			return String.Format(
				"COMMAND_GET_APPOINTMENTINFO: operationID {0}",cp.operationID.ToString());
		}
		/// <summary>
		/// Only the result field of the nested appointmentInfo is printed, not the whole nested
		/// struct.
		/// </summary>
		public static string Dump(REPLY_CMD_GET_APPOINTMENTINFO cp)
		{
			return String.Format(
				"REPLY_CMD_GET_APPOINTMENTINFO: reply {0} result {1}",cp.reply, cp.appointmentInfo.result);
		}
		public static string Dump(COMMAND_AUTHENTICATION_BY_PASSWORD cp)
		{
			return String.Format(
				"COMMAND_AUTHENTICATION_BY_PASSWORD: card {0}",cp.card);
		}
		public static string Dump(COMMAND_GET_ADMINUSERCARDREGISTRY cp)
		{
			return String.Format(
				"COMMAND_GET_ADMINUSERCARDREGISTRY: nextAdminUserCardNo {0}",cp.nextAdminUserCardNo);
		}
		/// <summary>
		/// sampleNum is printed as a plain count after the nested feedback dump and the operation
		/// ID.
		/// </summary>
		public static string Dump(COMMAND_OFF_WITH_SAMPLE cp)
		{
			return String.Format(
				"COMMAND_OFF_WITH_SAMPLE: card:{0} {1} operationID:{2} sampleNum:{3}",cp.card,CommandStructDump.Dump(cp.feedback),
			     cp.operationID.ToString(),cp.sampleNum);
		}
		public static string Dump(COMMAND_OFF_OFFLINE_WITH_SAMPLE cp)
		{
			return String.Format(
				"COMMAND_OFF_OFFLINE_WITH_SAMPLE: {0} {1}",CommandStructDump.Dump(cp.offCmd),CommandStructDump.Dump(cp.offTime)
			);
		}
		public static string Dump(COMMAND_GET_IP_ADDRESS cp)
		{
			return String.Format("COMMAND_GET_IP_ADDRESS");
		}
	}
}
