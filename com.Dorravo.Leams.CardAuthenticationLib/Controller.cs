/*
 * Serializable pair of a controller type and a file string.
 */
using System;
namespace com.Dorravo.Leams.CardAuthenticationLib
{
    [Serializable()]
    public struct Controller
    {
        public ControllerType ControllerType { get; set; }
        public string File { get; set; }
    }
}
