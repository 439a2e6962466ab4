using System.ComponentModel;
using System.Windows.Forms;
namespace BRANORA.Common
{
    public partial class SEProgressBar
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose (disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SEProgressBar));
            this.pbProgressImageEnd = new BRANORA.Common.SEPictureBox();
            this.pbProgressBar = new BRANORA.Common.SEPictureBox();
            this.pbProgressImageStart = new BRANORA.Common.SEPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbProgressImageEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbProgressBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbProgressImageStart)).BeginInit();
            this.SuspendLayout();
            // 
            // pbProgressImageEnd
            // 
            this.pbProgressImageEnd.BackColor = System.Drawing.Color.Transparent;
            this.pbProgressImageEnd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pbProgressImageEnd.ImageListBack = ((System.Collections.Generic.List<System.Drawing.Image>)(resources.GetObject("pbProgressImageEnd.ImageListBack")));
            this.pbProgressImageEnd.ImageListFore = ((System.Collections.Generic.List<System.Drawing.Image>)(resources.GetObject("pbProgressImageEnd.ImageListFore")));
            this.pbProgressImageEnd.Location = new System.Drawing.Point(288, 6);
            this.pbProgressImageEnd.Name = "pbProgressImageEnd";
            this.pbProgressImageEnd.SelectedImageBack = -1;
            this.pbProgressImageEnd.SelectedImageFore = -1;
            this.pbProgressImageEnd.Size = new System.Drawing.Size(48, 42);
            this.pbProgressImageEnd.TabIndex = 3;
            this.pbProgressImageEnd.TabStop = false;
            // 
            // pbProgressBar
            // 
            this.pbProgressBar.BackColor = System.Drawing.Color.Transparent;
            this.pbProgressBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pbProgressBar.ImageListBack = ((System.Collections.Generic.List<System.Drawing.Image>)(resources.GetObject("pbProgressBar.ImageListBack")));
            this.pbProgressBar.ImageListFore = ((System.Collections.Generic.List<System.Drawing.Image>)(resources.GetObject("pbProgressBar.ImageListFore")));
            this.pbProgressBar.Location = new System.Drawing.Point(62, 5);
            this.pbProgressBar.Name = "pbProgressBar";
            this.pbProgressBar.SelectedImageBack = -1;
            this.pbProgressBar.SelectedImageFore = -1;
            this.pbProgressBar.Size = new System.Drawing.Size(220, 43);
            this.pbProgressBar.TabIndex = 4;
            this.pbProgressBar.TabStop = false;
            // 
            // pbProgressImageStart
            // 
            this.pbProgressImageStart.BackColor = System.Drawing.Color.Transparent;
            this.pbProgressImageStart.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pbProgressImageStart.ImageListBack = ((System.Collections.Generic.List<System.Drawing.Image>)(resources.GetObject("pbProgressImageStart.ImageListBack")));
            this.pbProgressImageStart.ImageListFore = ((System.Collections.Generic.List<System.Drawing.Image>)(resources.GetObject("pbProgressImageStart.ImageListFore")));
            this.pbProgressImageStart.Location = new System.Drawing.Point(8, 5);
            this.pbProgressImageStart.Name = "pbProgressImageStart";
            this.pbProgressImageStart.SelectedImageBack = -1;
            this.pbProgressImageStart.SelectedImageFore = -1;
            this.pbProgressImageStart.Size = new System.Drawing.Size(48, 42);
            this.pbProgressImageStart.TabIndex = 5;
            this.pbProgressImageStart.TabStop = false;
            // 
            // SEProgressBar
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.DimGray;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.ClientSize = new System.Drawing.Size(346, 55);
            this.ControlBox = false;
            this.Controls.Add(this.pbProgressImageStart);
            this.Controls.Add(this.pbProgressImageEnd);
            this.Controls.Add(this.pbProgressBar);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SEProgressBar";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TransparencyKey = System.Drawing.Color.DimGray;
            this.Load += new System.EventHandler(this.SEProgressBar_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbProgressImageEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbProgressBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbProgressImageStart)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private BRANORA.Common.SEPictureBox pbProgressImageEnd;
        private BRANORA.Common.SEPictureBox pbProgressBar;
        private BRANORA.Common.SEPictureBox pbProgressImageStart;
    }
}
