/*
 * Keeps up to five authorization expiration slots, numbered 0 to 4, in the shared
 * AuthorizationExpirationConfig.Entity. Each slot holds a current date T, an original date T_Old
 * and an authorized flag, and a date whose day equals DateTime.MaxValue marks the slot as empty.
 * Every write goes through a switch on the slot number and then persists the whole config with
 * MfrConfigManager.SetAuthorizationExpirationConfig. Read-only properties compare the slots with
 * DateTime.Today to decide whether to prompt, whether a password is needed and which date to show.
 * A system date change shifts only the current dates, so T_Old keeps the day first set, and
 * GetIDCode hashes the slot counts and the latest reached original date into an ID code that
 * GetAuthorizationCode turns into the expected answer.
 */
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVOTRA.BLL.AuthoriaztionManager
{
    public class AuthorizationExpirationManager
    {
        /// <summary>
        /// Static, so every caller of Entity locks the same object while the single instance is
        /// created.
        /// </summary>
        private static object locker = new object(); //创建锁对象

        private static AuthorizationExpirationManager _Entity = null;
        public static AuthorizationExpirationManager Entity
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each building an
                // instance.
                if (_Entity == null)
                {
                    lock (locker)
                    {
                        if (_Entity == null)
                        {
                            _Entity = new AuthorizationExpirationManager();
                        }
                    }
                }
                return _Entity;  //单一实例
            }
        }

        /// <summary>
        /// 是否启用功能
        /// </summary>
        public bool Enable
        {
            get
            {
                return AuthorizationExpirationConfig.Entity.Enable;
            }
            set
            {
                // Changing the flag persists the whole config object, not just this field.
                AuthorizationExpirationConfig.Entity.Enable = value;
                MfrConfigManager.SetAuthorizationExpirationConfig(AuthorizationExpirationConfig.Entity);
            }
        }
        /// <summary>
        /// Filled once with the five current dates at construction; the loops here read only its
        /// Count, 5, as a bound, and nothing here refreshes the stored dates.
        /// </summary>
        public List<DateTime> dtList = new List<DateTime>();
        private AuthorizationExpirationManager()
        {
            dtList.Clear();
            dtList.Add(AuthorizationExpirationConfig.Entity.T0);
            dtList.Add(AuthorizationExpirationConfig.Entity.T1);
            dtList.Add(AuthorizationExpirationConfig.Entity.T2);
            dtList.Add(AuthorizationExpirationConfig.Entity.T3);
            dtList.Add(AuthorizationExpirationConfig.Entity.T4);
        }
        ~AuthorizationExpirationManager()
        {
        }
        /// <summary>
        /// 时期改变响应
        /// </summary>
        /// <param name="info"></param>
        public void OnDateTimeSettingChanged_Handler(NngSystemDateChange info)
        {
            // Both dates are cut to midnight before subtracting, so the shift is in whole calendar
            // days whatever the time of day; moving the clock three days forward gives Days = 3,
            // backward gives -3.
            TimeSpan result = new DateTime(info.NewSystemDate.Year, info.NewSystemDate.Month, info.NewSystemDate.Day) - new DateTime(info.OldSystemDate.Year, info.OldSystemDate.Month, info.OldSystemDate.Day); //计算天数差
            for (int i = 0; i < dtList.Count(); i++)
            {
                // Empty slots are skipped, so they stay at MaxValue and remain recognisable as
                // empty; AddDays on a MaxValue date would throw ArgumentOutOfRangeException for a
                // forward shift.
                if (!IsInvalidDateTime(GetDateByNumber(i)))
                {
                    // Only T moves; T_Old keeps the day originally set, which Max_Reach,
                    // TotalCount and AuthorizeCount read.
                    SetDateAdd(i, result.Days);//将所有的时间点向后或者向前移动
                }
            }
        }
        /// <summary>
        /// Any number outside 0 to 4 falls to the default case and reads as MaxValue, the same as
        /// an empty slot.
        /// </summary>
        public DateTime GetDateByNumber(int number)
        {
            DateTime result = DateTime.MaxValue;
            switch (number)
            {
                case 0:
                    result = AuthorizationExpirationConfig.Entity.T0;
                    break;
                case 1:
                    result = AuthorizationExpirationConfig.Entity.T1;
                    break;
                case 2:
                    result = AuthorizationExpirationConfig.Entity.T2;
                    break;
                case 3:
                    result = AuthorizationExpirationConfig.Entity.T3;
                    break;
                case 4:
                    result = AuthorizationExpirationConfig.Entity.T4;
                    break;
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// Returns the day a slot was originally set to; as in GetDateByNumber, unknown numbers
        /// give MaxValue.
        /// </summary>
        public DateTime GetOldDateByNumber(int number)
        {
            DateTime result = DateTime.MaxValue;
            switch (number)
            {
                case 0:
                    result = AuthorizationExpirationConfig.Entity.T0_Old;
                    break;
                case 1:
                    result = AuthorizationExpirationConfig.Entity.T1_Old;
                    break;
                case 2:
                    result = AuthorizationExpirationConfig.Entity.T2_Old;
                    break;
                case 3:
                    result = AuthorizationExpirationConfig.Entity.T3_Old;
                    break;
                case 4:
                    result = AuthorizationExpirationConfig.Entity.T4_Old;
                    break;
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// Writes the current date, original date and flag together, so setting a date also clears
        /// authorization unless isAuthorized is passed; an unknown number changes nothing but still
        /// persists the config.
        /// </summary>
        public void SetDateByNumber(int number, DateTime date, bool isAuthorized = false)
        {
            switch (number)
            {
                case 0:
                    AuthorizationExpirationConfig.Entity.T0 = date;
                    AuthorizationExpirationConfig.Entity.T0_Old = date;
                    AuthorizationExpirationConfig.Entity.IsAuthorized_T0 = isAuthorized;
                    break;
                case 1:
                    AuthorizationExpirationConfig.Entity.T1 = date;
                    AuthorizationExpirationConfig.Entity.T1_Old = date;
                    AuthorizationExpirationConfig.Entity.IsAuthorized_T1 = isAuthorized;
                    break;
                case 2:
                    AuthorizationExpirationConfig.Entity.T2 = date;
                    AuthorizationExpirationConfig.Entity.T2_Old = date;
                    AuthorizationExpirationConfig.Entity.IsAuthorized_T2 = isAuthorized;
                    break;
                case 3:
                    AuthorizationExpirationConfig.Entity.T3 = date;
                    AuthorizationExpirationConfig.Entity.T3_Old = date;
                    AuthorizationExpirationConfig.Entity.IsAuthorized_T3 = isAuthorized;
                    break;
                case 4:
                    AuthorizationExpirationConfig.Entity.T4 = date;
                    AuthorizationExpirationConfig.Entity.T4_Old = date;
                    AuthorizationExpirationConfig.Entity.IsAuthorized_T4 = isAuthorized;
                    break;
                default:
                    break;
            }
            MfrConfigManager.SetAuthorizationExpirationConfig(AuthorizationExpirationConfig.Entity);
        }
        /// <summary>
        /// Shifts only the current date by add days and persists; T_Old and the flag are left as
        /// they are.
        /// </summary>
        public void SetDateAdd(int number, int add)
        {
            switch (number)
            {
                case 0:
                    AuthorizationExpirationConfig.Entity.T0 = AuthorizationExpirationConfig.Entity.T0.AddDays(add);
                    break;
                case 1:
                    AuthorizationExpirationConfig.Entity.T1 = AuthorizationExpirationConfig.Entity.T1.AddDays(add);
                    break;
                case 2:
                    AuthorizationExpirationConfig.Entity.T2 = AuthorizationExpirationConfig.Entity.T2.AddDays(add);
                    break;
                case 3:
                    AuthorizationExpirationConfig.Entity.T3 = AuthorizationExpirationConfig.Entity.T3.AddDays(add);
                    break;
                case 4:
                    AuthorizationExpirationConfig.Entity.T4 = AuthorizationExpirationConfig.Entity.T4.AddDays(add);
                    break;
                default:
                    break;
            }
            MfrConfigManager.SetAuthorizationExpirationConfig(AuthorizationExpirationConfig.Entity);
        }
        /// <summary>
        /// Changes only one slot's flag and persists after every call, so the loops below write the
        /// config once per matching slot.
        /// </summary>
        private void SetDateAuthorizedState(int number, bool isAuthorized)
        {
            switch (number)
            {
                case 0:
                    AuthorizationExpirationConfig.Entity.IsAuthorized_T0 = isAuthorized;
                    break;
                case 1:
                    AuthorizationExpirationConfig.Entity.IsAuthorized_T1 = isAuthorized;
                    break;
                case 2:
                    AuthorizationExpirationConfig.Entity.IsAuthorized_T2 = isAuthorized;
                    break;
                case 3:
                    AuthorizationExpirationConfig.Entity.IsAuthorized_T3 = isAuthorized;
                    break;
                case 4:
                    AuthorizationExpirationConfig.Entity.IsAuthorized_T4 = isAuthorized;
                    break;
                default:
                    break;
            }
            MfrConfigManager.SetAuthorizationExpirationConfig(AuthorizationExpirationConfig.Entity);
        }
        /// <summary>
        /// Unknown numbers read as not authorized.
        /// </summary>
        public bool GetDateAuthorizedState(int number)
        {
            bool result = false;
            switch (number)
            {
                case 0:
                    result = AuthorizationExpirationConfig.Entity.IsAuthorized_T0;
                    break;
                case 1:
                    result = AuthorizationExpirationConfig.Entity.IsAuthorized_T1;
                    break;
                case 2:
                    result = AuthorizationExpirationConfig.Entity.IsAuthorized_T2;
                    break;
                case 3:
                    result = AuthorizationExpirationConfig.Entity.IsAuthorized_T3;
                    break;
                case 4:
                    result = AuthorizationExpirationConfig.Entity.IsAuthorized_T4;
                    break;
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// 是否需要提醒窗口
        /// </summary>
        public bool isNeedPrompt
        {
            get
            {
                bool result = false;
                if (AuthorizationExpirationConfig.Entity.Enable)
                {
                    // The clamp writes into the shared config in memory only and is not persisted
                    // here, so an AdvancePrompt below 1 acts as 1 day.
                    if (AuthorizationExpirationConfig.Entity.AdvancePrompt <= 0)
                        AuthorizationExpirationConfig.Entity.AdvancePrompt = 1;
                    // True when the nearest unauthorized date is at most AdvancePrompt days away
                    // or already passed, where the day count goes negative; with AdvancePrompt 7
                    // and a date five days out, 5 <= 7 prompts. With all slots authorized the
                    // distance runs to millions of days and no prompt is shown.
                    if (MinUnauthorizedToPrompt <= AuthorizationExpirationConfig.Entity.AdvancePrompt)
                        result = true;
                }
                return result;
            }
        }
        /// <summary>
        /// 是否需要密码
        /// </summary>
        public bool IsNeedPassword
        {
            get
            {
                bool result = false;
                if (AuthorizationExpirationConfig.Entity.Enable)
                {
                    DateTime now = DateTime.Today;
                    // A password is needed as soon as any unauthorized slot's current date is
                    // today or earlier; empty slots never qualify because today is below MaxValue.
                    for (int i = 0; i <= 5; i++)
                    {
                        if (!GetDateAuthorizedState(i) && now >= GetDateByNumber(i))
                        {
                            result = true;
                            break;
                        }
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// 最小未授权提前提示天数
        /// </summary>
        public int MinUnauthorizedToPrompt
        {
            get
            {
                DateTime now = DateTime.Today;
                // The cast truncates toward zero, so part of a day left counts as zero; dates
                // stored through SetSingleDate sit at midnight, like Today, and give whole
                // numbers.
                return (int)(MinUnauthorized - now).TotalDays;
            }
        }
        /// <summary>
        /// 最小未授权的日期
        /// </summary>
        public DateTime MinUnauthorized
        {
            get
            {
                List<DateTime> list = new List<DateTime>();
                // Index 5 falls to the default cases, reads as unauthorized with a MaxValue date
                // and is always added, so Min never sees an empty list and returns MaxValue when
                // all five slots are authorized.
                for (int i = 0; i <= 5; i++)
                {
                    if (!GetDateAuthorizedState(i))
                    {
                        list.Add(GetDateByNumber(i));
                    }
                }
                return list.Min();
            }
        }
        /// <summary>
        /// 抵达的最近日期
        /// </summary>
        public DateTime Max_Reach
        {
            get
            {
                // Collects unauthorized slots whose current date has arrived but returns the
                // latest of their original dates, not the shifted ones; MaxValue means nothing has
                // been reached.
                List<DateTime> list = new List<DateTime>();
                DateTime now = DateTime.Today;
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    if (!GetDateAuthorizedState(i) && now >= GetDateByNumber(i))
                    {
                        list.Add(GetOldDateByNumber(i));
                    }
                }
                if (list.Count() > 0)
                    return list.Max();
                else
                    return DateTime.MaxValue;
            }
        }
        /// <summary>
        /// 总数
        /// </summary>
        public int TotalCount
        {
            get
            {
                int result = 0;
                // Counts slots whose original date is set, authorized or not; empty slots and
                // index 5 add nothing, so the result is 0 to 5.
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    if (!IsInvalidDateTime(GetOldDateByNumber(i)))
                    {
                        result++;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// 已授权数量
        /// </summary>
        public int AuthorizeCount
        {
            get
            {
                int result = 0;
                // Requires the flag set, while UnauthorizedReachCount requires it clear, so the
                // two never count the same slot and their sum stays at most 5.
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    if (GetDateAuthorizedState(i) && !IsInvalidDateTime(GetOldDateByNumber(i))) //授权为逻辑的到期时间点也包括在授权序列号中
                    {
                        result++;
                    }
                }
                return result;
            }
        }
        public int UnauthorizedReachCount
        {
            get
            {
                int result = 0;
                DateTime now = DateTime.Today;
                // Counts unauthorized slots whose current date is today or earlier; empty slots
                // and index 5 never qualify.
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    if (!GetDateAuthorizedState(i) && now >= GetDateByNumber(i))
                    {
                        result++;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// 单个时间点的个数
        /// </summary>
        public int UnauthorizedPromptCount
        {
            get
            {
                int result = 0;
                // Counts slots, authorized or not, whose current date equals the nearest
                // unauthorized date; MinUnauthorized is recomputed for every index.
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    if (GetDateByNumber(i) == MinUnauthorized)
                        result++;
                }
                return result;
            }
        }
        private DateTime Min_RemindBefore
        {
            get
            {
                List<DateTime> list = new List<DateTime>();
                DateTime now = DateTime.Today;
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    // Keeps unauthorized slots due within the next AdvancePrompt days but not yet
                    // reached: with AdvancePrompt 3, a slot due in two days qualifies, while one
                    // due today is left to Max_Reach; the earliest original date is returned,
                    // MaxValue if none.
                    if (!GetDateAuthorizedState(i) && now.AddDays(AuthorizationExpirationConfig.Entity.AdvancePrompt) >= GetDateByNumber(i) && now < GetDateByNumber(i))
                    {
                        list.Add(GetOldDateByNumber(i));
                    }
                }
                if (list.Count() > 0)
                    return list.Min();
                else
                    return DateTime.MaxValue;
            }
        }
        /// <summary>
        /// 需要提示的日期
        /// </summary>
        public DateTime Need_DateTime
        {
            get
            {
                // A reached date takes precedence over an upcoming one; MaxValue from both means
                // there is nothing to show.
                if (Max_Reach != DateTime.MaxValue)
                {
                    return Max_Reach;
                }
                else
                    return Min_RemindBefore;
            }
        }
        /// <summary>
        /// 相同日期均授权
        /// </summary>
        /// <param name="date"></param>
        public void AuthorizeSameDate(DateTime date)
        {
            for (int i = 0; i <= dtList.Count(); i++)
            {
                // Only an identical DateTime matches, time of day included.
                if (GetDateByNumber(i) == date)
                    SetDateAuthorizedState(i, true);
            }
        }
        /// <summary>
        /// 提醒窗口到期的日期授权
        /// </summary>
        public void AuthorizeRemindDate()
        {
            DateTime now = DateTime.Today;
            for (int i = 0; i <= dtList.Count(); i++)
            {
                // Flags every slot whose current date has arrived, including ones already
                // authorized; empty slots are never reached, and each match persists the config
                // separately.
                if (now >= GetDateByNumber(i))
                {
                    SetDateAuthorizedState(i, true);
                }
            }
        }
        public void AuthorizePromptDate()
        {
            // When any date has already been reached, all reached slots are authorized at once;
            // otherwise only one upcoming slot is.
            if (UnauthorizedReachCount > 0)
                AuthorizeRemindDate();
            else
            {
                for (int i = 0; i < dtList.Count(); i++)
                {
                    // Since MinUnauthorized is the smallest unauthorized date, this matches only
                    // slots at exactly that date, and break authorizes just the lowest-numbered of
                    // them even when several share it.
                    if (!GetDateAuthorizedState(i) && MinUnauthorized >= GetDateByNumber(i)) //匹配最近日期
                    {
                        SetDateAuthorizedState(i, true);
                        break;
                    }
                }
            }


        }
        /// <summary>
        /// 根据编号设置单个日期
        /// </summary>
        /// <param name="number"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool SetSingleDate(int number, DateTime date)
        {
            bool result = true;
            // Dropping the time of day puts the slot at midnight so it compares cleanly with
            // DateTime.Today; SetDateByNumber also resets T_Old to this day and clears the flag,
            // and the method returns true every time.
            DateTime new_date = new DateTime(date.Year, date.Month, date.Day);

            if (result)
                SetDateByNumber(number, new_date);
            return result;
        }
        /// <summary>
        /// 重置所有相同日期的时间点
        /// </summary>
        /// <param name="date"></param>
        public void ResetSameDate(DateTime date)
        {
            // Empties every slot whose current date equals date exactly, resetting T_Old and
            // clearing the flag as well.
            for (int i = 0; i <= dtList.Count(); i++)
            {
                if (GetDateByNumber(i) == date)
                    SetDateByNumber(i, DateTime.MaxValue);
            }
        }
        public void ResetRemindDate()
        {
            DateTime now = DateTime.Today;
            for (int i = 0; i <= dtList.Count(); i++)
            {
                // Empties each slot whose date has arrived, authorized or not.
                if (now >= GetDateByNumber(i))
                {
                    SetDateByNumber(i, DateTime.MaxValue);
                }
            }
        }
        /// <summary>
        /// 重置单个时间点
        /// </summary>
        /// <param name="number"></param>
        public void ResetSingleDate(int number)
        {
            // Writing MaxValue marks the slot empty for IsInvalidDateTime and the counts.
            SetDateByNumber(number, DateTime.MaxValue);
        }
        /// <summary>
        /// 重置所有的时间点
        /// </summary>
        public void ResetAllDate()
        {
            for (int i = 0; i <= dtList.Count(); i++)
            {
                SetDateByNumber(i, DateTime.MaxValue);
            }
        }
        /// <summary>
        /// 根据序列号和主型号生成识别码
        /// </summary>
        /// <param name="isExpire"></param>
        /// <param name="sn"></param>
        /// <param name="mainModel"></param>
        public string GetIDCode(bool isExpire, string sn, string mainModel)
        {
            // Hashes the serial number plus the latest reached original date, keyed by the main
            // model, into a 6-digit HOTP value; with nothing reached the MaxValue date's text is
            // used.
            int result = HOTPAlgorithm.GenerateOTPCode(sn + Max_Reach.ToShortDateString(), mainModel, 6);
            if (isExpire)
                result = result * 100 + (AuthorizeCount + UnauthorizedReachCount) * 10 + TotalCount; //硬狗序列号到期只能本次授权
            else
                result = result * 100 + (AuthorizeCount + UnauthorizedPromptCount) * 10 + TotalCount;//硬狗序列号在即将到期点，可以跳过
            return result.ToString("D8");
        }
        public string GetAuthorizationCode(string idCode)
        {
            // Hashes the ID code keyed by itself into 8 digits; the int overload below gives the
            // same answer only when the text equals idCode.ToString(), which has no leading zeros.
            return HOTPAlgorithm.GenerateOTPCode(idCode, idCode, 8).ToString("D8");
        }
        public string GetAuthorizationCode(int idCode)
        {
            string idcode = idCode.ToString();
            return HOTPAlgorithm.GenerateOTPCode(idcode, idcode, 8).ToString("D8");
        }
        /// <summary>
        /// 无效的日期9999年12月31日
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool IsInvalidDateTime(DateTime date)
        {
            // Compares only the date part, so any time on the last day of year 9999 counts as
            // empty.
            if (date.Year == DateTime.MaxValue.Year && date.Month == DateTime.MaxValue.Month && date.Day == DateTime.MaxValue.Day)
            {
                return true;
            }
            return false;
        }
    }
}
