/*
 * Contract for registering a card list, reading it back through a ref parameter, and appending
 * admin user card data with a next number and a total.
 */
using com.Dorravo.Leams.DataStruct;
using SoftAC = com.Dorravo.Leams.DataStruct.SoftAC;
namespace com.Dorravo.Leams.SoftACUDPLib {
    public interface IRemoteControlServerStore {
        bool CardRegistry( SoftAC.CARDREGISTRY cards );
        bool GetCardReg(ref SoftAC.CARDREGISTRY cards );
        bool AppendAdminUserCard( ushort nextAdminUserCardNo, ushort totalAdminUserCards, byte[] buffer );
    }

}
