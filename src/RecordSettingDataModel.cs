/*
 * Recording settings: intervals, output folder and file naming, split time and sample rate, with
 * change notification. RecordInterval is never stored below MonitorInterval. MonitorInterval
 * itself is not serialized. FileCutTime and RecordSampleRate replace a value of zero or less with
 * 30 and 100.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace MelviRix.Power.Base
{
	[DataContract]
	public class RecordSettingDataModel : INotifyPropertyChanged
	{
		private int monitorInterval = 1000;

		private int recordInterval = 1000;

		private int fileCutTime = 30;

		private int recordSampleRate = 100;

		public int MonitorInterval
		{
			get
			{
				return this.monitorInterval;
			}
			set
			{
				this.monitorInterval = value;
				this.OnPropertyChanged("MonitorInterval");
				// The record interval setter clamps it again to the new monitor interval.
				this.RecordInterval = this.recordInterval;
			}
		}

		[DataMember]
		public int RecordInterval
		{
			get
			{
				return this.recordInterval;
			}
			set
			{
				// For example, with a monitor interval of 1000, setting 500 stores 1000 and
				// setting 2000 stores 2000.
				if (value > this.monitorInterval)
				{
					this.recordInterval = value;
				}
				else
				{
					this.recordInterval = this.monitorInterval;
				}
				this.OnPropertyChanged("RecordInterval");
			}
		}

		[DataMember]
		public bool IsRecordRawData
		{
			get;
			set;
		}

		[DataMember]
		public string DataFolder
		{
			get;
			set;
		}

		[DataMember]
		public bool WithProducter
		{
			get;
			set;
		}

		[DataMember]
		public bool WithDevType
		{
			get;
			set;
		}

		[DataMember]
		public bool WithDevName
		{
			get;
			set;
		}

		[DataMember]
		public bool WithDevNo
		{
			get;
			set;
		}

		[DataMember]
		public string FileName
		{
			get;
			set;
		}

		[DataMember]
		public bool AppendTime
		{
			get;
			set;
		}

		[DataMember]
		public int FileCutTime
		{
			get
			{
				return this.fileCutTime;
			}
			set
			{
				if (value <= 0)
				{
					this.fileCutTime = 30;
				}
				else
				{
					this.fileCutTime = value;
				}
				this.OnPropertyChanged("FileCutTime");
			}
		}

		[DataMember]
		public int RecordSampleRate
		{
			get
			{
				return this.recordSampleRate;
			}
			set
			{
				if (value <= 0)
				{
					this.recordSampleRate = 100;
				}
				else
				{
					this.recordSampleRate = value;
				}
				this.OnPropertyChanged("RecordSampleRate");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public RecordSettingDataModel()
		{
			this.RecordInterval = 1000;
			this.IsRecordRawData = false;
			this.DataFolder = "C:\\iPQAnalyzer_Data";
			this.FileName = "DataFile";
			this.AppendTime = false;
			// Sets 1, replacing the field's default of 30.
			this.FileCutTime = 1;
			this.RecordSampleRate = 100;
		}

		public void OnPropertyChanged(string name)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
