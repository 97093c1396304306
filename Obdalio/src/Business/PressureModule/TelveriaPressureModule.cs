using System;
using System.Collections.Generic;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule.Commands;
using Obdalio.Core;

namespace Obdalio.Business.PressureModule
{
    /// <summary>
    /// A pressure module reached with its ASCII commands. Initialize reads its identity and ranges
    /// and builds its channel: one item per range (plus one over all ranges, by AutoRangeType).
    /// Its readings are not asked from it: the owner writes them into the channel.
    /// </summary>
    public class TelveriaPressureModule : PressureModule
    {
        public TelveriaPressureModule(string name, bool isInnerModule)
            : this(name, isInnerModule, AutoRangeType.Normal)
        {
        }

        public TelveriaPressureModule(string name, bool isInnerModule, AutoRangeType autoRangeType)
            : base(name, isInnerModule)
        {
            AutoRangeType = autoRangeType;
            PMCommParams = new PMCommParams(null, 0, false);
            PMCommands = new TelveriaPressureModuleCommands(Feature, PMCommParams);
        }

        public AutoRangeType AutoRangeType { get; }

        public TelveriaPressureModuleFeature Feature { get; } = new TelveriaPressureModuleFeature();

        public PMCommParams PMCommParams { get; private set; }

        public TelveriaPressureModuleCommands PMCommands { get; private set; }

        /// <summary>firmware version; its category is the module category</summary>
        public XVersion SWVersion { get; private set; } = XVersion.Default;

        public void SetCommParams(PMCommParams commParams)
        {
            PMCommParams = commParams;
            PMCommands.CommParams = commParams;
        }

        public void SetCommands(TelveriaPressureModuleCommands commands)
        {
            PMCommands = commands;
            PMCommands.CommParams = PMCommParams;
        }

        /// <summary>
        /// Reads version, serial number, features and ranges from the module and builds the
        /// channel; false (and nothing changed) when the module does not answer all of them.
        /// </summary>
        public bool Initialize()
        {
            var cmds = PMCommands;
            if (!cmds.GetVersion(out var version) || !cmds.GetSerialNumber(out var sn) || !cmds.ReadFeature()
                || !cmds.GetRanges(out var ranges) || ranges.Count == 0)
                return false;
            SWVersion = version;
            SN = sn;
            ModuleCategory = version.Category;

            var items = new List<PressureFunctionalItem>();
            foreach (var range in ranges)
            {
                var item = new PressureFunctionalItem(Guid.NewGuid(), Channel, range);
                item.InitializeProcessVariableManager();
                item.InitializeProcessFunctionManager();
                item.SetParameters(range.PType, range.PUnit, range.Digits);
                items.Add(item);
            }
            bool withAutoRangeItem = AutoRangeType == AutoRangeType.Normal
                || AutoRangeType == AutoRangeType.OnlyForBPM && ModuleCategory.IndexOf("BPM", StringComparison.OrdinalIgnoreCase) >= 0;
            Channel.SetFunctionalItems(items, withAutoRangeItem);
            return true;
        }

        /// <summary>
        /// Forgets the module read by Initialize.
        /// </summary>
        public void UnInitialize()
        {
            Channel.SetFunctionalItems(new List<PressureFunctionalItem>(), false);
            SWVersion = XVersion.Default;
            SN = string.Empty;
            ModuleCategory = string.Empty;
        }
    }
}
