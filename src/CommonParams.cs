namespace MelviRix.Power.Base
{
    public static class CommonParams
    {
        /// <summary>
        /// The settings folder under the local application data folder.
        /// </summary>
        public const string settingFileSubFolder = "MelviRix.Power";

        public const string reportInfoFileName = "ReportInfo.json";
    }
}
