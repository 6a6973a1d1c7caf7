/*
 * Builds measurement groups for a power data model: element groups named E1, E2 and so on, and
 * summary groups named SigmaA, SigmaB and so on, each with an ordered list of named functions.
 * Both static factories create a group through the constructor and then append functions, reading
 * the list's Count as each new FunIndex so indices run 0, 1, 2 in insertion order. Which functions
 * are added, and so the index each lands on, depends on the element index and IEC flag for element
 * groups and on the wiring type for summary groups. Data-contract attributes let groups be
 * serialized with their function lists.
 */
namespace MelviRix.Power.Base
{
    using MelviRix.Osci;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// Only members carrying DataMember are serialized, and the data contract serializer does not
    /// run the constructor when reading, so after loading every member value comes from the
    /// serialized data.
    /// </summary>
    [DataContract]
    public class NormalGroupDataModel
    {
        /// <summary>
        /// The name must be non-empty, because Substring(0, 1) needs at least one character; a null
        /// name fails on that same call.
        /// </summary>
        public NormalGroupDataModel(string name)
        {
            this.GroupTitle = name;
            this.GroupName = name;
            // A name starting with "E" gets a display title in which every "E" is replaced by the
            // fixed label, so "E2" becomes the label followed by "2"; any other name, such as
            // "SigmaA", is used as the title unchanged.
            this.GroupTitle = this.GroupName.Substring(0, 1) == "E" ? this.GroupName.Replace("E", "功率单元") : this.GroupName;

            // Starts empty; the factory methods fill it, and ObservableCollection raises a change
            // notification for each Add.
            this.FunctionList = new ObservableCollection<NormalFunctionDataModel>();
            // Defaults to Undefined; only InitSigmaGroup replaces it, with its wiring argument.
            this.Wiring = WiringType.Undefined;
        }

        /// <summary>
        /// Zero-based element position set by InitElementGroup; InitSigmaGroup leaves it at the
        /// default 0.
        /// </summary>
        [DataMember]
        public int GroupIndex { get; set; }

        /// <summary>
        /// Derived from GroupName once in the constructor; it is not recomputed if GroupName is
        /// changed later.
        /// </summary>
        [DataMember]
        public string GroupTitle { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public WiringType Wiring { get; set; }

        /// <summary>
        /// Order matters: each entry's FunIndex equals its position at the moment it was added, so
        /// inserting or reordering entries in the factories shifts the index of every later
        /// function.
        /// </summary>
        [DataMember]
        public ObservableCollection<NormalFunctionDataModel> FunctionList { get; set; }

        /// <summary>
        /// Builds element group number index + 1 with functions named
        /// "&lt;group&gt;:&lt;quantity&gt;". Layout for any element: voltage entries at 0–3,
        /// current at 4–7, power at 8–12, frequency at 13–15, peak and crest values at 16–23,
        /// energy at 24–32. Element 0 alone adds Time at 33, so with isIecMode the two IEC entries
        /// sit at 34–35 for element 0 but at 33–34 for every other element.
        /// </summary>
        public static NormalGroupDataModel InitElementGroup(int index, WiringType wiring, bool isIecMode)
        {
            // Zero-based index 0 gives "E1" and index 2 gives "E3"; the "E" prefix is what makes
            // the constructor build the replaced title.
            var groupName = string.Format("E{0}", index + 1);
            var group = new NormalGroupDataModel(groupName) { GroupIndex = index };
            #region Element初始化

            #region 电压有效值

            // The initializer reads Count before Add runs, so this first entry gets FunIndex 0 and
            // each following line gets the next number. IsRecord is set only on Urms, Irms, P, S,
            // PF, fU, fI and the two IEC entries; the other element functions leave it unset.
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Urms") { FunIndex = group.FunctionList.Count, IsRecord = true });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Umn") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Udc") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Uac") { FunIndex = group.FunctionList.Count });
            #endregion

