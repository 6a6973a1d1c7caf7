/*
 * Static helpers for JSON loading and saving, for turning enum names and numbers into display
 * text, for deriving a sample count from two frequencies, and for lookups over element settings
 * and data-provider tags. The JSON loaders and savers use either Json.NET or
 * DataContractJsonSerializer. They catch every exception, write it to the LogWriter singleton and
 * report failure through a default value or a false return. Number display runs through
 * ValueToString, which picks a unit-specific path; most of those paths end in the private Format,
 * which does significant-digit rounding. The methods keep no state between calls.
 */
using System;
using System.IO;
using MelviRix.Log;
using Newtonsoft.Json;
using MelviRix.Data.Core;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using MelviRix.Osci;
using System.Collections.ObjectModel;
using System.Runtime.Serialization.Json;

namespace MelviRix.Power.Base
{
    public static class CommonFunc
    {
        /// <summary>
        /// Reads and deserializes the file with Json.NET. It returns default(T), which is null for
        /// reference types, when the file is missing or anything throws.
        /// </summary>
        public static T LoadJson<T>(string filePath)
        {
            T res = default(T);
            try
            {
                if (File.Exists(filePath))
                {
                    // The bare tokens INF and NaN are not valid JSON, so ":INF" and ":NaN" are
                    // rewritten to ":null" before parsing. The match needs the colon directly
                    // before the token, so ": NaN" with a space is left unchanged.
                    res = JsonConvert.DeserializeObject<T>(File.ReadAllText(filePath).Replace(":INF", ":null").Replace(":NaN", ":null"));
                }
            }
            catch (Exception ex)
            {
                LogWriter.Instance.WriteToLog(EventLogEntryType.Error, string.Format("Error happened in LoadJson(). Detail:{0}", ex.Message));
            }
            return res;
        }

        /// <summary>
        /// On any failure, including a null jsonStr, the instance built by new T() is returned
        /// rather than default(T), so callers get constructor values instead of null.
        /// </summary>
        public static T JsonStringToObject<T>(string jsonStr) where T : new()
        {
            T t = new T();

            try
            {
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonStr)))
                {
                    DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
                    t = (T)ser.ReadObject(ms);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Instance.WriteToLog(EventLogEntryType.Error, string.Format("Error happened in JsonStringToObject(). Detail:{0}", ex.Message));
            }

