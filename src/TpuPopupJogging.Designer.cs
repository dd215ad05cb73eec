using DRAVEVIO.Robotics.Paint.TPU.Controls;
using DRAVEVIO.Robotics.Paint.TPU.Controls.Robot;
namespace DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging
{
	partial class TpuPopupJogging
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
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
			this.lblUnit = new TpuLabel();
			this.lbUnits = new TpuListBox();
			this.lblMode = new TpuLabel();
			this.lbModes = new TpuListBox();
			this.lblFrame = new TpuLabel();
			this.lbFrames = new TpuListBox();
			this.lblWObj = new TpuLabel();
			this.lbWObjs = new TpuDataListBox();
			this.lblTool = new TpuLabel();
			this.lbTools = new TpuDataListBox();
			this.tpuSmallRobotPosition = new TpuSmallRobotPosition();
			this.SuspendLayout();
			// 
			// lblUnit
			// 
			this.lblUnit.Alignment = System.Drawing.StringAlignment.Near;
			this.lblUnit.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lblUnit.BorderFrame = DRAVEVIO.Robotics.Paint.TPU.Controls.BorderFrame.None;
			this.lblUnit.DoubleBuffered = true;
			this.lblUnit.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.lblUnit.LineAlignment = System.Drawing.StringAlignment.Near;
			this.lblUnit.Location = new System.Drawing.Point(3, 1);
			this.lblUnit.Name = "lblUnit";
			this.lblUnit.Size = new System.Drawing.Size(50, 18);
			this.lblUnit.TabIndex = 0;
			this.lblUnit.Text = "Unit:";
			this.lblUnit.Transparent = false;
			// 
			// lbUnits
			// 
			this.lbUnits.BorderFrame = DRAVEVIO.Robotics.Paint.TPU.Controls.BorderFrame.None;
			this.lbUnits.DoubleBuffered = true;
			this.lbUnits.Enabled = false;
			this.lbUnits.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.lbUnits.Location = new System.Drawing.Point(60, 3);
			this.lbUnits.Name = "lbUnits";
			this.lbUnits.SelectedText = "";
			this.lbUnits.Size = new System.Drawing.Size(144, 18);
			this.lbUnits.TabIndex = 1;
			this.lbUnits.Transparent = false;
			this.lbUnits.OnCursorChanged += new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox.TpuListBox_OnCursorChanged(this.lbUnits_OnCursorChanged);
			// 
			// lblMode
			// 
			this.lblMode.Alignment = System.Drawing.StringAlignment.Near;
			this.lblMode.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lblMode.BorderFrame = DRAVEVIO.Robotics.Paint.TPU.Controls.BorderFrame.None;
			this.lblMode.DoubleBuffered = true;
			this.lblMode.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.lblMode.LineAlignment = System.Drawing.StringAlignment.Near;
			this.lblMode.Location = new System.Drawing.Point(3, 23);
			this.lblMode.Name = "lblMode";
			this.lblMode.Size = new System.Drawing.Size(50, 18);
			this.lblMode.TabIndex = 2;
			this.lblMode.Text = "Mode:";
			this.lblMode.Transparent = false;
			// 
			// lbModes
			// 
			this.lbModes.BorderFrame = DRAVEVIO.Robotics.Paint.TPU.Controls.BorderFrame.None;
			this.lbModes.DoubleBuffered = true;
			this.lbModes.Enabled = false;
			this.lbModes.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.lbModes.Location = new System.Drawing.Point(60, 25);
			this.lbModes.Name = "lbModes";
			this.lbModes.SelectedText = "";
			this.lbModes.Size = new System.Drawing.Size(144, 18);
			this.lbModes.TabIndex = 3;
			this.lbModes.Transparent = false;
			this.lbModes.OnCursorChanged += new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox.TpuListBox_OnCursorChanged(this.lbJogModes_OnCursorChanged);
			// 
			// lblFrame
			// 
			this.lblFrame.Alignment = System.Drawing.StringAlignment.Near;
			this.lblFrame.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lblFrame.BorderFrame = DRAVEVIO.Robotics.Paint.TPU.Controls.BorderFrame.None;
			this.lblFrame.DoubleBuffered = true;
			this.lblFrame.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.lblFrame.LineAlignment = System.Drawing.StringAlignment.Near;
			this.lblFrame.Location = new System.Drawing.Point(4, 45);
			this.lblFrame.Name = "lblFrame";
			this.lblFrame.Size = new System.Drawing.Size(50, 18);
			this.lblFrame.TabIndex = 4;
			this.lblFrame.Text = "Frame:";
			this.lblFrame.Transparent = false;
			// 
			// lbFrames
			// 
			this.lbFrames.BorderFrame = DRAVEVIO.Robotics.Paint.TPU.Controls.BorderFrame.None;
			this.lbFrames.DoubleBuffered = true;
			this.lbFrames.Enabled = false;
			this.lbFrames.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.lbFrames.Location = new System.Drawing.Point(60, 47);
			this.lbFrames.Name = "lbFrames";
			this.lbFrames.SelectedText = "";
			this.lbFrames.Size = new System.Drawing.Size(144, 18);
			this.lbFrames.TabIndex = 5;
			this.lbFrames.Transparent = false;
			this.lbFrames.OnCursorChanged += new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox.TpuListBox_OnCursorChanged(this.lbFrame_OnCursorChanged);
			// 
			// lblWObj
			// 
			this.lblWObj.Alignment = System.Drawing.StringAlignment.Near;
			this.lblWObj.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lblWObj.BorderFrame = DRAVEVIO.Robotics.Paint.TPU.Controls.BorderFrame.None;
			this.lblWObj.DoubleBuffered = true;
			this.lblWObj.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.lblWObj.LineAlignment = System.Drawing.StringAlignment.Near;
			this.lblWObj.Location = new System.Drawing.Point(3, 89);
			this.lblWObj.Name = "lblWObj";
			this.lblWObj.Size = new System.Drawing.Size(50, 18);
			this.lblWObj.TabIndex = 8;
			this.lblWObj.Text = "WObj:";
			this.lblWObj.Transparent = false;
			// 
			// lbWObjs
			// 
			this.lbWObjs.BorderFrame = DRAVEVIO.Robotics.Paint.TPU.Controls.BorderFrame.None;
			this.lbWObjs.DoubleBuffered = true;
			this.lbWObjs.Enabled = false;
			this.lbWObjs.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.lbWObjs.Location = new System.Drawing.Point(60, 91);
			this.lbWObjs.Name = "lbWObjs";
			this.lbWObjs.SelectedText = "";
			this.lbWObjs.Size = new System.Drawing.Size(144, 18);
			this.lbWObjs.TabIndex = 9;
			this.lbWObjs.Transparent = false;
			this.lbWObjs.OnCursorChanged += new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox.TpuListBox_OnCursorChanged(this.lbWObjs_OnCursorChanged);
			// 
			// lblTool
			// 
			this.lblTool.Alignment = System.Drawing.StringAlignment.Near;
			this.lblTool.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lblTool.BorderFrame = DRAVEVIO.Robotics.Paint.TPU.Controls.BorderFrame.None;
			this.lblTool.DoubleBuffered = true;
			this.lblTool.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.lblTool.LineAlignment = System.Drawing.StringAlignment.Near;
			this.lblTool.Location = new System.Drawing.Point(4, 67);
			this.lblTool.Name = "lblTool";
			this.lblTool.Size = new System.Drawing.Size(49, 18);
			this.lblTool.TabIndex = 6;
			this.lblTool.Text = "Tool:";
			this.lblTool.Transparent = false;
			// 
			// lbTools
			// 
			this.lbTools.BorderFrame = DRAVEVIO.Robotics.Paint.TPU.Controls.BorderFrame.None;
			this.lbTools.DoubleBuffered = true;
			this.lbTools.Enabled = false;
			this.lbTools.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.lbTools.Location = new System.Drawing.Point(60, 69);
			this.lbTools.Name = "lbTools";
			this.lbTools.SelectedText = "";
			this.lbTools.Size = new System.Drawing.Size(144, 18);
			this.lbTools.TabIndex = 7;
			this.lbTools.Transparent = false;
			this.lbTools.OnCursorChanged += new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox.TpuListBox_OnCursorChanged(this.lbTools_OnCursorChanged);
			// 
			// tpuSmallRobotPosition
			// 
			this.tpuSmallRobotPosition.BackColor = System.Drawing.Color.WhiteSmoke;
			this.tpuSmallRobotPosition.BorderFrame = DRAVEVIO.Robotics.Paint.TPU.Controls.BorderFrame.None;
			this.tpuSmallRobotPosition.DoubleBuffered = true;
			this.tpuSmallRobotPosition.Location = new System.Drawing.Point(213, 3);
			this.tpuSmallRobotPosition.Name = "tpuSmallRobotPosition";
			this.tpuSmallRobotPosition.Size = new System.Drawing.Size(103, 106);
			this.tpuSmallRobotPosition.TabIndex = 10;
			this.tpuSmallRobotPosition.Transparent = false;
			// 
			// TpuPopupJogging
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.Controls.Add(this.lbWObjs);
			this.Controls.Add(this.lbModes);
			this.Controls.Add(this.lbTools);
			this.Controls.Add(this.lbFrames);
			this.Controls.Add(this.lbUnits);
			this.Controls.Add(this.lblTool);
			this.Controls.Add(this.lblFrame);
			this.Controls.Add(this.lblMode);
			this.Controls.Add(this.lblWObj);
			this.Controls.Add(this.tpuSmallRobotPosition);
			this.Controls.Add(this.lblUnit);
			this.Name = "TpuPopupJogging";
			this.Size = new System.Drawing.Size(320, 112);
			this.ResumeLayout(false);

		}

		#endregion

		private TpuLabel lblUnit;
		private TpuListBox lbUnits;
		private TpuLabel lblMode;
		private TpuListBox lbModes;
		private TpuLabel lblFrame;
		private TpuListBox lbFrames;
		private TpuLabel lblWObj;
		private TpuDataListBox lbWObjs;
		private TpuLabel lblTool;
		private TpuDataListBox lbTools;
		private TpuSmallRobotPosition tpuSmallRobotPosition;
	}
}
