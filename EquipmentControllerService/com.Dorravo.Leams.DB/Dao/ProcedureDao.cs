/*
 * Static wrappers, one per stored procedure, that fill the Data object of an Accessor<T> with
 * input values, call ExecuteProcedure, and then read results either from the returned list or from
 * fields of that same Data object. spSaveLPSCPowerRecord and spSaveWPSCPowerRecord add no logic of
 * their own; they call spSavePowerRecord with fixed flags. The lab variant sets the same fields on
 * a separate record type.
 */
using System;
using System.Collections.Generic;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DB.Db;

namespace com.Dorravo.Leams.DB.Dao
{
    public class ProcedureDao
    {
        /// <summary>
        /// An empty or null list comes back as null rather than an empty array, so callers must
        /// check for null; otherwise the rows are copied into an array of exactly Count elements.
        /// </summary>
        public static GetAdminCard[] spGetAdminCardList(Guid id, int type)
        {
            Accessor<GetAdminCard> accessor = new Accessor<GetAdminCard>();
            accessor.Data.Id = id;
            accessor.Data.Type = type;
            IList<GetAdminCard> pList = accessor.ExecuteProcedure();
            if (pList != null && pList.Count > 0)
            {
                GetAdminCard[] tList = new GetAdminCard[pList.Count];
                pList.CopyTo(tList, 0);
                return tList;
            }

            return null;
        }

        public static GetEquipmentRule spGetEquipmentRule(string ip, string dhcpCode, bool useDhcpCode)
        {
            Accessor<GetEquipmentRule> accessor = new Accessor<GetEquipmentRule>();
            accessor.Data.IP = ip;
            accessor.Data.DHCPCode = dhcpCode;
            accessor.Data.UseDHCP = useDhcpCode;
            // The returned list is ignored; the outcome is read back from accessor.Data after the
            // call.
            accessor.ExecuteProcedure();

            // When IsOK is false, Interval, AutoOff, Duration and WarnOff keep the defaults of
            // this new object instead of whatever the accessor holds.
            GetEquipmentRule result = new GetEquipmentRule();
            result.IsOK = accessor.Data.IsOK;
            if (result.IsOK)
            {
                result.Interval = accessor.Data.Interval;
                result.AutoOff = accessor.Data.AutoOff;
                result.Duration = accessor.Data.Duration;
                result.WarnOff = accessor.Data.WarnOff;
            }
            return result;
        }

        public static bool spSavePowerRecord(string ip, string dhcpCode, bool useDhcpCode, uint card, string cardNo, bool useCardNo, bool isPowerOn, uint openId, string appointmentId, bool isNew, Guid openOperationId, Guid closeOperationId)
        {
            Accessor<SavePowerRecord> accessor = new Accessor<SavePowerRecord>();
            accessor.Data.IP = ip;
            // In the default unchecked context, the uint-to-int cast wraps values above
            // int.MaxValue, e.g. 4294967295 becomes -1; OpenId below is converted the same way.
            accessor.Data.Card = (int)card;
            accessor.Data.CardNo = cardNo;
            accessor.Data.UseCardNo = useCardNo;
            // The power state is stored as 1 for on and 0 for off.
            accessor.Data.PowerStatus = isPowerOn ? 1 : 0;
            accessor.Data.OpenId = (int)openId;
            accessor.Data.AppointmentId = appointmentId;
            accessor.Data.DHCPCode = dhcpCode;
            accessor.Data.UseDHCP = useDhcpCode;
            accessor.Data.IsNew = isNew;
            accessor.Data.OpenOperationId = openOperationId;
            accessor.Data.CloseOperationId = closeOperationId;
            accessor.ExecuteProcedure();
            // The result is the IsOk flag left on Data by the procedure call.
            return accessor.Data.IsOk;
        }

