/*
 * Declares a serializable enumeration whose three members carry explicit values zero through two.
 */
using System;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    [Serializable()] 
    public enum ControllerType
	{
        Folder = 0,
        File = 1,
        MD5 = 2,
	}
}
