/*
 * Abstract base for calibration modules. It implements ICalibrationModule by declaring the
 * calibration operations abstract, and it stores the module ID and role for subclasses. Each
 * subclass receives both values through the constructor and supplies the start, confirm, abort,
 * stable-temperature and point read/write steps.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using System.Collections.Generic;

namespace IXVOTRA.UI.ViewModels
{
    public abstract class CalibrationModuleBase : ICalibrationModule
    {

        protected string ModuleId;
        protected NngCalibrationRole Role;
        public CalibrationModuleBase(string moduleId, NngCalibrationRole role) 
        {
            ModuleId = moduleId;
            Role = role;
        }
        public abstract bool AborbCalibration();
        public abstract bool ConfirmCalibration();
        public abstract CalibrationPointMode GetCalibrationPointMode();
        /// <summary>
        /// This overload returns all points as a list and reports the date and unit through out
        /// parameters.
        /// </summary>
        public abstract  List<MultipointCalInfo> ReadCalibrationPoint(out string date,out string unit);
        /// <summary>
        /// This overload reads one point by index, returns a success flag and passes the values
        /// back through the ref arguments.
        /// </summary>
        public abstract bool ReadCalibrationPoint(int index, ref float refVal, ref float calVal);
        /// <summary>
        /// Returns the default points and reports their unit and low and high bounds through out
        /// parameters.
        /// </summary>
        public abstract List<MultipointCalInfo> ReadDefaultCalibrationPoint(out string unit,out double low,out double high);
        public abstract bool ResetStableTempPara();
        public abstract bool SetStableTempPara();
        public abstract bool StartCalibration();
        public abstract bool WriteCalibrationPoint(int index, int count, float refVal, float calVal);
    }
}
