using System;
using System.Collections.Generic;
using System.Linq;
using Obdalio.Business.PressureModule;
using Obdalio.Core;

namespace Obdalio.Business.Pressure
{
    /// <summary>
    /// The measuring channel of a pressure module: its ranges (functional items), the one
    /// selected, and with auto range on the choice of range by the reading.
    /// </summary>
    public class PressureChannel
    {
        /// <summary>a smaller range is taken once the reading is within this part of its ends</summary>
        const double AutoRangeDownRatio = 0.9;

        readonly object _Lock = new object();
        List<PressureFunctionalItem> _Items = new List<PressureFunctionalItem>();
        PressureFunctionalItem? _Selected;

        public PressureChannel(PressureModule.PressureModule module)
        {
            Module = module;
        }

        public PressureModule.PressureModule Module { get; }

        public IReadOnlyList<PressureFunctionalItem> PressureFunctionalItems => _Items;

        public IReadOnlyList<PressureFunctionalItem> FunctionalItems => _Items;

        /// <summary>the selected item; <see cref="PressureFunctionalItem.Empty"/> while the channel has none</summary>
        public PressureFunctionalItem SelectedPressureFunctionalItem => _Selected ?? PressureFunctionalItem.Empty;

        public PressureFunctionalItem SelectedFunctionalItem => SelectedPressureFunctionalItem;

        /// <summary>the envelope of all ranges, in the sensor type and the unit of the first range</summary>
        public TPressureRange UnionRange { get; private set; } = TPressureRange.Empty;

        public TRange Range => SelectedPressureFunctionalItem.Range;

        public PressureUnit PUnit => SelectedPressureFunctionalItem.PUnit;

        public PressureType PType => SelectedPressureFunctionalItem.PType;

        public ProcessVariableManager VarMgr => SelectedPressureFunctionalItem.VarMgr;

        public ProcessFunctionManager FuncMgr => SelectedPressureFunctionalItem.FuncMgr;

        public bool IsOverRange => SelectedPressureFunctionalItem.IsOverRange;

        public bool IsAutoRange { get; private set; }

        /// <summary>true when the channel has more than one range</summary>
        public bool IsMultirange => _Items.Count(i => !i.IsAutoRange) > 1;

        public void SetIsAutoRangeEnabled(bool enable)
        {
            IsAutoRange = enable;
        }

        /// <summary>
        /// Selects one of the channel's items; false when the item is not the channel's.
        /// </summary>
        public bool SetFunctionalItem(PressureFunctionalItem item)
        {
            lock (_Lock)
            {
                if (item == null || !_Items.Contains(item)) return false;
                _Selected = item;
                return true;
            }
        }

        /// <summary>
        /// Sets pressure type, unit and digits on every item that can show them; the result is
        /// that of the selected item.
        /// </summary>
        public bool SetParameters(PressureType pType, PressureUnit pUnit, int digits)
        {
            bool result = false;
            foreach (var item in _Items)
            {
                bool ok = item.SetParameters(pType, pUnit, digits);
                if (item == _Selected) result = ok;
            }
            return result;
        }

        /// <summary>
        /// Takes a reading (value in pUnit, of type pType): with auto range on the range is chosen
        /// first, then every item processes the reading.
        /// </summary>
        public void SetProcessValues(PressureType pType, PressureUnit pUnit, double value)
        {
            SetProcessValues(pType, pUnit, value, double.NaN);
        }

        /// <summary>
        /// Takes a reading as above together with the sensor's untrimmed value (kPa).
        /// </summary>
        public void SetProcessValues(PressureType pType, PressureUnit pUnit, double value, double sensorRaw_kPa)
        {
            bool wasOverRange = IsOverRange;
            lock (_Lock)
            {
                if (IsAutoRange && !double.IsNaN(value))
                    SelectAutoRangeItem(PressureUnit.ConverttoKPa(value, pUnit), pType);
            }
            foreach (var item in _Items)
                item.SetProcessValues(pType, pUnit, value, sensorRaw_kPa);
            if (IsOverRange != wasOverRange && Module.Sounds != null)
            {
                if (IsOverRange) Module.Sounds.StartOverRangeAlarm?.Invoke();
                else Module.Sounds.StopOverRangeAlarm?.Invoke();
            }
        }

