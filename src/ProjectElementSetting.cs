/*
 * Per-element channel, range, filter and synchronization settings, serialized by data contract.
 * ElementDataSourse reads EleNo, the frequency filter fields, IsFreqDCOff, the real ranges and
 * Synchronization from it. URealRange and IRealRange are not serialized; SetRealRange sets them
 * together.
 */
using System.Runtime.Serialization;

namespace MelviRix.Power.Base
{
	[DataContract]
	public class ProjectElementSetting
	{
		[DataMember]
		public int EleNo
		{
			get;
			set;
		}

		/// <summary>
		/// Module and SerialNo have no DataMember, so they are not serialized; a load leaves them
		/// empty, or null where the data-contract serializer skips the constructor.
		/// </summary>
		public string Module
		{
			get;
			set;
		}

		public string SerialNo
		{
			get;
			set;
		}

		[DataMember]
		public string UChannelNo
		{
			get;
			set;
		}

		[DataMember]
		public int URange
		{
			get;
			set;
		}

		[DataMember]
		public string URatio
		{
			get;
			set;
		}

		[DataMember]
		public bool UNull
		{
			get;
			set;
		}

		public int URealRange
		{
			get;
			set;
		}

		[DataMember]
		public string IChannelNo
		{
			get;
			set;
		}

		[DataMember]
		public int IRange
		{
			get;
			set;
		}

		[DataMember]
		public string IRatio
		{
			get;
			set;
		}

		[DataMember]
		public bool INull
		{
			get;
			set;
		}

		public int IRealRange
		{
			get;
			set;
		}

		[DataMember]
		public int LineFilter
		{
			get;
			set;
		}

		[DataMember]
		public bool IsFreqFilterOn
		{
			get;
			set;
		}

		[DataMember]
		public int FreqFilter
		{
			get;
			set;
		}

		[DataMember]
		public bool IsFreqDCOff
		{
			get;
			set;
		}

		[DataMember]
		public bool IsHarmFilterOn
		{
			get;
			set;
		}

		[DataMember]
		public int HarmFilter
		{
			get;
			set;
		}

		/// <summary>
		/// As ElementDataSourse reads it, both 0 and 1 select U1, and 4 selects I2.
		/// </summary>
		[DataMember]
		public int Synchronization
		{
			get;
			set;
		}

		[DataMember]
		public int Wiring
		{
			get;
			set;
		}

		[DataMember]
		public int WiringNo
		{
			get;
			set;
		}

		[DataMember]
		public int IndexInWiring
		{
			get;
			set;
		}

		[DataMember]
		public int SFunction
		{
			get;
			set;
		}

		public bool IsDevChanged
		{
			get;
			set;
		}

		public ProjectElementSetting()
		{
			this.Module = "";
			this.SerialNo = "";
		}

		public void SetRealRange(int u, int i)
		{
			this.URealRange = u;
			this.IRealRange = i;
		}
	}
}
