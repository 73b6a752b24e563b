/*
 * Holds one job's source and output paths, a known password and its list view row.
 */
using System.Windows.Forms;

namespace BelsaTra.Program
{
    public class JobInformation
    {
        public string SourcePath { get; set; }
        public string OutputPath { get; set; }
        public string KnownPassword { get; set; }
        public ListViewItem Item { get; set; }
    }
}
