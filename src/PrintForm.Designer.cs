namespace brateRix {
	partial class PrintForm {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintForm));
			this.label1 = new System.Windows.Forms.Label();
			this.tB_port = new System.Windows.Forms.TextBox();
			this.btn_socket = new System.Windows.Forms.Button();
			this.rTB_msg = new System.Windows.Forms.RichTextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btn_json = new System.Windows.Forms.Button();
			this.btn_Print = new System.Windows.Forms.Button();
			this.btn_Show = new System.Windows.Forms.Button();
			this.btn_Design = new System.Windows.Forms.Button();
			this.rTB_json = new System.Windows.Forms.RichTextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.btn_tools = new System.Windows.Forms.Button();
			this.btn_Setting = new System.Windows.Forms.Button();
			this.gb_setting = new System.Windows.Forms.GroupBox();
			this.btn_clear = new System.Windows.Forms.Button();
			this.lb_printers = new System.Windows.Forms.ListBox();
			this.btn_Reset = new System.Windows.Forms.Button();
			this.btn_save = new System.Windows.Forms.Button();
			this.cB_BootUp = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.nfi_jalvalin = new System.Windows.Forms.NotifyIcon(this.components);
			this.cMs_nfi = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.online_update = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.online_debug = new System.Windows.Forms.ToolStripMenuItem();
			this.tsm_exit = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.gb_setting.SuspendLayout();
			this.cMs_nfi.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(7, 35);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(29, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "端口";
			// 
			// tB_port
			// 
			this.tB_port.Location = new System.Drawing.Point(36, 31);
			this.tB_port.Name = "tB_port";
			this.tB_port.Size = new System.Drawing.Size(64, 21);
			this.tB_port.TabIndex = 1;
			// 
			// btn_socket
			// 
			this.btn_socket.Location = new System.Drawing.Point(106, 30);
			this.btn_socket.Name = "btn_socket";
			this.btn_socket.Size = new System.Drawing.Size(64, 23);
			this.btn_socket.TabIndex = 2;
			this.btn_socket.Text = "启动";
			this.btn_socket.UseVisualStyleBackColor = true;
			this.btn_socket.Click += new System.EventHandler(this.btn_socket_Click);
			// 
			// rTB_msg
			// 
			this.rTB_msg.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rTB_msg.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.rTB_msg.Location = new System.Drawing.Point(3, 72);
			this.rTB_msg.Name = "rTB_msg";
			this.rTB_msg.Size = new System.Drawing.Size(324, 190);
			this.rTB_msg.TabIndex = 3;
			this.rTB_msg.Text = "";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btn_json);
			this.groupBox1.Controls.Add(this.btn_Print);
			this.groupBox1.Controls.Add(this.btn_Show);
			this.groupBox1.Controls.Add(this.btn_Design);
			this.groupBox1.Controls.Add(this.rTB_json);
			this.groupBox1.Location = new System.Drawing.Point(341, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(330, 265);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "模板工具";
			// 
			// btn_json
			// 
			this.btn_json.Location = new System.Drawing.Point(258, 30);
			this.btn_json.Name = "btn_json";
			this.btn_json.Size = new System.Drawing.Size(64, 23);
			this.btn_json.TabIndex = 8;
			this.btn_json.Text = "JSON格式化";
			this.btn_json.UseVisualStyleBackColor = true;
			this.btn_json.Click += new System.EventHandler(this.btn_json_Click);
			// 
			// btn_Print
			// 
			this.btn_Print.Location = new System.Drawing.Point(174, 30);
			this.btn_Print.Name = "btn_Print";
			this.btn_Print.Size = new System.Drawing.Size(64, 23);
			this.btn_Print.TabIndex = 7;
			this.btn_Print.Text = "打印";
			this.btn_Print.UseVisualStyleBackColor = true;
			this.btn_Print.Click += new System.EventHandler(this.btn_Print_Click);
			// 
			// btn_Show
			// 
			this.btn_Show.Location = new System.Drawing.Point(90, 30);
			this.btn_Show.Name = "btn_Show";
			this.btn_Show.Size = new System.Drawing.Size(64, 23);
			this.btn_Show.TabIndex = 6;
			this.btn_Show.Text = "预览";
			this.btn_Show.UseVisualStyleBackColor = true;
			this.btn_Show.Click += new System.EventHandler(this.btn_Show_Click);
			// 
			// btn_Design
			// 
			this.btn_Design.Location = new System.Drawing.Point(6, 30);
			this.btn_Design.Name = "btn_Design";
			this.btn_Design.Size = new System.Drawing.Size(64, 23);
			this.btn_Design.TabIndex = 5;
			this.btn_Design.Text = "设计";
			this.btn_Design.UseVisualStyleBackColor = true;
			this.btn_Design.Click += new System.EventHandler(this.btn_Design_Click);
			// 
			// rTB_json
			// 
			this.rTB_json.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rTB_json.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.rTB_json.Location = new System.Drawing.Point(3, 72);
			this.rTB_json.Name = "rTB_json";
			this.rTB_json.Size = new System.Drawing.Size(324, 190);
			this.rTB_json.TabIndex = 4;
			this.rTB_json.Text = "";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.btn_tools);
			this.groupBox2.Controls.Add(this.btn_Setting);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.tB_port);
			this.groupBox2.Controls.Add(this.btn_socket);
			this.groupBox2.Controls.Add(this.rTB_msg);
			this.groupBox2.Location = new System.Drawing.Point(5, 12);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(330, 265);
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "启动器";
			// 
			// btn_tools
			// 
			this.btn_tools.Location = new System.Drawing.Point(258, 30);
			this.btn_tools.Name = "btn_tools";
			this.btn_tools.Size = new System.Drawing.Size(64, 23);
			this.btn_tools.TabIndex = 5;
			this.btn_tools.Text = "工具OFF";
			this.btn_tools.UseVisualStyleBackColor = true;
			this.btn_tools.Click += new System.EventHandler(this.btn_tools_Click);
			// 
			// btn_Setting
			// 
			this.btn_Setting.Location = new System.Drawing.Point(182, 30);
			this.btn_Setting.Name = "btn_Setting";
			this.btn_Setting.Size = new System.Drawing.Size(64, 23);
			this.btn_Setting.TabIndex = 4;
			this.btn_Setting.Text = "设置OFF";
			this.btn_Setting.UseVisualStyleBackColor = true;
			this.btn_Setting.Click += new System.EventHandler(this.btn_Setting_Click);
			// 
			// gb_setting
			// 
			this.gb_setting.Controls.Add(this.btn_clear);
			this.gb_setting.Controls.Add(this.lb_printers);
			this.gb_setting.Controls.Add(this.btn_Reset);
			this.gb_setting.Controls.Add(this.btn_save);
			this.gb_setting.Controls.Add(this.cB_BootUp);
			this.gb_setting.Controls.Add(this.label2);
			this.gb_setting.Location = new System.Drawing.Point(5, 283);
			this.gb_setting.Name = "gb_setting";
			this.gb_setting.Size = new System.Drawing.Size(330, 206);
			this.gb_setting.TabIndex = 7;
			this.gb_setting.TabStop = false;
			this.gb_setting.Text = "设置";
			// 
			// btn_clear
			// 
			this.btn_clear.Location = new System.Drawing.Point(106, 23);
			this.btn_clear.Name = "btn_clear";
			this.btn_clear.Size = new System.Drawing.Size(64, 23);
			this.btn_clear.TabIndex = 5;
			this.btn_clear.Text = "清理";
			this.btn_clear.UseVisualStyleBackColor = true;
			this.btn_clear.Click += new System.EventHandler(this.btn_clear_Click);
			// 
			// lb_printers
			// 
			this.lb_printers.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lb_printers.FormattingEnabled = true;
			this.lb_printers.ItemHeight = 12;
			this.lb_printers.Location = new System.Drawing.Point(3, 58);
			this.lb_printers.Name = "lb_printers";
			this.lb_printers.Size = new System.Drawing.Size(324, 144);
			this.lb_printers.TabIndex = 4;
			// 
			// btn_Reset
			// 
			this.btn_Reset.Location = new System.Drawing.Point(260, 23);
			this.btn_Reset.Name = "btn_Reset";
			this.btn_Reset.Size = new System.Drawing.Size(64, 23);
			this.btn_Reset.TabIndex = 3;
			this.btn_Reset.Text = "重置";
			this.btn_Reset.UseVisualStyleBackColor = true;
			this.btn_Reset.Click += new System.EventHandler(this.btn_Reset_Click);
			// 
			// btn_save
			// 
			this.btn_save.Location = new System.Drawing.Point(182, 23);
			this.btn_save.Name = "btn_save";
			this.btn_save.Size = new System.Drawing.Size(64, 23);
			this.btn_save.TabIndex = 2;
			this.btn_save.Text = "保存";
			this.btn_save.UseVisualStyleBackColor = true;
			this.btn_save.Click += new System.EventHandler(this.btn_save_Click);
			// 
			// cB_BootUp
			// 
			this.cB_BootUp.AutoSize = true;
			this.cB_BootUp.Location = new System.Drawing.Point(70, 27);
			this.cB_BootUp.Name = "cB_BootUp";
			this.cB_BootUp.Size = new System.Drawing.Size(15, 14);
			this.cB_BootUp.TabIndex = 1;
			this.cB_BootUp.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(7, 27);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(53, 12);
			this.label2.TabIndex = 0;
			this.label2.Text = "开机自启";
			// 
			// nfi_jalvalin
			// 
			this.nfi_jalvalin.ContextMenuStrip = this.cMs_nfi;
			this.nfi_jalvalin.Icon = ((System.Drawing.Icon)(resources.GetObject("nfi_jalvalin.Icon")));
			this.nfi_jalvalin.Text = "简单打印服务";
			this.nfi_jalvalin.Visible = true;
			this.nfi_jalvalin.DoubleClick += new System.EventHandler(this.nfi_jalvalin_DoubleClick);
			// 
			// cMs_nfi
			// 
			this.cMs_nfi.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.online_update,
			this.toolStripSeparator1,
			this.online_debug,
			this.tsm_exit});
			this.cMs_nfi.Name = "cMs_nfi";
			this.cMs_nfi.Size = new System.Drawing.Size(181, 98);
			// 
			// online_update
			// 
			this.online_update.Name = "online_update";
			this.online_update.Size = new System.Drawing.Size(180, 22);
			this.online_update.Text = "在线升级";
			this.online_update.Click += new System.EventHandler(this.online_update_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
			// 
			// online_debug
			// 
			this.online_debug.Name = "online_debug";
			this.online_debug.Size = new System.Drawing.Size(180, 22);
			this.online_debug.Text = "在线调试";
			this.online_debug.Click += new System.EventHandler(this.online_debug_Click);
			// 
			// tsm_exit
			// 
			this.tsm_exit.Name = "tsm_exit";
			this.tsm_exit.Size = new System.Drawing.Size(180, 22);
			this.tsm_exit.Text = "退出程序";
			this.tsm_exit.Click += new System.EventHandler(this.tsm_exit_Click);
			// 
			// PrintForm
			// 
			this.AllowDrop = true;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ClientSize = new System.Drawing.Size(339, 281);
			this.Controls.Add(this.gb_setting);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "PrintForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "简单打印服务(www.print-vendor.example)";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PrintForm_FormClosing);
			this.Load += new System.EventHandler(this.PrintForm_Load);
			this.Resize += new System.EventHandler(this.PrintForm_Resize);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.gb_setting.ResumeLayout(false);
			this.gb_setting.PerformLayout();
			this.cMs_nfi.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tB_port;
		private System.Windows.Forms.Button btn_socket;
		private System.Windows.Forms.RichTextBox rTB_msg;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btn_json;
		private System.Windows.Forms.Button btn_Print;
		private System.Windows.Forms.Button btn_Show;
		private System.Windows.Forms.Button btn_Design;
		private System.Windows.Forms.RichTextBox rTB_json;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button btn_tools;
		private System.Windows.Forms.Button btn_Setting;
		private System.Windows.Forms.GroupBox gb_setting;
		private System.Windows.Forms.Button btn_Reset;
		private System.Windows.Forms.Button btn_save;
		private System.Windows.Forms.CheckBox cB_BootUp;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NotifyIcon nfi_jalvalin;
		private System.Windows.Forms.ContextMenuStrip cMs_nfi;
		private System.Windows.Forms.ToolStripMenuItem tsm_exit;
		private System.Windows.Forms.ListBox lb_printers;
		private System.Windows.Forms.Button btn_clear;
		private System.Windows.Forms.ToolStripMenuItem online_update;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem online_debug;
	}
}