        public void UpdateAtmosphere(double value, PressureUnit unit)
        {
            foreach (var item in _Items)
                item.UpdateAtmosphere(value, unit);
        }

        /// <summary>zeroes the module at offset</summary>
        public bool Zero(double offset)
        {
            return (Module as TelveriaPressureModule)?.PMCommands?.Zero(offset) ?? false;
        }

        /// <summary>
        /// Replaces the channel's ranges; with withAutoRangeItem a multi-range channel also gets an
        /// item over the union range. The widest range is selected.
        /// </summary>
        internal void SetFunctionalItems(IList<PressureFunctionalItem> items, bool withAutoRangeItem)
        {
            lock (_Lock)
            {
                var list = new List<PressureFunctionalItem>(items);
                UnionRange = GetUnionRange(items);
                if (withAutoRangeItem && items.Count > 1)
                {
                    var autoItem = new PressureFunctionalItem_AutoRange(Guid.NewGuid(), this, new TPressureRange(UnionRange));
                    autoItem.InitializeProcessVariableManager();
                    autoItem.InitializeProcessFunctionManager();
                    autoItem.SetParameters(UnionRange.PType, UnionRange.PUnit, UnionRange.Digits);
                    list.Add(autoItem);
                }
                _Items = list;
                _Selected = items.OrderByDescending(i => Math.Abs(i.InnerRange.Span_kPa)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Auto range: while the selected range holds the reading, a smaller range is taken once
        /// the reading is within <see cref="AutoRangeDownRatio"/> of its ends; a reading outside
        /// the selected range takes the smallest range that holds it, else the widest.
        /// </summary>
        private void SelectAutoRangeItem(double value_kPa, PressureType pType)
        {
            if (_Selected == null || _Selected.IsAutoRange) return;
            var ranges = _Items.Where(i => !i.IsAutoRange).OrderBy(i => Math.Abs(i.InnerRange.Span_kPa)).ToList();
            if (ranges.Count < 2) return;
            double atm = _Selected.VarMgr?["Atm"] is TPressureVar atmVar ? atmVar.Value_kPa : double.NaN;

            bool Holds(PressureFunctionalItem item, double ratio)
            {
                double v = PressureHelper.ConvertPType(value_kPa, PressureUnit.kPa, pType, item.InnerRange.PType, atm);
                return v >= item.InnerRange.LRV_kPa * ratio && v <= item.InnerRange.URV_kPa * ratio;
            }

            var current = _Selected;
            double currentSpan = Math.Abs(current.InnerRange.Span_kPa);
            if (Holds(current, 1.0))
                _Selected = ranges.FirstOrDefault(i => Math.Abs(i.InnerRange.Span_kPa) < currentSpan && Holds(i, AutoRangeDownRatio)) ?? current;
            else
                _Selected = ranges.FirstOrDefault(i => Holds(i, 1.0)) ?? ranges[ranges.Count - 1];
        }

        private static TPressureRange GetUnionRange(IList<PressureFunctionalItem> items)
        {
            if (items.Count == 0) return TPressureRange.Empty;
            var first = items[0].InnerRange;
            double lrv_kPa = items.Min(i => i.InnerRange.LRV_kPa);
            double urv_kPa = items.Max(i => i.InnerRange.URV_kPa);
            var widest = items.OrderByDescending(i => Math.Abs(i.InnerRange.Span_kPa)).First().InnerRange;
            var union = new TPressureRange(first.Name, first.PType, first.PUnit,
                PressureUnit.ConvertFromKPa(lrv_kPa, first.PUnit), PressureUnit.ConvertFromKPa(urv_kPa, first.PUnit), items.Max(i => i.InnerRange.Digits));
            union.Accuracy = widest.Accuracy;
            return union;
        }
    }
}
