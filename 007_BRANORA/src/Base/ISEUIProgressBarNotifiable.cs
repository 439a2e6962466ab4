/*
 * Progress-bar notification contract: open a progress form for a value range with a callback,
 * optionally over a given owner form; update its text and progress; reset the range; look up
 * messages by key.
 */
using System.Windows.Forms;
using System.IO.Ports;
using System.Drawing.Imaging;
using BellaZa.Common;
using BellaZa.Graphic;
using BRANORA.Common;
using BRANORA.Containers;

namespace BRANORA.Base
{
    public interface ISEUIProgressBarNotifiable
    {
        void ShowProgressBar(int startValue, int endValue, SEProgressBar.ProgressFormCallBack callBack);
        void ShowProgressBar(int startValue, int endValue, SEProgressBar.ProgressFormCallBack callBack, SEForm owner);
        void UpdateProgressBar(string text, float progress);
        void ResetProgressBar(int startValue, int endValue);
        string GetMessageByKey(string key);
    }
}
