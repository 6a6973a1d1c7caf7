/*
 * Carries one set of numeric results for an element, plus an IsLead flag. The constructor sets
 * each value to zero or false; fPLL keeps its default of 0.0. The auto-implemented properties
 * raise no notification, so a change reaches bindings only through OnPropertyChanged.
 */
using System.ComponentModel;

namespace MelviRix.Power.Base
{
	public class PowerItem : INotifyPropertyChanged
	{
		public double Urms
		{
			get;
			set;
		}

		public double Irms
		{
			get;
			set;
		}

		public double ApparentPow
		{
			get;
			set;
		}

		public double ActivePow
		{
			get;
			set;
		}

		public double ReactivePow
		{
			get;
			set;
		}

		public double Udc
		{
			get;
			set;
		}

		public double Uac
		{
			get;
			set;
		}

		public double Umn
		{
			get;
			set;
		}

		public double Idc
		{
			get;
			set;
		}

		public double Iac
		{
			get;
			set;
		}

		public double Imn
		{
			get;
			set;
		}

		public double UpkPlus
		{
			get;
			set;
		}

		public double UpkMinus
		{
			get;
			set;
		}

		public double IpkPlus
		{
			get;
			set;
		}

		public double IpkMinus
		{
			get;
			set;
		}

		public double Upk
		{
			get;
			set;
		}

		public double Ipk
		{
			get;
			set;
		}

		public double UFreq
		{
			get;
			set;
		}

		public double IFreq
		{
			get;
			set;
		}

		public double fPLL
		{
			get;
			set;
		}

		public double ITime
		{
			get;
			set;
		}

		public double WP
		{
			get;
			set;
		}

		public double WPPlus
		{
			get;
			set;
		}

		public double WPMinus
		{
			get;
			set;
		}

		public double WPsold
		{
			get;
			set;
		}

		public double WPsoldPlus
		{
			get;
			set;
		}

		public double WPsoldMinus
		{
			get;
			set;
		}

		public double q
		{
			get;
			set;
		}

		public double WS
		{
			get;
			set;
		}

		public double WQ
		{
			get;
			set;
		}

		public bool IsLead
		{
			get;
			set;
		}

		public double PF
		{
			get;
			set;
		}

		public double Phase
		{
			get;
			set;
		}

		public double Pt
		{
			get;
			set;
		}

		public double PFt
		{
			get;
			set;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public PowerItem()
		{
			// Each inner assignment yields 0.0 to the one outside it, so every property in the
			// chain ends at 0.0.
			this.Urms = (this.Irms = 0.0);
			this.ApparentPow = (this.ActivePow = (this.ReactivePow = 0.0));
			// This single chain zeroes twelve properties.
			this.Iac = (this.Imn = (this.Idc = (this.Udc = (this.Uac = (this.Umn = (this.Upk = (this.Ipk = (this.IpkMinus = (this.UpkPlus = (this.UpkMinus = (this.IpkPlus = 0.0)))))))))));
			this.UFreq = 0.0;
			this.IFreq = 0.0;
			this.ITime = 0.0;
			this.WP = 0.0;
			this.q = 0.0;
			this.WS = 0.0;
			this.WQ = 0.0;
			this.WPPlus = 0.0;
			this.WPMinus = 0.0;
			this.WPsold = 0.0;
			this.WPsoldPlus = 0.0;
			this.WPsoldMinus = 0.0;
			this.IsLead = false;
			this.PF = 0.0;
			this.Phase = 0.0;
			this.Pt = 0.0;
			this.PFt = 0.0;
		}

		/// <summary>
		/// Raised only when a subscriber exists; no setter calls it.
		/// </summary>
		public void OnPropertyChanged(string name)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
