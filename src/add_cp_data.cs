/*
 * Defines an empty Windows form whose constructor only runs the designer setup.
 */
using System.Windows.Forms;

namespace CRMSystem
{
    public partial class add_cp_data : Form
    {
        public add_cp_data()
        {
            InitializeComponent();
        }
    }
}
