/*
 * Server-side store behind the command processors. It authorizes opening by card, by card and
 * password, or by login name and password, filling user and project data and the two-reader flag
 * through ref parameters. It records closings with feedback and optional sample counts, saves
 * projects and offline open and close events, registers or unregisters a client, and serves card
 * registrations, equipment users, admin cards, version, appointment and equipment id lookups. Most
 * calls identify the client by its IP string.
 */
using System;
using com.Dorravo.Leams.DataStruct;
using SoftAC = com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
namespace com.Dorravo.Leams.SoftACUDPLib {
    public interface ISACServerStore {
        bool GetOpenAuthorization(uint card, string strIP, ref SoftAC.USERINFO userInfo, ref SoftAC.PROJECTINFO projectInfo,ref byte useTwoReadCard);
        bool GetOpenAuthorizationByPassword(uint card,string strIP, string pwd,ref SoftAC.USERINFO userInfo, ref SoftAC.PROJECTINFO projectInfo, ref byte useTwoReadCard);
        /// <summary>
        /// Unlike the two card-based variants, the card number is an output here, returned through
        /// the last ref parameter.
        /// </summary>
        bool GetOpenAuthorizationByUserAndPassword(string strIP, string loginName, string password, ref SoftAC.USERINFO userInfo, ref SoftAC.PROJECTINFO projectInfo, ref byte useTwoReadCard , ref uint card );
                
        bool GetCloseAuthorization(uint card, string strIP, Guid operationId, SoftAC.FEEDBACK feedback, bool isSample, uint sampleNum);
        bool SaveProject(uint card, string strIP, SoftAC.PROJECTINFO project, ref SoftAC.LOGONINFO logonInfo);

        bool SaveOfflineOn(string strIP, SoftAC.COMMAND_ON_OFFLINE  cmdOfflineOn);
        bool SaveOfflineOff(string strIP, SoftAC.COMMAND_OFF_OFFLINE cmdOfflineOff);
        /// <summary>
        /// Overload for offline close commands that also carry sample data.
        /// </summary>
        bool SaveOfflineOff(string strIP, SoftAC.COMMAND_OFF_OFFLINE_WITH_SAMPLE cmdOfflineOff );

        bool Registry(string strIP, SoftAC.SERIALNUM serialNum);
        bool UnRegistry(string strIP);
          
        byte[] GetSerialNum(string strIP);
        
        bool GetCardReg( string strIP, ref SoftAC.CARDREGISTRY cards );


        /// <summary>
        /// Results are written into the passed reply maker rather than returned; the bool reports
        /// only whether the call succeeded.
        /// </summary>
        bool GetEquipmentUsers(string strIP, ushort nextUserNo, ref ReplyGetEquipmentUsersMaker replyMaker );
        bool GetGinaVersion(ref SoftAC.GINAVERSION version );

        bool GetAppointmentInfo(Guid operationId, ref SoftAC.APPOINTMENTINFO appointmentInfo );
        bool GetAdminUserCardReg(string strIP, ushort nextAdminUserCardNo,ref ReplyGetAdminUserCardMaker replyMaker);

        bool GetEquipmentID(string strIP, ref Guid equipmentId);
    }

}
