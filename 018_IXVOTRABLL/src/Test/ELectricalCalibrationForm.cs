/*
 * Drives calibration of the first electrical device that ElectricalManager reports. Each button
 * handler fetches the device list anew, takes the first entry and does nothing if there is none,
 * then calls one command: clear all calibration data, read or write a calibration record for the
 * item and data type typed into tbItem and tbType, cancel zeroing, or switch the measurement item.
 * Writing builds an ElectricalCalibrationData from up to three standard/actual pairs of text
 * boxes. On load a background task polls the device's live data every 200 ms and shows it in
 * lbValue.
 */
using IXVOTRA.BLL.Electrical;
using IXVOTRA.BLL.Electrical.Enums;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXVOTRA.BLL.Test
{
    public partial class ELectricalCalibrationForm : Form
    {
        public ELectricalCalibrationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears every item and every data type at once by passing All for both; only a false
        /// return is reported, so success is silent.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            var electricals = ElectricalManager.Instance.GetElectricals();
            var electrical = electricals.FirstOrDefault();
            if (electrical != null)
            {
                if (!electrical.Commands.ClearCalibrationData(CalibrationItem.All, CalibrationDataType.All))
                {
                    MessageBox.Show("清数据失败");
                }
            }
        }

        /// <summary>
        /// Reads one calibration record and shows its fields in a single message box. Item and type
        /// are checked only after a device is found, so with no device the handler returns without
        /// validating the input.
        /// </summary>
        private void btnGetCalibration_Click(object sender, EventArgs e)
        {
            var electricals = ElectricalManager.Instance.GetElectricals();
            var electrical = electricals.FirstOrDefault();
            CalibrationItem calibrationItem;
            CalibrationDataType calibrationDataType;
            // Starts as the default value. GetCalibrationData fills it through the out parameter.
            ElectricalCalibrationData data = default;
            if (electrical != null)
            {
                // Enum.TryParse accepts a member name or a numeric string and is case-sensitive
                // here; the default text "1" parses as the member whose value is 1, and a number
                // that matches no member still parses.
                if (!Enum.TryParse(this.tbItem.Text.Trim(), out calibrationItem))
                {
                    MessageBox.Show("Item不正确");
                    return;
                }

                // The default type text is F, which must match a CalibrationDataType member name
                // exactly, since the comparison is case-sensitive.
                if (!Enum.TryParse(this.tbType.Text.Trim(), out calibrationDataType))
                {
                    MessageBox.Show("Type不正确");
                    return;
                }

                if (!electrical.Commands.GetCalibrationData(calibrationItem, calibrationDataType, out data))
                {
                    MessageBox.Show("获取数据失败");
                }
                else
                {
                    var info = new StringBuilder();
                    info.AppendLine($"校准项：{data.Item}");
                    info.AppendLine($"数据类型：{data.DataType}");
                    info.AppendLine($"校准点数：{data.PointNumber}");
                    // Null or empty lists add no lines, so a record with no points still shows
                    // item, type, count and date.
                    if (data.Points != null && data.Points.Count > 0)
                    {
                        foreach (var point in data.Points)
                        {
                            info.AppendLine($"校准点：{point}");
                        }
                    }
                    if (data.Actuals != null && data.Actuals.Count > 0)
                    {
                        foreach (var actual in data.Actuals)
                        {
                            info.AppendLine($"实际值：{actual}");
                        }
                    }
                    // Date is formatted with the current culture's default format.
                    info.AppendLine($"校准日期：{data.Date.ToString()}");
                    MessageBox.Show(info.ToString());
                }
            }
        }

        /// <summary>
        /// Passes false to SetZero and reports only a failure; the message names DCV whichever
        /// measurement item is active.
        /// </summary>
        private void btnCancelZero_Click(object sender, EventArgs e)
        {
            var electricals = ElectricalManager.Instance.GetElectricals();
            var electrical = electricals.FirstOrDefault();
            if (electrical != null)
            {
                if (!electrical.Commands.SetZero(false))
                {
                    MessageBox.Show($"{MeasurementItem.DCV.ToString()} 取消清理失败");
                }
            }
        }

        /// <summary>
        /// Builds a calibration record from the form and sends it. All six numeric boxes are parsed
        /// before anything is sent, so one bad value aborts the whole submission.
        /// </summary>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            var electricals = ElectricalManager.Instance.GetElectricals();
            var electrical = electricals.FirstOrDefault();
            if (electrical != null)
            {
                // A fresh record is made per click, so nothing from an earlier submission carries
                // over.
                var data = new ElectricalCalibrationData();
                CalibrationItem item;
                if (!Enum.TryParse(this.tbItem.Text.Trim(), out item))
                {
                    MessageBox.Show("Item不正确");
                    return;
                }
                CalibrationDataType dataType;
                if (!Enum.TryParse(this.tbType.Text.Trim(), out dataType))
                {
                    MessageBox.Show("Type不正确");
                    return;
                }
                data.Item = item;
                data.DataType = dataType;
                try
                {
                // Empty or whitespace-only boxes are skipped rather than failing, so filling boxes
                // 1 and 3 yields a two-element list whose second element comes from box 3; the
                // lists keep box order.
                data.Points = new System.Collections.Generic.List<double>();
                if (item == CalibrationItem.Calibration22mA)
                {
                    // double.Parse uses the current culture and throws FormatException on
                    // non-numeric text, which this handler catches and reports.
                    if (!string.IsNullOrEmpty(this.tbstandard1.Text.Trim()))
                    {
                        // Calibration22mA values are scaled by 0.001 before sending, so entering 20
                        // stores 0.02; the other items go through unscaled.
                        data.Points.Add(double.Parse(this.tbstandard1.Text.Trim()) * 0.001);
                    }
                    if (!string.IsNullOrEmpty(this.tbstandard2.Text.Trim()))
                    {
                        data.Points.Add(double.Parse(this.tbstandard2.Text.Trim()) * 0.001);
                    }
                    if (!string.IsNullOrEmpty(this.tbstandard3.Text.Trim()))
                    {
                        data.Points.Add(double.Parse(this.tbstandard3.Text.Trim()) * 0.001);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.tbstandard1.Text.Trim()))
                    {
                        data.Points.Add(double.Parse(this.tbstandard1.Text.Trim()));
                    }
                    if (!string.IsNullOrEmpty(this.tbstandard2.Text.Trim()))
                    {
                        data.Points.Add(double.Parse(this.tbstandard2.Text.Trim()));
                    }
                    if (!string.IsNullOrEmpty(this.tbstandard3.Text.Trim()))
                    {
                        data.Points.Add(double.Parse(this.tbstandard3.Text.Trim()));
                    }
                }
                // Actuals are filled independently of Points, so the two lists can differ in
                // length when only one box of a pair is filled in.
                data.Actuals = new System.Collections.Generic.List<double>();
                if (item == CalibrationItem.Calibration22mA)
                {
                    if (!string.IsNullOrEmpty(this.tbPoint1.Text.Trim()))
                    {
                        data.Actuals.Add(double.Parse(this.tbPoint1.Text.Trim()) * 0.001);
                    }
                    if (!string.IsNullOrEmpty(this.tbPoint2.Text.Trim()))
                    {
                        data.Actuals.Add(double.Parse(this.tbPoint2.Text.Trim()) * 0.001);
                    }
                    if (!string.IsNullOrEmpty(this.tbPoint3.Text.Trim()))
                    {
                        data.Actuals.Add(double.Parse(this.tbPoint3.Text.Trim()) * 0.001);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.tbPoint1.Text.Trim()))
                    {
                        data.Actuals.Add(double.Parse(this.tbPoint1.Text.Trim()));
                    }
                    if (!string.IsNullOrEmpty(this.tbPoint2.Text.Trim()))
                    {
                        data.Actuals.Add(double.Parse(this.tbPoint2.Text.Trim()));
                    }
                    if (!string.IsNullOrEmpty(this.tbPoint3.Text.Trim()))
                    {
                        data.Actuals.Add(double.Parse(this.tbPoint3.Text.Trim()));
                    }
                }
                }
                catch (FormatException)
                {
                    MessageBox.Show("数值不正确");
                    return;
                }
                // PointNumber counts the standard values only, and with at most three boxes the
                // cast to byte cannot overflow. Example: standards 1 and 2 filled gives
                // PointNumber 2 even if all three actuals are filled.
                data.PointNumber = (byte)data.Points.Count;
                // Date holds local time taken at the moment the record is sent.
                data.Date = DateTime.Now;
                if (!electrical.Commands.SetCalibrationData(data))
                {
                    MessageBox.Show("校准失败");
                }
                else {
                    MessageBox.Show("success");
                }
            }
        }

        /// <summary>
        /// Polls on a thread-pool task so the UI thread stays free; each pass sleeps 200 ms first,
        /// then re-fetches the device list, so a device that appears after the form loads is picked
        /// up.
        /// </summary>
        private void ELectricalCalibrationForm_Load(object sender, EventArgs e)
        {
            Task.Run(() => {
                while (true)
                {
                    Thread.Sleep(200);
                    try
                    {
                        var electricals = ElectricalManager.Instance.GetElectricals();
                        var electrical = electricals.FirstOrDefault();
                        if (electrical != null)
                        {
                            // Invoke runs the label update on the thread that owns lbValue, since
                            // Windows Forms controls must only be touched from that thread, and it
                            // blocks the polling task until the update runs. Any exception in a
                            // pass, including one from Invoke, is swallowed and the next pass
                            // follows after the delay.
                            lbValue.Invoke(new Action(() => {
                                lbValue.Text = $"{electrical.Livedata.MeasuringValue}         {electrical.Livedata.Category}";
                            }));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            });
        }

        /// <summary>
        /// Selects DCV with the second argument 2; the return value of SetMeasurementItem is
        /// ignored, so a failure shows nothing.
        /// </summary>
        private void btn10V_Click(object sender, EventArgs e)
        {
            var electricals = ElectricalManager.Instance.GetElectricals();
            var electrical = electricals.FirstOrDefault();
            if (electrical != null)
            {
                electrical.Commands.SetMeasurementItem(MeasurementItem.DCV, 2);
            }
        }

        /// <summary>
        /// Same as the 10V button but passes 1 with DCV.
        /// </summary>
        private void btn1V_Click(object sender, EventArgs e)
        {
            var electricals = ElectricalManager.Instance.GetElectricals();
            var electrical = electricals.FirstOrDefault();
            if (electrical != null)
            {
                electrical.Commands.SetMeasurementItem(MeasurementItem.DCV, 1);
            }
        }

        /// <summary>
        /// Selects DCmA with the second argument 0, again ignoring the result.
        /// </summary>
        private void btn22mA_Click(object sender, EventArgs e)
        {
            var electricals = ElectricalManager.Instance.GetElectricals();
            var electrical = electricals.FirstOrDefault();
            if (electrical != null)
            {
                electrical.Commands.SetMeasurementItem(MeasurementItem.DCmA, 0);
            }
        }

        /// <summary>
        /// Selects DCmA like the 22mA button, differing only in passing 1 as the second argument.
        /// </summary>
        private void btn22mA24V_Click(object sender, EventArgs e)
        {
            var electricals = ElectricalManager.Instance.GetElectricals();
            var electrical = electricals.FirstOrDefault();
            if (electrical != null)
            {
                electrical.Commands.SetMeasurementItem(MeasurementItem.DCmA, 1);
            }
        }
    }
}
