/*
 * Pairs a voltage and a current ChannelDataSourse for one element. For each block, SetSourseData
 * first copies the previous block's channels, then runs frequency detection and cycle info on
 * both. It then takes the analysis and harmonic windows from the channel named by the element's
 * Synchronization setting, when that channel belongs to this element. PeriodWaveData captures the
 * raw lists and the absolute sample number of the sync channel's middle zero crossing.
 */
using MelviRix.Data.Core;
using System;
using System.Collections.Generic;

namespace MelviRix.Power.Base
{
	public class ElementDataSourse
	{
		public ChannelDataSourse UDataSourse
		{
			get;
			set;
		}

		public ChannelDataSourse IDataSourse
		{
			get;
			set;
		}

		public PeriodWaveDataModel PeriodWaveData
		{
			get;
			set;
		}

		public long StartDataNo
		{
			get;
			set;
		}

		public long EndDataNo
		{
			get;
			set;
		}

		public long HarmStartNo
		{
			get;
			set;
		}

		public long HarmEndNo
		{
			get;
			set;
		}

		public long AnalyzeStartDataNo
		{
			get;
			set;
		}

		public int StartPointsCnt
		{
			get;
			set;
		}

		public long[] StartPoints
		{
			get;
			set;
		}

		public bool IsLead
		{
			get;
			set;
		}

		public double PLLFreq
		{
			get;
			set;
		}

		public ElementDataSourse()
		{
			this.UDataSourse = new ChannelDataSourse();
			this.IDataSourse = new ChannelDataSourse();
			this.AnalyzeStartDataNo = 0L;
			this.StartDataNo = 0L;
			this.EndDataNo = 0L;
			this.HarmStartNo = 0L;
			this.HarmEndNo = 0L;
			this.StartPointsCnt = 0;
			// SetSynchronization replaces this 20000-slot array with the channel's own array by
			// reference.
			this.StartPoints = new long[20000];
			this.PLLFreq = 0.0;
		}

		public void SetSourseData(bool isFirst, long startNo, int dataNum, ElementDataSourse lastDataSourse, List<double> voltageList, List<double> currentList, ProjectElementSetting element, AnalyzeParam param, double providerInterval)
		{
			int eleNo = element.EleNo;
			// The sample rate is the rounded reciprocal of providerInterval; for example, 0.00001
			// gives 100000.
			int sampRate = (int)Math.Round(1 / providerInterval);
			if (!isFirst && lastDataSourse != null)
			{
				// Copies share FreqHis, so Freq keeps averaging across blocks.
				this.UDataSourse = lastDataSourse.UDataSourse.Copy();
				this.IDataSourse = lastDataSourse.IDataSourse.Copy();
			}
			// A cutoff of 0 is passed when frequency filtering is off.
			int cutOff = element.IsFreqFilterOn ? element.FreqFilter : 0;
			this.UDataSourse.FreqCutoff = cutOff;
			this.IDataSourse.FreqCutoff = cutOff;
			this.UDataSourse.CalcFreqIns(element.IsFreqDCOff, element.URealRange, cutOff, sampRate, voltageList, isFirst);
			this.IDataSourse.CalcFreqIns(element.IsFreqDCOff, element.IRealRange, cutOff, sampRate, currentList, isFirst);
			this.UDataSourse.CalcCycleInfo(param.IecFreqMode, startNo, param.IsIECMode, param.AnalyzeInterval, dataNum);
			this.IDataSourse.CalcCycleInfo(param.IecFreqMode, startNo, param.IsIECMode, param.AnalyzeInterval, dataNum);
			this.AnalyzeStartDataNo = startNo;
			// Synchronization numbers the source as CommonFunc.ExtractSynchronization reads it: 0 is
			// U1, odd i is U((i+1)/2), even i is I(i/2). A source on another element is set by the
			// caller, which holds that element, through SetSynchronization and SetHarmSynchronization.
			int syncEleNo = element.Synchronization == 0 ? 1 : (element.Synchronization + 1) / 2;
			bool isSyncI = element.Synchronization > 0 && element.Synchronization % 2 == 0;
			// When the sync source lies on another element, synChannel falls back to this
			// element's U channel. It is then used only for MidZeroPointNo.
			ChannelDataSourse synChannel = syncEleNo == eleNo && isSyncI ? this.IDataSourse : this.UDataSourse;
			if (syncEleNo == eleNo)
			{
				this.SetSynchronization(synChannel);
				this.SetHarmSynchronization(synChannel);
			}
			this.PeriodWaveData = new PeriodWaveDataModel
			{
				ElementNo = eleNo,
				UList = voltageList,
				IList = currentList,
				MidZeroPointNo = startNo + synChannel.ZeroPoints[synChannel.ZeroPointsCnt / 2]
			};
		}

		/// <summary>
		/// StartPoints is shared with the channel rather than copied.
		/// </summary>
		public void SetSynchronization(ChannelDataSourse synChannel)
		{
			this.StartDataNo = synChannel.StartDataNo;
			this.EndDataNo = synChannel.EndDataNo;
			this.StartPointsCnt = synChannel.StartPointsCnt;
			this.StartPoints = synChannel.StartPoints;
		}

		/// <summary>
		/// The harmonic window starts at the same sample as the analysis window, and PLLFreq takes
		/// the channel's averaged Freq.
		/// </summary>
		public void SetHarmSynchronization(ChannelDataSourse synChannel)
		{
			this.HarmStartNo = synChannel.StartDataNo;
			this.HarmEndNo = synChannel.HarmEndNo;
			this.PLLFreq = synChannel.Freq;
		}

		/// <summary>
		/// PeriodWaveData is not carried over, so the copy's is null. StartPoints is copied into
		/// the copy's fresh 20000-slot array.
		/// </summary>
		public ElementDataSourse Copy()
		{
			ElementDataSourse result = new ElementDataSourse
			{
				UDataSourse = this.UDataSourse.Copy(),
				IDataSourse = this.IDataSourse.Copy(),
				StartDataNo = this.StartDataNo,
				EndDataNo = this.EndDataNo,
				HarmStartNo = this.HarmStartNo,
				HarmEndNo = this.HarmEndNo,
				AnalyzeStartDataNo = this.AnalyzeStartDataNo,
				StartPointsCnt = this.StartPointsCnt,
				IsLead = this.IsLead,
				PLLFreq = this.PLLFreq
			};
			Array.Copy(this.StartPoints, result.StartPoints, this.StartPoints.Length);
			return result;
		}
	}
}
