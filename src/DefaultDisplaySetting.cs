/*
 * Loads display setting groups from a JSON file beside the application once, when the singleton is
 * first touched, and exposes them as a list that callers can change. Each group holds named models
 * with IEC, normal and use flags and an optional wiring type.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using MelviRix.Osci;
using System.Collections.Generic;

namespace MelviRix.Power.Base
{
    public class DefaultDisplaySetting
    {
        /// <summary>
        /// The static initializer runs the private constructor, so the file is read once and later
        /// edits to it are not seen while the application runs.
        /// </summary>
        private static DefaultDisplaySetting _instance = new DefaultDisplaySetting();
        public static DefaultDisplaySetting Instance { get { return _instance; } }

        private DefaultDisplaySetting()
        {
            // The path is the application base directory plus Default/DisplaySetting.json; a missing
            // file leaves an empty group list rather than failing.
            var fullpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Default", "DisplaySetting.json");
            if (File.Exists(fullpath))
            {
                using StreamReader sr = File.OpenText(fullpath);
                string text = sr.ReadToEnd();
                GroupList = JsonConvert.DeserializeObject<List<DisplaySettingGroup>>(text);
            }
            else {
                GroupList = new List<DisplaySettingGroup>();
            }
        }

        /// <summary>
        /// Has no body; calling it through Instance only forces the static instance, and so the
        /// file load, to happen at that point.
        /// </summary>
        public void Init() { }

        public List<DisplaySettingGroup> GroupList { get; set; }
    } 

    public class DisplaySettingGroup {
        public string Name;
        public List<DisplaySettingModel> ItemsList;

        public DisplaySettingGroup() {
            ItemsList = new List<DisplaySettingModel>();
        }
    }

    public class DisplaySettingModel
    {
        public string Name;
        public bool IsIEC;
        public bool IsNormal;
        public bool IsUse;
        public WiringType? Type;

        public DisplaySettingModel(string name, bool isiec, bool isnormal, bool isuse, WiringType? type = null)
        {
            Name = name;
            IsIEC = isiec;
            IsNormal = isnormal;
            IsUse = isuse;
            Type = type;
        }
    }
}
