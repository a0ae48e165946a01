/*
 * Declares shared enumerations for data format, exit cases and image quality.
 */
using System.Windows.Controls;
using System.Windows;
using System.Xml.Serialization;

namespace NetDefine
{
    public enum DataType
    {
        XML,
        JSON
    };

    public enum ExitCase
    {
        Normal,
        Deactivated,
        Exceptionn,
        Ex_Happend
    }

    public enum ImageQuality
    {
        /// <summary>
        /// Values default to HIGH=0, MID=1, LOW=2.
        /// </summary>
        HIGH,MID,LOW
    };

}