        public static bool spSaveLabPowerRecord(string ip, string dhcpCode, bool useDhcpCode, uint card, string cardNo, bool useCardNo, bool isPowerOn, uint openId, string appointmentId, bool isNew, Guid openOperationId, Guid closeOperationId)
        {
            // Maps the same arguments as spSavePowerRecord, but onto SaveLabPowerRecord.
            Accessor<SaveLabPowerRecord> accessor = new Accessor<SaveLabPowerRecord>();
            accessor.Data.IP = ip;
            accessor.Data.Card = (int)card;
            accessor.Data.CardNo = cardNo;
            accessor.Data.UseCardNo = useCardNo;
            accessor.Data.PowerStatus = isPowerOn ? 1 : 0;
            accessor.Data.OpenId = (int)openId;
            accessor.Data.AppointmentId = appointmentId;
            accessor.Data.DHCPCode = dhcpCode;
            accessor.Data.UseDHCP = useDhcpCode;
            accessor.Data.IsNew = isNew;
            accessor.Data.OpenOperationId = openOperationId;
            accessor.Data.CloseOperationId = closeOperationId;
            accessor.ExecuteProcedure();
            return accessor.Data.IsOk;
        }

        public static bool spSaveLPSCPowerRecord(string ip, string dhcpCode, bool useDhcpCode, uint card, string cardNo, bool isPowerOn, uint openId, string appointmentId, Guid operationId)
        {
            // UseCardNo is true only when a card number string is given and the numeric card is 0,
            // e.g. card 0 with cardNo "A1" gives true, while card 5 gives false; isNew is false
            // and one operation id serves as both the open and the close id.
            return spSavePowerRecord(ip, dhcpCode, useDhcpCode, card, cardNo,
                !string.IsNullOrEmpty(cardNo) && card == 0,
                isPowerOn, openId, appointmentId, false, operationId, operationId);
        }

        public static bool spSaveWPSCPowerRecord(string ip, string dhcpCode, bool useDhcpCode, string cardNo, bool isPowerOn, uint openId, string appointmentId, Guid openOperationId, Guid closeOperationId)
        {
            // The numeric card is fixed at 0 and UseCardNo is forced true, so only the string card
            // number identifies the card; isNew is true, and the open and close ids stay separate.
            return spSavePowerRecord(ip, dhcpCode, useDhcpCode, 0, cardNo,
                true,
                isPowerOn, openId, appointmentId, true, openOperationId, closeOperationId);
        }

        public static void spSaveNMPOpenOperationRecord(Guid nmpId, Guid nmpEquipmentId, Guid userId, Guid nmpEquipmentOperationId, string appointmentId)
        {
            Accessor<SaveNMPOpenOperationRecord> accessor = new Accessor<SaveNMPOpenOperationRecord>();
            accessor.Data.NMPId = nmpId;
            accessor.Data.NMPEquipmentId = nmpEquipmentId;
            accessor.Data.UserId = userId;
            accessor.Data.NMPEquipmentOperationId = nmpEquipmentOperationId;
            accessor.Data.AppointmentId = appointmentId;
            // Nothing is read back after this call, so callers get no success flag.
            accessor.ExecuteProcedure();
        }

        public static void spSaveNMPRemoteCloseOperationRecord(Guid nmpEquipmentId, Guid userId)
        {
            Accessor<SaveNMPRemoteCloseOperationRecord> accessor = new Accessor<SaveNMPRemoteCloseOperationRecord>();
            accessor.Data.NMPEquipmentId = nmpEquipmentId;
            accessor.Data.UserId = userId;
            accessor.ExecuteProcedure();
        }

        public static bool SaveSoftOpenRecode(Guid operationId, Guid equipmentId, Guid userId, string appointmentId)
        {
            Accessor<SaveSoftOpenRecode> accessor = new Accessor<SaveSoftOpenRecode>();
            accessor.Data.OperationId = operationId;
            accessor.Data.EquipmentId = equipmentId;
            accessor.Data.UserId = userId;
            accessor.Data.AppointmentId = appointmentId;
            accessor.ExecuteProcedure();
            // Success is reported through the IsOk field that the procedure call leaves on Data.
            return accessor.Data.IsOk;


        }
    }
}
