/*
 * Shows progress as a borderless modal form over an owner form: a start image, a bar whose width
 * follows the current value, and an end image that switches to a lit image past 90% of the end
 * value. The constructor sets the images and creates a background SEThread, flagged THREAD_PAUSE,
 * that invokes the registered callback; the Load handler unpauses it. ShowProgressBar centres the
 * form, stores range and callback, and opens the dialog on the owner's UI thread. Update stores
 * text and value, then either repaints or, at the end value, closes the form.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using BellaZa.Common;
using BellaZa.Graphic;
using BRANORA.Containers;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BRANORA.Common
{
    /*
     * This uses the UpdateUI thread to inform the progress form of the update.
     * Show: setup UI aspects and start the UpdateProgressCallBack
     * Update: refresh the progress bar
     * Hide: call Close to close this progress form
     * */
    public partial class SEProgressBar : BRANORA.Containers.SEForm
    {
        /// <summary>
        /// These delegates let BarDisplay and BarHide re-post themselves to the owner's UI thread
        /// through BeginInvoke.
        /// </summary>
        private delegate void BarDisplayDelegate();
        private delegate void BarHideDelegate();

        /// <summary>
        /// Must be non-null: positioning, display and hiding all go through this owner form.
        /// </summary>
        private SEForm _uiOwner = null;
        private SEThread _thNotifyCallback = null;

        private ProgressFormCallBack _callBack = null;
        private Image[] _progressEndList = null;

        /// <summary>
        /// VAL_EMPTY marks "no range"; OnClosing puts all three values back to it.
        /// </summary>
        private const int VAL_EMPTY = -1;
        private int _startVal = VAL_EMPTY;
        private float _currentVal = VAL_EMPTY;
        private int _endVal = VAL_EMPTY;
        /// <summary>
        /// With _endVal 100 the lit threshold is (int)(100 * 0.9) = 90, so the end image lights
        /// from 91 upward.
        /// </summary>
        private const double BAR_AMOUNT_TO_SHOW_LIT_PANEL = 0.9d;

        private const int THREAD_SLEEP_DURATION_MS = 10;

        private string _text = "";

        public delegate void ProgressFormCallBack();
        public SEProgressBar(SEForm uiOwner, Image start, ImageLayout layoutStart,
                    Image bar, ImageLayout layoutBar,
                    Image[] endList, ImageLayout layoutEnd,
                    Image back, ImageLayout layoutBack)
        {
            // Order matters: the designer controls must exist before SetupUI and UpdateImageData
            // touch them, and the thread is created last.
            InitializeComponent();
            SetupUI(uiOwner);
            UpdateImageData(start, layoutStart, bar, layoutBar, endList, layoutEnd, back, layoutBack);
            StartThreadControl();
        }

        /****************************************************************************************************
         * 초기화
         */
        private void SetupUI(SEForm uiOwner)
        {
            // Manual overrides the designer's CenterParent so the Location computed in
            // UpdateUIData is kept.
            this.StartPosition = FormStartPosition.Manual;

            //display 여부
            this.pbProgressImageStart.Visible = true;
            this.pbProgressBar.Visible = true;
            this.pbProgressImageEnd.Visible = true;

            _uiOwner = uiOwner;
        }

        private void StartThreadControl()
        {
            // The thread is created paused; SEProgressBar_Load clears Pause, so the callback first
            // runs once the form is loading.
            _thNotifyCallback = new SEThread("Progress Form Update Thread", UpdateListenerThreadFunc, 200, SEThread.TICK_TIME_NONE, 1u, SEThread.PRIORITY_BACKGROUND, SEThread.RUN_NOW, SEThread.THREAD_PAUSE);
        }

        private void StopThreadControl()
        {
            // Stop is set before Dispose; the field is cleared in finally even if either call
            // throws.
            try
            {
                _thNotifyCallback.Stop = true;
                _thNotifyCallback.Dispose();
            }
            catch (Exception e)
            {
            }
            finally
            {
                _thNotifyCallback = null;
            }
        }

        private void UpdateUIData()
        {
            // Centres the form on the owner with integer division: owner at (100,100) sized
            // 800x600 and form 346x55 give (327, 372).
            Point ownerLocation = _uiOwner.Location;
            Size ownerSize = _uiOwner.Size;
            Size formSize = this.Size;
            this.Location = new Point(ownerLocation.X + (ownerSize.Width - formSize.Width) / 2,
                ownerLocation.Y + (ownerSize.Height - formSize.Height) / 2);
        }

        /****************************************************************************************************
         * Progress Form Update Thread에서 호출 : 등록된 콜백 실행
         */
        private void UpdateListenerThreadFunc()
        {
            try
            {
                // _callBack is assigned in ShowProgressBar, so until then this tick does nothing;
                // exceptions from the callback are caught here.
                if (_callBack != null) _callBack();
            }
            catch (Exception e)
            {
            }
        }

        /********************************************************************
         * Update Function: Accessable by the caller
         * ******************************************************************/
        public void Update(string text, float progressValue)
        {
            _text = text;
            _currentVal = progressValue;
            // The float value is truncated before the threshold test, so 90.9 against a threshold
            // of 90 still shows the unlit image.
            this.pbProgressImageEnd.TSAccess.BackgroundImage = ShouldLightPanel((int)_currentVal) ?
                _progressEndList[1] : _progressEndList[0];

            // Reaching or passing the end value pauses the calling thread 200 ms and then closes
            // the form instead of repainting it.
            if (_currentVal >= _endVal)
            {
                Thread.Sleep(200);
                BarHide();
            }
            else
            {
                this.TSAccess.Refresh();
            }
        }

        private void UpdateProgressData(int startVal, int endVal)
        {
            _startVal = startVal;
            _endVal = endVal;
        }

        private void UpdateImageData(Image start, ImageLayout layoutStart,
            Image bar, ImageLayout layoutBar,
            Image[] endList, ImageLayout layoutEnd,
            Image back, ImageLayout layoutBack)
        {
            this.BackgroundImage = back;
            this.BackgroundImageLayout = layoutBack;
            this.pbProgressImageStart.BackgroundImage = start;
            this.pbProgressImageStart.BackgroundImageLayout = layoutStart;
            this.pbProgressBar.BackgroundImage = bar;
            this.pbProgressBar.BackgroundImageLayout = layoutBar;
            // endList must hold at least two images: index 0 is the unlit end image, index 1 the
            // lit one used by Update.
            this._progressEndList = endList;
            this.pbProgressImageEnd.BackgroundImage = endList[0];
            this.pbProgressImageEnd.BackgroundImageLayout = layoutEnd;
        }

        private void SetToStart()
        {
            _currentVal = _startVal;
        }

        public void ResetBarValues(int startVal, int endVal)
        {
            _startVal = startVal;
            _endVal = endVal;
            // Current goes to 0 here rather than to startVal, unlike SetToStart.
            _currentVal = 0;
        }

        
        private bool IsDone()
        {
            return _currentVal >= _endVal;
        }

        private bool ShouldLightPanel(int currentValue) 
        {
            return currentValue > (int)(_endVal * BAR_AMOUNT_TO_SHOW_LIT_PANEL);
        }
        /*
         * 각 메소드들은 UI 이벤트 처리 쓰레드에서 처리된다고 하더라도 다른 이벤트들에 의해 UI 갱신이 바로 되지 않을 수 있음.
         * 그를 방지하기 위해 UI가 바로 갱신되도록 강제.
        */
        public void ShowProgressBar(int startValue, int endValue, ProgressFormCallBack callBack)
        {
            // If startValue already reaches endValue, this Update calls BarHide before the dialog
            // is opened.
            UpdateUIData();
            UpdateProgressData(startValue, endValue);
            Update("", startValue);
            // The callback is stored before the dialog opens, so the thread sees it as soon as
            // Load unpauses it.
            _callBack = callBack;
            this.BarDisplay();
        }

        private void BarDisplay()
        {
        // SHOW해주는 UI 메서드가 ShowProgreddBar일 때, 부모 폼이 아닌 쓰레드에서 이 메소드가 실행됐을 때 이하 부분을 수행하면 오류발생.
        // 즉, 반드시 UI 스레드 상에서 이 부분을 호출하여 실행하여야 함. 또한 해당 이하 부분은 스레드 상에서 실행할 부분이 아님을 유의할 것.
            if (_uiOwner.InvokeRequired)
            {
                // From a worker thread the call is posted and returns at once; on the UI thread
                // ShowDialog blocks until the form closes.
                _uiOwner.BeginInvoke(new BarDisplayDelegate(this.BarDisplay));
            }
            else
            {
                try
                {
                    // The Visible check stops a second ShowDialog on a form that is already
                    // showing.
                    if (this.Visible == false) this.ShowDialog(_uiOwner);
                }
                catch (Exception e)
                {
                }
            }
        }

        public void BarHide()
        {
            if (_uiOwner.InvokeRequired)
            {
                _uiOwner.BeginInvoke(new BarHideDelegate(this.BarHide));
            }
            else
            {
                // Close runs OnClosing, which resets the range to VAL_EMPTY.
                this.Close();
            }
        }

        // UI 쓰레드로부터 강제 실행 (일반쓰레드 불가)
        private void DrawProgressBar()
        {
            Image bar = this.pbProgressBar.BackgroundImage;
            Graphics g = Graphics.FromImage(bar);

            int height = bar.Size.Height;
            // _currentVal is a float, so the division is fractional: 55 of 100 gives 0.55, i.e.
            // 121 of a 220-pixel bar.
            double percentTotal = IsDone() ? 1.0d : (double)(_currentVal / _endVal);
            float percent = bar.Size.Width * (float)percentTotal;
            Rectangle drawBox = new Rectangle(0, 0, (int)percent, height);
            // Draws the left part of the bar image back onto the same image, using the attributes
            // GUtils builds for that bitmap.
            g.DrawImage(bar, drawBox, 0, 0, percent, height, GraphicsUnit.Pixel, GUtils.GetTransparentAttributes((Bitmap)bar));
        }

        private void DrawText(Graphics g)
        {
            Bitmap bar = (Bitmap)this.pbProgressBar.BackgroundImage;
            // The title text uses the colour GUtils.GetTransparentColor returns for the bar's
            // centre pixel.
            SolidBrush transparentBrush = new SolidBrush(GUtils.GetTransparentColor(bar, bar.Width / 2, bar.Height / 2));

            SizeF textSize = g.MeasureString(_text, this.Font);
            float x = (this.Size.Width - textSize.Width) / 2;
            // The title sits one text height above the form's vertical centre; the percentage line
            // sits 0.8 heights below it.
            float y = (this.Size.Height - textSize.Height) / 2 - 1.0f * textSize.Height;
            g.DrawString(_text, this.Font, transparentBrush, x, y);

            // Truncated to a whole number: 45.7 of 100 shows "45 %".
            string percentage = ((int)(_currentVal / _endVal * 100.0f)).ToString() + " %";
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            Font f = new Font(this.Font.FontFamily, 10f, FontStyle.Bold);
            textSize = g.MeasureString(percentage, f);
            x = (this.Size.Width - textSize.Width) / 2;
            y = (this.Size.Height - textSize.Height) / 2 + 0.8f * textSize.Height;
            g.DrawString(percentage, f, blackBrush, x, y);
        }
        
        // UI 쓰레드로부터 강제 호출(일반 생성불이)
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            Image bar = this.pbProgressBar.BackgroundImage;
            int height = bar.Size.Height;
            double percentTotal = IsDone() ? 1.0d : (double)(_currentVal / _endVal);
            float percent = bar.Size.Width * (float)percentTotal;
            // The bar is shown by resizing its picture box to the done fraction of the image
            // width; once IsDone is true it takes the full width.
            this.pbProgressBar.Size = new Size((int)percent, height);

            this.DrawText(g);

            base.OnPaint(e);
        }

        // UI 쓰레드로부터 강제 호출(일반 생성불이)
        protected override void OnShown(EventArgs e)
        {
            // Each showing starts from _startVal with empty text, whatever earlier Update calls
            // stored.
            this.SetToStart();
            _text = "";
            base.OnShown(e);
        }

        // UI 쓰레드로부터 강제 호출(일반 생성불이)
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            _startVal = VAL_EMPTY;
            _currentVal = _startVal;
            _endVal = VAL_EMPTY;
            base.OnClosing(e);
        }


        private void SEProgressBar_Load(object sender, EventArgs e)
        {
            // Unpauses the callback thread created in StartThreadControl.
            _thNotifyCallback.Pause = false;
        }
    }
}
