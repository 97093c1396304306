/*
 * Backs the dialog where a finished pressure leak test is named and annotated before it is written
 * to the database. The constructor takes the test's own SaveInfo, or the last-saved one if the
 * test has none, and works on its Clone(). It converts the stored temperature into the unit
 * selected through ModuleAPI and derives the temperature entry limits in that unit. Each Edit
 * method opens an on-screen keyboard and writes the accepted text or number into SaveInfo. Save
 * requires a name, hands SaveInfo back to TestInfo, stores it as the last-used info, and then
 * inserts the full record, a summary row and a copy of the point-data table, closing only if all
 * of them succeed.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using System.Windows.Input;
using Obdalio.Core;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.Common.Enum;
using System.IO;

namespace IXVOTRA.UI.ViewModels
{
    public class PressureLeakSaveInfoViewModel : WindowViewModelBase
    {
        public ICommand EditNameCommand { get; private set; }

        public ICommand EditOperatorCommand { get; private set; }

        public ICommand EditModelCommand { get; private set; }

        public ICommand EditSNCommand { get; private set; }

        public ICommand EditTemperatureCommand { get; private set; }

        public ICommand EditHumidityCommand { get; private set; }

        public ICommand EditRemarkCommand { get; private set; }

        public PressureLeakTestInfo TestInfo { get; set; }

        public PressureLeakSaveInfo SaveInfo { get; set; }

        /// <summary>
        /// Lowest temperature the keyboard accepts, in the user's selected unit; it is set once in
        /// the constructor and used by EditTemperature.
        /// </summary>
        double _TemperatureValueLowwerLimit;

        /// <summary>
        /// Highest accepted temperature, in the same selected unit as the lower limit.
        /// </summary>
        double _TemperatureValueUpperLimit;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testInfo">测试信息</param>
        public PressureLeakSaveInfoViewModel(PressureLeakTestInfo testInfo)
        {
            // 测试信息
            TestInfo = testInfo;

            // 如果有保存的 SaveInfo,则使用保存的 SaveInfo,否则尝试从最近保存的信息中获取信息
            if(TestInfo.SaveInfo == null)
            {
                // With no SaveInfo on the test, the last stored entry pre-fills the form; edits go
                // into the Clone() result, and TestInfo.SaveInfo is only reassigned in Save.
                SaveInfo = PressureLeakSaveInfo.LoadFromLast().Clone();
            }
            else
            {
                SaveInfo = testInfo.SaveInfo.Clone();
            }

            NngUnits nngUnits = ModuleAPI.GetTUnits();
            // targetUnits is the unit the user selected, and every temperature shown or entered on
            // this screen is in it.
            Unit targetUnits = Units.GetUnitById(nngUnits.SelectedUnitId);
            // 将 TemperatureUnit 转换为当前用户设定的单位
            Unit temperatureUnits = Units.GetUnitById(SaveInfo.TemperatureUnitId);
            // The value is converted first and TemperatureUnitId overwritten next, so the number
            // and its unit id stay a matching pair: a value typed in EditTemperature needs no
            // further conversion, and a later load converts from the right unit.
            SaveInfo.Temperature = Unit.Convert(SaveInfo.Temperature, temperatureUnits, targetUnits);
            SaveInfo.TemperatureUnitId = nngUnits.SelectedUnitId;
            SaveInfo.Format();
            // The accepted range is 0 to 50 in TemperatureUnit.C, restated in the selected unit;
            // for a Fahrenheit selection the standard conversion makes it 32 to 122.
            _TemperatureValueLowwerLimit = Unit.Convert(0, TemperatureUnit.C, targetUnits);
            _TemperatureValueUpperLimit = Unit.Convert(50, TemperatureUnit.C, targetUnits);

            EditNameCommand      = new RelayCommand(EditName);
            EditOperatorCommand  = new RelayCommand(EditOperator);
            EditModelCommand     = new RelayCommand(EditModel);
            EditSNCommand        = new RelayCommand(EditSN);
            EditTemperatureCommand = new RelayCommand(EditTemperature);
            EditHumidityCommand = new RelayCommand(EditHumidity);
            EditRemarkCommand = new RelayCommand(EditRemark);
        }

        /// <summary>
        /// The steps run in a fixed order, and any failed check or insert falls through to the
        /// single SaveFailed dialog, leaving the window open.
        /// </summary>
        public override void Save()
        {
            LanguageResource language = LanguageHelper.LanguageResource;

            //如果名称为空，则提示用户
            if (string.IsNullOrEmpty(SaveInfo.Name))
            {
                // An empty name blocks saving before anything is written, including the last-used
                // info.
                InformationDialog informationDialog = new InformationDialog(language["LAN_Tip"].ToString(), language["LAN_NameCannotBeEmpty"].ToString(), true);
                informationDialog.ShowDialog();
                return;
            }

            // SaveInfo is assigned and stored as last-used before any database write, so both keep
            // the new values even if an insert below fails.
            TestInfo.SaveInfo = this.SaveInfo;
            //保存保存信息
            SaveInfo.SaveToLast();

            //ConvertToDB 必须在 Insert 之前执行，因为 ConvertToDB 需要创建ID，而Insert需要将ID码入库
            var dbTestInfo = TestInfo.ConvertToDB();
            if (dbTestInfo != null)
            {
                // An insert counts as successful only when it returns a positive count.
                if (dbTestInfo.Insert() > 0)
                {
                    // The summary row is built from the ID created by ConvertToDB, which links it
                    // to the full record and to the point-data table.
                    var simpleInfo = PressureLeakTestSimpleInfo.GetDBTestSimpleInfo(dbTestInfo.ID, TestInfo.SaveInfo);

                    if (simpleInfo != null)
                    {
                        if (simpleInfo.Insert() > 0)
                        {
                            // The point-data table is named by the ID with its hyphens removed;
                            // PressureLeakViewModel's delete path calls DeleteTable with the same
                            // form, so the two must stay in step.
                            DataCenter.Data.DB.DBPressureLeakTestPointData.CopyTable(dbTestInfo.ID.Replace("-", ""));

                            // Closing with true is the only success exit; every other path reaches
                            // the failure dialog below.
                            RaiseCloseRequest(true);
                            return;
                        }
                    }
                }
            }

            InformationDialog dialog = new InformationDialog(language["LAN_Tip"].ToString(), language["LAN_SaveFailed"].ToString(), true);
            dialog.ShowDialog();
        }

        #region Edit
        private void EditName()
        {
            AlphabetKeyBoard alphabetKeyBoard = new AlphabetKeyBoard(Configuration.LanguageHelper.LanguageResource["LAN_ConfigName"], string.Empty, 32, false);
            bool? result = alphabetKeyBoard.ShowDialog();
            // Only a keyboard closed with true changes the field; a cancelled or null result
            // leaves it as it was.
            if(result.HasValue && result.Value)
            {
                // Characters from Path.GetInvalidFileNameChars are refused, e.g. "A/B", and the
                // old name stays. An empty result skips this check and is stored, and Save then
                // rejects it.
                if(!string.IsNullOrEmpty(alphabetKeyBoard.Result) && alphabetKeyBoard.Result.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    LanguageResource language = LanguageHelper.LanguageResource;
                    InformationDialog informationDialog = new InformationDialog(language["LAN_Tip"], language["LAN_NameContainsInvalidCharacters"], true);
                    informationDialog.ShowDialog();
                    return;
                }

                SaveInfo.Name = alphabetKeyBoard.Result;
            }
        }

        private void EditOperator()
        {
            AlphabetKeyBoard alphabetKeyBoard = new AlphabetKeyBoard(Configuration.LanguageHelper.LanguageResource["LAN_Operator"], string.Empty, 32, false);
            bool? result = alphabetKeyBoard.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Same invalid-character rule as EditName, with its own message.
                if (!string.IsNullOrEmpty(alphabetKeyBoard.Result) && alphabetKeyBoard.Result.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    LanguageResource language = Configuration.LanguageHelper.LanguageResource;
                    InformationDialog informationDialog = new InformationDialog(language["LAN_Tip"], language["LAN_OperatorContainsInvalidCharacters"], true);
                    informationDialog.ShowDialog();
                    return;
                }

                SaveInfo.Operator = alphabetKeyBoard.Result;
            }
        }

        private void EditModel()
        {
            AlphabetKeyBoard alphabetKeyBoard = new AlphabetKeyBoard(Configuration.LanguageHelper.LanguageResource["LAN_ProductInfo_Model"], string.Empty, 32, false);
            bool? result = alphabetKeyBoard.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Model and SN take any confirmed text, with no character check.
                SaveInfo.Model = alphabetKeyBoard.Result;
            }
        }

        private void EditSN()
        {
            AlphabetKeyBoard alphabetKeyBoard = new AlphabetKeyBoard(Configuration.LanguageHelper.LanguageResource["LAN_ProductInfo_SN"], string.Empty, 32, false);
            bool? result = alphabetKeyBoard.ShowDialog();
            if (result.HasValue && result.Value)
            {
                SaveInfo.SN = alphabetKeyBoard.Result;
            }
        }

        private void EditTemperature()
        {
            // The range is the one computed in the constructor, labelled with the current unit's
            // name and seeded with the current value.
            DigitalKeyboard keyboard = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_EnvironmentTemperature"], new ValueRangeType(_TemperatureValueLowwerLimit, _TemperatureValueUpperLimit, SaveInfo.GetTemperatureUnitName(), true), SaveInfo.GetTemperatureStr(), 2, false);
            bool? ret = keyboard.ShowDialog();
            if (ret.HasValue && ret.Value)
            {
                // Text that does not parse as a double is ignored and the old value is kept; a
                // parsed value is already in the selected unit, matching TemperatureUnitId.
                if(double.TryParse(keyboard.ReturnValue, out double value))
                {
                    SaveInfo.Temperature = value;
                    SaveInfo.FormatTemperatureStr_WithUnit();
                }                
            }
        }

        private void EditHumidity()
        {
            // Humidity is limited to 0 to 100 and labelled with HumidityUnit.RH.
            DigitalKeyboard keyboard = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_EnvironmentHumidity"], new ValueRangeType(0, 100, HumidityUnit.RH.Name, true), SaveInfo.GetHumidityStr(), 2, false);
            bool? ret = keyboard.ShowDialog();
            if (ret.HasValue && ret.Value)
            {
                // Unparsable input leaves Humidity unchanged.
                if (double.TryParse(keyboard.ReturnValue, out double value))
                {
                    SaveInfo.Humidity = value;
                    SaveInfo.FormatHumidityStr_WithUnit();
                }
            }
        }

        private void EditRemark()
        {
            AlphabetKeyBoard alphabetKeyBoard = new AlphabetKeyBoard(Configuration.LanguageHelper.LanguageResource["LAN_Remark"], string.Empty, 255, false);
            bool? result = alphabetKeyBoard.ShowDialog();
            if (result.HasValue && result.Value)
            {
                SaveInfo.Remark = alphabetKeyBoard.Result;
            }
        }
        #endregion
    }
}
