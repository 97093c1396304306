/*
 * Collects and checks the descriptive details saved with a pressure-switch test, then stores the
 * test in the database. The constructor takes a clone of the test's own save details, or of
 * PressureSwitchSaveInfo.LoadFromLast() when the test has none. It then converts the stored
 * temperature into the currently selected temperature unit. Each edit command opens an on-screen
 * keyboard and writes only into that clone. The test object is untouched until Save succeeds in
 * reaching its assignment, so closing the window without saving leaves the caller's test as it
 * was.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common;
using IXVOTRA.DataCenter.Data.DB;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngClient.API.Module;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels
{
    public class PressureSwitchSaveInfoViewModel : MasterStyle.WindowViewModelBase
    {
        /// <summary>
        /// Bounds for the temperature keyboard, in the selected unit rather than a fixed one. The
        /// constructor sets them once from 0 and 50 °C; with a Fahrenheit selection they would be
        /// 32 and 122.
        /// </summary>
        private double _TemperatureValueLowwerLimit = 0;
        private double _TemperatureValueUpperLimit = 0;

        public ICommand EditNameCommand { get; private set; }
        public ICommand EditOperatorCommand { get; private set; }
        public ICommand EditModelCommand { get; private set; }
        public ICommand EditSNCommand { get; private set; }
        public ICommand EditTemperatureCommand { get; private set; }
        public ICommand EditHumidityCommand { get; private set; }
        public ICommand EditRemarkCommand { get; private set; }
        public PressureSwitchTestInfo TestInfo { get; set; }
        public PressureSwitchSaveInfo SaveInfo { get; set; }

        public PressureSwitchSaveInfoViewModel(PressureSwitchTestInfo testInfo)
        {
            TestInfo = testInfo;
            // A test with no save details yet starts from the last stored ones. Both branches
            // clone, so edits never reach the shared object before Save.
            if (TestInfo.SaveInfo == null)
            {
                SaveInfo = PressureSwitchSaveInfo.LoadFromLast().Clone();
            }
            else
            {
                SaveInfo = testInfo.SaveInfo.Clone();
            }

            NngUnits uni = ModuleAPI.GetTUnits();
            Unit unit = Units.GetUnitById(uni.SelectedUnitId);
            Unit unitStandard = Units.GetUnitById(SaveInfo.TemperatureUnitId);
            SaveInfo.Temperature = Unit.Convert(SaveInfo.Temperature, unitStandard, unit);
            SaveInfo.TemperatureUnitId = uni.SelectedUnitId;
            SaveInfo.Format();
            _TemperatureValueLowwerLimit = Unit.Convert(0, TemperatureUnit.C, unit);
            _TemperatureValueUpperLimit = Unit.Convert(50, TemperatureUnit.C, unit);

            EditNameCommand = new RelayCommand(EditName);
            EditOperatorCommand = new RelayCommand(EditOperator);
            EditModelCommand = new RelayCommand(EditModel);
            EditSNCommand = new RelayCommand(EditSN);
            EditTemperatureCommand = new RelayCommand(EditTemperature);
            EditHumidityCommand = new RelayCommand(EditHumidity);
            EditRemarkCommand = new RelayCommand(EditRemark);
        }

        public override void Save()
        {
            var lan = LanguageHelper.LanguageResource;
            // An empty name blocks the save. The other text fields may be left empty.
            if (string.IsNullOrEmpty(SaveInfo.Name))
            {
                InformationDialog informationDialog = new InformationDialog(lan["LAN_Tip"].ToString(), lan["LAN_NameCannotBeEmpty"].ToString());
                informationDialog.ShowDialog();
                return;
            }
            // The edited clone is attached before ConvertToDB, so the database row is built from
            // the new details.
            TestInfo.SaveInfo = SaveInfo;
            SaveInfo.SaveToLast();
            var dbPressureSwitchTestInfo = TestInfo.ConvertToDB();
            // Insert results above zero count as success. The summary row is built from the full
            // row's ID, so the full row has to be inserted first.
            if (dbPressureSwitchTestInfo != null && dbPressureSwitchTestInfo.Insert() > 0)
            {
                var dbPressureSwitchTestSimpleInfo = PressureSwitchTestSimpleInfo.GetDBTestSimpleInfo(dbPressureSwitchTestInfo.ID, TestInfo.SaveInfo);
                if (dbPressureSwitchTestSimpleInfo != null)
                {
                    if (dbPressureSwitchTestSimpleInfo.Insert() > 0)
                    {
                        // Only when both rows are inserted does the window close with a true
                        // result. Every other path falls through to the save-failed tip and keeps
                        // the window open.
                        RaiseCloseRequest(true);
                        return;
                    }
                }
            }

            InformationDialog informationDialog2 = new InformationDialog(lan["LAN_Tip"].ToString(), lan["LAN_SaveFailed"].ToString());
            informationDialog2.ShowDialog();
        }

        private void EditName()
        {
            AlphabetKeyBoard alphabetKeyBoard = new AlphabetKeyBoard(LanguageHelper.LanguageResource["LAN_ConfigName"], String.Empty, 32, false, true, true);
            if (alphabetKeyBoard.ShowDialog() == true)
            {
                // A name with a character from Path.GetInvalidFileNameChars (such as '*' or '?')
                // is refused and the old name kept. An empty result passes here and is caught
                // later by Save.
                if (!String.IsNullOrEmpty(alphabetKeyBoard.Result) && alphabetKeyBoard.Result.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    var lan = LanguageHelper.LanguageResource;
                    InformationDialog informationDialog = new InformationDialog(lan["LAN_Tip"], lan["LAN_NameContainsInvalidCharacters"]);
                    informationDialog.ShowDialog();
                    return;
                }
                SaveInfo.Name = alphabetKeyBoard.Result;
            }
        }

        private void EditOperator()
        {
            AlphabetKeyBoard alphabetKeyBoard = new AlphabetKeyBoard(LanguageHelper.LanguageResource["LAN_Operator"], String.Empty, 32, false, true, true);
            if (alphabetKeyBoard.ShowDialog() == true)
            {
                // Operator gets the same file-name character check as Name. Model, SN and Remark
                // take text as typed.
                if (!String.IsNullOrEmpty(alphabetKeyBoard.Result) && alphabetKeyBoard.Result.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    var lan = LanguageHelper.LanguageResource;
                    InformationDialog informationDialog = new InformationDialog(lan["LAN_Tip"], lan["LAN_OperatorContainsInvalidCharacters"]);
                    informationDialog.ShowDialog();
                    return;
                }

                SaveInfo.Operator = alphabetKeyBoard.Result;
            }
        }

        private void EditModel()
        {
            AlphabetKeyBoard alphabetKeyBoard = new AlphabetKeyBoard(LanguageHelper.LanguageResource["LAN_ProductInfo_Model"], String.Empty, 32, false, true, true);
            if (alphabetKeyBoard.ShowDialog() == true)
            {
                SaveInfo.Model = alphabetKeyBoard.Result;
            }
        }

        private void EditSN()
        {
            AlphabetKeyBoard alphabetKeyBoard = new AlphabetKeyBoard(LanguageHelper.LanguageResource["LAN_ProductInfo_SN"], String.Empty, 32, false, true, true);
            if (alphabetKeyBoard.ShowDialog() == true)
            {
                SaveInfo.SN = alphabetKeyBoard.Result;
            }
        }

        private void EditTemperature()
        {
            // The keyboard is bounded by the converted limits and labelled with the selected unit,
            // so the entered value is already in the unit set on TemperatureUnitId.
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_EnvironmentTemperature"], new ValueRangeType(_TemperatureValueLowwerLimit, _TemperatureValueUpperLimit, SaveInfo.GetTemperatureUnitName()), SaveInfo.GetTemperatureStr());
            if (digitalKeyboard.ShowDialog() == true)
            {
                // Unparsable input leaves the previous temperature in place.
                if (double.TryParse(digitalKeyboard.ReturnValue, out var result))
                {
                    SaveInfo.Temperature = result;
                    SaveInfo.FormatTemperatureStr_WithUnit();
                }
            }
        }

        private void EditHumidity()
        {
            // Humidity has a fixed 0–100 range in the RH unit and, unlike temperature, involves no
            // unit conversion.
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_EnvironmentHumidity"], new ValueRangeType(0, 100, HumidityUnit.RH.Name), SaveInfo.GetHumidityStr());
            if (digitalKeyboard.ShowDialog() == true)
            {
                if (double.TryParse(digitalKeyboard.ReturnValue, out var result))
                {
                    SaveInfo.Humidity = result;
                    SaveInfo.FormatHumidityStr_WithUnit();
                }
            }
        }

        private void EditRemark()
        {
            AlphabetKeyBoard alphabetKeyBoard = new AlphabetKeyBoard(LanguageHelper.LanguageResource["LAN_Remark"], String.Empty, 255, false, false, true);
            if (alphabetKeyBoard.ShowDialog() == true)
            {
                SaveInfo.Remark = alphabetKeyBoard.Result;
            }
        }
    }
}
