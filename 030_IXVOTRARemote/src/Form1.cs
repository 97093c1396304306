/*
 * Blank form; its constructor only runs the designer-generated InitializeComponent.
 */
using System.Windows.Forms;

namespace IXVOTRA.Remote
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }
    }
}