            return t;
        }

        /// <summary>
        /// Builds a label from the enum member name by dropping its first three characters and
        /// reading the rest as a number plus a unit. Example: a remainder of "500mV" has 'm' as its
        /// second-to-last character, so valueLength is 3; 500 * 0.6 = 300, giving "300mV(500mV)". A
        /// remainder of "50V" gives "30V(50V)". Auto is returned as its name.
        /// </summary>
        public static string ExtractURangeTypeString(RangeType type)
        {
            string typeStr = type.ToString();
            if (type == RangeType.Auto)
            {
                return typeStr;
            }
            else if ((int)type == 2000000)
            {
                // The member whose integer value is 2000000 gets this fixed label and skips the
                // name parsing below.
                return "1000V(2000V)";
            }
            else
            {
                typeStr = typeStr.Substring(3, typeStr.Length - 3);
                int valueLength = typeStr.Length - 1;
                string unitStr = "V";
                // Only the second-to-last character decides the unit: a trailing "mV" moves the
                // number's end back one character, and any other suffix is taken as one character
                // long. double.Parse follows the current culture.
                string unitValueStr = typeStr.Substring(typeStr.Length - 2, 1);
                if (unitValueStr == "m")
                {
                    valueLength = typeStr.Length - 2;
                    unitStr = "mV";
                }
                // Calcu real range
                double realRangeDb = double.Parse(typeStr.Substring(0, valueLength)) * 0.6;
                return realRangeDb.ToString() + unitStr + "(" + typeStr + ")";
            }
        }

        /// <summary>
        /// Uses the same name parsing as ExtractURangeTypeString, but the number is halved: "10V"
        /// gives "5V(10V)" and "500mV" gives "250mV(500mV)". There is no special case for 2000000
        /// here.
        /// </summary>
        public static string ExtractIRangeTypeString(RangeType type)
        {
            string typeStr = type.ToString();
            if (type == RangeType.Auto)
            {
                return typeStr;
            }
            else
            {
                typeStr = typeStr.Substring(3, typeStr.Length - 3);
                int valueLength = typeStr.Length - 1;
                string unitStr = "V";
                string unitValueStr = typeStr.Substring(typeStr.Length - 2, 1);
                if (unitValueStr == "m")
                {
                    valueLength = typeStr.Length - 2;
                    unitStr = "mV";
                }
                // Calcu real range
                double realRangeDb = double.Parse(typeStr.Substring(0, valueLength)) / 2;
                return realRangeDb.ToString() + unitStr + "(" + typeStr + ")";
            }
        }

        /// <summary>
        /// Returns the segment after the first '_' of the member name. Every type except P1W1 also
        /// gets "(Sigma" plus a letter, where index 1 gives 'A' and 2 gives 'B'.
        /// </summary>
        public static string ExtractWiringTypeString(WiringType type, int index)
        {
            string returnStr = type.ToString().Split('_')[1];
            string detailStr = "";
            if (type != WiringType.P1W1)
            {
                ASCIIEncoding enc = new ASCIIEncoding();
                byte[] wiringIndex = new byte[] { (byte)(65 + index - 1) };              // To ASCII
                detailStr = "(Sigma" + enc.GetString(wiringIndex) + ")";
            }
            return returnStr + detailStr;
        }

        /// <summary>
        /// Adds the third '_' segment in parentheses when it exists. A name "X_Y_Z" gives "Y(Z)"
        /// and "X_Y" gives "Y"; any segments after the third are dropped.
        /// </summary>
        public static string ExtractWiringTypeString(WiringType type)
        {
            string[] strArr = type.ToString().Split('_');
            string returnStr = strArr[1];
            if (strArr.Length > 2)
            {
                returnStr += "(" + strArr[2] + ")";
            }
            return returnStr;
        }

        /// <summary>
        /// Both 0 and 1 give "U1". Odd i up to 15 gives U((i+1)/2) and even i up to 16 gives
        /// I(i/2): 5 gives "U3" and 6 gives "I3". Negative values and values above 16 leave no at 0
        /// and return "".
        /// </summary>
        public static string ExtractSynchronization(int i)
        {
            int no = 0;
            string unit = "U{0}";
            if (i == 0)
            {
                return "U1";
            }
            else if (i > 0 && i <= 16)
            {
                if (i % 2 == 0)
                {
                    no = i / 2;
                    unit = "I{0}";
                }
                else
                {
                    no = (i + 1) / 2;
                }
            }
            if (no != 0)
                return string.Format(unit, no);
            else
                return "";
        }

        /// <summary>
        /// Joins the first two '_' segments with " * ", so "A_B" gives "A * B". The member name
        /// needs at least one '_' for arr[1] to exist.
        /// </summary>
        public static string ExtractSFunctionTypeString(SFunctionType type)
        {
            string[] arr = type.ToString().Split('_');
            return arr[0] + " * " + arr[1];
        }

        /// <summary>
        /// Only DataEmpty_0 formats the number, with preUnit taken from ValueToString. Any other
        /// status replaces the text with its status label and leaves preUnit "".
        /// </summary>
        public static void ConvertValueToString(double value, DataStatus status, int digitsCnt, string unit, out string newValue, out string preUnit)
        {
            preUnit = "";
            if (status == DataStatus.DataEmpty_0)
            {
                ValueToString(value, digitsCnt, unit, out newValue, out preUnit);
            }
            else
            {
                newValue = DataStatusHelper.GetStatusLabel(status);
            }
        }

        /// <summary>
        /// Formats a number chosen by unit and digitsCnt through ValueToString. The default is
        /// -(digitsCnt - 1) * 10; "%" uses -9999, "°" uses -180 and "Hz" uses 10. Example:
        /// digitsCnt 5 with unit "V" formats -40, giving "-40.000" with no prefix.
        /// </summary>
        public static void MeasValueFormater(double value, DataStatus status, int digitsCnt, string unit, out string newValue, out string preUnit)
        {
            preUnit = "";
            double minValue = -1 * (digitsCnt - 1) * 10;
            // "s" returns a fixed day-hour-minute-second string before any number is formatted.
            if (unit == "s")
            {
                newValue = "99d23h59m59.9s";
                return;
            }
            if (unit == "%")
            {
                minValue = -9999;
            }
            //特殊值
            else if (unit == "°")
            {
                minValue = -180;
            }
            else if (unit == "Hz")
            {
                minValue = 10;
            }
            ValueToString(minValue, digitsCnt, unit, out newValue, out preUnit);
        }

        /// <summary>
        /// NaN gives "". A null or empty unit goes straight to Format. "%", "°" and "s" each use
        /// their own formatter. Every other unit goes to NormalFormat, the only path that sets
        /// preUnit.
        /// </summary>
        public static void ValueToString(double value, int digitsCnt, string unit, out string newValue, out string preUnit)
        {
            preUnit = "";
            double absValue = Math.Abs(value);
            if (!double.IsNaN(value))
            {
                if (string.IsNullOrEmpty(unit))
                {
                    newValue = Format(value, digitsCnt);
                    return;
                }
                if (unit == "%")
                {
                    newValue = PercentToValue(value, digitsCnt);
                }
                else if (unit == "°")
                {
                    newValue = PhaseToValue(value);
                }
                else if (unit == "s")
                {
                    newValue = TimeToValue(value);
                }
                else
                {
                    NormalFormat(absValue, value, digitsCnt, unit, out newValue, out preUnit);
                }
            }
            else
            {
                newValue = string.Format("{0}", "");
            }
        }

        /// <summary>
        /// Shows each larger unit only once it or a larger one is nonzero, and truncates to tenths
        /// of a second. Example: 3725.46 becomes 3725460 ms, giving "1h2m5.4s"; 3600 gives
        /// "1h0m0.0s". Convert.ToInt32 rounds half to even and throws OverflowException once value
        /// * 1000 leaves the int range, a little under 25 days.
        /// </summary>
        public static string TimeToValue(double value)
        {
            TimeSpan tSpan = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(value * 1000));
            string tStr = "";
            if (tSpan.Days > 0)
            {
                tStr += string.Format("{0}d", tSpan.Days);
            }
            if (tSpan.Days > 0 || tSpan.Hours > 0)
            {
                tStr += string.Format("{0}h", tSpan.Hours);
            }
            if (tSpan.Days > 0 || tSpan.Hours > 0 || tSpan.Minutes > 0)
            {
                tStr += string.Format("{0}m", tSpan.Minutes);
            }
            tStr += string.Format("{0}.{1}s", tSpan.Seconds, tSpan.Milliseconds / 100);

            return tStr;
        }

        /// <summary>
        /// Wraps the angle into -180..180 by whole turns and prints three decimals. 190 gives
        /// "-170.000", -540 gives "-180.000", and exactly 180 stays "180.000".
        /// </summary>
        public static string PhaseToValue(double value)
        {
            //相位角度大於180°的話，即正向角度循環顯示
            while (value > 180)
            {
                value -= 360;
            }
            //相位角度小於-180°的話，即反向角度循環顯示
            while (value < -180)
            {
                value += 360;
            }
            return value.ToString("F3");
        }

        public static string PercentToValue(double value, int digitsCnt)
        {
            return Format(value, digitsCnt);
        }

        /// <summary>
        /// Rounds to 6 significant digits through Format, then reparses and prints four decimals;
        /// 50.123456 gives "50.1235". The reparse depends on Format producing text the current
        /// culture can read.
        /// </summary>
        public static string FreqToValue(double value)
        {
            return double.Parse(Format(value, 6)).ToString("F4");
        }

        /// <summary>
        /// Serializes for the declared type T and overwrites the file with UTF-8 text. It returns
        /// true only after the write completes, and false with a log entry on any exception.
        /// </summary>
        public static bool SaveJson<T>(string filePath, T data)
        {
            bool res = false;
            try
            {
                JsonConvert.SerializeObject(data);
                DataContractJsonSerializer json = new DataContractJsonSerializer(typeof(T));
                using (MemoryStream stream = new MemoryStream())
                {
                    json.WriteObject(stream, data);
                    string jsonString = Encoding.UTF8.GetString(stream.ToArray());
                    File.WriteAllText(filePath, jsonString);
                    res = true;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Instance.WriteToLog(EventLogEntryType.Error, string.Format("Error happened in SaveJson(). Detail:{0}", ex.Message));
            }
            return res;
        }

        public static bool SaveJson2<T>(string filePath, T data)
        {
            bool res = false;
            try
            {
                JsonConvert.SerializeObject(data);
                // Uses the runtime type rather than T, so an instance of a derived class passed as
                // its base needs no known-type declaration. A null data throws here and ends as
                // false.
                DataContractJsonSerializer json = new DataContractJsonSerializer(data.GetType());
                using (MemoryStream stream = new MemoryStream())
                {
                    json.WriteObject(stream, data);
                    string jsonString = Encoding.UTF8.GetString(stream.ToArray());
                    File.WriteAllText(filePath, jsonString);
                    res = true;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Instance.WriteToLog(EventLogEntryType.Error, string.Format("Error happened in SaveJson(). Detail:{0}", ex.Message));
            }
            return res;
        }

        /// <summary>
        /// Has the same return and logging contract as SaveJson, but the text comes from Json.NET
        /// with its default settings.
        /// </summary>
        public static bool SaveJsonByNewtonJson<T>(string filePath, T data)
        {
            bool res = false;
            try
            {
                string jsonString = JsonConvert.SerializeObject(data);
                File.WriteAllText(filePath, jsonString);
                res = true;
            }
            catch (Exception ex)
            {
                LogWriter.Instance.WriteToLog(EventLogEntryType.Error, string.Format("Error happened in SaveJson(). Detail:{0}", ex.Message));
            }
            return res;
        }

        /// <summary>
        /// setting is assigned new T() before anything else, so callers see constructor defaults
        /// when the file is missing or reading fails. It returns true only after ReadObject
        /// succeeds.
        /// </summary>
        public static bool LoadJson<T>(string filePath, out T setting) where T : new()
        {
            bool res = false;
            setting = new T();
            try
            {
                if (File.Exists(filePath))
                {
                    string jsonString = File.ReadAllText(filePath);
                    using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
                    {
                        DataContractJsonSerializer json = new DataContractJsonSerializer(typeof(T));
                        setting = (T)json.ReadObject(stream);
                        res = true;
                    }
                }

            }
            catch (Exception ex)
            {
                LogWriter.Instance.WriteToLog(EventLogEntryType.Error, string.Format("Error happened in LoadJson(). Detail:{0}", ex.Message));
            }
            return res;
        }

        /// <summary>
        /// Works like the DataContract loader but uses Json.NET. A file holding just the literal
        /// null sets setting to null and still returns true.
        /// </summary>
        public static bool LoadJsonByNewtonJson<T>(string filePath, out T setting) where T : new()
        {
            bool res = false;
            setting = new T();
            try
            {
                if (File.Exists(filePath))
                {
                    string jsonString = File.ReadAllText(filePath);
                    setting = JsonConvert.DeserializeObject<T>(jsonString);
                    res = true;
                }

            }
            catch (Exception ex)
            {
                LogWriter.Instance.WriteToLog(EventLogEntryType.Error, string.Format("Error happened in LoadJson(). Detail:{0}", ex.Message));
            }
            return res;
        }

        /// <summary>
        /// Keeps digitsCnt significant digits, counted from the integer part. decimalPos is the
        /// integer digit count without the minus sign, and a value with at least digitsCnt integer
        /// digits is rounded to a whole number. Examples with 5 digits: 12.3456 gives "12.346", 0.5
        /// gives "0.5000", and 123456.7 gives "123457".
        /// </summary>
        private static string Format(double value, int digitsCnt)
        {
            string retStr = value.ToString();
            // value.ToString() follows the current culture. When its decimal separator is not '.',
            // no '.' is found and the whole length counts as integer digits.
            int decimalPos = retStr.IndexOf(".");
            string formatStr;
            //Is integer number?
            if (decimalPos < 0)
            {
                decimalPos = retStr.Length;
            }
            if (value < 0)
            {
                decimalPos--;
            }
            if (decimalPos >= digitsCnt)
            {
                retStr = value.ToString("F0");
            }
            else
            {
                formatStr = "0.";
                // The pattern grows to digitsCnt + 1 characters, so the number of decimals is
                // digitsCnt - decimalPos. For 12.3456 with 5 digits this gives "#0.000".
                formatStr = formatStr.PadLeft(decimalPos + 1, '#');
                formatStr = formatStr.PadRight(digitsCnt + 1, '0');
                retStr = value.ToString(formatStr);
            }

            return retStr;
        }

        /// <summary>
        /// Chooses an SI prefix by magnitude and formats the scaled value. "Hz" replaces digitsCnt
        /// with 6 from 10 upward and with 5 below. Values from 0.1 up to 1000 stay unscaled, so 0.5
        /// gives "0.5000" with no prefix, 0.05 becomes "50.000" with "m", and 12345 becomes
        /// "12.345" with "k". Values below 1e-10, zero included, are formatted unscaled.
        /// </summary>
        private static void NormalFormat(double absValue, double value, int digitsCnt, string unit, out string newValue, out string preUnit)
        {
            newValue = "";
            preUnit = "";
            if (unit == "Hz")
            {
                if (absValue >= 10)
                {
                    digitsCnt = 6;
                }
                else
                {
                    digitsCnt = 5;
                }
            }
            if (absValue >= 1e12)
            {
                newValue = Format(value / 1e12, digitsCnt);
                preUnit = "T";
            }
            else if (absValue >= 1e9)
            {
                newValue = Format(value / 1e9, digitsCnt);
                preUnit = "G";
            }
            else if (absValue >= 1e6)
            {
                newValue = Format(value / 1e6, digitsCnt);
                preUnit = "M";
            }
            else if (absValue >= 1e3)
            {
                newValue = Format(value / 1e3, digitsCnt);
                preUnit = "k";
            }
            else if (absValue >= 0.1)
            {
                newValue = Format(value, digitsCnt);
            }
            else if (absValue >= 0.0001)
            {
                newValue = Format(value * 1e3, digitsCnt);
                preUnit = "m";
            }
            else if (absValue >= 0.0000001)
            {
                newValue = Format(value * 1e6, digitsCnt);
                preUnit = char.ToString((char)956);
            }
            else if (absValue >= 0.0000000001)
            {
                newValue = Format(value * 1e9, digitsCnt);
                preUnit = "n";
            }
            else
            {
                newValue = Format(value, digitsCnt);
            }
        }

        /// <summary>
        /// Returns a whole number of samples: a phase sum in radians divided by 2π, times
        /// sampleRate / w, rounded half to even by Math.Round. For wn below 1000 three arctangent
        /// terms are summed; for wn from 1000 to 6000, two. wn of 0, negative or above 6000, or any
        /// w or wn that is not positive, gives 0.
        /// </summary>
        public static int PhiBack5(int sampleRate, double w, double wn)
        {
            int size = 0;
            if (wn == 0)
            {
                size = 0;
            }
            else if (wn < 1000)
            {
                if (wn > w && w > 0)
                {
                    double phi0 = Math.Atan(w / wn);
                    // denominator is zero when w equals wn, so that case takes the fixed fraction
                    // further down instead of an arctangent.
                    double denominator = wn * wn - w * w;
                    double phi2 = Math.Atan(2 * Math.Cos(2 * Math.PI / 10) * wn * w / denominator);
                    double phi3 = Math.Atan(2 * Math.Cos(4 * Math.PI / 10) * wn * w / denominator);
                    double phi = (phi0 + phi2 + phi3) / (2 * Math.PI);
                    size = (int)Math.Round(sampleRate / w * phi);
                }
                else if (w > wn && wn > 0)
                {
                    double phi0 = Math.Atan(w / wn);
                    double denominator = wn * wn - w * w;
                    // Above wn the denominator is negative and Math.Atan returns a value between
                    // -π/2 and 0. Adding π keeps these terms rising past π/2 instead of jumping
                    // back.
                    double phi2 = Math.PI + Math.Atan(2 * Math.Cos(2 * Math.PI / 10) * wn * w / denominator);
                    double phi3 = Math.PI + Math.Atan(2 * Math.Cos(4 * Math.PI / 10) * wn * w / denominator);
                    double phi = (phi0 + phi2 + phi3) / (2 * Math.PI);
                    size = (int)Math.Round(sampleRate / w * phi);
                }
                else if (w == wn && w > 0)
                {
                    // 0.625 is the limit of the sum at w = wn: (π/4 + π/2 + π/2) / 2π. Example:
                    // sampleRate 1000 with w = wn = 50 gives 1000 / 50 * 0.625 = 12.5, which
                    // rounds to 12.
                    double M = 2.5 / 4.0;
                    size = (int)Math.Round(sampleRate / w * M);
                }
            }
            else if (wn >= 1000 && wn <= 6000)
            {
                if (wn > w && w > 0)
                {
                    double denominator = wn * wn - w * w;
                    double phi2 = Math.Atan(2 * Math.Cos(2 * Math.PI / 16) * wn * w / denominator);
                    double phi3 = Math.Atan(2 * Math.Cos(6 * Math.PI / 16) * wn * w / denominator);
                    double phi = (phi2 + phi3) / (2 * Math.PI);
                    size = (int)Math.Round(sampleRate / w * phi);
                }
                else if (w > wn && wn > 0)
                {
                    double denominator = wn * wn - w * w;
                    double phi2 = Math.PI + Math.Atan(2 * Math.Cos(2 * Math.PI / 16) * wn * w / denominator);
                    double phi3 = Math.PI + Math.Atan(2 * Math.Cos(6 * Math.PI / 16) * wn * w / denominator);
                    double phi = (phi2 + phi3) / (2 * Math.PI);
                    size = (int)Math.Round(sampleRate / w * phi);
                }
                else if (w == wn && w > 0)
                {
                    // This is again the limit of the sum at w = wn, (π/2 + π/2) / 2π, half a
                    // cycle.
                    double M = 2.0 / 4.0;
                    size = (int)Math.Round(sampleRate / w * M);
                }
            }
            return size;
        }

        /// <summary>
        /// Returns a fixed label for each listed test type and "" for any other value.
        /// </summary>
        public static string GetSpecialTestTypeName(TestTypes type)
        {
            string result = "";
            switch (type)
            {
                case TestTypes.VoltageFlick:
                    result = "电压闪变";
                    break;
                case TestTypes.VoltageSwitch:
                    result = "手动开关";
                    break;
                case TestTypes.CurrentFlick:
                    result = "虚拟闪变";
                    break;
                case TestTypes.CurrentSwitch:
                    result = "投切测试";
                    break;
                case TestTypes.HarmonicInPowerRange:
                    result = "风电谐波";
                    break;
                case TestTypes.IEC6100032:
                    result = "IEC61000-3-2(Ed5)";
                    break;
                case TestTypes.IEC61000312:
                    result = "IEC61000-3-12(Ed2)";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Gives a 24-hour date and time, or "" when dt is null.
        /// </summary>
        public static string GetDataTime(DateTime? dt)
        {
            if (dt.HasValue)
                return dt.Value.ToString("yyyy-MM-dd HH:mm:ss");
            else
                return "";
        }

        /// <summary>
        /// The folder sits under the user's local application data and is not created here.
        /// </summary>
        public static string GetAppDataFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CommonParams.settingFileSubFolder);
        }

        public static string GetReportInfoFilePath()
        {
            return Path.Combine(GetAppDataFolder(), CommonParams.reportInfoFileName);
        }

        /// <summary>
        /// 获取归档计算模块
        /// </summary>
        /// <param name="monitorSet"></param>
        /// <param name="FuncSet"></param>
        /// <returns></returns>
        public static ObservableCollection<ComboBoxDataItem> GetTestModuleItems(MonitorSetModel monitorSet,
              FunctionSettingDataModel FuncSet, List<ProjectElementSetting> elements)
        {
            // Walks the elements in order, reading ListHarmonicGroup at the same index, so that
            // list needs at least as many entries as elements. With PhaseSystem 1, Wiring 0 adds
            // "E" plus EleNo for one element, and Wiring 1 adds a Sigma entry and skips the next
            // element. With PhaseSystem 3, Wiring 2 skips one following element and Wiring 3 or 4
            // skips two. Any other PhaseSystem returns an empty collection.
            var eleResult = new ObservableCollection<ComboBoxDataItem>();

            if (monitorSet.PhaseSystem == 1)
            {
                for (int i = 0; i < elements.Count; i++)
                {
                    if (FuncSet.ListHarmonicGroup[i].IsCalcHarm)
                    {
                        if (elements[i].Wiring == 0)
                        {
                            eleResult.Add(new ComboBoxDataItem(string.Format("E{0}", elements[i].EleNo), string.Format("E{0}", elements[i].EleNo)));
                        }
                        else if (elements[i].Wiring == 1)
                        {
                            // WiringNo 1 maps to 'A', so WiringNo 2 gives the tag "SigmaB" paired
                            // with "S2".
                            string tag = string.Format("Sigma{0}", (char)(65 + elements[i].WiringNo - 1));
                            eleResult.Add(new ComboBoxDataItem(tag, string.Format("S{0}", elements[i].WiringNo)));
                            // The loop's own ++ adds one more step, so the grouped element after
                            // this one is not visited on its own.
                            i++;
                        }

                    }
                }
            }
            else if (monitorSet.PhaseSystem == 3)
            {
                for (int i = 0; i < elements.Count; i++)
                {
                    if (FuncSet.ListHarmonicGroup[i].IsCalcHarm)
                    {
                        if (elements[i].Wiring == 2)
                        {
                            string tag = string.Format("Sigma{0}", (char)(65 + elements[i].WiringNo - 1));
                            eleResult.Add(new ComboBoxDataItem(tag, string.Format("S{0}", elements[i].WiringNo)));
                            i++;
                        }
                        else if (elements[i].Wiring == 4 || elements[i].Wiring == 3)
                        {
                            string tag = string.Format("Sigma{0}", (char)(65 + elements[i].WiringNo - 1));
                            eleResult.Add(new ComboBoxDataItem(tag, string.Format("S{0}", elements[i].WiringNo)));
                            i += 2;
                        }

                    }
                }
            }
            return eleResult;
        }

        /// <summary>
        /// 获取指定计算模块的 通道列表
        /// 如：EN
        /// </summary>
        /// <param name="moduleNo"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static List<int> GetCalcElements(string moduleNo, List<ProjectElementSetting> elements)
        {
            if (string.IsNullOrEmpty(moduleNo))
            {
                moduleNo = "E1";
            }

            var noList = new List<int>();
            // The first character selects the kind and only the second character is read as the
            // number, so the name needs at least two characters with a digit second. "E3" gives
            // [3]. Any other prefix, such as "S2", gives the EleNo of each element whose WiringNo
            // is 2, in list order.
            var type = moduleNo.Substring(0, 1);
            int no = Convert.ToInt32(moduleNo.Substring(1, 1));
            if (type == "E")
            {
                noList.Add(no);
            }
            else
            {
                var eles = elements.Where(c => c.WiringNo == no);
                foreach (var ele in eles)
                {
                    noList.Add(ele.EleNo);
                }
            }


            return noList;
        }

        /// <summary>
        /// Averages the samples from startNo to endNo inclusive of the tag whose comment is eleNo +
        /// ":" + func, counting only samples read with status 0. It returns NaN when none qualify,
        /// including when endNo is below startNo.
        /// </summary>
        public static double CalcChAvg(IDataProvider provider, long startNo, long endNo, string eleNo, string func)
        {
            double value = double.NaN;
            string tagcomment = string.Format("{0}:{1}", eleNo, func);
            int tagIndex = CommonFunc.GetTagIndex(provider, tagcomment);
            List<double> values = new List<double>();
            for (long i = startNo; i <= endNo; i++)
            {
                double valueTmp = 0;
                DataStatus status = 0;
                byte validType = 0;
                provider.GetData(tagIndex, i, ref valueTmp, ref status, ref validType);
                if (status == 0)
                {
                    values.Add(valueTmp);
                }
            }
            if (values.Count > 0)
            {
                value = values.Average();
            }
            return value;
        }

        /// <summary>
        /// Scans linearly for the first tag whose comment equals tagComment in an ordinal,
        /// case-sensitive comparison, and returns -1 when none matches.
        /// </summary>
        public static int GetTagIndex(IDataProvider provider, string tagComment)
        {
            int index = -1;
            for (int i = 0; i < provider.TagNum; i++)
            {
                if (provider.Tags[i].tagComment == tagComment)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Subtracts the 1970 epoch without regard to DateTime.Kind, so the result follows whatever
        /// clock dt was taken in. The cast truncates toward zero: one day and 30.9 seconds after
        /// the epoch gives 86430.
        /// </summary>
        public static long GetUnixTime(DateTime dt)
        {
            return (long)(dt.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        }


        /// <summary>
        /// Sums 9 * 10^i, which equals 10^digit - 1, so 3 gives 999. A digit of zero or less gives
        /// double.MaxValue.
        /// </summary>
        public static double GetMaxValue(int digit)
        {
            double retVal = double.MaxValue;
            if (digit > 0)
            {
                retVal = 0;
                for (int i = 0; i < digit; i++)
                {
                    retVal += 9 * Math.Pow(10, i);
                }
            }
            return retVal;
        }

    }
}
