/*
 * Holds a two-point calibration record (two calibration points, each paired with a measured value,
 * plus a date and a role) and converts it to and from a fixed byte block. Telegram writes the four
 * floats at offsets 0, 4, 8 and 12, the date at 16–19 and the role at 20. TryParse reads the first
 * 20 bytes in that same layout and takes the role from its argument. A record is uncalibrated only
 * when it comes from the parameterless constructor, which is also what TryParse returns on
 * failure.
 */
using System;
using System.Text;
using Obdalio.Core;
using Obdalio.DotNetEx;


namespace IXVOTRA.BLL.Controller
{
    public class BMPCalData
    {
        /// <summary>
        /// Set true by the six-argument constructor and again by TryParse; only the parameterless
        /// constructor leaves it false. The setter is public, so callers can change it without
        /// touching the stored values.
        /// </summary>
        public bool Calibrated { get;  set; }
        private float _calPoint1 = 0;
        public float CalPoint1 { get { return _calPoint1; } }

        private float _measureValue1 = 0;
        public float MeasureValue1 { get { return _measureValue1; } }

        private float _calPoint2 = 0;
        public float CalPoint2 { get { return _calPoint2; } }

        private float _measureValue2 = 0;
        public float MeasureValue2 { get { return _measureValue2; } }

        /// <summary>
        /// Defaults to the moment of construction, so even an uncalibrated record carries a date;
        /// only year, month and day reach Telegram.
        /// </summary>
        private DateTime _date = DateTime.Now;
        public DateTime Date { get { return _date; } }
        private CalibrationRole _role = CalibrationRole.User;
        public CalibrationRole Role { get { return _role; } }

        public byte[] Telegram
        {
            get
            {
                // Each float becomes four bytes with the same false flag that TryParse passes to
                // ToSingle, so the two directions use the same byte layout.
                byte[] ca1 = XBitConverter.GetBytes(CalPoint1, false);
                byte[] mv1 = XBitConverter.GetBytes(MeasureValue1, false);

                byte[] ca2 = XBitConverter.GetBytes(CalPoint2, false);
                byte[] mv2 = XBitConverter.GetBytes(MeasureValue2, false);
                // The year is split high byte first, so a year value 0x07D0 is sent as 0x07 then
                // 0xD0; month, day and the Role value take one byte each, giving 21 bytes in all.
                return new byte[]{
                    ca1[0],ca1[1],ca1[2],ca1[3],
                    mv1[0],mv1[1],mv1[2],mv1[3],
                    ca2[0],ca2[1],ca2[2],ca2[3],
                    mv2[0],mv2[1],mv2[2],mv2[3],

                    (byte)(Date.Year >> 8),(byte)Date.Year,(byte)Date.Month,(byte)Date.Day,
                    (byte)Role
                };
            }
        }
        /// <summary>
        /// 构建一个未校准的类
        /// </summary>
        public BMPCalData()
        {
            Calibrated = false;
        }
        /// <summary>
        /// 构建一个已校准的类
        /// </summary>
        public BMPCalData(float calpoint1,float meaValue1,float calpoint2,float meaValue2,DateTime date, CalibrationRole role)
        {
            Calibrated = true;
            _calPoint1 = calpoint1;
            _measureValue1 = meaValue1;
            _calPoint2 = calpoint2;
            _measureValue2 = meaValue2;
            _date = date;
            _role = role;
        }
        public static bool TryParse(CalibrationRole role,byte[] block, out BMPCalData bcData)
        {
            // Assigned before the try so the out parameter holds an uncalibrated record if any
            // read below throws.
            bcData = new BMPCalData();
            try
            {
                float calibPoint1 = XBitConverter.ToSingle(block, 0, false);
                float measValue1 = XBitConverter.ToSingle(block, 4, false);
                float calibPoint2 = XBitConverter.ToSingle(block, 8, false);
                float measValue2 = XBitConverter.ToSingle(block, 12, false);
                // A block shorter than 20 bytes, or bytes forming an impossible date such as month
                // 0, throws here and ends in the catch.
                DateTime date = new DateTime(block[16] << 8 | block[17], block[18], block[19]);
                // Byte 20 is not read; the role comes from the caller.
                bcData = new BMPCalData(calibPoint1, measValue1, calibPoint2, measValue2 ,date, role);
                bcData.Calibrated = true;
                return true;
            }
            catch
            {
                // Every exception ends here as a plain false; the cause is not kept.
                return false;
            }
        }
    }

}
