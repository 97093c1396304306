/*
 * Names a module, role and multi-range flag together with a date string; the role defaults to
 * User, and Date has no initializer, so it stays null until set.
 */
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Module
{
    public class NngCalSubmitWithDate
    {
        public int ModuleIndex { get; set; }
        public CalibrationRole Role { get; set; } = CalibrationRole.User;
        public bool IsMultiRange { get; set; } = false;

        public string Date { get; set; }
    }
}
