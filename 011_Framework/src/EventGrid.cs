using System.Windows.Controls;

namespace Framework
{
    /// <summary>
    /// A Grid used as a touch area: it takes the mouse and touch events over its whole area.
    /// </summary>
    public class EventGrid : Grid
    {
    }
}
