/*
 * A WinForms user control that shows a live preview from a video capture driver in a docked panel
 * and can take a still image from it. An inner class wraps an avicap32 capture window: it creates
 * a child window over the panel's handle, connects the driver and turns preview on, and tears it
 * all down on stop. The control creates that wrapper on Load, outside the designer, and rebuilds
 * it whenever the panel is resized, restarting preview if it was running. Start, Stop,
 * CaptureImage and SetVideo all use the wrapper, so Load must have run before any of them is
 * called.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 视频捕获控件
    /// </summary>
    [ToolboxBitmap(typeof(Panel))]
    public class ctlVideoCapture : UserControl
    {
        #region VideoPicker
        /// <summary>
        /// Owns one capture window handle at a time. bOpened keeps a repeated Start from creating a
        /// second window.
        /// </summary>
        class VideoPicker
        {
            #region win32api API声明
            /// <summary>
            /// Capture messages are numbered as offsets from WM_USER.
            /// </summary>
            const Int32 WM_USER = 0x400;
            const Int32 WS_CHILD = 0x40000000;
            const Int32 WS_VISIBLE = 0x10000000;
            const Int32 WM_CAP_START = WM_USER;
            const Int32 WM_CAP_STOP = WM_CAP_START + 68;
            const Int32 WM_CAP_DRIVER_CONNECT = WM_CAP_START + 10;
            const Int32 WM_CAP_DRIVER_DISCONNECT = WM_CAP_START + 11;
            const Int32 WM_CAP_SAVEDIB = WM_CAP_START + 25;
            const Int32 WM_CAP_GRAB_FRAME = WM_CAP_START + 60;
            const Int32 WM_CAP_SEQUENCE = WM_CAP_START + 62;
            const Int32 WM_CAP_FILE_SET_CAPTURE_FILEA = WM_CAP_START + 20;
            const Int32 WM_CAP_SEQUENCE_NOFILE = WM_CAP_START + 63;
            const Int32 WM_CAP_SET_OVERLAY = WM_CAP_START + 51;
            const Int32 WM_CAP_SET_PREVIEW = WM_CAP_START + 50;
            const Int32 WM_CAP_SET_CALLBACK_VIDEOSTREAM = WM_CAP_START + 6;
            const Int32 WM_CAP_SET_CALLBACK_ERROR = WM_CAP_START + 2;
            const Int32 WM_CAP_SET_CALLBACK_STATUSA = WM_CAP_START + 3;
            const Int32 WM_CAP_SET_CALLBACK_FRAME = WM_CAP_START + 5;
            const Int32 WM_CAP_SET_SCALE = WM_CAP_START + 53;
            const Int32 WM_CAP_SET_PREVIEWRATE = WM_CAP_START + 52;
            const Int32 WM_CAP_DLG_VIDEODISPLAY = WM_CAP_START + 43;
            /// <summary>
            /// Zero until Start creates the window. Stop, GrabImage and setVideo send to whatever
            /// handle it holds.
            /// </summary>
            IntPtr hWndC;
            public bool bOpened;
            IntPtr mControlPtr;
            int mWidth, mHeight, mLeft, mTop;
            [DllImport("avicap32.dll")]
            static extern IntPtr capCreateCaptureWindowA
                (byte[] lpszWindowName, Int32 dwStyle, Int32 x, Int32 y, Int32 nWidth, Int32 nHeight, IntPtr hWndParent, Int32 nID);
            [DllImport("avicap32.dll")]
            static extern int capGetVideoFormat(IntPtr hWnd, IntPtr psVideoFormat, int wSize);
            [DllImport("avicap32.dll")]
            static extern bool capGrabFrame(IntPtr hwndParent);
            [DllImport("User32.dll")]
            static extern bool SendMessage(IntPtr hWnd, Int32 wMsg, Int32 wParam, Int64 lParam);
            [DllImport("user32", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
            public static extern bool DestroyWindow(IntPtr hndw);
            #endregion
            #region method
            /// <summary>
            /// 构造
            /// </summary>
            /// <param name="handle"></param>
            /// <param name="left"></param>
            /// <param name="top"></param>
            /// <param name="width"></param>
            /// <param name="height"></param>
            public VideoPicker(IntPtr handle, int left, int top, int width, int height)
            {
                mControlPtr = handle;
                mWidth = width; mHeight = height;
                mLeft = left; mTop = top;
            }
            /// <summary>
            /// 开始获取视频
            /// </summary>
            public void Start()
            {
                if (bOpened)
                    return;
                // The flag is set before the window is created, so it stays true even if creation
                // fails. Later Start calls then do nothing until Stop.
                bOpened = true;
                byte[] lpszName = new byte[100];
                hWndC = capCreateCaptureWindowA(lpszName, WS_CHILD | WS_VISIBLE, mLeft, mTop, mWidth, mHeight, mControlPtr, 0);
                if (hWndC.ToInt32() != 0)
                {
                    // Clears the callbacks and connects driver 0. It then turns scaling on, sets a
                    // preview interval of 66 ms (about 15 frames a second), and enables overlay
                    // and preview.
                    SendMessage(hWndC, WM_CAP_SET_CALLBACK_VIDEOSTREAM, 0, 0);
                    SendMessage(hWndC, WM_CAP_SET_CALLBACK_ERROR, 0, 0);
                    SendMessage(hWndC, WM_CAP_SET_CALLBACK_STATUSA, 0, 0);
                    SendMessage(hWndC, WM_CAP_DRIVER_CONNECT, 0, 0);
                    SendMessage(hWndC, WM_CAP_SET_SCALE, 1, 0);
                    SendMessage(hWndC, WM_CAP_SET_PREVIEWRATE, 66, 0);
                    SendMessage(hWndC, WM_CAP_SET_OVERLAY, 1, 0);
                    SendMessage(hWndC, WM_CAP_SET_PREVIEW, 1, 0);
                }
            }
            /// <summary>
            /// 停止获取视频
            /// </summary>
            public void Stop()
            {
                // Does not check bOpened, so calling it before Start sends to a zero handle.
                SendMessage(hWndC, WM_CAP_DRIVER_DISCONNECT, 0, 0);
                DestroyWindow(hWndC);
                bOpened = false;
            }
            /// <summary>
            /// 抓拍一张图片
            /// </summary>
            /// <returns>当前视频图片</returns>
            public Image GrabImage()
            {
                const Int32 WM_CAP_EDIT_COPY = WM_CAP_START + 30;
                try
                {
                    // Copies the current frame to the clipboard, replacing its contents, and reads
                    // it back as a Bitmap. Any exception, or a clipboard without a bitmap, gives
                    // null.
                    SendMessage(hWndC, WM_CAP_EDIT_COPY, 0, 0);
                    IDataObject iD = Clipboard.GetDataObject();
                    if (iD.GetDataPresent(typeof(Bitmap)))
                    {
                        Image image = (Image)iD.GetData(typeof(Bitmap));
                        // Stops preview only on success. CaptureImage in the control then starts
                        // it again.
                        this.Stop();
                        return image;
                    }
                    else
                        return null;
                }
                catch
                {
                    return null;
                }
            }
            /// <summary>
            /// 显示视频显示设置对话框
            /// </summary>
            public void setVideo()
            {
                // Asks the driver to show its video display settings dialog.
                SendMessage(hWndC, WM_CAP_DLG_VIDEODISPLAY, 0, 0);
            }
            #endregion
        }
        #endregion
        private VideoPicker picker;
        private IContainer components;
        private Panel pnlVideoContainer;
        #region 属性
        /// <summary>
        /// 自动调整大小
        /// </summary>
        public bool AutoResize
        {
            get { return _AutoResize; }
            set { _AutoResize = value; }
        }
        /// <summary>
        /// On by default, so the preview is rebuilt to fit on every panel resize.
        /// </summary>
        private bool _AutoResize = true;
        #endregion
        #region method
        /// <summary>
        /// 构造
        /// </summary>
        public ctlVideoCapture()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 开始
        /// </summary>
        public void Start()
        {
            // picker is null until Load has run.
            picker.Start();
        }
        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            picker.Stop();
        }
        /// <summary>
        /// 拍照
        /// </summary>
        /// <returns>图片</returns>
        public Image CaptureImage()
        {
            var image = picker.GrabImage();
            // Restarts preview after a successful grab. If the grab failed, preview was never
            // stopped, and Start returns at once because bOpened is still set.
            this.Start();
            return image;
        }
        /// <summary>
        /// 显示视频设置面板
        /// </summary>
        public void SetVideo()
        {
            picker.setVideo();
        }
        /// <summary>
        /// 加载控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctrlVideoCapture_Load(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                // Runs only at run time, so the designer never creates a capture window. The
                // preview covers the whole panel from its top-left corner.
                picker = new VideoPicker(this.pnlVideoContainer.Handle, 0, 0, this.pnlVideoContainer.Width, this.pnlVideoContainer.Height);
            }
        }
        private void pnlVideoContainer_Resize(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                if (_AutoResize && picker != null)
                {
                    // The capture window's size is fixed when it is created, so a resize replaces
                    // the picker. The old running state is saved first so preview resumes only if
                    // it was on.
                    var opened = picker.bOpened;
                    picker.Stop();
                    picker = new VideoPicker(this.pnlVideoContainer.Handle, 0, 0, this.pnlVideoContainer.Width, this.pnlVideoContainer.Height);
                    if (opened)
                    {
                        picker.Start();
                    }
                }
            }
        }
        #endregion
        #region 组件设计器生成的代码
        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing">是否释放托管资源</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.pnlVideoContainer = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlVideoContainer
            // 
            this.pnlVideoContainer.BackColor = System.Drawing.Color.White;
            this.pnlVideoContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlVideoContainer.Location = new System.Drawing.Point(0, 0);
            this.pnlVideoContainer.Name = "pnlVideoContainer";
            this.pnlVideoContainer.Size = new System.Drawing.Size(150, 150);
            this.pnlVideoContainer.TabIndex = 0;
            this.pnlVideoContainer.Resize += new System.EventHandler(this.pnlVideoContainer_Resize);
            // 
            // ctlVideoCapture
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pnlVideoContainer);
            this.Name = "ctrlVideoCapture";
            this.Load += new System.EventHandler(this.ctrlVideoCapture_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
