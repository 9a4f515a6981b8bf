/*
 * Edits one field of a FieldList: a text box holds its name, and each of four kinds of field data
 * (boundary, obstacles, contour, application map) gets a read-only "present" check box plus Import
 * and Delete buttons. The caller sets FieldName and CurrentFieldList before showing the form,
 * because Load and every handler query the list by that name. After each import or delete that
 * succeeds, the form raises FieldChanged and re-reads the field's details to update the check
 * boxes and delete buttons. Imports gather input through a file dialog, zip extraction into the
 * temp folder or a sub-dialog, and pass it to navGuideDesktopFSIFReader with the list's store file
 * and version and the field's file name. OK renames the field after validation, and a rejected
 * name keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using log4net;
using ICSharpCode.SharpZipLib.Zip;

using Peltator.Api.Math;

using navGuideDesktopV2.Enums;
using navGuideDesktopV2.HelpClasses;
using navGuideDesktopV2.Struct;

using UC = MultiLang;

namespace navGuideDesktopV2.Forms
{
	using Properties = navGuideDesktopEx.Properties;

	/// <summary>
	/// Dialog zur Bearbeitung der einzelnen Felddaten
	/// </summary>
	public class EditForm : System.Windows.Forms.Form
	{
		#region Steuerelementvariablen
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnDeleteContour;
		private System.Windows.Forms.Button btnImportContour;
		private System.Windows.Forms.Button btnImportObstacle;
		private System.Windows.Forms.Button btnDeleteObstacle;
		private System.Windows.Forms.Button btnImportAppMap;
		private System.Windows.Forms.Button btnDeleteAppMap;
		private System.Windows.Forms.Button btnImportBoundary;
		private System.Windows.Forms.Button btnDeleteBoundary;
		private System.Windows.Forms.CheckBox cbxObstacle;
		private System.Windows.Forms.CheckBox cbxContour;
		private System.Windows.Forms.Label lblContour;
		private System.Windows.Forms.Label lblObstacle;
		private System.Windows.Forms.TextBox txtFieldName;
		private System.Windows.Forms.CheckBox cbxAppMap;
		private System.Windows.Forms.Label lblAppMap;
		private System.Windows.Forms.CheckBox cbxBoundary;
		private System.Windows.Forms.Label lblBoundary;
		private System.Windows.Forms.Label lblFieldName;
		private System.Windows.Forms.ContextMenuStrip cmsContour;
		private System.Windows.Forms.ToolStripMenuItem mnuABLine;
		private System.Windows.Forms.ToolStripMenuItem mnuSmoothedContour;
		private System.Windows.Forms.ToolStripMenuItem mnuIdenticaContour;
		private System.Windows.Forms.ToolStripMenuItem mnuAplusAngle;
		private System.Windows.Forms.ContextMenuStrip cmsGatheringFieldData;
		private System.Windows.Forms.ToolStripMenuItem mnuManualGathering;
		private System.Windows.Forms.ToolStripMenuItem mnuFromShapeFile;
		private System.Windows.Forms.Panel panelButtonbar;
		private System.Windows.Forms.Panel panelContour;
		private System.Windows.Forms.Panel panelObstacle;
		private System.Windows.Forms.Panel panelBoundary;
		private System.Windows.Forms.Panel panelFieldName;
		private System.Windows.Forms.Panel panelAppMap;
		private TableLayoutPanel tableLayoutPanel2;
		#endregion

		#region Formulareigenschaften
		/// <summary>
		/// Backing delegate for FieldChanged; the import and delete methods invoke it directly
		/// after a successful change, passing null as the event arguments.
		/// </summary>
		private EventHandler m_FieldChanged;
		/// <summary>
		/// Name of the field being edited; it is the key for every CurrentFieldList lookup and is
		/// replaced only after RenameField reports success.
		/// </summary>
		private string m_FieldName;
		/// <summary>
		/// List that owns the edited field; it must be set before the form loads, since
		/// EditForm_Load already calls GetFieldDetails on it.
		/// </summary>
		private FieldList m_CurrentFieldList;

		/// <summary>
		/// Feldnamen-Ereignis
		/// </summary>
		public event EventHandler FieldChanged
		{
			// Explicit accessors that add to or remove from m_FieldChanged.
			add { m_FieldChanged += value; }
			remove { m_FieldChanged -= value; }
		}

		/// <summary>
		/// Feldname
		/// </summary>
		public string FieldName
		{
			get { return m_FieldName; }
			set { m_FieldName = value; }
		}

		/// <summary>
		/// aktuelle Feldliste
		/// </summary>
		public FieldList CurrentFieldList
		{
			get { return m_CurrentFieldList; }
			set { m_CurrentFieldList = value; }
		}
		#endregion

		/// <summary>
		/// Konstruktor
		/// </summary>
		public EditForm()
		{
			// InitializeComponent must run first, because ml_UpdateControls writes the Text of the
			// controls it creates.
			InitializeComponent();
			ml_UpdateControls();
		}

		#region Bereinigung
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components, including the two context menus registered with the container,
			// are released only on an explicit Dispose, not from the finalizer.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Container for the two context menus, which are built with it so they are disposed
		/// together with the form.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Builds a one-column table of six rows: the field name, boundary, obstacles, contour and
		/// application map each take 20 percent of the height, and the OK/Cancel bar has a fixed 40
		/// pixels. The "present" check boxes are disabled so only code can change them, and the
		/// contour and boundary Import buttons react to MouseDown in order to open their context
		/// menus at the pointer.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panelButtonbar = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.panelContour = new System.Windows.Forms.Panel();
			this.cbxContour = new System.Windows.Forms.CheckBox();
			this.btnDeleteContour = new System.Windows.Forms.Button();
			this.btnImportContour = new System.Windows.Forms.Button();
			this.lblContour = new System.Windows.Forms.Label();
			this.panelObstacle = new System.Windows.Forms.Panel();
			this.cbxObstacle = new System.Windows.Forms.CheckBox();
			this.btnImportObstacle = new System.Windows.Forms.Button();
			this.lblObstacle = new System.Windows.Forms.Label();
			this.btnDeleteObstacle = new System.Windows.Forms.Button();
			this.panelBoundary = new System.Windows.Forms.Panel();
			this.cbxBoundary = new System.Windows.Forms.CheckBox();
			this.btnImportBoundary = new System.Windows.Forms.Button();
			this.lblBoundary = new System.Windows.Forms.Label();
			this.btnDeleteBoundary = new System.Windows.Forms.Button();
			this.panelFieldName = new System.Windows.Forms.Panel();
			this.txtFieldName = new System.Windows.Forms.TextBox();
			this.lblFieldName = new System.Windows.Forms.Label();
			this.panelAppMap = new System.Windows.Forms.Panel();
			this.cbxAppMap = new System.Windows.Forms.CheckBox();
			this.btnDeleteAppMap = new System.Windows.Forms.Button();
			this.btnImportAppMap = new System.Windows.Forms.Button();
			this.lblAppMap = new System.Windows.Forms.Label();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.cmsContour = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuABLine = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSmoothedContour = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuIdenticaContour = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAplusAngle = new System.Windows.Forms.ToolStripMenuItem();
			this.cmsGatheringFieldData = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuManualGathering = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFromShapeFile = new System.Windows.Forms.ToolStripMenuItem();
			this.panelButtonbar.SuspendLayout();
			this.panelContour.SuspendLayout();
			this.panelObstacle.SuspendLayout();
			this.panelBoundary.SuspendLayout();
			this.panelFieldName.SuspendLayout();
			this.panelAppMap.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.cmsContour.SuspendLayout();
			this.cmsGatheringFieldData.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelButtonbar
			// 
			this.panelButtonbar.Controls.Add(this.btnCancel);
			this.panelButtonbar.Controls.Add(this.btnOK);
			this.panelButtonbar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelButtonbar.Location = new System.Drawing.Point(3, 183);
			this.panelButtonbar.Name = "panelButtonbar";
			this.panelButtonbar.Size = new System.Drawing.Size(333, 38);
			this.panelButtonbar.TabIndex = 5;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(249, 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Abbrechen";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(9, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "Ok";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// panelContour
			// 
			this.panelContour.Controls.Add(this.cbxContour);
			this.panelContour.Controls.Add(this.btnDeleteContour);
			this.panelContour.Controls.Add(this.btnImportContour);
			this.panelContour.Controls.Add(this.lblContour);
			this.panelContour.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContour.Location = new System.Drawing.Point(3, 111);
			this.panelContour.Name = "panelContour";
			this.panelContour.Size = new System.Drawing.Size(333, 30);
			this.panelContour.TabIndex = 3;
			// 
			// cbxContour
			// 
			this.cbxContour.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbxContour.AutoSize = true;
			this.cbxContour.Enabled = false;
			this.cbxContour.Location = new System.Drawing.Point(85, 7);
			this.cbxContour.Name = "cbxContour";
			this.cbxContour.Size = new System.Drawing.Size(77, 17);
			this.cbxContour.TabIndex = 1;
			this.cbxContour.Text = "vorhanden";
			this.cbxContour.UseVisualStyleBackColor = true;
			// 
			// btnDeleteContour
			// 
			this.btnDeleteContour.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteContour.Location = new System.Drawing.Point(249, 3);
			this.btnDeleteContour.Name = "btnDeleteContour";
			this.btnDeleteContour.Size = new System.Drawing.Size(75, 23);
			this.btnDeleteContour.TabIndex = 3;
			this.btnDeleteContour.Text = "Löschen";
			this.btnDeleteContour.UseVisualStyleBackColor = true;
			this.btnDeleteContour.Click += new System.EventHandler(this.btnDeleteContour_Click);
			// 
			// btnImportContour
			// 
			this.btnImportContour.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnImportContour.Location = new System.Drawing.Point(168, 3);
			this.btnImportContour.Name = "btnImportContour";
			this.btnImportContour.Size = new System.Drawing.Size(75, 23);
			this.btnImportContour.TabIndex = 2;
			this.btnImportContour.Text = "Import";
			this.btnImportContour.UseVisualStyleBackColor = true;
			this.btnImportContour.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnImportContour_MouseDown);
			// 
			// lblContour
			// 
			this.lblContour.AutoSize = true;
			this.lblContour.Location = new System.Drawing.Point(9, 8);
			this.lblContour.Name = "lblContour";
			this.lblContour.Size = new System.Drawing.Size(41, 13);
			this.lblContour.TabIndex = 0;
			this.lblContour.Text = "Kontur:";
			// 
			// panelObstacle
			// 
			this.panelObstacle.Controls.Add(this.cbxObstacle);
			this.panelObstacle.Controls.Add(this.btnImportObstacle);
			this.panelObstacle.Controls.Add(this.lblObstacle);
			this.panelObstacle.Controls.Add(this.btnDeleteObstacle);
			this.panelObstacle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelObstacle.Location = new System.Drawing.Point(3, 75);
			this.panelObstacle.Name = "panelObstacle";
			this.panelObstacle.Size = new System.Drawing.Size(333, 30);
			this.panelObstacle.TabIndex = 2;
			// 
			// cbxObstacle
			// 
			this.cbxObstacle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbxObstacle.AutoSize = true;
			this.cbxObstacle.Enabled = false;
			this.cbxObstacle.Location = new System.Drawing.Point(85, 7);
			this.cbxObstacle.Name = "cbxObstacle";
			this.cbxObstacle.Size = new System.Drawing.Size(77, 17);
			this.cbxObstacle.TabIndex = 1;
			this.cbxObstacle.Text = "vorhanden";
			this.cbxObstacle.UseVisualStyleBackColor = true;
			// 
			// btnImportObstacle
			// 
			this.btnImportObstacle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnImportObstacle.Location = new System.Drawing.Point(168, 3);
			this.btnImportObstacle.Name = "btnImportObstacle";
			this.btnImportObstacle.Size = new System.Drawing.Size(75, 23);
			this.btnImportObstacle.TabIndex = 2;
			this.btnImportObstacle.Text = "Import";
			this.btnImportObstacle.UseVisualStyleBackColor = true;
			this.btnImportObstacle.Click += new System.EventHandler(this.btnImportObstacle_Click);
			// 
			// lblObstacle
			// 
			this.lblObstacle.AutoSize = true;
			this.lblObstacle.Location = new System.Drawing.Point(9, 8);
			this.lblObstacle.Name = "lblObstacle";
			this.lblObstacle.Size = new System.Drawing.Size(65, 13);
			this.lblObstacle.TabIndex = 0;
			this.lblObstacle.Text = "Hindernisse:";
			// 
			// btnDeleteObstacle
			// 
			this.btnDeleteObstacle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteObstacle.Location = new System.Drawing.Point(249, 3);
			this.btnDeleteObstacle.Name = "btnDeleteObstacle";
			this.btnDeleteObstacle.Size = new System.Drawing.Size(75, 23);
			this.btnDeleteObstacle.TabIndex = 3;
			this.btnDeleteObstacle.Text = "Löschen";
			this.btnDeleteObstacle.UseVisualStyleBackColor = true;
			this.btnDeleteObstacle.Click += new System.EventHandler(this.btnDeleteObstacle_Click);
			// 
			// panelBoundary
			// 
			this.panelBoundary.Controls.Add(this.cbxBoundary);
			this.panelBoundary.Controls.Add(this.btnImportBoundary);
			this.panelBoundary.Controls.Add(this.lblBoundary);
			this.panelBoundary.Controls.Add(this.btnDeleteBoundary);
			this.panelBoundary.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBoundary.Location = new System.Drawing.Point(3, 39);
			this.panelBoundary.Name = "panelBoundary";
			this.panelBoundary.Size = new System.Drawing.Size(333, 30);
			this.panelBoundary.TabIndex = 1;
			// 
			// cbxBoundary
			// 
			this.cbxBoundary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbxBoundary.AutoSize = true;
			this.cbxBoundary.Enabled = false;
			this.cbxBoundary.Location = new System.Drawing.Point(85, 7);
			this.cbxBoundary.Name = "cbxBoundary";
			this.cbxBoundary.Size = new System.Drawing.Size(77, 17);
			this.cbxBoundary.TabIndex = 1;
			this.cbxBoundary.Text = "vorhanden";
			this.cbxBoundary.UseVisualStyleBackColor = true;
			// 
			// btnImportBoundary
			// 
			this.btnImportBoundary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnImportBoundary.Location = new System.Drawing.Point(168, 3);
			this.btnImportBoundary.Name = "btnImportBoundary";
			this.btnImportBoundary.Size = new System.Drawing.Size(75, 23);
			this.btnImportBoundary.TabIndex = 2;
			this.btnImportBoundary.Text = "Import";
			this.btnImportBoundary.UseVisualStyleBackColor = true;
			this.btnImportBoundary.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnImportBoundary_MouseDown);
			// 
			// lblBoundary
			// 
			this.lblBoundary.AutoSize = true;
			this.lblBoundary.Location = new System.Drawing.Point(9, 8);
			this.lblBoundary.Name = "lblBoundary";
			this.lblBoundary.Size = new System.Drawing.Size(62, 13);
			this.lblBoundary.TabIndex = 0;
			this.lblBoundary.Text = "Feldgrenze:";
			this.lblBoundary.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// btnDeleteBoundary
			// 
			this.btnDeleteBoundary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteBoundary.Location = new System.Drawing.Point(249, 3);
			this.btnDeleteBoundary.Name = "btnDeleteBoundary";
			this.btnDeleteBoundary.Size = new System.Drawing.Size(75, 23);
			this.btnDeleteBoundary.TabIndex = 3;
			this.btnDeleteBoundary.Text = "Löschen";
			this.btnDeleteBoundary.UseVisualStyleBackColor = true;
			this.btnDeleteBoundary.Click += new System.EventHandler(this.btnDeleteBoundary_Click);
			// 
			// panelFieldName
			// 
			this.panelFieldName.Controls.Add(this.txtFieldName);
			this.panelFieldName.Controls.Add(this.lblFieldName);
			this.panelFieldName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelFieldName.Location = new System.Drawing.Point(3, 3);
			this.panelFieldName.Name = "panelFieldName";
			this.panelFieldName.Size = new System.Drawing.Size(333, 30);
			this.panelFieldName.TabIndex = 0;
			// 
			// txtFieldName
			// 
			this.txtFieldName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFieldName.Location = new System.Drawing.Point(80, 6);
			this.txtFieldName.MaxLength = 80;
			this.txtFieldName.Name = "txtFieldName";
			this.txtFieldName.Size = new System.Drawing.Size(244, 20);
			this.txtFieldName.TabIndex = 1;
			// 
			// lblFieldName
			// 
			this.lblFieldName.Location = new System.Drawing.Point(9, 9);
			this.lblFieldName.Name = "lblFieldName";
			this.lblFieldName.Size = new System.Drawing.Size(65, 17);
			this.lblFieldName.TabIndex = 0;
			this.lblFieldName.Text = "Feldname:";
			this.lblFieldName.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// panelAppMap
			// 
			this.panelAppMap.Controls.Add(this.cbxAppMap);
			this.panelAppMap.Controls.Add(this.btnDeleteAppMap);
			this.panelAppMap.Controls.Add(this.btnImportAppMap);
			this.panelAppMap.Controls.Add(this.lblAppMap);
			this.panelAppMap.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelAppMap.Location = new System.Drawing.Point(3, 147);
			this.panelAppMap.Name = "panelAppMap";
			this.panelAppMap.Size = new System.Drawing.Size(333, 30);
			this.panelAppMap.TabIndex = 4;
			// 
			// cbxAppMap
			// 
			this.cbxAppMap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbxAppMap.AutoSize = true;
			this.cbxAppMap.Enabled = false;
			this.cbxAppMap.Location = new System.Drawing.Point(85, 7);
			this.cbxAppMap.Name = "cbxAppMap";
			this.cbxAppMap.Size = new System.Drawing.Size(77, 17);
			this.cbxAppMap.TabIndex = 1;
			this.cbxAppMap.Text = "vorhanden";
			this.cbxAppMap.UseVisualStyleBackColor = true;
			// 
			// btnDeleteAppMap
			// 
			this.btnDeleteAppMap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteAppMap.Location = new System.Drawing.Point(249, 3);
			this.btnDeleteAppMap.Name = "btnDeleteAppMap";
			this.btnDeleteAppMap.Size = new System.Drawing.Size(75, 23);
			this.btnDeleteAppMap.TabIndex = 3;
			this.btnDeleteAppMap.Text = "Löschen";
			this.btnDeleteAppMap.UseVisualStyleBackColor = true;
			this.btnDeleteAppMap.Click += new System.EventHandler(this.btnDeleteAppMap_Click);
			// 
			// btnImportAppMap
			// 
			this.btnImportAppMap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnImportAppMap.Location = new System.Drawing.Point(168, 3);
			this.btnImportAppMap.Name = "btnImportAppMap";
			this.btnImportAppMap.Size = new System.Drawing.Size(75, 23);
			this.btnImportAppMap.TabIndex = 2;
			this.btnImportAppMap.Text = "Import";
			this.btnImportAppMap.UseVisualStyleBackColor = true;
			this.btnImportAppMap.Click += new System.EventHandler(this.btnImportAppMap_Click);
			// 
			// lblAppMap
			// 
			this.lblAppMap.AutoSize = true;
			this.lblAppMap.Location = new System.Drawing.Point(9, 8);
			this.lblAppMap.Name = "lblAppMap";
			this.lblAppMap.Size = new System.Drawing.Size(62, 13);
			this.lblAppMap.TabIndex = 0;
			this.lblAppMap.Text = "Appl.-Karte:";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 1;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this.panelAppMap, 0, 4);
			this.tableLayoutPanel2.Controls.Add(this.panelFieldName, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.panelBoundary, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.panelObstacle, 0, 2);
			this.tableLayoutPanel2.Controls.Add(this.panelContour, 0, 3);
			this.tableLayoutPanel2.Controls.Add(this.panelButtonbar, 0, 5);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 6;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20.00001F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(339, 224);
			this.tableLayoutPanel2.TabIndex = 0;
			// 
			// cmsContour
			// 
			this.cmsContour.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuABLine,
            this.mnuSmoothedContour,
            this.mnuIdenticaContour,
            this.mnuAplusAngle});
			this.cmsContour.Name = "cmsContour";
			this.cmsContour.Size = new System.Drawing.Size(168, 92);
			// 
			// mnuABLine
			// 
			this.mnuABLine.Name = "mnuABLine";
			this.mnuABLine.Size = new System.Drawing.Size(167, 22);
			this.mnuABLine.Text = "AB Line";
			this.mnuABLine.Click += new System.EventHandler(this.mnuABLine_Click);
			// 
			// mnuSmoothedContour
			// 
			this.mnuSmoothedContour.Name = "mnuSmoothedContour";
			this.mnuSmoothedContour.Size = new System.Drawing.Size(167, 22);
			this.mnuSmoothedContour.Text = "Geglättete Kontur";
			this.mnuSmoothedContour.Click += new System.EventHandler(this.mnuSmoothedContour_Click);
			// 
			// mnuIdenticaContour
			// 
			this.mnuIdenticaContour.Name = "mnuIdenticaContour";
			this.mnuIdenticaContour.Size = new System.Drawing.Size(167, 22);
			this.mnuIdenticaContour.Text = "Identical Contour";
			this.mnuIdenticaContour.Click += new System.EventHandler(this.mnuIdenticaContour_Click);
			// 
			// mnuAplusAngle
			// 
			this.mnuAplusAngle.Name = "mnuAplusAngle";
			this.mnuAplusAngle.Size = new System.Drawing.Size(167, 22);
			this.mnuAplusAngle.Text = "A+ Winkel";
			this.mnuAplusAngle.Click += new System.EventHandler(this.mnuAplusAngle_Click);
			// 
			// cmsGatheringFieldData
			// 
			this.cmsGatheringFieldData.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuManualGathering,
            this.mnuFromShapeFile});
			this.cmsGatheringFieldData.Name = "cmsGatheringFieldData";
			this.cmsGatheringFieldData.Size = new System.Drawing.Size(209, 48);
			// 
			// mnuManualGathering
			// 
			this.mnuManualGathering.Name = "mnuManualGathering";
			this.mnuManualGathering.Size = new System.Drawing.Size(208, 22);
			this.mnuManualGathering.Text = "Manuelle Dateneingabe";
			this.mnuManualGathering.Click += new System.EventHandler(this.mnuManualGathering_Click);
			// 
			// mnuFromShapeFile
			// 
			this.mnuFromShapeFile.Name = "mnuFromShapeFile";
			this.mnuFromShapeFile.Size = new System.Drawing.Size(208, 22);
			this.mnuFromShapeFile.Text = "Einlesen aus Shape-Datei ";
			this.mnuFromShapeFile.Click += new System.EventHandler(this.mnuFromShapeFile_Click);
			// 
			// EditForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(339, 224);
			this.Controls.Add(this.tableLayoutPanel2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "EditForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Bearbeiten";
			this.Load += new System.EventHandler(this.EditForm_Load);
			this.panelButtonbar.ResumeLayout(false);
			this.panelContour.ResumeLayout(false);
			this.panelContour.PerformLayout();
			this.panelObstacle.ResumeLayout(false);
			this.panelObstacle.PerformLayout();
			this.panelBoundary.ResumeLayout(false);
			this.panelBoundary.PerformLayout();
			this.panelFieldName.ResumeLayout(false);
			this.panelFieldName.PerformLayout();
			this.panelAppMap.ResumeLayout(false);
			this.panelAppMap.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.cmsContour.ResumeLayout(false);
			this.cmsGatheringFieldData.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Ereignisse
		/// <summary>
		/// One logger shared by all instances; it is used only to record failed zip extraction.
		/// </summary>
		private static ILog m_Logger = LogManager.GetLogger("EditForm.cs");

		/// <summary>
		/// Shows the current name and sets the check boxes and delete buttons from the field's
		/// stored data.
		/// </summary>
		private void EditForm_Load(object sender, EventArgs e)
		{
			txtFieldName.Text = FieldName;
			CheckIsOBjectExistsForField();
		}

		/// <summary>
		/// btnOK has no DialogResult set in the designer, so this handler decides whether the
		/// dialog closes.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			// Trimmed first, so a name of only blanks turns into an empty string and is rejected
			// by CanChangeFieldName.
			string newFieldName = this.txtFieldName.Text.Trim();
			// Compared without regard to case: changing "Field" to "FIELD" skips validation and
			// renaming and simply closes with OK.
			if (string.Compare(FieldName, newFieldName, true) != 0)
			{
				if (CanChangeFieldName(newFieldName))
				{
					// If the list refuses the rename, FieldName keeps its old value, yet the
					// dialog still closes with OK.
					if (CurrentFieldList.RenameField(FieldName, newFieldName))
					{
						FieldName = newFieldName;
					}
				}
				else
				{
					// None stops the form from closing, so the user can correct the name after the
					// warning.
					this.DialogResult = DialogResult.None;
					return;
				}
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Also reached through Escape, since btnCancel is the form's CancelButton.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Opens the choice between manual input and shape file at the click position; any mouse
		/// button opens it.
		/// </summary>
		private void btnImportBoundary_MouseDown(object sender, MouseEventArgs e)
		{
			cmsGatheringFieldData.Show(btnImportBoundary, e.Location);
		}

		private void btnDeleteBoundary_Click(object sender, EventArgs e)
		{
			DeleteData(NavGuideObjectTypes.Boundary);
		}

		private void btnImportObstacle_Click(object sender, EventArgs e)
		{
			ImportObstacle();
		}

		private void btnDeleteObstacle_Click(object sender, EventArgs e)
		{
			DeleteData(NavGuideObjectTypes.Obstacle);
		}

		/// <summary>
		/// Only the left button opens the contour menu; before that, the A+ angle entry is shown or
		/// hidden to match the field's version.
		/// </summary>
		private void btnImportContour_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				FieldInfo fieldInfo = CurrentFieldList.GetFieldDetails(FieldName);
				// The A+ entry is hidden when the version is empty, "V1.10" or "V1.20", and shown
				// for any other version: for "V1.30" the inner condition is true, its negation
				// false and the "V1.20" test false, so hideAplusAngle is false.
				Boolean hideAplusAngle = !(fieldInfo.Version.Length != 0 && string.Compare(fieldInfo.Version, "V1.10") != 0)
					|| string.Compare(fieldInfo.Version, "V1.20") == 0;
				mnuAplusAngle.Visible = !hideAplusAngle;
				cmsContour.Show(btnImportContour, e.Location);
			}
		}

		private void btnDeleteContour_Click(object sender, EventArgs e)
		{
			DeleteData(NavGuideObjectTypes.Contour);
		}

		private void btnImportAppMap_Click(object sender, EventArgs e)
		{
			ImportApplicationMap();
		}

		private void btnDeleteAppMap_Click(object sender, EventArgs e)
		{
			DeleteData(NavGuideObjectTypes.ApplicationMap);
		}

		private void mnuABLine_Click(object sender, EventArgs e)
		{
			ImportContour(NavGuideContour.ABLine);
		}

		private void mnuSmoothedContour_Click(object sender, EventArgs e)
		{
			ImportContour(NavGuideContour.SmoothedContour);
		}

		private void mnuIdenticaContour_Click(object sender, EventArgs e)
		{
			ImportContour(NavGuideContour.IdenticalContour);
		}

		private void mnuAplusAngle_Click(object sender, EventArgs e)
		{
			ImportContour(NavGuideContour.AplusAngle);
		}

		private void mnuManualGathering_Click(object sender, EventArgs e)
		{
			ImportBoundaryManual();
		}

		private void mnuFromShapeFile_Click(object sender, EventArgs e)
		{
			ImportBoundary();
		}
		#endregion

		#region Import / Export
		/// <summary>
		/// Kontur für das Feld importieren
		/// </summary>
		private void ImportContour(NavGuideContour navGuideContour)
		{
			// An AB line and an A+ angle come from their own dialogs; the other contour kinds are
			// read from a shape file. Each branch returns quietly on cancel or on a failed import.
			FieldInfo fieldInfo = CurrentFieldList.GetFieldDetails(FieldName);
			// AvailableFieldInfo is a flag set, and overwriting existing contour data needs a Yes;
			// the same prompt guards the other import methods.
			if ((fieldInfo.AvailableFieldInfo & NavGuideObjectTypes.Contour) == NavGuideObjectTypes.Contour)
			{
				if (MessageBox.Show(UC.ml.ml_string(98, "Daten zu diesem Feld vorhanden.") + UC.ml.ml_string(97, "Überschreiben?"),
					Properties.Resources.MDI_Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					return;
			}
			if (navGuideContour == NavGuideContour.ABLine)
			{
				ContourABLineForm frmContourABLine = new ContourABLineForm();
				if (frmContourABLine.ShowDialog(this) == DialogResult.OK)
				{
					if (!navGuideDesktopFSIFReader.ImportContourABLine(CurrentFieldList.NGStoreFile, CurrentFieldList.Version,
						fieldInfo.FileName, frmContourABLine.PointA, frmContourABLine.PointB))
						return;
				}
				else
				{
					return;
				}
			}
			else if (navGuideContour == NavGuideContour.AplusAngle)
			{
				ContourAplusAngleForm frmContourAplusAngle = new ContourAplusAngleForm();
				if (frmContourAplusAngle.ShowDialog(this) == DialogResult.OK)
				{
					if (!navGuideDesktopFSIFReader.ImportContourAplusAngle(CurrentFieldList.NGStoreFile, CurrentFieldList.Version,
						fieldInfo.FileName, frmContourAplusAngle.Point, frmContourAplusAngle.AngularDegree))
						return;
				}
				else
				{
					return;
				}
			}
			else
			{
				// The shape-file branch handles both smoothed and identical contours, passing
				// navGuideContour on to the reader.
				string shapeFileName = GetShapeFile();
				if (shapeFileName == null || shapeFileName.Length == 0) { return; }
				// The filter only limits what the dialog lists, so a chosen name is checked again
				// for the .shp extension.
				if (!shapeFileName.EndsWith(".shp", StringComparison.CurrentCultureIgnoreCase))
				{
					MessageBox.Show(UC.ml.ml_string(99, "Für das ausgewählte Objekt sind keine Informationen verfügbar!"),
						Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				if (!navGuideDesktopFSIFReader.ImportContour(CurrentFieldList.NGStoreFile, CurrentFieldList.Version,
					fieldInfo.FileName, shapeFileName, navGuideContour))
					return;
			}
			// The event is raised before the refresh and the completion message, so subscribers
			// already see the change while the message box is open.
			m_FieldChanged(this, null);
			CheckIsOBjectExistsForField();
			MessageBox.Show(UC.ml.ml_string(100, "Import abgeschlossen."),
					Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Feldgrenze aus manueller Dateneingabe importieren
		/// </summary>
		private void ImportBoundaryManual()
		{
			// Takes the boundary from points typed into GatheringOfDataForm together with the
			// coordinate system chosen there; if that dialog is cancelled or the import fails,
			// nothing changes and no message is shown.
			FieldInfo fieldInfo = CurrentFieldList.GetFieldDetails(FieldName);
			if ((fieldInfo.AvailableFieldInfo & NavGuideObjectTypes.Boundary) == NavGuideObjectTypes.Boundary)
			{
				if (MessageBox.Show(UC.ml.ml_string(98, "Daten zu diesem Feld vorhanden.") + UC.ml.ml_string(97, "Überschreiben?"),
					Properties.Resources.MDI_Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					return;
			}
			GatheringOfDataForm frmGathering = new GatheringOfDataForm();
			if (frmGathering.ShowDialog(this) == DialogResult.OK)
			{
				string coordinateSystem = frmGathering.CoordinateSystem;
				List<GeoPoint> points = frmGathering.Points;
				if (navGuideDesktopFSIFReader.ImportBoundaryManual(CurrentFieldList.NGStoreFile, CurrentFieldList.Version,
					fieldInfo.FileName, coordinateSystem, points))
				{
					m_FieldChanged(this, null);
					CheckIsOBjectExistsForField();
					MessageBox.Show(UC.ml.ml_string(100, "Import abgeschlossen."),
						Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// Feldgrenze aus Shape-Datei importieren
		/// </summary>
		private void ImportBoundary()
		{
			// Imports the field boundary from a shape file; when the reader reports failure, its
			// out message is shown only if it is not empty.
			FieldInfo fieldInfo = CurrentFieldList.GetFieldDetails(FieldName);
			if ((fieldInfo.AvailableFieldInfo & NavGuideObjectTypes.Boundary) == NavGuideObjectTypes.Boundary)
			{
				if (MessageBox.Show(UC.ml.ml_string(98, "Daten zu diesem Feld vorhanden.") + UC.ml.ml_string(97, "Überschreiben?"),
					Properties.Resources.MDI_Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					return;
			}
			string shapeFileName = GetShapeFile();
			if (shapeFileName == null || shapeFileName.Length == 0) { return; }
			if (!shapeFileName.EndsWith(".shp", StringComparison.CurrentCultureIgnoreCase))
			{
				MessageBox.Show(UC.ml.ml_string(99, "Für das ausgewählte Objekt sind keine Informationen verfügbar!"),
					Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// Filled by the reader on failure; an empty message means the import failed without
			// any reason to show.
			string message = string.Empty;
			if (navGuideDesktopFSIFReader.ImportBoundary(CurrentFieldList.NGStoreFile, CurrentFieldList.Version,
				fieldInfo.FileName, shapeFileName, out message))
			{
				m_FieldChanged(this, null);
				CheckIsOBjectExistsForField();
				MessageBox.Show(UC.ml.ml_string(100, "Import abgeschlossen."),
						Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				if (!string.IsNullOrEmpty(message))
				{
					MessageBox.Show("Import wurde abgebrochen!" + Environment.NewLine + Environment.NewLine + message,
						Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// Hindernisse aus Shape-Datei importieren
		/// </summary>
		private void ImportObstacle()
		{
			// Follows the same steps as ImportBoundary for obstacles, except that the abort text
			// goes through the language lookup.
			FieldInfo fieldInfo = CurrentFieldList.GetFieldDetails(FieldName);
			if ((fieldInfo.AvailableFieldInfo & NavGuideObjectTypes.Obstacle) == NavGuideObjectTypes.Obstacle)
			{
				if (MessageBox.Show(UC.ml.ml_string(98, "Daten zu diesem Feld vorhanden.") + UC.ml.ml_string(97, "Überschreiben?"),
					Properties.Resources.MDI_Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					return;
			}
			string shapeFileName = GetShapeFile();
			if (shapeFileName == null || shapeFileName.Length == 0) { return; }
			if (!shapeFileName.EndsWith(".shp", StringComparison.CurrentCultureIgnoreCase))
			{
				MessageBox.Show(UC.ml.ml_string(99, "Für das ausgewählte Objekt sind keine Informationen verfügbar!"),
					Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			string message = string.Empty;
			if (navGuideDesktopFSIFReader.ImportObstacle(CurrentFieldList.NGStoreFile, CurrentFieldList.Version,
				fieldInfo.FileName, shapeFileName, out message))
			{
				m_FieldChanged(this, null);
				CheckIsOBjectExistsForField();
				MessageBox.Show(UC.ml.ml_string(100, "Import abgeschlossen."),
						Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				if (!string.IsNullOrEmpty(message))
				{
					MessageBox.Show(UC.ml.ml_string(156, "Import wurde abgebrochen!") + Environment.NewLine + Environment.NewLine + message,
						Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// SHP-Datei anwählen, akzeptiert werden *.SHP
		/// </summary>
		private string GetShapeFile()
		{
			// Lets the user choose an existing .shp file; returns the full path, or null when the
			// dialog is not confirmed with OK.
			OpenFileDialog openFileDlg = new OpenFileDialog();
			openFileDlg.FileName = string.Empty;
			openFileDlg.CheckFileExists = true;
			openFileDlg.DefaultExt = "shp";
			openFileDlg.Filter = "Shape-Files (*.shp)|*.shp";
			if (openFileDlg.ShowDialog() == DialogResult.OK)
			{
				return openFileDlg.FileName;
			}
			return null;
		}

		/// <summary>
		/// Applikationskarte für das Feld importieren
		/// </summary>
		private void ImportApplicationMap()
		{
			// Accepts a zip or a single shape file whose filter entry sets the application map
			// type, picks one .shp file from the result, imports it and then removes extracted
			// temporary files.
			FieldInfo fieldInfo = CurrentFieldList.GetFieldDetails(FieldName);
			if ((fieldInfo.AvailableFieldInfo & NavGuideObjectTypes.ApplicationMap) == NavGuideObjectTypes.ApplicationMap)
			{
				if (MessageBox.Show(UC.ml.ml_string(98, "Daten zu diesem Feld vorhanden.") + UC.ml.ml_string(97, "Überschreiben?"),
					Properties.Resources.MDI_Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					return;
			}
			// Starts as Unknonw and is overwritten by the filter entry the user picks in the
			// dialog.
			ApplicationMapType appMapType = ApplicationMapType.Unknonw;
			List<string> fileNames = GetShapeFile(out appMapType);
			if (fileNames == null || fileNames.Count == 0) { return; }
			// With several files, as a zip extraction gives, the first path ending in .shp is
			// used; with one file, that file is used whatever its extension.
			string shapeFileName = (fileNames.Count == 1) ? fileNames.FirstOrDefault() : GetShapeFile(fileNames);
			// Reached when a file list holds no .shp file, for instance an extracted zip with only
			// .dbf entries.
			if (shapeFileName == null)
			{
				MessageBox.Show(UC.ml.ml_string(96, "Keine Daten vorhanden!"),
						Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			string message = string.Empty;
			if (navGuideDesktopFSIFReader.ImportApplicationMap(CurrentFieldList.NGStoreFile, CurrentFieldList.Version,
				fieldInfo.FileName, shapeFileName, appMapType, out message))
			{
				m_FieldChanged(this, null);
				CheckIsOBjectExistsForField();
				MessageBox.Show(UC.ml.ml_string(100, "Import abgeschlossen."),
						Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				if (!string.IsNullOrEmpty(message))
				{
					MessageBox.Show(UC.ml.ml_string(156, "Import wurde abgebrochen!") + Environment.NewLine + Environment.NewLine + message,
						Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			// Runs after success and after failure alike, but only for lists with more than one
			// file.
			if (fileNames.Count > 1)
			{
				DeleteFiles(fileNames);
			}
		}

		/// <summary>
		/// Deletes only files whose path begins with the temp folder path, so a shape file the user
		/// chose elsewhere stays untouched.
		/// </summary>
		private void DeleteFiles(List<string> fileNames)
		{
			foreach (string fileName in fileNames)
			{
				// Errors are swallowed per file, so one locked file does not stop the others from
				// being deleted.
				try
				{
					if (File.Exists(fileName))
					{
						if (fileName.IndexOf(Path.GetTempPath()) == 0)
						{
							File.Delete(fileName);
						}
					}
				}
				catch { }
			}
		}

		/// <summary>
		/// die erste SHP-Datei aus der Liste ermitteln
		/// </summary>
		private string GetShapeFile(List<string> fileNames)
		{
			// Returns the first entry ending in .shp in list order, ignoring case, or null if
			// there is none.
			foreach (string fileName in fileNames)
			{
				if (fileName.EndsWith(".shp", StringComparison.CurrentCultureIgnoreCase))
				{
					return fileName;
				}
			}
			return null;
		}

		/// <summary>
		/// Datei anwählen, akzeptiert werden *.ZIP und *.SHP
		/// </summary>
		private List<string> GetShapeFile(out ApplicationMapType appMapType)
		{
			// Reports the chosen map type through the out parameter and returns the files to
			// import, or null after cancel or a warning.
			appMapType = ApplicationMapType.Unknonw;
			OpenFileDialog openFileDlg = new OpenFileDialog();
			openFileDlg.FileName = string.Empty;
			openFileDlg.CheckFileExists = true;
			openFileDlg.DefaultExt = "zip";
			// FilterIndex is 1-based, and each vendor has a zip entry followed by a shp entry,
			// giving pairs 1-2, 3-4 and 5-6.
			openFileDlg.Filter = "Farmstar-Zip (*.zip)|*.zip|Farmstar-Shape (*.shp)|*.shp"
				+ "|Agro-Net (*.zip)|*.zip|Agro-Net (*.shp)|*.shp|Landasin (*.zip)|*.zip|Landasin (*.shp)|*.shp";
			if (openFileDlg.ShowDialog() == DialogResult.Cancel)
			{
				return null;
			}
			else
			{
				// For example choosing "Agro-Net (*.shp)" gives FilterIndex 4 and thus AgroNet;
				// any other index leaves Unknonw.
				if (openFileDlg.FilterIndex == 1 || openFileDlg.FilterIndex == 2)
				{
					appMapType = ApplicationMapType.Farmstar;
				}
				else if (openFileDlg.FilterIndex == 3 || openFileDlg.FilterIndex == 4)
				{
					appMapType = ApplicationMapType.AgroNet;
				}
				else if (openFileDlg.FilterIndex == 5 || openFileDlg.FilterIndex == 6)
				{
					appMapType = ApplicationMapType.Landasin;
				}
				List<string> fileNames;
				// The real extension decides between extraction and direct use, independently of
				// which vendor filter was picked.
				if (openFileDlg.FileName.EndsWith(".zip", StringComparison.CurrentCultureIgnoreCase))
				{
					// Only the Farmstar zip entry (index 1) limits extraction to GEO files.
					fileNames = ReadZipFile(openFileDlg.FileName, openFileDlg.FilterIndex == 1);
				}
				else if (openFileDlg.FileName.EndsWith(".shp", StringComparison.CurrentCultureIgnoreCase))
				{
					fileNames = new List<string>();
					fileNames.Add(openFileDlg.FileName);
				}
				else
				{
					MessageBox.Show(UC.ml.ml_string(99, "Für das ausgewählte Objekt sind keine Informationen verfügbar!"),
						Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return null;
				}
				// Covers a failed extraction (null) and an archive with no matching entries (empty
				// list).
				if (fileNames == null || fileNames.Count == 0)
				{
					MessageBox.Show(UC.ml.ml_string(96, "Keine Daten vorhanden!"),
						Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return null;
				}
				return fileNames;
			}
		}

		/// <summary>
		/// Zip-Datei öffnen, die passenden Dateien ins Temp-Verzeichnis entpacken
		/// </summary>
		/// <param name="isFarmstar">bei 'true' werden nur Dateien mit der Kennung 'GEO' entpackt</param>
		private List<string> ReadZipFile(string zipFile, Boolean isFarmstar)
		{
			// Neither pattern is anchored, so IsMatch succeeds wherever the name contains the
			// pattern: "Field1GEO.shp" matches the Farmstar pattern, and any name with a dot
			// followed by three characters matches the other.
			Regex regEx = (isFarmstar) ? new Regex(@".*GEO\..{3}", RegexOptions.IgnoreCase) : new Regex(@".*\..{3}", RegexOptions.IgnoreCase);
			List<string> fileNames = new List<string>();
			using (FileStream fileStreamIn = File.Open(zipFile, FileMode.Open, FileAccess.Read))
			{
				using (ZipInputStream zipInStream = new ZipInputStream(fileStreamIn))
				{
					ZipEntry zipEntry;
					// Entries are read in archive order, and each matching entry is written at
					// once while the stream is positioned on its data.
					while ((zipEntry = zipInStream.GetNextEntry()) != null)
					{
						if (regEx.IsMatch(zipEntry.Name))
						{
							// Entries whose resolved path lies outside the temp folder are skipped
							// without stopping the loop.
							string targetPath = GetTempTargetPath(zipEntry.Name);
							if (targetPath == null)
							{
								continue;
							}
							// The list gets the resolved temp path, which is the same path
							// ReadFileInZipFile computes and writes to.
							if (ReadFileInZipFile(zipInStream, zipEntry))
							{
								fileNames.Add(targetPath);
							}
							else
							{
								// One failed entry makes the whole read return null, which
								// GetShapeFile reports as no data available.
								return null;
							}
						}
					}
					zipInStream.Close();
				}
				fileStreamIn.Close();
			}
			return fileNames;
		}

		private static string GetTempTargetPath(string entryName)
		{
			// The temp path is normalised and ends in a separator, so the prefix test cannot
			// accept a sibling folder such as "Temp2".
			string tempPath = Path.GetFullPath(Path.GetTempPath());
			if (!tempPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				tempPath += Path.DirectorySeparatorChar;
			}
			// GetFullPath resolves ".." segments: an entry "../x.shp" ends up in the parent of the
			// temp folder and then fails the prefix test. A rooted entry name replaces the temp
			// path in Path.Combine and fails the same way.
			string targetPath = Path.GetFullPath(Path.Combine(tempPath, entryName));
			if (!targetPath.StartsWith(tempPath, StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			return targetPath;
		}

		private static Boolean ReadFileInZipFile(ZipInputStream zipInputStream, ZipEntry zipEntry)
		{
			// Recomputes the target from the entry name and returns false for a path outside the
			// temp folder.
			string targetPath = GetTempTargetPath(zipEntry.Name);
			if (targetPath == null)
			{
				return false;
			}
			try
			{
				// Creates subfolders for entries stored with a folder path inside the archive.
				Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
				using (FileStream streamWriter = File.Create(targetPath))
				{
					// Copies in buffers of 1 MiB; ZipInputStream returns 0 at the end of the
					// current entry, which ends the loop.
					byte[] data = new byte[1048576];
					int size;
					do
					{
						size = zipInputStream.Read(data, 0, data.Length);
						if (size > 0)
						{
							streamWriter.Write(data, 0, size);
						}
					} while (size > 0);
					streamWriter.Close();
				}
				return true;
			}
			catch (IOException ex)
			{
				// Only IOException is logged and turned into false; other exception types reach
				// the caller.
				m_Logger.Error("Entpacken:" + Environment.NewLine + ex.Message, ex);
				return false;
			}
		}

		/// <summary>
		/// das gewünschte Objekt aus dem zuständigen Verzeichnis löschen
		/// </summary>
		/// <param name="navGuideObjectTypes"></param>
		private void DeleteData(NavGuideObjectTypes navGuideObjectTypes)
		{
			// Asks for confirmation, then removes the given kind of data from the field; the form
			// changes only if DeleteFieldSection reports success.
			if (MessageBox.Show(UC.ml.ml_string(88, "Wirklich löschen?"),
				Properties.Resources.MDI_Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				if (CurrentFieldList.DeleteFieldSection(FieldName, navGuideObjectTypes))
				{
					m_FieldChanged(this, null);
					CheckIsOBjectExistsForField();
				}
			}
		}
		#endregion

		/// <summary>
		/// Prüfen welche Objekte vorhanden sind und das Feld entsprechend aktivieren/deaktivieren
		/// </summary>
		private void CheckIsOBjectExistsForField()
		{
			// Re-reads the field each time, because imports and deletes change the stored data
			// behind the cached FieldInfo.
			FieldInfo fieldInfo = CurrentFieldList.GetFieldDetails(FieldName);
			cbxBoundary.Checked = (fieldInfo.AvailableFieldInfo & NavGuideObjectTypes.Boundary) == NavGuideObjectTypes.Boundary;
			cbxObstacle.Checked = (fieldInfo.AvailableFieldInfo & NavGuideObjectTypes.Obstacle) == NavGuideObjectTypes.Obstacle;
			cbxContour.Checked = (fieldInfo.AvailableFieldInfo & NavGuideObjectTypes.Contour) == NavGuideObjectTypes.Contour;
			cbxAppMap.Checked = (fieldInfo.AvailableFieldInfo & NavGuideObjectTypes.ApplicationMap) == NavGuideObjectTypes.ApplicationMap;
			// A delete button is enabled only when its data exists, which keeps Delete from acting
			// on an empty section.
			btnDeleteBoundary.Enabled = cbxBoundary.Checked;
			btnDeleteObstacle.Enabled = cbxObstacle.Checked;
			btnDeleteContour.Enabled = cbxContour.Checked;
			btnDeleteAppMap.Enabled = cbxAppMap.Checked;
		}

		private Boolean CanChangeFieldName(string fieldName)
		{
			// Checks run in order empty, duplicate, illegal character, and only the first failing
			// check shows its warning.
			if (fieldName.Length == 0)
			{
				MessageBox.Show("Can not be renamed because they contain none characters!", Properties.Resources.MDI_Text,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			else if (NameAlreadyExists(fieldName))
			{
				MessageBox.Show("Can not be renamed because already exists!", Properties.Resources.MDI_Text,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			else if (IllegalCharacter(fieldName))
			{
				MessageBox.Show("Can not be renamed because they contain illegal characters!", Properties.Resources.MDI_Text,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		private Boolean NameAlreadyExists(string fieldName)
		{
			// Duplicates are found without regard to case, matching the comparison in btnOK_Click;
			// the field's own name cannot match here because that case was already skipped.
			var fieldNames = CurrentFieldList.FieldNames;
			foreach (string strName in fieldNames)
			{
				if (string.Compare(strName, fieldName, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		private Boolean IllegalCharacter(string fieldName)
		{
			// These nine characters are the ones Windows does not allow in file names; each is
			// tested as a substring of the new name.
			string[] illegalCharacters = new string[] { @"\", @"/", ":", @"*", @"?", "\"", @"<", @">", @"|" };
			foreach (string illegalCharacter in illegalCharacters)
			{
				if (fieldName.IndexOf(illegalCharacter) != -1)
				{
					return true;
				}
			}
			return false;
		}

		// Mehrsprachigkeit
		protected virtual void ml_UpdateControls()
		{
			// Overwrites the designer texts; the fallback texts equal those texts, and controls
			// sharing a caption share one id, such as 37 for all four delete buttons.
			this.Text = UC.ml.ml_string(33, "Bearbeiten");	// ml_wf_update: Detailansicht
			btnCancel.Text = UC.ml.ml_string(34, "Abbrechen");	// ml_wf_update: Detailansicht
			btnDeleteAppMap.Text = UC.ml.ml_string(37, "Löschen");	// ml_wf_update: Detailansicht
			btnDeleteBoundary.Text = UC.ml.ml_string(37, "Löschen");	// ml_wf_update: Detailansicht
			btnDeleteContour.Text = UC.ml.ml_string(37, "Löschen");	// ml_wf_update: Detailansicht
			btnDeleteObstacle.Text = UC.ml.ml_string(37, "Löschen");	// ml_wf_update: Detailansicht
			btnImportAppMap.Text = UC.ml.ml_string(38, "Import");	// ml_wf_update: Detailansicht
			btnImportBoundary.Text = UC.ml.ml_string(38, "Import");	// ml_wf_update: Detailansicht
			btnImportContour.Text = UC.ml.ml_string(38, "Import");	// ml_wf_update: Detailansicht
			btnImportObstacle.Text = UC.ml.ml_string(38, "Import");	// ml_wf_update: Detailansicht
			btnOK.Text = UC.ml.ml_string(35, "Ok");	// ml_wf_update: Detailansicht
			cbxAppMap.Text = UC.ml.ml_string(36, "vorhanden");	// ml_wf_update: Detailansicht
			cbxBoundary.Text = UC.ml.ml_string(36, "vorhanden");	// ml_wf_update: Detailansicht
			cbxContour.Text = UC.ml.ml_string(36, "vorhanden");	// ml_wf_update: Detailansicht
			cbxObstacle.Text = UC.ml.ml_string(36, "vorhanden");	// ml_wf_update: Detailansicht
			lblAppMap.Text = UC.ml.ml_string(43, "Appl.-Karte:");	// ml_wf_update: Detailansicht
			lblBoundary.Text = UC.ml.ml_string(41, "Feldgrenze:");	// ml_wf_update: Detailansicht
			lblContour.Text = UC.ml.ml_string(39, "Kontur:");	// ml_wf_update: Detailansicht
			lblFieldName.Text = UC.ml.ml_string(42, "Feldname:");	// ml_wf_update: Detailansicht
			lblObstacle.Text = UC.ml.ml_string(40, "Hindernisse:");	// ml_wf_update: Detailansicht
			mnuABLine.Text = UC.ml.ml_string(101, "AB Line");	// ml_wf_update: Detailansicht
			mnuAplusAngle.Text = UC.ml.ml_string(8, "A+ Winkel");	// ml_wf_update: Detailansicht
			mnuFromShapeFile.Text = UC.ml.ml_string(142, "Einlesen aus Shape-Datei ");	// ml_wf_update: Detailansicht
			mnuIdenticaContour.Text = UC.ml.ml_string(102, "Identical Contour");	// ml_wf_update: Detailansicht
			mnuManualGathering.Text = UC.ml.ml_string(141, "Manuelle Dateneingabe");	// ml_wf_update: Detailansicht
			mnuSmoothedContour.Text = UC.ml.ml_string(29, "Geglättete Kontur");	// ml_wf_update: Detailansicht
		}
	}
}
