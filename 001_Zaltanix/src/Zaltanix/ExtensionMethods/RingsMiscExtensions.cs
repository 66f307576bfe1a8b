/*
 * Extension helpers for formatting numbers, money-like resource counts and countdown times as
 * display strings, plus a list shuffle, null-tolerant array membership checks and Android
 * device-language detection. The time formatters read a TimeSpan's day, hour, minute and second
 * components through GetTimeLapsed and name them through GetUnitName, with TIME_UNIT's numeric
 * order tying the loop, the name arrays and the unit ranges together. The language helpers call
 * into Java's Locale class through Unity's Android bridge and map the result to SystemLanguage and
 * LanguageCode values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Globalization;

namespace Zaltanix.ExtensionMethods
{
    public static class RingsMiscExtensions
    {
        /// <summary>
        /// Member order is load-bearing: values run from largest unit (0) to smallest (3), ToUnits
        /// loops over them in that order, and the same indexes pick entries from timeUnitShortNames
        /// and timeUnitLongNameKeys. MAX_TIME_UNIT is the count of real units, not a unit itself.
        /// </summary>
        public enum TIME_UNIT
        {
            DAY = 0,
            HOUR,
            MINUTE,
            SECOND,
            MAX_TIME_UNIT
        }

        #region Numerical Extensions

        public static string ToDotSeparated(this int _value)
        {
            // "N0" gives group separators and no decimals, and the separator character comes from
            // the current culture.
            return ToDotSeparated(_value, "N0");
        }

        public static string ToDotSeparated(this int _value, string _format)
        {
            string retVal = _value.ToString(_format, CultureInfo.CurrentCulture);
            return retVal;
        }

        public static string ToSpaceSeparated(this int _value)
        {
            return ToSpaceSeparated(_value, "#,0");
        }

        public static string ToSpaceSeparated(this int _value, string _format)
        {
            // Clone culture info and change group separator to space.
            var numberFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            numberFormat.NumberGroupSeparator = " ";

            string retVal = _value.ToString(_format, numberFormat);
            return retVal;
        }

        public static string ToDotSeparated(this float _value)
        {
            // Always two decimals; both separators follow the current culture.
            string retVal = _value.ToString("N2", CultureInfo.CurrentCulture);
            return retVal;
        }

        public static string ToSpaceSeparated(this float _value)
        {
            // Clone culture info and change group separator to space.
            var numberFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            numberFormat.NumberGroupSeparator = " ";

            // Example: 1234.5 becomes "1 234.50", with the invariant "." as decimal separator.
            string retVal = _value.ToString("#,0.00", numberFormat);
            return retVal;
        }

        public static string ToResource(this int _valueResource)
        {

            // Values below 1000, including every negative value, are returned as plain integers.
            // The divided values use "0.##" with the current culture, so 1500000 gives "1.5M",
            // 1234567 gives "1.23M" and 2500 gives "2.5K" where the culture uses "." for decimals.
            int value = _valueResource;
            string str = value.ToString();
            // Sample: 1000000 = 1M
            if (value >= 1000000)
            {
                str = ((float)value / 1000000).ToString("0.##") + "M";
            }
            // Sample: 1000 = 1K
            else if (value >= 1000)
            {
                str = ((float)value / 1000).ToString("0.##") + "K";
            }
            return str;

        }
        #endregion


        #region TimeSpan Extensions

        /// <summary>
        /// Rounds a span up to the next whole multiple of the reference interval. Example: 90
        /// seconds against one minute leaves a remainder of 30 seconds, so 30 seconds are added to
        /// give 2 minutes; an exact multiple is returned unchanged.
        /// </summary>
        private static TimeSpan Ceiling(TimeSpan _span, TimeSpan _referenceInterval)
        {
            long halfTicks = _span.Ticks % _referenceInterval.Ticks;

            return (halfTicks == 0) ? _span : _span.Add(new TimeSpan(_referenceInterval.Ticks - halfTicks));
        }
        /// <summary>
        /// Builds text such as "1d 5m" from the span's components, largest unit first. Because a
        /// lower enum value is a larger unit, the highest-unit index is the smaller number, and a
        /// unit is inside the allowed range when highest &lt;= i &lt;= lowest. _maxTimeUnits below
        /// zero means no limit.
        /// </summary>
        public static string ToUnits(this TimeSpan _timeLeft, int _maxTimeUnits = -1, TIME_UNIT _lowestTimeUnit = TIME_UNIT.SECOND, TIME_UNIT _highestTimeUnit = TIME_UNIT.DAY, bool isShortName = true)
        {

            int timeUnitsAdded = 0;
            string timeString = string.Empty;
            TimeSpan referenceTimeSpan = new TimeSpan();

            int lowestTimeUnit = (int)_lowestTimeUnit;
            int highestTimeUnit = (int)_highestTimeUnit;
            int max_time_unit = (int)TIME_UNIT.MAX_TIME_UNIT;


            for (int i = 0; i < max_time_unit; i++)
            {
                TIME_UNIT currentTimeUnit = (TIME_UNIT)i;

                int timeLapsed = GetTimeLapsed(_timeLeft, currentTimeUnit);
                // Negative spans have negative components; clamping them to zero means they print
                // like an empty span.
                timeLapsed = Math.Max(timeLapsed, 0);
                bool anyTimeUnitWithValueAlready = timeUnitsAdded > 0;
                bool allowedByMaxUnits = (_maxTimeUnits < 0 || timeUnitsAdded < _maxTimeUnits);

                // A unit is written when it is non-zero, in range and under the unit limit, or
                // when it is the lowest unit and nothing has been written yet. The second case
                // ignores the range and the limit, so an empty span gives "0s". Example with max 2
                // on 1 day 0 hours 5 minutes 3 seconds: days are written, hours are skipped as
                // zero, minutes fill the limit, and seconds are dropped, giving "1d 5m".
                if (
                    (timeLapsed > 0 && lowestTimeUnit >= i && highestTimeUnit <= i && allowedByMaxUnits)
                    ||
                    (lowestTimeUnit == i && !anyTimeUnitWithValueAlready)
                )
                {
                    timeString = timeString + timeLapsed + GetUnitName(timeLapsed, currentTimeUnit, isShortName) + " ";
                    timeUnitsAdded++;
                    referenceTimeSpan = GetReferenceTimeInterval(currentTimeUnit);

                }
            }

            // Add the remaining time unit if we haven't reached the max number of time units to show
            if (timeUnitsAdded < _maxTimeUnits)
            {
                referenceTimeSpan = GetReferenceTimeInterval(_lowestTimeUnit);
            }
            // Every appended piece ends in a space. When the lowest unit is DAY through SECOND,
            // the fallback clause guarantees at least one piece, so there is always a trailing
            // space to strip.
            timeString = timeString.Remove(timeString.Length - 1); // Remove Last Space
            return timeString;
        }

        static string[] timeUnitShortNames = new string[] { "d", "h", "m", "s" };

        /// <summary>
        /// Keys are singular; GetUnitName appends "S" for the plural form.
        /// </summary>
        static string[] timeUnitLongNameKeys = new string[] { "CM_DAY", "CM_HOUR", "CM_MINUTE", "CM_SECOND" };

        private static string GetUnitName(int timeLapsed, TIME_UNIT _timeUnit, bool isShortName)
        {
            int currentTimeUnit = (int)_timeUnit;
            string unitName;
            if (isShortName)
            {
                // Short names are glued to the number ("5m"); long names get a leading space
                // instead ("5 " plus the localized word).
                unitName = timeUnitShortNames[currentTimeUnit];
            }
            else
            {
                string nameKey = timeUnitLongNameKeys[currentTimeUnit];
                // Any count other than exactly 1, zero included, uses the plural key, so 0 seconds
                // asks for "CM_SECONDS".
                if(timeLapsed != 1)
                {
                    nameKey += "S";
                }
                unitName = " " + Language.Get(nameKey, "COMMON");
            }

            return unitName;

        }

        /// <summary>
        /// Formats only the minutes and seconds components as "m:ss", so hours and days are not
        /// shown. Example: 1 hour 5 minutes 7 seconds gives "5:07", and 65 seconds gives "1:05". A
        /// zero or negative component falls back to "0" minutes or "00" seconds.
        /// </summary>
        public static string ToCronometer(this TimeSpan _timeLeft) {
            int timeUnitsAdded = 0;
            string timeString = string.Empty;
            if (_timeLeft.Minutes > 0)
            {
                timeString = timeString + _timeLeft.Minutes+":";
                timeUnitsAdded++;
            }
            else {
                timeString += "0:";
                timeUnitsAdded++;
            }

            if (_timeLeft.Seconds > 0)
            {
                timeString += _timeLeft.Seconds.ToString("00");
                timeUnitsAdded++;
            }
            else {
                timeString += "00";
                timeUnitsAdded++;
            }

            return timeString;
        }

        /// <summary>
        /// Fisher-Yates shuffle in place. Unity's integer Random.Range excludes its maximum, so k
        /// falls in 0..n and each position can keep its own element. Lists with 0 or 1 items are
        /// left unchanged.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = UnityEngine.Random.Range(0, n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// A null array returns false instead of throwing. String == compares ordinally, and a null
        /// nr matches a null entry.
        /// </summary>
        public static bool Contains(this string[] target, string nr)
        {
            if (target == null)
            {
                return false;
            }

            for (int i = 0; i < target.Length; i++)
            {
                if (target[i] == nr)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool Contains(this int[] target, int nr)
        {
            if (target == null)
            {
                return false;
            }

            for (int i = 0; i < target.Length; i++)
            {
                if (target[i] == nr)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads components, not totals: a 26-hour span gives 1 for DAY and 2 for HOUR.
        /// MAX_TIME_UNIT and any other value give 0.
        /// </summary>
        private static int GetTimeLapsed(TimeSpan _timeSpan, TIME_UNIT _timeUnit) 
        {
            int timeLapsed;
            switch (_timeUnit)
            {
                case TIME_UNIT.DAY:
                    timeLapsed = _timeSpan.Days;
                    break;
                case TIME_UNIT.HOUR:
                    timeLapsed = _timeSpan.Hours;
                    break;
                case TIME_UNIT.MINUTE:
                    timeLapsed = _timeSpan.Minutes;
                    break;
                case TIME_UNIT.SECOND:
                    timeLapsed = _timeSpan.Seconds;
                    break;
                default:
                    timeLapsed = 0;
                    break;

            }
            return timeLapsed;
        }

        /// <summary>
        /// One unit of the given size; anything outside the four units yields a zero span.
        /// </summary>
        private static TimeSpan GetReferenceTimeInterval(TIME_UNIT _timeUnit)
        {
            TimeSpan referenceTimeSpan;
            switch (_timeUnit)
            {
                case TIME_UNIT.DAY:
                    referenceTimeSpan = new TimeSpan(1, 0, 0, 0);
                    break;
                case TIME_UNIT.HOUR:
                    referenceTimeSpan = new TimeSpan(0, 1, 0, 0);
                    break;
                case TIME_UNIT.MINUTE:
                    referenceTimeSpan = new TimeSpan(0, 0, 1, 0);
                    break;
                case TIME_UNIT.SECOND:
                    referenceTimeSpan = new TimeSpan(0, 0, 0, 1);
                    break;
                default:
                    referenceTimeSpan = new TimeSpan(0, 0, 0, 0);
                    break;

            }

            return referenceTimeSpan;
        }

        /// <summary>
        /// Asks Java for the default locale's language name rendered in US English so that it can
        /// match SystemLanguage member names. Only the enum parse is inside the try, so a Java-side
        /// failure is not caught here.
        /// </summary>
        public static SystemLanguage GetDeviceLanguage()
        {
            SystemLanguage language;
            AndroidJavaClass localeClass = new AndroidJavaClass("java/util/Locale");
            AndroidJavaObject defaultLocale = localeClass.CallStatic<AndroidJavaObject>("getDefault");
            AndroidJavaObject usLocale = localeClass.GetStatic<AndroidJavaObject>("US");
            String systemLanguage = defaultLocale.Call<String>("getDisplayLanguage", usLocale);
            Debug.Log("ANDROID DETECTADO IDIOMA " + systemLanguage);


            try
            {
                // Enum.Parse is case-sensitive and needs an exact member name; a name with no
                // matching member throws and falls back to English.
                language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), systemLanguage);

            }
            catch
            {
                Debug.Log("NO SE PUEDE TRASLADAR EL IDIOMA A LOS CODIGOS DE UNITY");
                language = SystemLanguage.English;
            }

            return language;
        }


        /// <summary>
        /// Basque and Catalan devices are grouped with Spanish. Every language without its own case
        /// goes to the default branch, which reads the raw locale string instead.
        /// </summary>
        public static LanguageCode GetLanguageCode(SystemLanguage language) {

            LanguageCode language_code = LanguageCode.ENGLISH_US;
            switch (language) {

                case SystemLanguage.Basque:
                case SystemLanguage.Catalan:
                case SystemLanguage.Spanish:
                    language_code = LanguageCode.SPANISH;
                    break; 
                case SystemLanguage.German:
                    language_code = LanguageCode.GERMAN;
                    break;
                case SystemLanguage.Portuguese:
                    language_code = LanguageCode.PORTUGUESE;
                    break;
                case SystemLanguage.Russian:
                    language_code = LanguageCode.RUSSIAN;
                    break;
                case SystemLanguage.Italian:
                    language_code = LanguageCode.ITALIAN;
                    break;
                case SystemLanguage.French:
                    language_code = LanguageCode.FRENCH;
                    break;
                default:
                    string languageStr = string.Empty;
                    try
                    {
                        var locale_class = new AndroidJavaClass("java/util/Locale");
                        // Locale.toString gives a code such as "zh_CN"; it is lowercased below
                        // before matching.
                        var default_locale = locale_class.CallStatic<AndroidJavaObject>("getDefault").Call<string>("toString");
                        var systemLanguage = default_locale;
                        languageStr = systemLanguage;
                        Debug.Log("LocaleCode " + languageStr);
                    }
                    catch
                    {
                        Debug.Log("LocaleCode Error");
                    }
                    // If the Java call failed, the string is still empty, matches nothing and
                    // falls through to English US.
                    languageStr = languageStr.ToLower();
                    // Plain substring checks: "zh_cn" selects simplified Chinese, while "zh_tw" or
                    // a bare "zh" selects CHINESE.
                    if (languageStr.Contains("zh"))
                    {
                        if (languageStr.Contains("cn"))
                        {
                            language_code = LanguageCode.CHINESE_SIMPLIFIED;
                        }
                        else {
                            language_code = LanguageCode.CHINESE;
                        }

                    }
                    else {
                        language_code = LanguageCode.ENGLISH_US; //Default language English US
                    }

                    break;
                
                }

            return language_code;

        }
        #endregion


    }
}
