/*
 * Groups up to three element indexes with voltage, current and power ranges and a wiring value; -1
 * marks an unused slot. CheckElement asks SystemElement for each used index and checks it against
 * the provider, stopping at the first failure. Any exception makes the result false.
 */
using MelviRix.Data.Core;
using System.Runtime.Serialization;

namespace MelviRix.Power.Base
{
	public class SigmaElement
	{
		[DataMember]
		public int EAIndex
		{
			get;
			set;
		}

		[DataMember]
		public int EBIndex
		{
			get;
			set;
		}

		[DataMember]
		public int ECIndex
		{
			get;
			set;
		}

		[DataMember]
		public double URange
		{
			get;
			set;
		}

		[DataMember]
		public double IRange
		{
			get;
			set;
		}

		[DataMember]
		public double PRange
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

		public SigmaElement()
		{
			this.EAIndex = -1;
			this.EBIndex = -1;
			this.ECIndex = -1;
			this.URange = 0.0;
			this.IRange = 0.0;
			this.PRange = 0.0;
			this.Wiring = -1;
		}

		/// <summary>
		/// True when at least one index slot is in use.
		/// </summary>
		public bool IsElementValid()
		{
			return this.EAIndex >= 0 || this.EBIndex >= 0 || this.ECIndex >= 0;
		}

		public bool CheckElement(SystemElement system, IDataProvider provider)
		{
			bool isValid = this.IsElementValid();
			try
			{
				if (isValid && this.EAIndex >= 0)
				{
					isValid = system.GetElement(this.EAIndex).CheckElement(provider);
				}
				if (isValid && this.EBIndex >= 0)
				{
					isValid = system.GetElement(this.EBIndex).CheckElement(provider);
				}
				if (isValid && this.ECIndex >= 0)
				{
					isValid = system.GetElement(this.ECIndex).CheckElement(provider);
				}
			}
			catch
			{
				isValid = false;
			}
			return isValid;
		}

		/// <summary>
		/// Value equality across all seven fields, using exact double comparison. It returns a
		/// bool, not an ordering.
		/// </summary>
		public bool CompareTo(SigmaElement e)
		{
			return this.EAIndex == e.EAIndex && this.EBIndex == e.EBIndex && this.ECIndex == e.ECIndex && this.URange == e.URange && this.IRange == e.IRange && this.PRange == e.PRange && this.Wiring == e.Wiring;
		}
	}
}
