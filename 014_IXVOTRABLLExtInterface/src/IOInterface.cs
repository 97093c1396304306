/*
 * Common base for named digital pins. It stores the pin number, name and direction, and IsOn reads
 * the level through GetStatus on every access instead of caching it.
 */
namespace IXVOTRA.BLL.ExtInterface
{
    public abstract class IOInterface
    {
        public int Pin { get; protected set; }
        public string Name { get; protected set; }
        public bool IsOutput { get; protected set; }

        public virtual bool IsOn
        {
            get
            {
                return GetStatus();
            }
        }

        public IOInterface(int pin, string name, bool isOutput)
        {
            Pin = pin;
            Name = name;
            IsOutput = isOutput;
        }

        public abstract bool GetStatus();
    }
}