            #region 电流有效值
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Irms") { FunIndex = group.FunctionList.Count, IsRecord = true });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Imn") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Idc") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Iac") { FunIndex = group.FunctionList.Count });
            #endregion

            #region 功率
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":P") { FunIndex = group.FunctionList.Count, IsRecord = true });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":S") { FunIndex = group.FunctionList.Count, IsRecord = true });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Q") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":PF") { FunIndex = group.FunctionList.Count, IsRecord = true });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Phi") { FunIndex = group.FunctionList.Count });
            #endregion

            #region 频率
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":fU") { FunIndex = group.FunctionList.Count, IsRecord = true });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":fI") { FunIndex = group.FunctionList.Count, IsRecord = true });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":fPLL") { FunIndex = group.FunctionList.Count});
            #endregion

            #region 波形参数
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":U+pk") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":U-pk") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Upk") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":I+pk") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":I-pk") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Ipk") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":CFU") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":CFI") { FunIndex = group.FunctionList.Count });
            #endregion

            #region 能量
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WP") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WP+") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WP-") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WPsold") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WPsold+") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WPsold-") { FunIndex = group.FunctionList.Count });

            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":q") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WS") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WQ") { FunIndex = group.FunctionList.Count });

            #endregion

            #region 小时
            // Only the first element (index 0, "E1") gets a Time entry, which is why the indices
            // after it differ between element 0 and the others.
            if (index == 0)
            {
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Time") { FunIndex = group.FunctionList.Count });
            }
            #endregion

            // Appended last, so the IEC entries' indices depend on whether Time was added just
            // above.
            if (isIecMode)
            {
                #region IEC测试
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Pt1.5s") { FunIndex = group.FunctionList.Count, IsRecord = true });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":PFt1.5s") { FunIndex = group.FunctionList.Count, IsRecord = true });

                #endregion

            }


            #endregion
            return group;
        }

        /// <summary>
        /// Builds summary group letter 'A' + index and stores the wiring on the group. Common
        /// entries: voltage at 0–3, current at 4–7, power at 8–12 and energy at 13–21, with
        /// IsRecord only on Urms, Irms, P, S and PF. Unlike element groups it has no frequency,
        /// peak or Time entries, and GroupIndex stays 0.
        /// </summary>
        public static NormalGroupDataModel InitSigmaGroup(int index, WiringType wiring)
        {

            // Char arithmetic picks the suffix: index 0 gives "SigmaA", index 1 gives "SigmaB".
            var groupName = string.Format("Sigma{0}", (char)('A' + index));
            // The name starts with "S", so the constructor keeps the title equal to the name.
            var group = new NormalGroupDataModel(groupName) { Wiring = wiring };
            #region Σ参数初始化

            #region 电压有效值
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Urms") { FunIndex = group.FunctionList.Count, IsRecord = true });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Umn") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Udc") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Uac") { FunIndex = group.FunctionList.Count });
            #endregion

            #region 电流有效值
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Irms") { FunIndex = group.FunctionList.Count, IsRecord = true });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Imn") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Idc") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Iac") { FunIndex = group.FunctionList.Count });
            #endregion

            #region 功率
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":P") { FunIndex = group.FunctionList.Count, IsRecord = true });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":S") { FunIndex = group.FunctionList.Count, IsRecord = true });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Q") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":PF") { FunIndex = group.FunctionList.Count, IsRecord = true });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":Phi") { FunIndex = group.FunctionList.Count });
            #endregion

            #region 能量积分
            // Energy entries start at index 13 here, not 24 as in element groups, because no
            // frequency or peak entries come before them; the same quantity name therefore maps to
            // different FunIndex values in the two group kinds.
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WP") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WP+") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WP-") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WPsold") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WPsold+") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WPsold-") { FunIndex = group.FunctionList.Count });

            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":q") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WS") { FunIndex = group.FunctionList.Count });
            group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":WQ") { FunIndex = group.FunctionList.Count });
            #endregion

            #region 不平衡度
            // Unbalance entries start at index 22. Wiring3a3w2m adds four entries (22–25), each
            // Wiring3P3 variant adds six (22–27), and any other wiring adds none.
            if (wiring == WiringType.Wiring3a3w2m)
            {
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUabrms") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUabmn") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaIcrms") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaIcmn") { FunIndex = group.FunctionList.Count });
            }
            else if (wiring == WiringType.Wiring3P3ab)
            {
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUarms") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUamn") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUbrms") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUbmn") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUcrms") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUcmn") { FunIndex = group.FunctionList.Count });
            }
            else if (wiring == WiringType.Wiring3P3bc)
            {
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUabrms") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUabmn") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUbcrms") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUbcmn") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUcarms") { FunIndex = group.FunctionList.Count });
                group.FunctionList.Add(new NormalFunctionDataModel(groupName + ":DeltaUcamn") { FunIndex = group.FunctionList.Count });
            }
            #endregion
            #endregion
            // The returned list holds 22, 26 or 28 entries depending on which wiring branch ran.
            return group;
        }
    }
}
