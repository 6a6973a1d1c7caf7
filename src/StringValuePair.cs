/*
 * Pairs an integer value with a display string. The setters raise no notification; a change shows
 * only when the caller invokes OnPropertyChanged.
 */
using System.ComponentModel;

namespace MelviRix.Power.Base
{
	public class StringValuePair : INotifyPropertyChanged
	{
		private int val;

		private string str;

		public int DataValue
		{
			get
			{
				return this.val;
			}
			set
			{
				this.val = value;
			}
		}

		public string DisplayString
		{
			get
			{
				return this.str;
			}
			set
			{
				this.str = value;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public StringValuePair(int dataValue, string displayString)
		{
			this.val = dataValue;
			this.str = displayString;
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
