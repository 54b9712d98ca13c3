/*
 * Turns chip counts, clock times, win rates and user names into display strings, and derives
 * random IDs from fresh GUIDs. A static language version set through SetLanguageVersion is shared
 * by every chip-formatting call. It picks between comma grouping with K/M/B/T abbreviations (ID,
 * TL and any unlisted value) and two-digit pair grouping with K/L/Cr/B units (EN), so it should be
 * set before text is built. Abbreviated forms keep at most two truncated digits after the point.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdaVel.Public
{
    public class FormatUtility
    {
        /// <summary>
        /// Read on every dispatch call; an unlisted value takes the default ID/TL branch.
        /// </summary>
        static int s_LanguageVersion;
        public FormatUtility()
        {
        }


        public static void SetLanguageVersion(int v)
        {
            s_LanguageVersion = v;
        }

        /// <summary>
        /// Needs at least three ':'-separated parts, else returns null. The hour comes from the
        /// second part and the minute from the third; the first is ignored. A non-numeric hour
        /// makes Convert.ToInt32 throw. Hours under 10 get a leading zero and 'am'. Hours 13 to 21
        /// drop 12 and get 'pm', so 'x:14:05' becomes '02:05pm'. Hours of 22 or more keep their
        /// digits with 'pm'. The minute text is copied as given.
        /// </summary>
        public string ChangeTimeScale(string nowTime)        {
            string[] times = nowTime.Split(':');
            if (times.Length < 3)
            {
                return null;
            }
            int hour = Convert.ToInt32(times[1]);
            string minute = times[2];

            string am = "0" + hour.ToString() + ":" + minute + "am";
            if (hour >= 10)
            {
                am = hour.ToString() + ":" + minute + "am";
                if (hour > 12 && hour < 22)
                {
                    hour -= 12;
                    am = "0" + hour.ToString() + ":" + minute + "pm";
                }
                else if( hour >= 22 )
                {
                    am = hour.ToString() + ":" + minute + "pm";
                }
            }
            return am;
        }

        /// <summary>
        /// 根据不同语言获取格式化后筹码数方法
        /// </summary>
        /// <param name="userTotalChips"></param>
        /// <returns></returns>
        public static string GetFormatTotalChipsNum(ulong userTotalChips)
        {
            // The cast happens per call, so a later SetLanguageVersion changes every following
            // result.
            switch((LANGUAGE_TYPE)s_LanguageVersion)
            {
                case LANGUAGE_TYPE.ID:
                case LANGUAGE_TYPE.TL:
                    return GetFormatTotalChipsNum_ID_TL(userTotalChips);
                case LANGUAGE_TYPE.EN:
                    return GetFormatTotalChipsNum_IND(userTotalChips);
                default:
                    return GetFormatTotalChipsNum_ID_TL(userTotalChips);
            }

        }

        /// <summary>
        /// 获取格式化后的全部筹码数 ID TL 版
        /// </summary>
        /// <returns>The format total chips number.</returns>
        /// <param name="userTotalChips">userTotalChips</param>
        public static string GetFormatTotalChipsNum_ID_TL(ulong userTotalChips)
        {
            // From 999 up, the custom '###,###' pattern inserts the current culture's group
            // separator. For example, 1234567 becomes '1,234,567' under a comma-separator culture.
            if (userTotalChips < 999)
            {
                return userTotalChips.ToString();
            }
            string formatedStr = userTotalChips.ToString("###,###");
           
            return formatedStr;
        }

        /// <summary>
        /// 获取格式化后的全部筹码数 IND 版
        /// </summary>
        /// <returns>The format total chips number.</returns>
        /// <param name="userTotalChips">userTotalChips</param>
        public static string GetFormatTotalChipsNum_IND(ulong userTotalChips)
        {
            // 1000 to 99999 use ordinary thousands grouping (12345 becomes '12,345'). Values of
            // 999 or less fall through to plain digits.
            if (userTotalChips > 999 && userTotalChips <= 99999)
            {
                string formatedStr = userTotalChips.ToString("###,###");
                return formatedStr;
            }else if (userTotalChips > 99999)
            {
                // surplus counts the digits left of the last three. Its parity decides whether the
                // leading group has two digits (even) or one (odd).
                string formatedStr = string.Empty;
                string fs = userTotalChips.ToString();
                int surplus = fs.Length - 3;
                if (surplus % 2 == 0)
                {
                    // Even surplus: all digits before the last three pair up. For example, 1234567
                    // gives mid '1234', DivisionStr makes '12,34,' and the result is '12,34,567'.
                    string mid = fs.Substring(0, fs.Length - 3);
                    string lastLenThree = fs.Substring(fs.Length - 3);
                    if (mid.Length > 2 || mid.Length % 2 == 0)
                    {
                        formatedStr = DivisionStr(mid);
                    }
                    return formatedStr + lastLenThree;
                }
                else if ((surplus % 2) != 0)
                {
                    // Odd surplus: the first digit stands alone and the digits between it and the
                    // last three are paired. 12345678 gives en '2345', then '23,45,', then
                    // '1,23,45,678'; 123456 gives '1,23,456'.
                    string en = fs.Substring(1, fs.Length - 4);
                    string lastLenThree = fs.Substring(fs.Length - 3);
                    if(en.Length > 2 || en.Length % 2 == 0)
                    {
                        formatedStr = DivisionStr(en);
                    }
                    else
                    {
                        formatedStr = en + ",";
                    }
                    return fs[0] + "," + formatedStr + lastLenThree;
                }
            }

            return userTotalChips.ToString();
        }

        /// <summary>
        /// Cuts the string into consecutive two-character pieces, each followed by a comma, so
        /// '1234' becomes '12,34,'. The trailing comma joins it to the last three digits. The
        /// length is halved with integer division, and both callers pass even lengths.
        /// </summary>
        private static string DivisionStr(string str)
        {
            string formatedStr = string.Empty;
            string[] Arrstr = new string[str.Length / 2];
            for (int i = 0; i < str.Length / 2; i++)
            {
                Arrstr[i] = str.Substring(i * 2, 2);
            }
            for (int j = 0; j < Arrstr.Length; j++)
            {
                Arrstr[j] = Arrstr[j] + ",";
                formatedStr += Arrstr[j];
            }
            return formatedStr;
        }

        /// <summary>
        /// 根据不同语言获取格式化后筹码数方法
        /// billionChips 默认为2位小数
        /// RupiahsOmitNum 默认2位小数
        /// </summary>
        /// <param name="userTotalChips"></param>
        /// <param name="isNeedComma">是否需要点缀 “,”</param>
        /// <param name="afterPointLen">保留小数位数</param>
        /// <returns></returns>
        public static string GetFormatOmitChipsNum(ulong userTotalChips, bool isNeedComma = true ,int afterPointLen = 2)
        {
            // isNeedComma and afterPointLen reach only the EN branch.
            switch ((LANGUAGE_TYPE)s_LanguageVersion)
            {
                case LANGUAGE_TYPE.ID:
                case LANGUAGE_TYPE.TL:
                    return GetFormatOmitChipsNum_ID_TL(userTotalChips);
                case LANGUAGE_TYPE.EN:
                    return GetFormatOmitChipsNum_IND(userTotalChips, isNeedComma, afterPointLen);
                default:
                    return GetFormatOmitChipsNum_ID_TL(userTotalChips);
            }
        }        

        /// <summary>
        /// 获取格式化后的简略筹码数 ID TL 版
        /// </summary>
        /// <returns>The format omit chips number.</returns>
        /// <param name="userTotalChips">userTotalChips</param>
        public static string GetFormatOmitChipsNum_ID_TL(ulong userTotalChips)
        {
            // Works on the grouped text rather than the number. The group count picks the unit and
            // the second group supplies the decimals, so the result depends on the culture
            // producing ',' as separator.
            StringBuilder result = new StringBuilder();

            string formatedStr = GetFormatTotalChipsNum_ID_TL(userTotalChips);
            string[] splitedStr = formatedStr.Split(',');

            // Fewer than two groups means no separator was produced, as for values below 1000, so
            // plain digits are returned.
            if (splitedStr.Length < 2)
            {
                return userTotalChips.ToString();
            }
            //先操作小数点后面部分 只显示前两位
            string afterPointNum = splitedStr[1];
            // Zeros are stripped before truncating: 1,500 yields '5' and prints '1.5K', while
            // 2,000,000 yields an empty string and prints '2M' with no point.
            RemoveZeroInTheEnd(ref afterPointNum);

            // Two groups map to K, three to M, four to B and five to T; six or seven groups print
            // the fixed '999.99T'. For example, 1,234,567 gives '1.23M'. Extra digits are cut, not
            // rounded, so 1,239,000 also gives '1.23M'.
            switch (splitedStr.Length)
            {
                //单位 个
                case 1:
                    result.Append(formatedStr);
                    break;
                //单位 千
                case 2:
                    result.Append(splitedStr[0]);
                    if (afterPointNum.Length > 0)
                    {
                        result.Append(".");
                        if (afterPointNum.Length > 2)
                        {
                            result.Append(afterPointNum.Substring(0, 2));
                        }
                        else
                        {
                            result.Append(afterPointNum);
                        }
                    }                                    
                    result.Append(ChipUnit.K.ToString());
                    break;
                //单位 百万
                case 3:
                    result.Append(splitedStr[0]);
                    if (afterPointNum.Length > 0)
                    {
                        result.Append(".");
                        if (afterPointNum.Length > 2)
                        {
                            result.Append(afterPointNum.Substring(0, 2));
                        }
                        else
                        {
                            result.Append(afterPointNum);
                        }
                    }
                    result.Append(ChipUnit.M.ToString());
                    break;
                //单位 十亿
                case 4:
                    result.Append(splitedStr[0]);
                    if (afterPointNum.Length > 0)
                    {
                        result.Append(".");
                        if (afterPointNum.Length > 2)
                        {
                            result.Append(afterPointNum.Substring(0, 2));
                        }
                        else
                        {
                            result.Append(afterPointNum);
                        }
                    }

                    result.Append(ChipUnit.B.ToString());
                    break;
                //单位 万亿以上
                case 5:
                    result.Append(splitedStr[0]);
                    if (afterPointNum.Length > 0)
                    {
                        result.Append(".");
                        if (afterPointNum.Length > 2)
                        {
                            result.Append(afterPointNum.Substring(0, 2));
                        }
                        else
                        {
                            result.Append(afterPointNum);
                        }
                    }
                    result.Append(ChipUnit.T.ToString());
                    break;
                default:
                    result.Append("999.99T");
                    break;
            }
            return result.ToString();
        }

        /// <summary>
        /// 获取格式化后的简略筹码数 IND 版
        /// </summary>
        /// <returns>The format omit chips number.</returns>
        /// <param name="userTotalChips">userTotalChips</param>
        public static string GetFormatOmitChipsNum_IND(ulong userTotalChips, bool isNeedComma = true ,int afterPointLen = 2)
        {
            // Zero returns early because the custom '###,###' pattern prints nothing for zero.
            if (userTotalChips == 0)
            {
                return "0";
            }

            #region 小于1W  K
            // Below 10000 no unit is added. With isNeedComma the culture separator is inserted
            // (9876 becomes '9,876'); otherwise the digits stay plain.
            if (userTotalChips < 10000)
            {
                if (isNeedComma)
                {
                    return userTotalChips.ToString("###,###");
                }
            
                return userTotalChips.ToString();
            }
            #endregion
            string bigNumStr = userTotalChips.ToString();
            int numLength = bigNumStr.Length;
            string integerPart = string.Empty;
            string mod = string.Empty;
            string unit = string.Empty;
            int maxLength = -1;

            #region 5位数~8位数  K
            // The digit count picks the divisor and unit: 5 digits divide by 1000 (K), 6–7 by
            // 100000 (L), 8–9 by 10000000 (Cr), and 10 or more by 1000000000 (B). maxLength is the
            // divisor's zero count, the full width of the remainder with leading zeros.
            switch (numLength)
            {
                case 5:
                    {
                        ulong _mod = userTotalChips % 1000;
                        mod = _mod.ToString();
                        ulong integerNum = userTotalChips / 1000;
                        integerPart = integerNum.ToString();

                        unit = "K";
                        maxLength = 3;
                        break;
                    }
                case 6:
                case 7:
                    {
                        // Example: 1234567 gives integer 12 and remainder 34567, so '12.34L'.
                        // 100000 gives remainder 0, so just '1L'.
                        ulong _mod = userTotalChips % 100000;
                        mod = _mod.ToString();
                        ulong integerNum = userTotalChips / 100000;
                        integerPart = integerNum.ToString();

                        unit = "L";
                        maxLength = 5;
                        break;
                    }
                case 8:
                case 9:
                    {
                        ulong _mod = userTotalChips % 10000000;
                        mod = _mod.ToString();
                        ulong integerNum = userTotalChips / 10000000;
                        integerPart = integerNum.ToString();

                        unit = "Cr";
                        maxLength = 7;
                        break;
                    }
                default:
                    {
                        mod = (userTotalChips % 1000000000).ToString();
                        integerPart = (userTotalChips / 1000000000).ToString();
                        unit = "B";
                        maxLength = 9;
                        break;
                    }
            }
            string res = _getOmitChipNumStr(integerPart, mod, unit, maxLength, afterPointLen);
            #endregion

            return res;
        }

        /// <summary>
        /// 获取筹码数字 显示字符串
        /// 比如：originalForm :  23 231 532       modLength : 3
        /// 结果： 23.23M
        /// </summary>
        /// <param name="integerPart">整数部分</param>
        /// <param name="mod">余数部分</param>
        /// <param name="unit">单位</param>
        /// <param name="modMaxLength">保留不超过modMaxLength位有效数（小数点后面）</param>
        /// <param name="afterPointLen">保留小数点位数</param>
        /// <returns></returns>
        private static string _getOmitChipNumStr(string integerPart, string mod, string unit, int modMaxLength, int afterPointLen)
        {
            // Counts how many leading zeros ToString dropped from the remainder. At full width its
            // first two digits become the decimals (12345 gives '12.34K'). One digit short means
            // one dropped zero, so '.0' plus the first digit is shown (12045 gives '12.04K'). Two
            // or more short leaves only integer and unit (12005 gives '12K').
            string res = string.Empty;

            if (mod.Length == modMaxLength)
            {
                res = string.Format("{0}.{1}{2}{3}", integerPart, mod[0], mod[1], unit);
            }
            else if (mod.Length == modMaxLength - 1)
            {
                res = string.Format("{0}.0{1}{2}", integerPart, mod[0], unit);
            }
            else
            {
                res = string.Format("{0}{1}", integerPart, unit);
            }
            
            return res;
        }

        /// <summary>
        /// ToString on these members yields their names, appended as unit suffixes.
        /// </summary>
        public enum ChipUnit
        {
            K,
            M,
            B,
            T
        }

        /// <summary>
        /// 获取胜率
        /// 胜率 1
        /// </summary>
        /// <returns>The win rate string.</returns>
        /// <param name="rate">Win rate between 0 and 1.</param>
        public static string GetWinRate(float rate, int digit)
        {
            // Rates outside 0 to 1 are logged and give null. The exact ends return fixed text
            // before the slicing below.
            if (rate < 0 || rate > 1f)
            {
                Gaple.TFDebugLog.Error("the WinRate must be between 0 to 1");
                return null;
            }

            if (rate == 1f)
            {
                return "100%";
            }

            if (rate == 0)
            {
                return "0%";
            }


            // 'p' multiplies by 100 and uses the culture's percent pattern with two decimals, e.g.
            // 0.4567 becomes '45.67 %' under the invariant culture. The slicing assumes digits
            // first with the point at index 1 or 2.
            string rateStr = rate.ToString("p");

            string afterPointNum;

            // Two integer digits: afterPointNum gets the point and first decimal ('.6') and
            // rateStr keeps '45', so one decimal survives.
            if (rate > 0.1)
            {
                afterPointNum = rateStr.Substring(2, 2);
                rateStr = rateStr.Substring(0, 2);
            }
            else
            {
                // One integer digit: 0.0567 gives '5' and '.6', and 0.005 gives '0' and '.5'.
                afterPointNum = rateStr.Substring(1, 2);
                rateStr = rateStr.Substring(0, 1);
            }

            RemoveZeroInTheEnd(ref afterPointNum);

            StringBuilder result = new StringBuilder(rateStr);


            // A lone '.' left after trimming means the decimal was zero, so 0.45 ('.0' becomes
            // '.') prints '45%'.
            if (afterPointNum == ".")
            {
                result.Append("%");
                return result.ToString();
            }
            else
            {
                result.Append(afterPointNum);
                result.Append("%");
            }

            return result.ToString();
        }

        /// <summary>
        /// Drops one trailing '0' per recursive call until the string is empty or ends in another
        /// character. '2300' becomes '23' and '000' becomes empty; ref returns the trimmed text.
        /// </summary>
        private static void RemoveZeroInTheEnd(ref string theString)
        {
            if (theString.Length <= 0)
            {
                return;
            }
            if (theString.LastIndexOf("0") != (theString.Length - 1))
            {
                return;
            }
            else
            {
                theString = theString.Remove(theString.Length - 1);
                RemoveZeroInTheEnd(ref theString);
            }
        }

        public static string GetOmitedName(string userName)
        {
            // Names of 8 or more characters are cut to their first 8 plus '...', so a 10-character
            // name becomes 11 characters long.
            if (userName.Length < 8)
            {
                return userName;
            }

            StringBuilder result = new StringBuilder(userName.Substring(0, 8));
            result.Append("...");

            return result.ToString();
        }

        public static string GetMinuteSecondString(int timeInSeconds)
        {
            // The modulo 3600 discards whole hours, so 3725 seconds gives '02:05'.
            int minute = (timeInSeconds % 3600) / 60;
            int second = timeInSeconds % 60;
            string timeFormat = minute.ToString().PadLeft(2, '0') + ":" + second.ToString().PadLeft(2, '0');

            return timeFormat;
        }

        public static string GetHourMinuteSecondString(int timeInSeconds)
        {
            // The modulo 43200 wraps hours every 12: 3725 gives '01:02:05' and 46800 gives
            // '01:00:00'.
            int hour = (timeInSeconds % 43200) / 3600;
            int minute = (timeInSeconds % 3600) / 60;
            int second = timeInSeconds % 60;
            string timeFormat = hour.ToString().PadLeft(2, '0') + ":"
                + minute.ToString().PadLeft(2, '0') + ":"
                + second.ToString().PadLeft(2, '0');

            return timeFormat;
        }
    }

    public class CSGuid
    {
        public CSGuid()
        {
        }
        /// <summary>
        /// Returns the default hyphenated 36-character GUID text.
        /// </summary>
        private static string GetGuid()
        {
            Guid guid;
            guid = new Guid();
            guid = Guid.NewGuid();
            return guid.ToString();
        }

        /// <summary>
        /// generate a New guid and convert it to a 16 bytes string
        /// </summary>
        /// <returns></returns>
        public static string GuidTo16String()
        {
            // Adding 1 to each of the 16 GUID bytes keeps every factor non-zero; the long product
            // wraps in the default unchecked context. Subtracting the local tick count and
            // formatting with 'x' yields at most 16 lowercase hex digits. A negative result prints
            // in two's-complement form.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
            { 
                i *= ((int)(b) + 1);                
            }
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 获取一个随机的唯一的long类型ID，主要用于服务端牌局ID
        /// </summary>
        /// <returns></returns>
        public static long GuidToLongID()
        {
            // Reads the first 8 of the GUID's 16 bytes as an Int64 in machine byte order, so the
            // value can be negative.
            byte[] buffer = Guid.NewGuid().ToByteArray();
            return BitConverter.ToInt64(buffer, 0);
        }
    }
}
