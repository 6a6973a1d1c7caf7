/*
 * Holds the settings and measurement item lists of harmonic groups, plus the item models inside
 * them, as data-contract classes that raise PropertyChanged for bound views.
 * HarmonicGroupDataModel keeps the per-group settings: maximum order, THD mode, sync source, IEC
 * order ranges and the calculation switch. Each public setter clamps where it has a range, reports
 * the stored value through ConfigChangeEvent together with the group's IsIecMode and SigmaIndex,
 * then raises PropertyChanged, while the matching Set methods skip ConfigChangeEvent. Two static
 * factories build element groups named E1, E2… and sigma groups named SigmaA, SigmaB…, filling
 * FunctionList with HarmonicFunctionDataModel items whose FunIndex equals their list position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace MelviRix.Power.Base
{
    /// <summary>
    /// One harmonic group: its identity, its configuration values and its list of measurement
    /// items. InitElementGroup and InitSigmaGroup build instances with identity fields and a filled
    /// FunctionList; the constructor alone leaves FunctionList empty, GroupIndex at 0 and
    /// SigmaIndex at -1. ConfigChangeEvent is a public delegate field, not an event, so assigning
    /// it with = from outside replaces any handler attached before. It carries no DataMember
    /// attribute, so a deserialized group starts with no handler.
    /// </summary>
    [DataContractAttribute()]
    public class HarmonicGroupDataModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 
        /// 配置参数变动
        /// </summary>
        public ConfigChangeEventHandler ConfigChangeEvent;
        /// <summary>
        /// 同步源参数，0 - no sync， 1 - A，2 - B，3 - C
        /// </summary>
        private int synchronization = 0;
        /// <summary>
        /// 谐波计算“启用”状态
        /// </summary>
        private bool isCalcHarm = false;
        /// <summary>
        /// 高次谐波最大次数
        /// </summary>
        private int maxorder = 40;
        /// <summary>
        /// THD模式，0 - 基频方均根值，1 - 谐波均方根值
        /// </summary>
        private int thdfunc = 1;
        /// <summary>
        /// IEC谐波模式，IPWHC起始次
        /// </summary>
        private int ipwhcs = 14;
        /// <summary>
        /// IEC谐波模式，IPWHC结束次
        /// </summary>
        private int ipwhce = 40;
        /// <summary>
        /// IEC谐波模式，IPOHC起始次
        /// </summary>
        private int ipohcs = 21;
        /// <summary>
        /// IEC谐波模式，IPOHC结束次
        /// </summary>
        private int ipohce = 39;

        /// <summary>
        /// name must have at least one character, because its first character is read with
        /// Substring(0, 1); a null or empty name throws. chIndex becomes the initial sync source.
        /// </summary>
        public HarmonicGroupDataModel(string name, int chIndex = 0)
        {
            this.GroupTitle = name;
            this.GroupName = name;

            // Only a name that starts with E gets a new title. Replace swaps every E in the name,
            // not just the first, for the unit title text, so E3 becomes that text followed by 3,
            // while a name such as SigmaA keeps itself as its title.
            this.GroupTitle = this.GroupName.Substring(0, 1) == "E" ? this.GroupName.Replace("E", "功率单元") : this.GroupName;

            // Starts empty; the factory methods fill it after the constructor returns.
            this.FunctionList = new List<HarmonicFunctionDataModel>();
            // These three values go through the property setters. When called from the factories
            // no handler is attached to ConfigChangeEvent yet, so nothing is reported as a setting
            // change, and PropertyChanged has no subscribers at this point either.
            this.HMaxOrder = 40;
            this.ThdFunction = 1;
            this.Synchronization = chIndex;
            this.Wiring = MelviRix.Osci.WiringType.SinglePhase;
            // -1 marks a group with no sigma letter, so WholeName adds no prefix.
            this.SigmaIndex = -1;
            // Written to the field, not the property, so construction does not report an IsCalc
            // change.
            this.isCalcHarm = false;
        }
        /// <summary>
        /// IEC谐波模式
        /// </summary>
        [DataMemberAttribute()]
        public bool IsIecMode
        {
            // Read by every reporting setter and sent with each ConfigChangeEvent call. Setting it
            // raises no event of its own, and the factories do not set it, so it stays false
            // unless a caller sets it.
            get;
            set;
        }
        /// <summary>
        /// 谐波组索引号
        /// </summary>
        [DataMemberAttribute()]
        public int GroupIndex
        {
            // Zero-based: InitElementGroup stores i here while the name uses i + 1, so GroupIndex
            // 0 pairs with E1. Sigma groups leave it at 0.
            get;
            set;
        }
        /// <summary>
        /// 谐波组表题名称
        /// </summary>
        [DataMemberAttribute()]
        public string GroupTitle
        {
            // Derived from GroupName only in the constructor; changing GroupName later leaves the
            // title as it was.
            get;
            set;
        }
        /// <summary>
        /// 谐波组的名称
        /// </summary>
        [DataMemberAttribute()]
        public string GroupName
        {
            get;
            set;
        }
        /// <summary>
        /// 谐波组的接线方式
        /// </summary>
        [DataMemberAttribute()]
        public MelviRix.Osci.WiringType Wiring
        {
            // InitSigmaGroup uses this value to choose which phase-angle and sequence items to
            // add; InitElementGroup only stores it.
            get;
            set;
        }
        /// <summary>
        /// Sent as the sigma index with every ConfigChangeEvent call and used by WholeName. 0 maps
        /// to letter A, 1 to B, and -1 means no sigma letter.
        /// </summary>
        [DataMemberAttribute()]
        public int SigmaIndex
        {
            get;
            set;
        }
        /// <summary>
        /// Computed on each read and not a data member, so it is not serialized, and no
        /// PropertyChanged is raised for it when SigmaIndex or GroupTitle changes.
        /// </summary>
        public string WholeName
        {
            get
            {
                var sigmaName = "";
                if(SigmaIndex >= 0)
                {
                    // 65 is the character code of A, so SigmaIndex 2 yields "SigmaC", which is
                    // then put in front of GroupTitle.
                    sigmaName = string.Format("Sigma{0}", (char)(65 + SigmaIndex));
                }
                return sigmaName + GroupTitle;
            }
        }
        /// <summary>
        /// 谐波组被选中用于谐波计算
        /// </summary>
        [DataMemberAttribute()]
        public bool IsCalcHarm
        {
            get
            {
                return isCalcHarm;
            }
            set
            {
                // Order of steps: store the field, report 1 for true or 0 for false through
                // ConfigChangeEvent, then raise PropertyChanged. Both notifications fire even when
                // the new value equals the old one.
                isCalcHarm = value;
                if (this.ConfigChangeEvent != null)
                {
                    // The bool is sent as an int so that it fits the single int value argument
                    // shared by every setting kind.
                    int isCal = isCalcHarm ? 1 : 0;
                    ConfigChangeEvent(HarmonicSetItem.IsCalc, this.IsIecMode, this.SigmaIndex, isCal);
                }
                OnPropertyChanged("IsCalcHarm");
            }
        }
        /// <summary>
        /// Applies a value in the same 1/0 form that IsCalcHarm reports: only 1 means true, so 2 or
        /// -1 both turn calculation off. It raises PropertyChanged so bound views refresh, but not
        /// ConfigChangeEvent, so the change is not reported back out as a setting change.
        /// </summary>
        public void SetIsCalcHarm(int val)
        {
            this.isCalcHarm = val == 1;
            OnPropertyChanged("IsCalcHarm");
        }
        /// <summary>
        /// 谐波组使能计算
        /// </summary>
        public bool IsEnabled
        {
            // Not a data member, so it is not serialized, and it has no link to isCalcHarm;
            // setting it raises no event.
            get;
            set;
        }
        /// <summary>
        /// 功能项列表
        /// </summary>
        [DataMemberAttribute()]
        public List<HarmonicFunctionDataModel> FunctionList
        {
            // Item order matters. Each item's FunIndex is set to its position when added, so
            // inserting or removing items later leaves the following items with their old FunIndex
            // while their positions shift.
            get;
            set;
        }
        /// <summary>
        /// 高次谐波最大次数
        /// </summary>
        [DataMemberAttribute()]
        public int HMaxOrder
        {
            get
            {
                return maxorder;
            }
            set
            {
                // Clamps to 1..100: a request of 150 stores 100, 0 or -5 stores 1, and 60 stores
                // 60. The clamped value, not the request, is what ConfigChangeEvent carries and
                // what later reads return.
                if (value > 100) {
                    maxorder = 100;
                } else if (value < 1) {
                    maxorder = 1;
                } else {
                    maxorder = value;
                }
                if (this.ConfigChangeEvent != null)
                {
                    ConfigChangeEvent(HarmonicSetItem.HMaxOrder, this.IsIecMode, this.SigmaIndex, maxorder);
                }
                OnPropertyChanged("HMaxOrder");
            }
        }
        /// <summary>
        /// Writes the value as given, without the 1..100 clamp and without either event, so a bound
        /// view does not refresh from it.
        /// </summary>
        public void SetMaxOrder(int val)
        {
            this.maxorder = val;
        }
        /// <summary>
        /// THD模式
        /// </summary>
        [DataMemberAttribute()]
        public int ThdFunction
        {
            get
            {
                return thdfunc;
            }
            set
            {
                // No range check: any int is stored and reported. The constructor starts it at 1.
                thdfunc = value;
                if (this.ConfigChangeEvent != null)
                {
                    ConfigChangeEvent(HarmonicSetItem.ThdFunction, this.IsIecMode, this.SigmaIndex, thdfunc);
                }
                OnPropertyChanged("ThdFunction");
            }
        }
        /// <summary>
        /// Field only; neither ConfigChangeEvent nor PropertyChanged is raised.
        /// </summary>
        public void SetThdFunction(int val)
        {
            thdfunc = val;
        }
        /// <summary>
        /// 同步源参数
        /// </summary>
        [DataMemberAttribute()]
        public int Synchronization
        {
            get
            {
                return synchronization;
            }
            set
            {
                // Stored without a range check. The constructor passes chIndex through this
                // setter, and InitSigmaGroup sets it again from synIndex.
                synchronization = value;
                if (this.ConfigChangeEvent != null)
                {
                    ConfigChangeEvent(HarmonicSetItem.Synchronization, this.IsIecMode, this.SigmaIndex, synchronization);
                }
                OnPropertyChanged("Synchronization");
            }
        }
        /// <summary>
        /// Field only; no event of either kind.
        /// </summary>
        public void SetSynchronization(int val)
        {
            this.synchronization = val;
        }
        /// <summary>
        /// IEC谐波模式，IPWHC 起始谐波次数
        /// </summary>
        [DataMemberAttribute()]
        public int IPWHCStart
        {
            get
            {
                return ipwhcs;
            }
            set
            {
                // The upper bound against the current end is tested before the lower bound of 1:
                // with end 40, a request of 50 stores 40 and a request of 0 stores 1. Because
                // start is bounded by end and end by start, moving the range above its current
                // place needs the end set first. From 14..40 to 50..60, setting start 50 first
                // stores 40 and ends at 40..60, while setting end 60 and then start 50 gives
                // 50..60.
                if (value > ipwhce)
                {
                    ipwhcs = ipwhce;
                }
                else if (value < 1)
                {
                    ipwhcs = 1;
                }
                else
                {
                    ipwhcs = value;
                }
                // Reports the stored, clamped start, which may differ from the requested value.
                if (this.ConfigChangeEvent != null)
                {
                    ConfigChangeEvent(HarmonicSetItem.IPWHCStart, this.IsIecMode, this.SigmaIndex, ipwhcs);
                }
                OnPropertyChanged("IPWHCStart");
            }
        }
        /// <summary>
        /// Field only: neither the end bound nor the lower bound of 1 applies, and no event is
        /// raised.
        /// </summary>
        public void SetIPWHCStart(int val)
        {
            this.ipwhcs = val;
        }
        /// <summary>
        /// IEC谐波模式，IPWHC 结束谐波次数
        /// </summary>
        [DataMemberAttribute()]
        public int IPWHCEnd
        {
            get
            {
                return ipwhce;
            }
            set
            {
                // The start is tested before the lower bound of 1, as in IPOHCEnd, so with a start
                // of 14 a request of 0 yields 14, not 1. The end can never fall below the current
                // start.
                if (value < ipwhcs) {
                    // Reports nothing yet; the ConfigChangeEvent call below carries the stored
                    // end.
                    ipwhce = ipwhcs;
                } else if (value < 1) {
                    ipwhce = 1;
                } else {
                    ipwhce = value;
                }

                if (this.ConfigChangeEvent != null)
                {
                    ConfigChangeEvent(HarmonicSetItem.IPWHCEnd, this.IsIecMode, this.SigmaIndex, ipwhce);
                }
                OnPropertyChanged("IPWHCEnd");
            }
        }
        /// <summary>
        /// Field only, with no bound against the start and no events.
        /// </summary>
        public void SetIPWHCEnd(int val)
        {
            this.ipwhce = val;
        }
        /// <summary>
        /// IEC谐波模式，IPOHC 起始谐波次数
        /// </summary>
        [DataMemberAttribute()]
        public int IPOHCStart
        {
            get
            {
                return ipohcs;
            }
            set
            {
                // Same clamps as IPWHCStart, but against ipohce: with the defaults 21..39, a
                // request of 45 stores 39. To move the range below its current place, set the
                // start first. From 21..39 to 2..5, setting end 5 first stores 21 and then start 2
                // leaves 2..21, while setting start 2 and then end 5 gives 2..5.
                if (value > ipohce)
                {
                    ipohcs = ipohce;
                }
                else if (value < 1)
                {
                    ipohcs = 1;
                }
                else
                {
                    ipohcs = value;
                }
                if (this.ConfigChangeEvent != null)
                {
                    ConfigChangeEvent(HarmonicSetItem.IPOHCStart, this.IsIecMode, this.SigmaIndex, ipohcs);
                }
                OnPropertyChanged("IPOHCStart");
            }
        }
        /// <summary>
        /// Field only: no bounds and no events.
        /// </summary>
        public void SetIPOHCStart(int val)
        {
            this.ipohcs = val;
        }
        /// <summary>
        /// IEC谐波模式，IPOHC 结束谐波次数
        /// </summary>
        [DataMemberAttribute()]
        public int IPOHCEnd
        {
            get
            {
                return ipohce;
            }
            set
            {
                // With the default start of 21, a request of 10 stores 21 and a request of 30
                // stores 30; ConfigChangeEvent then reports the stored value.
                if (value < ipohcs) {
                    ipohce = ipohcs;
                } else if (value < 1) {
                    ipohce = 1;
                } else {
                    ipohce = value;
                }
                if (this.ConfigChangeEvent != null)
                {
                    ConfigChangeEvent(HarmonicSetItem.IPOHCEnd, this.IsIecMode, this.SigmaIndex, ipohce);
                }
                OnPropertyChanged("IPOHCEnd");
            }
        }
        /// <summary>
        /// Field only: no bounds and no events.
        /// </summary>
        public void SetIPOHCEnd(int val)
        {
            this.ipohce = val;
        }

        /// <summary>
        /// Builds element group number i + 1 with its measurement items. isIecMode chooses between
        /// the short list and the longer IEC list, which adds t3s and t1.5s variants and further
        /// item families, and isIHF adds items only inside IEC mode. Counted from the adds below:
        /// 17 items without IEC, 75 with IEC, 91 with IEC and isIHF. The group's IsIecMode property
        /// is not set here.
        /// </summary>
        public static HarmonicGroupDataModel InitElementGroup(int i, MelviRix.Osci.WiringType wiring, int sigmaIndex, int synIndex, 
            bool isIecMode, bool isIHF, bool isVRT)
        {
            // i is zero-based: i = 0 gives E1, whose title the constructor then rewrites.
            string groupName = string.Format("E{0}", i + 1);
            // The initializer runs after the constructor, so SigmaIndex is still -1 while the
            // constructor's setters run. GroupIndex, Wiring and SigmaIndex are plain auto
            // properties, so this initializer raises no events.
            HarmonicGroupDataModel PtDataModel = new HarmonicGroupDataModel(groupName, synIndex)
            {
                GroupIndex = i,
                Wiring = wiring,
                SigmaIndex = sigmaIndex
            };
            // Each FunIndex reads FunctionList.Count before Add runs, so an item's FunIndex is its
            // index in the list; the first item gets 0. Exactly one voltage item and one current
            // item per group set IsRecord: the t3s or t1.5s percent items in IEC mode, the plain
            // percent items otherwise.
            if (isIecMode)
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ut3sk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ut3sk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true, IsRecord = true });
            }
            else
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsRecord = true });
            }
            if (isIecMode)
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ik") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":It1.5sk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ik%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":It1.5sk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true, IsRecord = true });
            }
            else
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ik") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ik%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true, IsRecord = true });
            }

            // Pk and Phik are added in both modes, with Pt1.5sk between them only in IEC mode, so
            // Phik gets FunIndex 5 without IEC and 10 with it, and every later item's index
            // differs between the modes as well.
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Pk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
            if (isIecMode)
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Pt1.5sk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
            }
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Phik") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });

            // In IEC mode the t3s and t1.5s fundamental items follow Pfnd. These are single
            // values, so IsMultiple stays false for them.
            if (isIecMode)
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ufnd") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ufnd%") { FunIndex = PtDataModel.FunctionList.Count, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ifnd") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ifnd%") { FunIndex = PtDataModel.FunctionList.Count, IsPercent = true });
                
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Pfnd") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ufndt3s") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ufndt3s%") { FunIndex = PtDataModel.FunctionList.Count, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ifndt1.5s") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ifndt1.5s%") { FunIndex = PtDataModel.FunctionList.Count, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Pfndt1.5s") { FunIndex = PtDataModel.FunctionList.Count });
            }
            else
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ufnd") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ufnd%") { FunIndex = PtDataModel.FunctionList.Count, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ifnd") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ifnd%") { FunIndex = PtDataModel.FunctionList.Count, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Pfnd") { FunIndex = PtDataModel.FunctionList.Count });
            }
            // Added in both modes, right after the mode-specific fundamental items.
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Sfnd") { FunIndex = PtDataModel.FunctionList.Count });
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Qfnd") { FunIndex = PtDataModel.FunctionList.Count });
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":PFfnd") { FunIndex = PtDataModel.FunctionList.Count });
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Phifnd") { FunIndex = PtDataModel.FunctionList.Count });

            // The blocks from here to the THD items exist only in IEC mode. Per-order items set
            // IsMultiple, and the Uig… through Iisg… items also set IsInterHarmonic.
            if (isIecMode)
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ugk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ugk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ugt3sk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ugt3sk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true });

                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Usgk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Usgk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Usgt3sk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Usgt3sk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true });


                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Igk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Igk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Igt1.5sk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Igt1.5sk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true });

                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Isgk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Isgk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Isgt1.5sk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Isgt1.5sk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsPercent = true });

                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uigk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uigk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uigt3sk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uigt3sk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Iigk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Iigk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Iigt1.5sk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Iigt1.5sk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, IsPercent = true });

                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uisgk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uisgk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uisgt3sk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uisgt3sk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Iisgk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Iisgk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, IsPercent = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Iisgt1.5sk") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Iisgt1.5sk%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, IsPercent = true });
                // isIHF takes effect only in IEC mode, since both blocks that read it sit inside
                // IEC branches. These eight items are the only ones in this code that set Is5Hz.
                if (isIHF)
                {
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ui_5Hz") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, Is5Hz = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ui_5Hz%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, Is5Hz = true, IsPercent = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uit_5Hz") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, Is5Hz = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uit_5Hz%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, Is5Hz = true, IsPercent = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ii_5Hz") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, Is5Hz = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ii_5Hz%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, Is5Hz = true, IsPercent = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Iit_5Hz") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, Is5Hz = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Iit_5Hz%") { FunIndex = PtDataModel.FunctionList.Count, IsMultiple = true, IsInterHarmonic = true, Is5Hz = true, IsPercent = true });
                }
            }
            // Uthd and Ithd are added in both modes, each followed by its time-averaged form only
            // in IEC mode.
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uthd") { FunIndex = PtDataModel.FunctionList.Count });
            if (isIecMode)
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uthdt3s") { FunIndex = PtDataModel.FunctionList.Count });
            }
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ithd") { FunIndex = PtDataModel.FunctionList.Count });
            if (isIecMode)
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ithdt1.5s") { FunIndex = PtDataModel.FunctionList.Count });
            }
            if (isIecMode)
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uthdg") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uthdgt3s") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ithdg") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ithdgt1.5s") { FunIndex = PtDataModel.FunctionList.Count });

                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uthds") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uthdst3s") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ithds") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ithdst1.5s") { FunIndex = PtDataModel.FunctionList.Count });

                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":IPWHC") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":IPWHCt1.5s") { FunIndex = PtDataModel.FunctionList.Count });

                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":IPWHCg") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":IPWHCs") { FunIndex = PtDataModel.FunctionList.Count });

                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":IPOHC") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":IPOHCt1.5s") { FunIndex = PtDataModel.FunctionList.Count });
                if (isIHF)
                {
                    // These items set IsHFItem but not IsMultiple, unlike the per-order items
                    // above.
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":UHFk") { FunIndex = PtDataModel.FunctionList.Count, IsHFItem = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":UHFk%") { FunIndex = PtDataModel.FunctionList.Count, IsHFItem = true, IsPercent = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":UHFt3sk") { FunIndex = PtDataModel.FunctionList.Count, IsHFItem = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":UHFt3sk%") { FunIndex = PtDataModel.FunctionList.Count, IsHFItem = true, IsPercent = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":IHFk") { FunIndex = PtDataModel.FunctionList.Count, IsHFItem = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":IHFk%") { FunIndex = PtDataModel.FunctionList.Count, IsHFItem = true, IsPercent = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":IHFt1.5sk") { FunIndex = PtDataModel.FunctionList.Count, IsHFItem = true });
                    PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":IHFt1.5sk%") { FunIndex = PtDataModel.FunctionList.Count, IsHFItem = true, IsPercent = true });
                }
            }
            return PtDataModel;
        }
        /// <summary>
        /// Builds sigma group i, with items chosen by wiring: 7 fundamental items always, 10 with
        /// ThreePhase2Wire or ThreePhase1Wire, and 20 with ThreePhase4Wire or ThreePhase3Wire. Any
        /// other wiring, such as SinglePhase, keeps only the 7 fundamental items.
        /// </summary>
        public static HarmonicGroupDataModel InitSigmaGroup(int i, MelviRix.Osci.WiringType wiring, int synIndex, bool isIecMode)
        {
            // i = 0 gives SigmaA and i = 1 gives SigmaB; the name does not start with E, so the
            // title stays equal to it.
            string groupName = string.Format("Sigma{0}", (char)(65 + i));
            // 0 is passed as chIndex and then replaced by synIndex in the initializer, which goes
            // through the Synchronization setter while no handler is attached. GroupIndex stays 0.
            HarmonicGroupDataModel PtDataModel = new HarmonicGroupDataModel(groupName, 0)
            {
                Wiring = wiring,
                SigmaIndex = i,
                Synchronization = synIndex
            };
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ufnd") { FunIndex = PtDataModel.FunctionList.Count });
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ifnd") { FunIndex = PtDataModel.FunctionList.Count });
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Pfnd") { FunIndex = PtDataModel.FunctionList.Count });
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Sfnd") { FunIndex = PtDataModel.FunctionList.Count });
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Qfnd") { FunIndex = PtDataModel.FunctionList.Count });
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":PFfnd") { FunIndex = PtDataModel.FunctionList.Count });
            PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Phifnd") { FunIndex = PtDataModel.FunctionList.Count });
            // Four-wire and three-wire wiring get the angles of phases 2 and 3 against phase 1,
            // for both voltage and current; two-wire and one-wire wiring get only the phase 2
            // angles.
            if (wiring == MelviRix.Osci.WiringType.ThreePhase4Wire || wiring == MelviRix.Osci.WiringType.ThreePhase3Wire)
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":PhiU2-U1fnd") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":PhiU3-U1fnd") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":PhiI1-U1fnd") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":PhiI2-I1fnd") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":PhiI3-I1fnd") { FunIndex = PtDataModel.FunctionList.Count });
            }
            else if (wiring == MelviRix.Osci.WiringType.ThreePhase2Wire || wiring == MelviRix.Osci.WiringType.ThreePhase1Wire)
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":PhiU2-U1fnd") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":PhiI1-U1fnd") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":PhiI2-I1fnd") { FunIndex = PtDataModel.FunctionList.Count });
            }
            // Sequence and unbalance items are added only for four-wire and three-wire wiring,
            // after the five angle items, so Ups gets FunIndex 12.
            if (wiring == MelviRix.Osci.WiringType.ThreePhase4Wire || wiring == MelviRix.Osci.WiringType.ThreePhase3Wire)
            {
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ups") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uns") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uzs") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Uunb") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ips") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Ins") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Izs") { FunIndex = PtDataModel.FunctionList.Count });
                PtDataModel.FunctionList.Add(new HarmonicFunctionDataModel(groupName + ":Iunb") { FunIndex = PtDataModel.FunctionList.Count });
            }
            return PtDataModel;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so any caller can raise a change under any name. The setters above pass their
        /// property names as string literals, which must match the real property names for bindings
        /// to refresh.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
    /// <summary>
    /// A measurement item with only an index, a name and a record flag, and none of the harmonic
    /// flags. Its auto properties raise no PropertyChanged themselves, so a caller must call
    /// OnPropertyChanged after changing one for bound views to update. IsFirstSelectedRow and
    /// IsSelectedRow have no DataMember attribute, so they are not serialized.
    /// </summary>
    [DataContractAttribute()]
    public class NormalFunctionDataModel : INotifyPropertyChanged
    {
        /// <summary>
        /// FunIndex stays 0 until a caller sets it.
        /// </summary>
        public NormalFunctionDataModel(string function)
        {
            FunName = function;
            IsRecord = false;
        }
        [DataMemberAttribute()]
        public int FunIndex
        {
            get;
            set;
        }
        /// <summary>
        /// 功能项名称，对应ini文件的记录记录项名称
        /// </summary>
        [DataMemberAttribute()]
        public string FunName
        {
            get;
            set;
        }
        [DataMemberAttribute()]
        public bool IsRecord
        {
            get;
            set;
        }
        /// <summary>
        /// 是否是首个选择的记录行
        /// </summary>
        public bool IsFirstSelectedRow
        {
            get;
            set;
        }
        /// <summary>
        /// 是否是选择的记录行
        /// </summary>
        public bool IsSelectedRow
        {
            get;
            set;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same pattern as the group's method: a no-op when nobody has subscribed.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
    /// <summary>
    /// The item type both factories create. The flags are set once in the factories' object
    /// initializers, and nothing in this code changes them afterwards. Only the row selection
    /// properties are outside the data contract, so selection state is not serialized.
    /// </summary>
    [DataContractAttribute()]
    public class HarmonicFunctionDataModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Sets the flags to false before the factories' object initializers run, which then switch
        /// on the ones they need; IsPercent is not assigned here and keeps its default of false.
        /// </summary>
        public HarmonicFunctionDataModel(string name)
        {
            FunName = name;
            IsRecord = false;
            IsMultiple = false;
            IsInterHarmonic = false;
            Is5Hz = false;
            IsHFItem = false;
        }
        [DataMemberAttribute()]
        public int FunIndex
        {
            get;
            set;
        }
        /// <summary>
        /// 功能项名称，对应ini文件的记录记录项名称
        /// </summary>
        [DataMemberAttribute()]
        public string FunName
        {
            get;
            set;
        }
        [DataMemberAttribute()]
        public bool IsRecord
        {
            get;
            set;
        }
        [DataMemberAttribute()]
        public bool IsMultiple
        {
            get;
            set;
        }
        [DataMemberAttribute()]
        public bool IsInterHarmonic
        {
            get;
            set;
        }
        [DataMemberAttribute()]
        public bool Is5Hz
        {
            get;
            set;
        }
        [DataMemberAttribute()]
        public bool IsHFItem
        {
            get;
            set;
        }
        [DataMemberAttribute()]
        public bool IsPercent
        {
            get;
            set;
        }
        /// <summary>
        /// 是否是首个选择的记录行
        /// </summary>
        public bool IsFirstSelectedRow
        {
            get;
            set;
        }
        /// <summary>
        /// 是否是选择的记录行
        /// </summary>
        public bool IsSelectedRow
        {
            get;
            set;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised only when a caller invokes it, since none of the auto properties above call it; a
        /// no-op with no subscribers.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
