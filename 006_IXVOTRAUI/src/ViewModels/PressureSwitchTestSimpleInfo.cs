/*
 * A light list entry for a stored pressure switch test, carrying id, name, operator and execution
 * time plus a bindable check state. It converts from and to the database summary record.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.DataCenter.Data.DB;
using IXVOTRA.UI.Util;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 压力开关简化版测试信息
    /// </summary>
    public class PressureSwitchTestSimpleInfo : ObservableObject
    {
        /// <summary>
        /// 唯一ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// UTC日期时间 Ticks
        /// </summary>
        public long ExecuteDateTimeTicks { get; set; }

        /// <summary>
        /// 系统本地日期时间
        /// </summary>
        public string ExecuteDateTime { get; set; }

        private bool _IsChecked = false;

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get => _IsChecked;
            // SetProperty raises change notification, so a bound check box stays in step with this
            // flag.
            set => SetProperty(ref _IsChecked, value);
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="dbTestSimpleInfo"></param>
        /// <returns></returns>
        public static PressureSwitchTestSimpleInfo Parse(DBPressureSwitchTestSimpleInfo dbTestSimpleInfo)
        {
            try
            {
                PressureSwitchTestSimpleInfo info = new PressureSwitchTestSimpleInfo();
                info.ID = dbTestSimpleInfo.ID;
                info.Name = dbTestSimpleInfo.Name;
                info.Operator = dbTestSimpleInfo.Operator;
                info.ExecuteDateTimeTicks = dbTestSimpleInfo.ExecuteDateTimeTicks;
                // The raw ticks are kept alongside a display string formatted as local time
                // without seconds.
                info.ExecuteDateTime = DateTimeHelper.Format_Local_WithoutSecond(dbTestSimpleInfo.ExecuteDateTimeTicks);
                return info;
            }
            catch
            {
                // Any failure while copying or formatting yields null instead of an exception.
                return null;
            }
        }

        /// <summary>
        /// 获取数据库数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="saveInfo"></param>
        /// <returns></returns>
        public static DBPressureSwitchTestSimpleInfo GetDBTestSimpleInfo(string id, PressureSwitchSaveInfo saveInfo)
        {
            try
            {
                // The summary record takes the caller's id, plus the name, operator, model, SN and
                // execution time ticks from the save details. Model and SN are stored even though
                // this class does not read them back.
                var dbTestSimpleInfo = new DBPressureSwitchTestSimpleInfo()
                {
                    ID = id,
                    Name = saveInfo.Name,
                    Operator = saveInfo.Operator,
                    ExecuteDateTimeTicks = saveInfo.ExecuteDateTime.Ticks,
                    Model = saveInfo.Model,
                    SN = saveInfo.SN,
                };

                return dbTestSimpleInfo;
            }
            catch
            {
                // Any exception, such as from a null saveInfo, returns null.
                return null;
            }
        }
    }
}
