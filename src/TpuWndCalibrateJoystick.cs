/*
 * Runs a joystick calibration screen. On activation it keeps a copy of the current calibration
 * data, resets it and enters stick-movement mode, then shows each reported axis position on an
 * equalizer control. Position callbacks from another thread are marshalled to the UI thread, and
 * the caller waits briefly for the redraw. The Next command steps from stick movement to zero
 * point to finished, and then asks whether to save. Yes writes the new data to a persistent file.
 * No, Abort and deactivation put the kept copy back, unless a save has cleared it.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Paint.TPU.Screens.RobotBase;
using DRAVEVIO.Robotics.Paint.TPU.Screens;
using DRAVEVIO.Robotics.Paint.TPU.Controls.Robot;
using DRAVEVIO.Robotics.Paint.TPU.Hardware;
using DRAVEVIO.Robotics.Paint.TPU.Controls;
using System.Drawing;
using DRAVEVIO.Robotics.Paint.TPU.Controls.Robot.Devices;
using DRAVEVIO.Robotics.Paint.TPU.Services;
using DRAVEVIO.Robotics.Paint.TPU.Container;
using DRAVEVIO.Robotics.Paint.Resources;
using DRAVEVIO.Robotics.Paint.Controllers.RapidProxies;
using System.ComponentModel;
using DRAVEVIO.Robotics.Paint.Users;
using DRAVEVIO.Robotics.Paint.TPU.Hardware.Status;
using DRAVEVIO.Robotics.Paint.IO.FileServices;
using DRAVEVIO.Robotics.Paint.Controller.IRC5;
using Joystick = DRAVEVIO.Robotics.Paint.TPU.Hardware.Joystick;

namespace DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging
{
    /// <summary>
    /// Summary description for TpuWndCalibrateJoystick.
    /// </summary>
    public class TpuWndCalibrateJoystick : TpuWindowBaseRobot
    {

        /// <summary>
        /// Paces the position callback against the UI thread. The UI-side handler sets it after
        /// redrawing, and the marshalling branch waits on it.
        /// </summary>
        private System.Threading.AutoResetEvent m_eventReadNewValues;
        /// <summary>
        /// Holds the calibration as it was on activation, so that it can be restored. An empty
        /// string means nothing will be restored. Being static, it is shared by every instance of
        /// this screen.
        /// </summary>
        private static string m_strCalibrationData;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Controls.TpuHtmlViewer tpuHtmlViewer1;
        private Equalizer equalizer;

        public TpuWndCalibrateJoystick(bool dismissable)
        {
            try
            {
                _dismissable = dismissable;

                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();

                if (Controller != null)
                    AddAccessibilityHandler(new AccessibilityControllerMode(Controller, ControllerMode.AutoTest));

                // Created unsignalled, so the first wait in Calibration_PositionChanged blocks
                // until the UI thread has drawn a value or the timeout passes.
                m_eventReadNewValues = new System.Threading.AutoResetEvent(false);
            }
            catch (System.Exception exc) { Logging.Log.Exception(exc); }
        }
        /// <summary>
        /// Passes true, so the screen is dismissable by default.
        /// </summary>
        public TpuWndCalibrateJoystick() : this(true) { }

        protected override void TpuActivate()
        {
            base.TpuActivate();

            try
            {
                // The copy must be taken before the reset two lines below. Otherwise there would
                // be nothing to restore on Abort, No or deactivation.
                m_strCalibrationData = Configuration.Instance.Calibration.GetCalibrationData(Configuration.Instance.Joystick.ID);
                Configuration.Instance.Calibration.Mode = Joystick.CalibrationMode.StickMovement;
                Configuration.Instance.Calibration.ResetCalibrationData();
                // Removed in TpuDeactivate by way of a new delegate instance. That works because
                // delegates compare equal by target and method.
                Configuration.Instance.Calibration.PositionChanged += new EventHandler<EventArgs<Int32[]>>(Calibration_PositionChanged);

                tpuHtmlViewer1.Html = GetString("Calibration.Limits");
                tpuHtmlViewer1.Font = Font;

            }
            catch (System.Exception exc) { Logging.Log.Exception(exc); }
        }

        protected override void TpuDeactivate()
        {
            base.TpuDeactivate();

            try
            {
                // Leaving calibration mode happens before the restore below, matching the order
                // used by Abort and No.
                Configuration.Instance.Calibration.Mode = Joystick.CalibrationMode.None;
                Configuration.Instance.Calibration.PositionChanged -= new EventHandler<EventArgs<int[]>>(Calibration_PositionChanged);
                tpuHtmlViewer1.Html = "";
                // Restores the pre-calibration data unless a successful save has emptied the copy.
                if (m_strCalibrationData.Length > 0)
                    Configuration.Instance.Calibration.SetCalibrationData(m_strCalibrationData);
            }
            catch (System.Exception exc) { Logging.Log.Exception(exc); }
        }
        void Calibration_PositionChanged(object sender, EventArgs<int[]> e)
        {
            // Off the UI thread, the handler queues itself on the UI thread and then blocks the
            // calling thread for up to 250 ms until the UI-side run sets the event. After a
            // timeout it returns anyway.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<EventArgs<int[]>>(Calibration_PositionChanged), sender, e);
                m_eventReadNewValues.WaitOne(250, false);
                return;
            }

            try
            {
                // Reverses the axis order for display. For example, e.Value {10, 20, 30} becomes
                // axes {30, 20, 10}.
                int[] axes = new int[e.Value.Length];
                for (int i = 0; i < e.Value.Length; i++)
                    axes[axes.Length - 1 - i] = e.Value[i];

                equalizer.Update(axes);
                equalizer.Invalidate();

                // Releases the thread waiting in the marshalling branch. If an exception occurs
                // before this line, that thread waits out the full 250 ms.
                m_eventReadNewValues.Set();
            }
            catch (System.Exception exc) { Logging.Log.Exception(exc); }
        }

        public override void OnTpuCommand(Controls.TpuShortcutBar.TpuShortcut sender)
        {
            base.OnTpuCommand(sender);

            switch (sender.ID)
            {
                case "Next":

                    // Each Next press advances one stage: StickMovement, then ZeroPoint, then
                    // None. A press while in None opens the save prompt.
                    if (Configuration.Instance.Calibration.Mode == Joystick.CalibrationMode.StickMovement)
                    {
                        Configuration.Instance.Calibration.Mode = Joystick.CalibrationMode.ZeroPoint;
                        tpuHtmlViewer1.Html = GetString("Calibration.ZeroPoint");
                    }
                    else if (Configuration.Instance.Calibration.Mode == Joystick.CalibrationMode.ZeroPoint)
                    {
                        Configuration.Instance.Calibration.Mode = Joystick.CalibrationMode.None;
                        tpuHtmlViewer1.Html = GetString("Calibration.Finished");
                    }
                    else
                    {
                        // The answer arrives later, in TpuPopupFinished.
                        base.TpuShowPopup(new TpuPopupMessage(GetString("SaveChanges"), Buttons.Cancel | Buttons.Yes | Buttons.No | Buttons.Question, Buttons.Cancel));
                    }
                    break;
                case "Abort":
                    // Discards the new calibration by restoring the copy taken on activation, then
                    // closes the screen.
                    Configuration.Instance.Calibration.Mode = Joystick.CalibrationMode.None;
                    if (m_strCalibrationData.Length > 0)
                        Configuration.Instance.Calibration.SetCalibrationData(m_strCalibrationData);

                    TpuFinishWindow();
                    break;
            }
        }
        protected override void TpuPopupFinished(TpuPopupBase tpuPopup)
        {
            try
            {
                base.TpuPopupFinished(tpuPopup);
                TpuPopupMessage popup = tpuPopup as TpuPopupMessage;

                if (popup != null)
                {
                    switch (popup.Result)
                    {
                        case DRAVEVIO.Robotics.Paint.TPU.Buttons.Yes:
                            {
                                try
                                {
                                    // Stores the live calibration data for the configured joystick
                                    // ID in the persistent file system, under a fixed file name.
                                    File file = ((DRAVEVIO.Robotics.Paint.TPU.Hardware.Hardware)m_iTpuApplication.Hardware).PersistentFileSystem.CreateFile("JoystickCalibrationData.xml");
                                    DRAVEVIO.Robotics.Paint.IO.FileServices.File.WriteAllText(file, Configuration.Instance.Joystick.Calibration.GetCalibrationData(Configuration.Instance.Joystick.ID));
                                    // Clears the saved copy so that TpuDeactivate does not restore the
                                    // previous calibration over the one just saved. A failed write
                                    // keeps the copy and the screen open.
                                    m_strCalibrationData = "";
                                    TpuFinishWindow();
                                }
                                catch (System.Exception exc) { Logging.Log.Exception(exc); }
                            }
                            break;
                        case DRAVEVIO.Robotics.Paint.TPU.Buttons.No:
                            {
                                // Same effect as Abort: restores the kept copy and closes the
                                // screen.
                                Configuration.Instance.Calibration.Mode = Joystick.CalibrationMode.None;
                                if (m_strCalibrationData.Length > 0)
                                    Configuration.Instance.Calibration.SetCalibrationData(m_strCalibrationData);
                                TpuFinishWindow();
                            }
                            break;
                        // Cancel keeps the screen open with the mode still None, so another Next
                        // press shows the prompt again.
                        case DRAVEVIO.Robotics.Paint.TPU.Buttons.Cancel: break;
                    }
                }
            }
            catch (System.Exception exc) { Logging.Log.Exception(exc); }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The wait handle is closed only on explicit disposal, not from a finalizer.
            if (disposing && m_eventReadNewValues != null)
            {
                m_eventReadNewValues.Close();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tpuHtmlViewer1 = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuHtmlViewer(this.components);
            this.equalizer = new Equalizer();
            this.SuspendLayout();
            //
            // tpuHtmlViewer1
            //
            this.tpuHtmlViewer1.Html = "";
            this.tpuHtmlViewer1.Location = new System.Drawing.Point(3, 3);
            this.tpuHtmlViewer1.Name = "tpuHtmlViewer1";
            this.tpuHtmlViewer1.Path = "";
            this.tpuHtmlViewer1.ScrollBars = DRAVEVIO.Robotics.Paint.TPU.Controls.TpuScrollableControlBase.enumScrollBars.Vertical;
            this.tpuHtmlViewer1.Size = new System.Drawing.Size(314, 121);
            this.tpuHtmlViewer1.TabIndex = 0;
            this.tpuHtmlViewer1.Text = "";
            //
            // equalizer
            //
            this.equalizer.Location = new System.Drawing.Point(3, 130);
            this.equalizer.Name = "equalizer";
            this.equalizer.Size = new System.Drawing.Size(314, 59);
            this.equalizer.TabIndex = 0;
            this.equalizer.Text = "";
            //
            // TpuWndCalibrateJoystick
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.equalizer);
            this.Controls.Add(this.tpuHtmlViewer1);
            this.Name = "TpuWndCalibrateJoystick";
            this.Size = new System.Drawing.Size(320, 192);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
