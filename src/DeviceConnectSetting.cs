/*
 * Data contract for device connection settings. The constructor fills default values, Clone builds
 * a property-by-property copy, and CompareTo tests the properties for equality so callers can tell
 * whether settings changed.
 */
using System.Runtime.Serialization;
using MelviRix.Log;

namespace MelviRix.Power.Base
{
    /// <summary>
    /// 设备连接的配置及相关参数
    /// </summary>
    [DataContract]
    public class DeviceConnectSetting
    {
        #region public attributes

        /// <summary>
        /// 设备类型
        /// </summary>
        [DataMember]
        public OsciDeviceType DevType { get; set; }

        /// <summary>
        /// 连接字符串
        /// </summary>
        [DataMember]
        public string HostName { get; set; }

        /// <summary>
        /// Port
        /// </summary>
        [DataMember]
        public int PortNo { get; set; }

        /// <summary>
        /// 连接的设备的登录帐号
        /// </summary>
        [DataMember]
        public string UserName { get; set; }

        /// <summary>
        /// 报告中显示的ID
        /// </summary>
        [DataMember]
        public string UserId { get; set; }

        /// <summary>
        /// 连接的设备的登录密码
        /// </summary>
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// 设备型号
        /// </summary>
        [DataMember]
        public string DevModel { get; set; }

        /// <summary>
        /// 固件版本
        /// </summary>
        [DataMember]
        public string FirmVersion { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        [DataMember]
        public string SerialNo { get; set; }
        #endregion

        /// <summary>
        /// 类构造函数
        /// </summary>
        public DeviceConnectSetting()
        {
            // These defaults do not apply on DataContract deserialization, which skips
            // constructors, so members missing from a loaded file come back as null or zero.
            this.DevType = OsciDeviceType.DL850;
            this.HostName = "192.168.168.105";
            this.PortNo = 34434;
            this.UserName = "admin";
            this.UserId = "";
            this.Password = "";
            this.DevModel = "";
            this.FirmVersion = "";
            this.SerialNo = "";
        }

        /// <summary>
        /// 複製一個對象
        /// </summary>
        /// <returns></returns>
        public DeviceConnectSetting Clone()
        {
            // Every property is copied. The strings are immutable, so the copy shares nothing
            // mutable with the original.
            DeviceConnectSetting ret = new DeviceConnectSetting();
            ret.DevType = this.DevType;
            ret.HostName = this.HostName;
            ret.PortNo = this.PortNo;
            ret.UserName = this.UserName;
            ret.UserId = this.UserId;
            ret.Password = this.Password;
            ret.DevModel = this.DevModel;
            ret.FirmVersion = this.FirmVersion;
            ret.SerialNo = this.SerialNo;
            return ret;
        }

        /// <summary>
        /// 指定设备参数是否与本对象相同
        /// </summary>
        /// <param name="setting">设备参数</param>
        /// <returns></returns>
        public bool CompareTo(DeviceConnectSetting setting)
        {
            // FirmVersion is not compared, so two settings that differ only there count as equal.
            // String comparison is ordinal and case-sensitive, and a null setting throws
            // NullReferenceException.
            return this.DevType == setting.DevType
                && this.HostName == setting.HostName
                && this.PortNo == setting.PortNo
                && this.UserName == setting.UserName
                && this.UserId == setting.UserId
                && this.Password == setting.Password
                && this.DevModel == setting.DevModel
                && this.SerialNo == setting.SerialNo;
        }
    }
}
