/*
 * Wraps a label with only the inherited access and adds no members.
 */
using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
    public class SELabelThreadSafeAccess : SEControlThreadSafeAccess
    {
        public SELabelThreadSafeAccess(Label label) : base(label)
        { }
    }
}
