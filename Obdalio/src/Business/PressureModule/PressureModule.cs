using Obdalio.Business.Pressure;

namespace Obdalio.Business.PressureModule
{
    /// <summary>
    /// A pressure module in a slot of the instrument: its identity, state and measuring channel.
    /// </summary>
    public class PressureModule
    {
        protected PressureModule(string name, bool isInnerModule)
        {
            Name = name;
            IsInnerModule = isInnerModule;
            Channel = new PressureChannel(this);
        }

        /// <summary>the slot name, unique in the instrument</summary>
        public string Name { get; }

        public string Id => Name;

        public bool IsInnerModule { get; }

        public PressureChannel Channel { get; }

        public ModuleStatus Status { get; private set; } = ModuleStatus.Unknown;

        public bool IsOnline => Status == ModuleStatus.Online || Status == ModuleStatus.ControlReady;

        public string SN { get; protected set; } = string.Empty;

        /// <summary>kind of module (the category of its firmware version)</summary>
        public string ModuleCategory { get; protected set; } = string.Empty;

        public BusinessSounds? Sounds { get; set; }

        public void SetModuleStatus(ModuleStatus status)
        {
            Status = status;
        }
    }
}
