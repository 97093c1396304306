/*
 * Holds one parsed remote command as an immutable record: a code character, a selection flag and a
 * float value that handlers range-check and cast as needed.
 */
namespace IXVOTRA.Remote.Instruction.DPI520
{
    public class DPICommand
    {
        public char Code            {get;private set;}
        public bool IsSelection     {get;private set;}
        public float    Value       {get;private set;}

        public DPICommand(char code,bool isSelection,float value)
        {
            Code = code;
            IsSelection = isSelection;
            Value = value;
        }

    }

}
