/*
 * Holds collections of normal and harmonic groups plus a list of user-defined math expressions.
 * The constructor fills these with empty groups and 100 default expression slots.
 * HarmLockElementsCnt derives a group size from the first harmonic group only. OnPropertyChanged
 * raises change notification only when a caller invokes it.
 */
using MelviRix.Osci;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace MelviRix.Power.Base
{
    public class FunctionSettingDataModel : INotifyPropertyChanged
    {
        /// <summary>
        /// InitUserFuncs runs with no items, so every new instance starts with 100 expression
        /// slots.
        /// </summary>
        public FunctionSettingDataModel()
        {
            this.ListNormalGroup = new ObservableCollection<NormalGroupDataModel>();
            this.ListHarmonicGroup = new ObservableCollection<HarmonicGroupDataModel>();

            this.InitUserFuncs();
        }

        /// <summary>
        /// 基本 参数
        /// </summary>
        [DataMember]
        public ObservableCollection<NormalGroupDataModel> ListNormalGroup
        {
            get;
            set;
        }

        /// <summary>
        /// 谐波相关参数
        /// </summary>
        [DataMember]
        public ObservableCollection<HarmonicGroupDataModel> ListHarmonicGroup
        {
            get;
            set;
        }

        /// <summary>
        /// 自定义运算表达式列表
        /// </summary>
        [DataMember]
        public ObservableCollection<DeviceMathSettingItem> ListUserDefFun
        {
            get;
            set;
        }


        /// <summary>
        /// 用於谐波、相位同步的分组个数
        /// </summary>
        public int HarmLockElementsCnt
        {
            // Returns 0 when there is no harmonic group, and otherwise reads only the first group.
            // With SigmaIndex 0, P2W1 and P2W2 give 2, P3W2_UV and P3W3 give 3, and other wirings
            // give 1; a nonzero SigmaIndex gives 1.
            get
            {
                if (this.ListHarmonicGroup != null && this.ListHarmonicGroup.Count > 0)
                {
                    int wiringNbr = 1;
                    if (this.ListHarmonicGroup[0].SigmaIndex == 0)
                    {
                        switch (this.ListHarmonicGroup[0].Wiring)
                        {
                            case WiringType.P2W1:
                            case WiringType.P2W2:
                                {
                                    wiringNbr = 2;
                                    break;
                                }
                            case WiringType.P3W2_UV:
                            case WiringType.P3W3:
                                {
                                    wiringNbr = 3;
                                    break;
                                }
                        }
                    }
                    return wiringNbr;
                }
                return 0;
            }
        }

        #region Init
        public void InitFunc()
        {

        }

        /// <summary>
        /// 初始化默认自定义函数
        /// </summary>
        public void InitUserFuncs(List<DeviceMathSettingItem> items = null)
        {
            // Passed items are copied into a new collection, so later changes to the caller's list
            // do not appear here. Replacing the collection raises no PropertyChanged.
            if (items != null)
            {
                this.ListUserDefFun = new ObservableCollection<DeviceMathSettingItem>(items);
            }
            else
            {
                this.ListUserDefFun = new ObservableCollection<DeviceMathSettingItem>();
                // Builds channels A001 to A100. For i 0 to 3 the TagNo is ETA1 to ETA4 with unit
                // "%"; for i 4 to 19 it is F1 to F16, with comment numbers 5 to 20. The remaining
                // 80 slots have empty tag and comment. All slots start unused, with range 0 to
                // 1000 and DeciPos 4.
                for (int i = 0; i < 100; i++)
                {
                    if(i <= 3)
                    {
                        // PadLeft makes the channel number three digits, so i 0 gives "A001".
                        this.ListUserDefFun.Add(new DeviceMathSettingItem()
                        {
                            Channel = string.Format("A{0}", (i + 1).ToString().PadLeft(3, '0')),
                            IsUsed = false,
                            Max = 1000,
                            Min = 0,
                            TagNo = string.Format("ETA{0}", (i + 1)),
                            TagComment = string.Format("效率{0}", (i + 1)),
                            Unit = "%",
                            Expression = "",
                            DeciPos = 4
                        });
                    }
                    else if(4 <= i && i <= 19)
                    {
                        this.ListUserDefFun.Add(new DeviceMathSettingItem()
                        {
                            Channel = string.Format("A{0}", (i + 1).ToString().PadLeft(3, '0')),
                            IsUsed = false,
                            Max = 1000,
                            Min = 0,
                            TagNo = string.Format("F{0}", i - 3),
                            TagComment = string.Format("自定义{0}", (i + 1)),
                            Unit = "",
                            Expression = "",
                            DeciPos = 4
                        });
                    }
                    else
                    {
                        this.ListUserDefFun.Add(new DeviceMathSettingItem()
                        {
                            Channel = string.Format("A{0}", (i + 1).ToString().PadLeft(3, '0')),
                            IsUsed = false,
                            Max = 1000,
                            Min = 0,
                            TagNo = "",
                            TagComment = "",
                            Unit = "",
                            Expression = "",
                            DeciPos = 4
                        });
                    }
                    
                }
            }
        }
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            // Raises the event only when a handler is attached. The property setters here never
            // call it, so callers decide when to notify.
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
