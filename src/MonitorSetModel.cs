/*
 * Holds the monitor settings for binding: rated voltage, power and phase system, from which rated
 * current is derived, plus device text, the monitor interval, an integration period and averaging
 * options. Setters raise PropertyChanged for dependent properties as well. RatedU and RatedPk also
 * invoke their delegate fields. A monitor interval of 0 means IEC mode. The hour, minute and
 * second strings carry over and are capped at 10000 hours. Only members marked DataMember are
 * serialized; the times, IecMode and the enable flags are not.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace MelviRix.Power.Base
{
	[DataContract]
	public class MonitorSetModel : INotifyPropertyChanged
	{
		private DateTime startTime = DateTime.Now;

		private DateTime endTime = DateTime.Now;

		private int inteHour;

		private int inteMinute;

		private int inteSecond;

		private bool isAutoInte;

		private int averageType;

		private int avgConstant = 2;

		private int monitorInterval = 100;

		private double ratedU = 400.0;

		private double ratedP = 100000.0;

		private int phaseSystem = 3;

		/// <summary>
		/// Public delegate fields, not events. RatedPChangedEvent receives the stored value, which
		/// is 1000 times RatedPk.
		/// </summary>
		public RatedPChangedEventHandler RatedPChangedEvent;

		public RatedUChangedEventHandler RatedUChangedEvent;

		[DataMember]
		public double RatedU
		{
			get
			{
				return this.ratedU;
			}
			set
			{
				this.ratedU = value;
				if (this.RatedUChangedEvent != null)
				{
					this.RatedUChangedEvent(this.ratedU);
				}
				this.OnPropertyChanged("RatedU");
				this.OnPropertyChanged("RatedI");
				this.OnPropertyChanged("RatedIStr");
			}
		}

		/// <summary>
		/// Shares the backing field and notifications with RatedU, but is not serialized.
		/// </summary>
		public double RatedUStr
		{
			get
			{
				return this.ratedU;
			}
			set
			{
				this.ratedU = value;
				if (this.RatedUChangedEvent != null)
				{
					this.RatedUChangedEvent(this.ratedU);
				}
				this.OnPropertyChanged("RatedU");
				this.OnPropertyChanged("RatedI");
				this.OnPropertyChanged("RatedIStr");
			}
		}

		/// <summary>
		/// Any PhaseSystem other than 1 uses the three-phase form. For example, 100000 / 400 / √3 ≈
		/// 144.3376, while single phase gives 250.
		/// </summary>
		public double RatedI
		{
			get
			{
				if (this.phaseSystem == 1)
				{
					return this.RatedP / this.RatedU;
				}
				return this.RatedP / this.RatedU / Math.Sqrt(3.0);
			}
		}

		/// <summary>
		/// Formatted to four decimals with the current culture, for example "144.3376A".
		/// </summary>
		public string RatedIStr
		{
			get
			{
				return this.RatedI.ToString("F4") + "A";
			}
		}

		public double RatedP
		{
			get
			{
				return this.ratedP;
			}
		}

		/// <summary>
		/// Stored multiplied by 1000, and serialized as the divided value.
		/// </summary>
		[DataMember]
		public double RatedPk
		{
			get
			{
				return this.ratedP / 1000.0;
			}
			set
			{
				this.ratedP = value * 1000.0;
				if (this.RatedPChangedEvent != null)
				{
					this.RatedPChangedEvent(this.ratedP);
				}
				this.OnPropertyChanged("RatedPk");
				this.OnPropertyChanged("RatedP");
				this.OnPropertyChanged("RatedI");
				this.OnPropertyChanged("RatedIStr");
			}
		}

		[DataMember]
		public int PhaseSystem
		{
			get
			{
				return this.phaseSystem;
			}
			set
			{
				this.phaseSystem = value;
				this.OnPropertyChanged("PhaseSystem");
				this.OnPropertyChanged("PhaseStr");
				this.OnPropertyChanged("RatedI");
				this.OnPropertyChanged("RatedIStr");
			}
		}

		/// <summary>
		/// Returns the first label unless PhaseSystem is exactly 3.
		/// </summary>
		public string PhaseStr
		{
			get
			{
				string result = "单相";
				if (this.PhaseSystem == 3)
				{
					result = "三相";
				}
				return result;
			}
		}

		[DataMember]
		public string DevName
		{
			get;
			set;
		}

		[DataMember]
		public string DevType
		{
			get;
			set;
		}

		[DataMember]
		public string DevNo
		{
			get;
			set;
		}

		[DataMember]
		public string Producer
		{
			get;
			set;
		}

		[DataMember]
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
			}
		}

		public int IecMode
		{
			get;
			set;
		}

		public bool IsIECMode
		{
			get
			{
				return this.monitorInterval == 0;
			}
		}

		[DataMember]
		public bool IsAutoIntegrate
		{
			get
			{
				return this.isAutoInte;
			}
			set
			{
				this.isAutoInte = value;
				this.OnPropertyChanged("IsAutoIntegrate");
			}
		}

		public DateTime InteStartTime
		{
			get
			{
				return this.startTime;
			}
			set
			{
				if (value < DateTime.MinValue)
				{
					this.startTime = DateTime.Now.AddHours(1.0);
				}
				else
				{
					this.startTime = value;
				}
				if (this.startTime >= this.endTime)
				{
					this.endTime = this.startTime.AddHours(1.0);
				}
				this.OnPropertyChanged("InteStartTime");
				this.OnPropertyChanged("InteEndTime");
			}
		}

		/// <summary>
		/// An end time earlier than the start resets to one hour after the start; an end equal to
		/// the start is accepted.
		/// </summary>
		public DateTime InteEndTime
		{
			get
			{
				return this.endTime;
			}
			set
			{
				if (value < DateTime.MinValue || value < this.startTime)
				{
					this.endTime = this.startTime.AddHours(1.0);
				}
				else
				{
					this.endTime = value;
				}
				this.OnPropertyChanged("InteEndTime");
			}
		}

		[DataMember]
		public string InteHour
		{
			get
			{
				return this.inteHour.ToString();
			}
			set
			{
				// TryParse writes straight into the field, so a value at or below 9999 is stored
				// without notification, and a failed parse leaves 0.
				if (int.TryParse(value, out this.inteHour) && this.inteHour > 9999)
				{
					this.inteHour = 10000;
					this.inteMinute = 0;
					this.inteSecond = 0;
					this.OnPropertyChanged("InteHour");
					this.OnPropertyChanged("InteMinute");
					this.OnPropertyChanged("InteSecond");
				}
			}
		}

		/// <summary>
		/// For example, at hour 2, setting "75" gives hour 3, minute 15. A failed parse leaves
		/// minutes at 0 with no notification.
		/// </summary>
		[DataMember]
		public string InteMinute
		{
			get
			{
				return this.inteMinute.ToString();
			}
			set
			{
				if (int.TryParse(value, out this.inteMinute))
				{
					if (this.inteMinute > 59)
					{
						this.inteHour++;
						// Subtracted before the cap check, so a carry into the 10000 cap leaves
						// minutes at 0.
						this.inteMinute -= 60;
						if (this.inteHour > 9999)
						{
							this.inteHour = 10000;
							this.inteMinute = 0;
							this.inteSecond = 0;
						}
					}
					this.OnPropertyChanged("InteHour");
					this.OnPropertyChanged("InteMinute");
					this.OnPropertyChanged("InteSecond");
				}
			}
		}

		[DataMember]
		public string InteSecond
		{
			get
			{
				return this.inteSecond.ToString();
			}
			set
			{
				// For example, from 1:59:00, setting "61" carries into minute 60, and the second
				// check moves that to hour 2, giving 2:00:01.
				if (int.TryParse(value, out this.inteSecond))
				{
					if (this.inteSecond > 59)
					{
						this.inteMinute++;
						this.inteSecond -= 60;
					}
					if (this.inteMinute > 59)
					{
						this.inteHour++;
						this.inteMinute -= 60;
						if (this.inteHour > 9999)
						{
							this.inteHour = 10000;
							this.inteMinute = 0;
							this.inteSecond = 0;
						}
					}
					this.OnPropertyChanged("InteHour");
					this.OnPropertyChanged("InteMinute");
					this.OnPropertyChanged("InteSecond");
				}
			}
		}

		public bool IsRepeat
		{
			get
			{
				return this.inteHour != 0 || this.inteMinute != 0 || this.inteSecond != 0;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Writes the fields directly, bypassing the setters' checks. Start becomes one hour from
		/// now and end one hour after that.
		/// </summary>
		public void ResetInte()
		{
			this.inteHour = 0;
			this.inteMinute = 0;
			this.inteSecond = 0;
			this.startTime = DateTime.Now.AddHours(1.0);
			this.endTime = this.InteStartTime.AddHours(1.0);
			this.OnPropertyChanged("InteHour");
			this.OnPropertyChanged("InteMinute");
			this.OnPropertyChanged("InteSecond");
			this.OnPropertyChanged("InteStartTime");
			this.OnPropertyChanged("InteEndTime");
		}

		[DataMember]
		public int AvgType
		{
			get
			{
				return this.averageType;
			}
			set
			{
				this.averageType = value;
				this.OnPropertyChanged("AvgType");
			}
		}

		/// <summary>
		/// The cap reads the current AvgType, so set AvgType first. For example, type 2 with a
		/// value of 20 stores 16; types other than 1 and 2 have no upper cap.
		/// </summary>
		[DataMember]
		public int AvgConstant
		{
			get
			{
				return this.avgConstant;
			}
			set
			{
				if (value < 2)
				{
					this.avgConstant = 2;
				}
				else if (this.AvgType == 1 && value > 32)
				{
					this.avgConstant = 32;
				}
				else if (this.AvgType == 2 && value > 16)
				{
					this.avgConstant = 16;
				}
				else
				{
					this.avgConstant = value;
				}
				this.OnPropertyChanged("AvgConstant");
			}
		}

		public bool IsChargeDischarge
		{
			get;
			set;
		}

		public bool EnableSetting
		{
			get;
			set;
		}

		public bool EnablePcSetting
		{
			get;
			set;
		}

		public bool EnableInteSetting
		{
			get;
			set;
		}

		public bool EnableFlickSetting
		{
			get;
			set;
		}

		public MonitorSetModel()
		{
			this.EnableSetting = true;
			this.EnablePcSetting = true;
			this.EnableInteSetting = true;
			this.EnableFlickSetting = true;
			this.MonitorInterval = 100;
			this.AvgType = 0;
			this.AvgConstant = 2;
			this.DevName = "";
			this.DevNo = "";
			this.Producer = "";
			this.DevType = "";
			// PropertyChanged has no subscriber yet inside the constructor, so these calls raise
			// nothing.
			this.OnPropertyChanged("MonitorInterval");
			this.OnPropertyChanged("EnableSetting");
			this.OnPropertyChanged("EnableInteSetting");
			this.OnPropertyChanged("EnableFlickSetting");
			this.OnPropertyChanged("AvgType");
		}

		/// <summary>
		/// Uses exact double comparison. The monitor interval, integration and averaging settings
		/// are not compared.
		/// </summary>
		public bool IsRatedSettingChanged(MonitorSetModel model)
		{
			return model.RatedU != this.RatedU || model.RatedPk != this.RatedPk || model.PhaseSystem != this.PhaseSystem || model.DevName != this.DevName || model.DevType != this.DevType || model.DevNo != this.DevNo || model.Producer != this.Producer;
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
