/*
 * Loads an XML configuration document, shows its communication units, identifier datapoint types,
 * address-space datapoint types, devices and common settings in five tree list views, and writes
 * user edits straight back into that same document before it is saved to disk. Data rows keep the
 * XmlNode they display in their Tag, while group and header rows keep null, and the edit, delete,
 * copy and insert paths all start from that Tag. Editing runs in two steps that share
 * xmlCurrentNodeToChange: a BeforeLabelEdit handler picks or creates the attribute behind the
 * clicked column, and the matching AfterLabelEdit handler writes the new text into it and clears
 * the field. The static xmlConfigChanged flag records unsaved changes, and the exit, open and save
 * paths prompt on it and run CheckConfiguration before writing. Defining TRACE here keeps this
 * file's Trace.WriteLine calls in the build.
 */
#define TRACE

namespace PraesideoProxyCfg
{
	using System.Windows.Forms;
	using System;
    using System.Collections.Specialized;
	using System.Drawing;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Xml;

	/// <summary>
	/// The one window of the program: it owns the loaded document, the five views built from it,
	/// the clipboard formats and the edit state the label-edit handlers share.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		// global variables
		private static string sGroupDatapoints = "datapoints";
		/// <summary>
		/// These group labels do two jobs: they are the Text of the three group rows created under
		/// every device row, and the insert and paste paths find those group rows again by
		/// comparing Text with them, so a changed label changes both at once.
		/// </summary>
		private static string sGroupInputAliases = "inputaliases";
		private static string sGroupOutputAliases = "outputaliases";

        /// <summary>
        /// A relative name, so the first lookup in Form1_Load happens in the working directory. The
        /// open and save-as dialogs replace it with the chosen path, and every later save,
        /// including the ones from the exit prompts, writes to whatever path is stored here.
        /// </summary>
        private static string sConfigDocFileName = "Config.XML";
        /// <summary>
        /// Caption used for every message box and prompt the form shows.
        /// </summary>
        private static string sAppTitle = "Praesideo Proxy Configurator";

		// xml configuration file tags
		public const string XML_CONFIGURATION = "configuration30";
		/// <summary>
		/// Tag and attribute names used both to find nodes and to create new ones. Some lookups
		/// lowercase the node name first and compare it with a constant, which works for "device",
		/// "datapoint", "inputalias" and "outputalias" because they are already lowercase; other
		/// lookups, such as positionToDevice and the label-edit handlers, compare exact case.
		/// Changing the case of a constant therefore affects these paths in different ways.
		/// </summary>
		public const string XML_COMMON = "common";
		public const string XML_IDENTIFIER = "identifier";
		public const string XML_COMMUNICATION = "communication";
		public const string XML_ADDRESSSPACE = "addressSpace";
		public const string XML_COMMUNICATIONUNIT = "communicationUnit";
		public const string XML_TRACE = "trace";
		public const string XML_ITEM = "item";
		public const string XML_PROPERTY = "property"; 
		public const string XML_COMMAND = "command";
		public const string XML_STATE = "state"; 
		public const string XML_ATTRIBUTE = "attribute";
		public const string XML_PARAMETER = "parameter";
		public const string XML_NRCALLITEMS = "nrCallItems";
		/// <summary>
		/// Also used as the header text of the last device column, so the column shows the raw
		/// attribute name.
		/// </summary>
		public const string XML_CALLENDFAULTY = "callEndFaultyToInactivePeriod";
		public const string XML_DATAPOINTTYPE = "datapointType";
		/// <summary>
		/// XML_CV is both the header of the third datapointType column and the element name
		/// dpType_BeforeLabelEdit requires before it lets that column be edited.
		/// </summary>
		public const string XML_CV = "CV";
		public const string XML_ADDITIONAL_ATTRIBUTES = "AdditionalAttributes";
		public const string XML_DEVICE = "device";
		public const string XML_DATAPOINT = "datapoint";
		public const string XML_INPUTALIAS = "inputalias";
		public const string XML_OUTPUTALIAS = "outputalias";
        /// <summary>
        /// A value of the datapointTypeID attribute rather than a tag: checkDeviceDatapoints
        /// requires it, with exact case, on the datapoint that carries a device's communication
        /// unit name and on the datapoint named after its redundant unit.
        /// </summary>
        public const string NETWORK_CONTROLLER = "Network controller";
        /// <summary>
        /// Matched case-sensitively against LocalName in showCommonPage and
        /// CommonPage_BeforeLabelEdit, unlike the trace element, which is matched after
        /// lowercasing.
        /// </summary>
        public const string XML_RECONNECT = "ReconnectNco";
        /// <summary>
        /// Attribute names of the reconnect element; showReconnect uses them as row text, and
        /// CommonPage_BeforeLabelEdit maps the row text back to an attribute through them.
        /// </summary>
        public const string XML_RECONNECT_ATT_TIMESPAN = "WaitTimeSpan";
        public const string XML_RECONNECT_ATT_CYCLEE = "ThreadCycle";
        public const string XML_RECONNECT_ATT_TIMESPAN_LOWER = "waittimespan";
        public const string XML_RECONNECT_ATT_CYCLEE_LOWER = "threadcycle";
        public const string XML_PARALLEL_RECONNECT = "ParallelReconnect";
        public const string XML_PARALLEL_RECONNECT_ATT_TIMESPAN = "WaitTimeSpan";
        public const string XML_PARALLEL_RECONNECT_ATT_TIMESPAN_LOWER = "waittimespan";

		// xml attribute tags of	communicationUnit
		static string[] s_comUnitAttributes = 
		{
			"name", "IPAddress", "IPPort", "userName", "password", "backupNCO" // communication unit attributes in the IDX order
		};

		// xml attribute tags of	state and command
		static string[] s_identifierAttributes =					
		{
			"id", "name", "description", "displayName"				// state and command
		};										

		// xml attribute tags of	state
		static string[] s_identifierState =		
		{
			"id", "message", "description", "displayName"			// state
		};										

		// xml attribute tags of	datapointType
		static string[] s_datapointTypeAttributes = 
		{
			"id", "stateID", "CV", "AdditionalAttributes"			// datapointType
		};

		// xml attribute tags of	device
		static string[] s_deviceAttributes =  // xml attribute tags of	device
		{
			"name", "datapointTypeID", "zoneUnits", "backupNCO", "resetPrimaryControlOutput", "resetPrimaryControlOutputState", "redundantUnitName", "nrCallItems", "callEndFaultyToInactivePeriod" // device
		};										

		// xml attribute tags of	device / alias
		static string[] s_deviceAliasAttributes = 
		{
			"name", "aliasid", "unit", "backupName" // device / alias
		};										

		// xml attribute tags of	common/trace
		static string[] s_traceAttributes =		
		{
			"traceError", "traceWarning", "traceInfo", "traceDebug"	// common/trace
		};										

		// xml attribute tags of	common/reconnect								
		static string[] s_reconnectAttributes =
		{
            "WaitTimeSpan", "ThreadCycle" // common/reconnect								
		};


        // xml attribute tags of	common/parallel reconnect								
        static string[] s_parallelReconnectAttributes =
        {
            "WaitTimeSpan" // common/parallel reconnect								
        };

		// xml attribute tags of	common/trace/traceFile
		static string[] s_traceFileAttributes =	
		{
			"traceFileEnable", "traceFile1", "traceFile2", "traceFileMaxSize" // common/trace/traceFile
		};										

		// xml node to be changed
	    private System.Xml.XmlNode xmlCurrentNodeToChange;

	    // Has xml configuration file been changed
        private static bool xmlConfigChanged = false;

        /// <summary>
        /// Datapoint names of "Device" from "AddressSpace" < "Device". This will be shown in a combobox.
        /// </summary>
        private static StringCollection listDeviceDatapoints = new StringCollection();

		/// <summary>
		/// Hosts the five pages; Form1_Load resizes it to the client area, so the size set by the
		/// designer is replaced at run time.
		/// </summary>
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.MainMenu mainMenu1;
		/// <summary>
		/// The single live document. Rows reference its nodes directly, so any write through a
		/// row's Tag changes the document immediately, and a save writes exactly what the views
		/// have changed.
		/// </summary>
		private XmlDocument m_XMLConfig;
		/// <summary>
		/// Scratch document for parsing clipboard text. Nodes belong to the document that created
		/// them, so pasted nodes are brought into m_XMLConfig with ImportNode before they are
		/// appended.
		/// </summary>
		private XmlDocument m_XMLTempDoc;
		/// <summary>
		/// Set by showPagesFromFile, where a missing root element of the expected name stops the
		/// load before any page is filled.
		/// </summary>
		private XmlNode m_nodeConfiguration;
		private System.Windows.Forms.TabPage tabIdentifier;
		private System.Windows.Forms.TabPage tabCommunication;
		/// <summary>
		/// Apart from showing units, the row texts of this view serve as the list of valid unit
		/// names: the device editors fill their drop-downs from it and CheckConfiguration compares
		/// device names against it.
		/// </summary>
		private System.Windows.Forms.TreeListView tlCommunication;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.ColumnHeader columnIPAddr;
		private System.Windows.Forms.ColumnHeader columnIPPort;
		private System.Windows.Forms.ColumnHeader columnUsername;
		private System.Windows.Forms.ColumnHeader columnPassword;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuOpen;
		private System.Windows.Forms.MenuItem menuSave;
		private System.Windows.Forms.MenuItem menuSaveAs;
		private System.Windows.Forms.MenuItem menuDelete;
		private System.Windows.Forms.MenuItem menuCopy;
		private System.Windows.Forms.MenuItem menuPaste;
		private System.Windows.Forms.MenuItem menuExit;
		private System.Windows.Forms.TabPage tabAddressSpace;
		private System.Windows.Forms.TabPage tabCommon;
		private System.Windows.Forms.TreeListView tlIdentifier;
		/// <summary>
		/// Lists address-space datapoint types with one child row per element inside each type; the
		/// rows of types not marked with devicedatapoint="false" also feed listDeviceDatapoints.
		/// </summary>
		private System.Windows.Forms.TreeListView tldatapointType;
		private System.Windows.Forms.ColumnHeader columnDataPointTypeID;
		private System.Windows.Forms.ColumnHeader columnStateID;
		private System.Windows.Forms.ColumnHeader columnCV;
		private System.Windows.Forms.MenuItem menuInsertCommunication;
		private System.Windows.Forms.ContextMenu contextMenuCommunication;
		private System.Windows.Forms.MenuItem menuInsertCommunicationUnit;
		private System.Windows.Forms.ContextMenu contextMenuDevice;
		private System.Windows.Forms.MenuItem menuInsertDevice;
		private System.Windows.Forms.MenuItem menuInsertDeviceName;
		private System.Windows.Forms.MenuItem menuInsertDeviceDatapoint;
		private System.Windows.Forms.MenuItem menuDeleteDevice;
		private System.Windows.Forms.ContextMenu contextMenuDatapointType;
		private System.Windows.Forms.MenuItem menuDeleteDatapointType;
		private System.Windows.Forms.ColumnHeader columnID;
		private System.Windows.Forms.ColumnHeader columnIdName;
		private System.Windows.Forms.ColumnHeader columnDescription;
		private System.Windows.Forms.ColumnHeader columnDisplayName;
		/// <summary>
		/// Container for components that need disposal; Dispose releases it together with the form.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem menuCopyDevice;
		private System.Windows.Forms.MenuItem menuPasteDevice;

		// Columns of tables in the form
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;

		/// <summary>
		/// Two columns: attribute name in the first and its value in the second. Only the second
		/// column can be edited, through CommonPage_BeforeLabelEdit.
		/// </summary>
		private System.Windows.Forms.TreeListView tlCommon;
		private System.Windows.Forms.ColumnHeader columnFirst;
		private System.Windows.Forms.ColumnHeader columnSecond;

		// Formats for clipboard actions
		private System.Windows.Forms.DataFormats.Format PraesideoFormat;
		private System.Windows.Forms.DataFormats.Format PraesideoCommUnitFormat;
		/// <summary>
		/// The device tab stores and reads clipboard text under this format name, and the
		/// communication tab uses a different one, so data copied in one tab is not found by the
		/// paste of the other.
		/// </summary>
		private System.Windows.Forms.DataFormats.Format PraesideoDeviceFormat;
		
		/// <summary>
		/// Light grey background for whole views; cells that get colorEnable stand out white, and
		/// these white cells mostly line up with the columns the BeforeLabelEdit handlers let
		/// through for that kind of row.
		/// </summary>
		private Color colorDisable;
		private System.Windows.Forms.TabPage tabDevice;
		/// <summary>
		/// Its first row stands for the addressSpace element itself and carries the call-item
		/// settings; after it come device rows, each with datapoint, input alias and output alias
		/// group rows beneath.
		/// </summary>
		private System.Windows.Forms.TreeListView tlDevice;
		private System.Windows.Forms.ColumnHeader columnDeviceName;
		private System.Windows.Forms.ColumnHeader columnASnrCallItems;
		private System.Windows.Forms.ColumnHeader columnASCallEndFaulty;
		private System.Windows.Forms.ColumnHeader columnDeviceID;
		private System.Windows.Forms.ColumnHeader columnDeviceUnit;
		private System.Windows.Forms.ColumnHeader columnDeviceBackup;
		private System.Windows.Forms.ColumnHeader columnDeviceReset;
		private System.Windows.Forms.MenuItem menuInsertDeviceInputAlias;
		private System.Windows.Forms.MenuItem menuInsertDeviceOutputAlias;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.ColumnHeader columnBackupNCO;
		private System.Windows.Forms.ColumnHeader columnDeviceRedundantUnitName;
		private System.Windows.Forms.ColumnHeader columnDeviceResetState;
		private System.Windows.Forms.ColumnHeader columnAttributes;

		/// <summary>
		/// White, used for the editable cells and the rows of units, devices, datapoints and
		/// aliases.
		/// </summary>
		private Color colorEnable;

        /// <summary>
        /// Columns of Device tab.
        /// </summary>
        private enum colASDevice
        {
            /// <summary>
            /// The numbers follow the column order given to tlDevice in InitializeComponent, which
            /// is also the index device_BeforeLabelEdit uses into the device and alias attribute
            /// name arrays.
            /// </summary>
            name = 0,
            id = 1,
            /// <summary>
            /// Column 2 holds zoneUnits for a datapoint row and unit for an alias row, because the
            /// two kinds of row index different attribute name arrays.
            /// </summary>
            unit = 2, // unit, units
            backup = 3,
            reset = 4,
            resetState = 5,
            redundantUnit = 6,
            nrCall = 7,
            endFaulty = 8,
        }

		/// <summary>
		/// Only builds the controls; document loading and event wiring happen later in Form1_Load.
		/// </summary>
		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, not when called from a
			// finalizer.
			if(disposing)
			{
				if(components != null)
				{
					// Frees the image list and menus registered in the container.
					components.Dispose();
				}
			}
			
			// The base class then releases the window handle and the child controls.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer13 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
			System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer14 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
			System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer15 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
			System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer16 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
			System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer17 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabCommunication = new System.Windows.Forms.TabPage();
			this.tlCommunication = new System.Windows.Forms.TreeListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnIPAddr = new System.Windows.Forms.ColumnHeader();
			this.columnIPPort = new System.Windows.Forms.ColumnHeader();
			this.columnUsername = new System.Windows.Forms.ColumnHeader();
			this.columnPassword = new System.Windows.Forms.ColumnHeader();
			this.columnBackupNCO = new System.Windows.Forms.ColumnHeader();
			this.contextMenuCommunication = new System.Windows.Forms.ContextMenu();
			this.menuInsertCommunication = new System.Windows.Forms.MenuItem();
			this.menuInsertCommunicationUnit = new System.Windows.Forms.MenuItem();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.menuCopy = new System.Windows.Forms.MenuItem();
			this.menuPaste = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.tabAddressSpace = new System.Windows.Forms.TabPage();
			this.tldatapointType = new System.Windows.Forms.TreeListView();
			this.columnDataPointTypeID = new System.Windows.Forms.ColumnHeader();
			this.columnStateID = new System.Windows.Forms.ColumnHeader();
			this.columnCV = new System.Windows.Forms.ColumnHeader();
			this.columnAttributes = new System.Windows.Forms.ColumnHeader();
			this.contextMenuDatapointType = new System.Windows.Forms.ContextMenu();
			this.menuDeleteDatapointType = new System.Windows.Forms.MenuItem();
			this.tabDevice = new System.Windows.Forms.TabPage();
			this.tlDevice = new System.Windows.Forms.TreeListView();
			this.columnDeviceName = new System.Windows.Forms.ColumnHeader();
			this.columnDeviceID = new System.Windows.Forms.ColumnHeader();
			this.columnDeviceUnit = new System.Windows.Forms.ColumnHeader();
			this.columnDeviceBackup = new System.Windows.Forms.ColumnHeader();
			this.columnDeviceReset = new System.Windows.Forms.ColumnHeader();
			this.columnDeviceResetState = new System.Windows.Forms.ColumnHeader();
			this.columnDeviceRedundantUnitName = new System.Windows.Forms.ColumnHeader();
			this.columnASnrCallItems = new System.Windows.Forms.ColumnHeader();
			this.columnASCallEndFaulty = new System.Windows.Forms.ColumnHeader();
			this.contextMenuDevice = new System.Windows.Forms.ContextMenu();
			this.menuInsertDevice = new System.Windows.Forms.MenuItem();
			this.menuInsertDeviceName = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuInsertDeviceDatapoint = new System.Windows.Forms.MenuItem();
			this.menuInsertDeviceInputAlias = new System.Windows.Forms.MenuItem();
			this.menuInsertDeviceOutputAlias = new System.Windows.Forms.MenuItem();
			this.menuDeleteDevice = new System.Windows.Forms.MenuItem();
			this.menuCopyDevice = new System.Windows.Forms.MenuItem();
			this.menuPasteDevice = new System.Windows.Forms.MenuItem();
			this.tabCommon = new System.Windows.Forms.TabPage();
			this.tlCommon = new System.Windows.Forms.TreeListView();
			this.columnFirst = new System.Windows.Forms.ColumnHeader();
			this.columnSecond = new System.Windows.Forms.ColumnHeader();
			this.tabIdentifier = new System.Windows.Forms.TabPage();
			this.tlIdentifier = new System.Windows.Forms.TreeListView();
			this.columnID = new System.Windows.Forms.ColumnHeader();
			this.columnIdName = new System.Windows.Forms.ColumnHeader();
			this.columnDescription = new System.Windows.Forms.ColumnHeader();
			this.columnDisplayName = new System.Windows.Forms.ColumnHeader();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuOpen = new System.Windows.Forms.MenuItem();
			this.menuSave = new System.Windows.Forms.MenuItem();
			this.menuSaveAs = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.tabControl1.SuspendLayout();
			this.tabCommunication.SuspendLayout();
			this.tabAddressSpace.SuspendLayout();
			this.tabDevice.SuspendLayout();
			this.tabCommon.SuspendLayout();
			this.tabIdentifier.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabCommunication);
			this.tabControl1.Controls.Add(this.tabAddressSpace);
			this.tabControl1.Controls.Add(this.tabDevice);
			this.tabControl1.Controls.Add(this.tabCommon);
			this.tabControl1.Controls.Add(this.tabIdentifier);
			this.tabControl1.Location = new System.Drawing.Point(10, 32);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(768, 496);
			this.tabControl1.TabIndex = 0;
			// 
			// tabCommunication
			// 
			this.tabCommunication.AutoScroll = true;
			this.tabCommunication.Controls.Add(this.tlCommunication);
			this.tabCommunication.Location = new System.Drawing.Point(4, 22);
			this.tabCommunication.Name = "tabCommunication";
			this.tabCommunication.Size = new System.Drawing.Size(760, 470);
			this.tabCommunication.TabIndex = 1;
			this.tabCommunication.Text = "Communication";
			// 
			// tlCommunication
			// 
			this.tlCommunication.AllowDrop = true;
			this.tlCommunication.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.tlCommunication.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.columnName,
																							   this.columnIPAddr,
																							   this.columnIPPort,
																							   this.columnUsername,
																							   this.columnPassword,
																							   this.columnBackupNCO});
			treeListViewItemCollectionComparer13.Column = 0;
			treeListViewItemCollectionComparer13.SortOrder = System.Windows.Forms.SortOrder.None;
			this.tlCommunication.Comparer = treeListViewItemCollectionComparer13;
			this.tlCommunication.ContextMenu = this.contextMenuCommunication;
			this.tlCommunication.ExpandMethod = System.Windows.Forms.TreeListViewExpandMethod.DoubleClick;
			this.tlCommunication.GridLines = true;
			this.tlCommunication.HideSelection = false;
			this.tlCommunication.LabelEdit = true;
			this.tlCommunication.Location = new System.Drawing.Point(0, 0);
			this.tlCommunication.MultiSelect = false;
			this.tlCommunication.Name = "tlCommunication";
			this.tlCommunication.Size = new System.Drawing.Size(760, 464);
			this.tlCommunication.SmallImageList = this.imageList1;
			this.tlCommunication.Sorting = System.Windows.Forms.SortOrder.None;
			this.tlCommunication.TabIndex = 0;
			this.tlCommunication.UseCompatibleStateImageBehavior = false;
			// 
			// columnName
			// 
			this.columnName.Text = "Name";
			this.columnName.Width = 140;
			// 
			// columnIPAddr
			// 
			this.columnIPAddr.Text = "IP Address";
			this.columnIPAddr.Width = 80;
			// 
			// columnIPPort
			// 
			this.columnIPPort.Text = "IP Port";
			this.columnIPPort.Width = 80;
			// 
			// columnUsername
			// 
			this.columnUsername.Text = "Username";
			this.columnUsername.Width = 120;
			// 
			// columnPassword
			// 
			this.columnPassword.Text = "Password";
			this.columnPassword.Width = 100;
			// 
			// columnBackupNCO
			// 
			this.columnBackupNCO.Text = "Backup NCO";
			this.columnBackupNCO.Width = 80;
			// 
			// contextMenuCommunication
			// 
			this.contextMenuCommunication.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {																 		
																									  this.menuInsertCommunication,
																									  this.menuDelete,
																									  this.menuCopy,
																									  this.menuPaste});
			// 
			// menuInsertCommunication
			// 
			this.menuInsertCommunication.Index = 0;
			this.menuInsertCommunication.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									 this.menuInsertCommunicationUnit});
			this.menuInsertCommunication.Text = "Insert Communication";
			// 
			// menuInsertCommunicationUnit
			// 
			this.menuInsertCommunicationUnit.Index = 0;
			this.menuInsertCommunicationUnit.Text = "Communication Unit";
			this.menuInsertCommunicationUnit.Click += new System.EventHandler(this.menuInsertCommunicationUnit_Click);
			// 
			// menuDelete
			// 
			this.menuDelete.Index = 1;
			this.menuDelete.Shortcut = System.Windows.Forms.Shortcut.F4;
			this.menuDelete.Text = "Delete";
			this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
			// 
			// menuCopy
			// 
			this.menuCopy.Index = 2;
			this.menuCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.menuCopy.Text = "Copy";
			this.menuCopy.Click += new System.EventHandler(this.menuCopy_Click);
			// 
			// menuPaste
			// 
			this.menuPaste.Index = 3;
			this.menuPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.menuPaste.Text = "Paste";
			this.menuPaste.Click += new System.EventHandler(this.menuPaste_Click);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(12, 8);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// tabAddressSpace
			// 
			this.tabAddressSpace.AutoScroll = true;
			this.tabAddressSpace.Controls.Add(this.tldatapointType);
			this.tabAddressSpace.Location = new System.Drawing.Point(4, 22);
			this.tabAddressSpace.Name = "tabAddressSpace";
			this.tabAddressSpace.Size = new System.Drawing.Size(760, 470);
			this.tabAddressSpace.TabIndex = 2;
			this.tabAddressSpace.Text = "DatapointType";
			// 
			// tldatapointType
			// 
			this.tldatapointType.AllowDrop = true;
			this.tldatapointType.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.tldatapointType.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.columnDataPointTypeID,
																							   this.columnStateID,
																							   this.columnCV,
																							   this.columnAttributes});
			treeListViewItemCollectionComparer14.Column = 0;
			treeListViewItemCollectionComparer14.SortOrder = System.Windows.Forms.SortOrder.None;
			this.tldatapointType.Comparer = treeListViewItemCollectionComparer14;
			this.tldatapointType.ContextMenu = this.contextMenuDatapointType;
			this.tldatapointType.ExpandMethod = System.Windows.Forms.TreeListViewExpandMethod.DoubleClick;
			this.tldatapointType.GridLines = true;
			this.tldatapointType.HideSelection = false;
			this.tldatapointType.LabelEdit = true;
			this.tldatapointType.Location = new System.Drawing.Point(0, 0);
			this.tldatapointType.MultiSelect = false;
			this.tldatapointType.Name = "tldatapointType";
			this.tldatapointType.Size = new System.Drawing.Size(760, 464);
			this.tldatapointType.SmallImageList = this.imageList1;
			this.tldatapointType.Sorting = System.Windows.Forms.SortOrder.None;
			this.tldatapointType.TabIndex = 2;
			this.tldatapointType.UseCompatibleStateImageBehavior = false;
			// 
			// columnDataPointTypeID
			// 
			this.columnDataPointTypeID.Text = "Datapoint Type ID";
			this.columnDataPointTypeID.Width = 140;
			// 
			// columnStateID
			// 
			this.columnStateID.Text = "stateID";
			this.columnStateID.Width = 140;
			// 
			// columnCV
			// 
			this.columnCV.Text = Form1.XML_CV;
			this.columnCV.Width = 64;
			// 
			// columnAttributes
			// 
			this.columnAttributes.Text = Form1.XML_ADDITIONAL_ATTRIBUTES;
			this.columnAttributes.Width = 114;
			// 
			// contextMenuDatapointType
			// 
			this.contextMenuDatapointType.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									 this.menuDeleteDatapointType});
			// 
			// menuDeleteDatapointType
			// 
			this.menuDeleteDatapointType.Index = 0;
			this.menuDeleteDatapointType.Shortcut = System.Windows.Forms.Shortcut.F4;
			this.menuDeleteDatapointType.Text = "Delete";
			this.menuDeleteDatapointType.Click += new System.EventHandler(this.menuDeleteDatapointType_Click);
			// 
			// tabDevice
			// 
			this.tabDevice.Controls.Add(this.tlDevice);
			this.tabDevice.Location = new System.Drawing.Point(4, 22);
			this.tabDevice.Name = "tabDevice";
			this.tabDevice.Size = new System.Drawing.Size(760, 470);
			this.tabDevice.TabIndex = 4;
			this.tabDevice.Text = "Device";
			// 
			// tlDevice
			// 
			this.tlDevice.AllowDrop = true;
			this.tlDevice.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.tlDevice.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnDeviceName,
																						this.columnDeviceID,
																						this.columnDeviceUnit,
																						this.columnDeviceBackup,
																						this.columnDeviceReset,
																						this.columnDeviceResetState,
																						this.columnDeviceRedundantUnitName,
																						this.columnASnrCallItems,
																						this.columnASCallEndFaulty});
			treeListViewItemCollectionComparer15.Column = 0;
			treeListViewItemCollectionComparer15.SortOrder = System.Windows.Forms.SortOrder.None;
			this.tlDevice.Comparer = treeListViewItemCollectionComparer15;
			this.tlDevice.ContextMenu = this.contextMenuDevice;
			this.tlDevice.ExpandMethod = System.Windows.Forms.TreeListViewExpandMethod.DoubleClick;
			this.tlDevice.GridLines = true;
			this.tlDevice.HideSelection = false;
			this.tlDevice.LabelEdit = true;
			this.tlDevice.Location = new System.Drawing.Point(0, 0);
			this.tlDevice.MultiSelect = false;
			this.tlDevice.Name = "tlDevice";
			this.tlDevice.Size = new System.Drawing.Size(760, 464);
			this.tlDevice.SmallImageList = this.imageList1;
			this.tlDevice.Sorting = System.Windows.Forms.SortOrder.None;
			this.tlDevice.TabIndex = 4;
			this.tlDevice.UseCompatibleStateImageBehavior = false;
			// 
			// columnDeviceName
			// 
			this.columnDeviceName.Text = "Name";
			this.columnDeviceName.Width = 136;
			// 
			// columnDeviceID
			// 
			this.columnDeviceID.Text = "DatapointID / AliasID";
			this.columnDeviceID.Width = 118;
			// 
			// columnDeviceUnit
			// 
			this.columnDeviceUnit.Text = "Unit(s)";			

			// 
			// columnDeviceBackup
			// 
			this.columnDeviceBackup.Text = "Backup Name";
			this.columnDeviceBackup.Width = 59;
			// 
			// columnDeviceReset
			// 
			this.columnDeviceReset.Text = "Reset Primary CO";
			this.columnDeviceReset.Width = 95;
			// 
			// columnDeviceResetState
			// 
			this.columnDeviceResetState.Text = "Reset Primary CO State";
			this.columnDeviceResetState.Width = 51;
			// 
			// columnDeviceRedundantUnitName
			// 
			this.columnDeviceRedundantUnitName.Text = "Redundant Unit Name";
			this.columnDeviceRedundantUnitName.Width = 74;
			// 
			// columnASnrCallItems
			// 
			this.columnASnrCallItems.Text = "#Call Items";
			this.columnASnrCallItems.Width = 46;
			// 
			// columnASCallEndFaulty
			// 
			this.columnASCallEndFaulty.Text = Form1.XML_CALLENDFAULTY;
			this.columnASCallEndFaulty.Width = 56;
			// 
			// contextMenuDevice
			// 
			this.contextMenuDevice.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.menuInsertDevice,
																							   this.menuDeleteDevice,
																							   this.menuCopyDevice,
																							   this.menuPasteDevice});
			// 
			// menuInsertDevice
			// 
			this.menuInsertDevice.Index = 0;
			this.menuInsertDevice.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuInsertDeviceName,
																							  this.menuItem1,
																							  this.menuInsertDeviceDatapoint,
																							  this.menuInsertDeviceInputAlias,
																							  this.menuInsertDeviceOutputAlias});
			this.menuInsertDevice.Text = "Insert Device";
			// 
			// menuInsertDeviceName
			// 
			this.menuInsertDeviceName.Index = 0;
			this.menuInsertDeviceName.Text = "Device";
			this.menuInsertDeviceName.Click += new System.EventHandler(this.menuInsertDeviceName_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// menuInsertDeviceDatapoint
			// 
			this.menuInsertDeviceDatapoint.Index = 2;
			this.menuInsertDeviceDatapoint.Text = "Datapoint";
			this.menuInsertDeviceDatapoint.Click += new System.EventHandler(this.menuInsertDeviceDatapoint_Click);
			// 
			// menuInsertDeviceInputAlias
			// 
			this.menuInsertDeviceInputAlias.Index = 3;
			this.menuInsertDeviceInputAlias.Text = "Input Alias";
			this.menuInsertDeviceInputAlias.Click += new System.EventHandler(this.menuInsertDeviceInputAlias_Click);
			// 
			// menuInsertDeviceOutputAlias
			// 
			this.menuInsertDeviceOutputAlias.Index = 4;
			this.menuInsertDeviceOutputAlias.Text = "Output Alias";
			this.menuInsertDeviceOutputAlias.Click += new System.EventHandler(this.menuInsertDeviceOutputAlias_Click);
			// 
			// menuDeleteDevice
			// 
			this.menuDeleteDevice.Index = 1;
			this.menuDeleteDevice.Shortcut = System.Windows.Forms.Shortcut.F4;
			this.menuDeleteDevice.Text = "Delete";
			this.menuDeleteDevice.Click += new System.EventHandler(this.menuDeleteDevice_Click);
			// 
			// menuCopyDevice
			// 
			this.menuCopyDevice.Index = 2;
			this.menuCopyDevice.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.menuCopyDevice.Text = "Copy";
			this.menuCopyDevice.Click += new System.EventHandler(this.menuCopyDevice_Click);
			// 
			// menuPasteDevice
			// 
			this.menuPasteDevice.Index = 3;
			this.menuPasteDevice.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.menuPasteDevice.Text = "Paste";
			this.menuPasteDevice.Click += new System.EventHandler(this.menuPasteDevice_Click);
			// 
			// tabCommon
			// 
			this.tabCommon.AutoScroll = true;
			this.tabCommon.Controls.Add(this.tlCommon);
			this.tabCommon.Location = new System.Drawing.Point(4, 22);
			this.tabCommon.Name = "tabCommon";
			this.tabCommon.Size = new System.Drawing.Size(760, 470);
			this.tabCommon.TabIndex = 3;
			this.tabCommon.Text = "Common";
			// 
			// tlCommon
			// 
			this.tlCommon.AllowDrop = true;
			this.tlCommon.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.tlCommon.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnFirst,
																					   this.columnSecond});
			treeListViewItemCollectionComparer16.Column = 0;
			treeListViewItemCollectionComparer16.SortOrder = System.Windows.Forms.SortOrder.None;
			this.tlCommon.Comparer = treeListViewItemCollectionComparer16;
			this.tlCommon.ExpandMethod = System.Windows.Forms.TreeListViewExpandMethod.DoubleClick;
			this.tlCommon.GridLines = true;
			this.tlCommon.HideSelection = false;
			this.tlCommon.LabelEdit = true;
			this.tlCommon.Location = new System.Drawing.Point(0, 0);
			this.tlCommon.MultiSelect = false;
			this.tlCommon.Name = "tlCommon";
			this.tlCommon.Size = new System.Drawing.Size(760, 464);
			this.tlCommon.SmallImageList = this.imageList1;
			this.tlCommon.Sorting = System.Windows.Forms.SortOrder.None;
			this.tlCommon.TabIndex = 2;
			this.tlCommon.UseCompatibleStateImageBehavior = false;
			// 
			// columnFirst
			// 
			this.columnFirst.Text = "";
			this.columnFirst.Width = 149;
			// 
			// columnSecond
			// 
			this.columnSecond.Text = "";
			this.columnSecond.Width = 266;
			// 
			// tabIdentifier
			// 
			this.tabIdentifier.AutoScroll = true;
			this.tabIdentifier.Controls.Add(this.tlIdentifier);
			this.tabIdentifier.Location = new System.Drawing.Point(4, 22);
			this.tabIdentifier.Name = "tabIdentifier";
			this.tabIdentifier.Size = new System.Drawing.Size(760, 470);
			this.tabIdentifier.TabIndex = 0;
			this.tabIdentifier.Text = "Identifier";
			// 
			// tlIdentifier
			// 
			this.tlIdentifier.AllowDrop = true;
			this.tlIdentifier.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.tlIdentifier.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnID,
																							this.columnIdName,
																							this.columnDescription,
																							this.columnDisplayName});
			treeListViewItemCollectionComparer17.Column = 0;
			treeListViewItemCollectionComparer17.SortOrder = System.Windows.Forms.SortOrder.None;
			this.tlIdentifier.Comparer = treeListViewItemCollectionComparer17;
			this.tlIdentifier.ExpandMethod = System.Windows.Forms.TreeListViewExpandMethod.DoubleClick;
			this.tlIdentifier.GridLines = true;
			this.tlIdentifier.HideSelection = false;
			this.tlIdentifier.LabelEdit = true;
			this.tlIdentifier.Location = new System.Drawing.Point(0, 0);
			this.tlIdentifier.MultiSelect = false;
			this.tlIdentifier.Name = "tlIdentifier";
			this.tlIdentifier.Size = new System.Drawing.Size(760, 464);
			this.tlIdentifier.SmallImageList = this.imageList1;
			this.tlIdentifier.Sorting = System.Windows.Forms.SortOrder.None;
			this.tlIdentifier.TabIndex = 1;
			this.tlIdentifier.UseCompatibleStateImageBehavior = false;
			// 
			// columnID
			// 
			this.columnID.Text = "ID";
			this.columnID.Width = 120;
			// 
			// columnIdName
			// 
			this.columnIdName.Text = "Name / Message";
			this.columnIdName.Width = 120;
			// 
			// columnDescription
			// 
			this.columnDescription.Text = "Description";
			this.columnDescription.Width = 125;
			// 
			// columnDisplayName
			// 
			this.columnDisplayName.Text = "Display Name";
			this.columnDisplayName.Width = 150;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuFile});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuOpen,
																					  this.menuSave,
																					  this.menuSaveAs,
																					  this.menuExit});
			this.menuFile.Text = "File";
			// 
			// menuOpen
			// 
			this.menuOpen.Index = 0;
			this.menuOpen.Text = "Open...";
			this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
			// 
			// menuSave
			// 
			this.menuSave.Index = 1;
			this.menuSave.Text = "Save";
			this.menuSave.Click += new System.EventHandler(this.menuSave_Click);
			// 
			// menuSaveAs
			// 
			this.menuSaveAs.Index = 2;
			this.menuSaveAs.Text = "Save As...";
			this.menuSaveAs.Click += new System.EventHandler(this.menuSaveAs_Click);
			// 
			// menuExit
			// 
			this.menuExit.Index = 3;
			this.menuExit.Text = "Exit";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "ID";
			this.columnHeader1.Width = 120;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Name / Message";
			this.columnHeader2.Width = 120;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Description";
			this.columnHeader3.Width = 120;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Display Name";
			this.columnHeader4.Width = 123;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(790, 589);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "Form1";
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Ixdalin Praesideo Proxy Configurator V4.2.1.0";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabCommunication.ResumeLayout(false);
			this.tabAddressSpace.ResumeLayout(false);
			this.tabDevice.ResumeLayout(false);
			this.tabCommon.ResumeLayout(false);
			this.tabIdentifier.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop until the form closes or Application.Exit is called. The
			// STAThread attribute on Main is needed because the clipboard and the common file
			// dialogs used here require a single-threaded apartment.
			Application.Run(new Form1());
		}

		/// <summary>
		/// Wires every view's edit handlers, registers the clipboard formats and creates the
		/// document before any file is read, because showPagesFromFile and the handlers all rely on
		/// these being set.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			// Hooking ApplicationExit means every Application.Exit call, including the one after a
			// failed load and the one in menuExit_Click, goes through the save prompt in
			// OnApplicationExit.
			Application.ApplicationExit += new EventHandler(this.OnApplicationExit);

			// Fitting the tab control to the client rectangle overrides the position and size set
			// by the designer.
			tabControl1.Width = this.ClientRectangle.Width;
			tabControl1.Height = this.ClientRectangle.Height;
			tabControl1.Top = this.ClientRectangle.Top;
			tabControl1.Left = this.ClientRectangle.Left;
			// The handler attached here has an empty body, so tab changes have no effect.
			tabControl1.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);

			// Each view gets a Before and an After handler. The Before handler decides which
			// attribute the clicked column maps to and stores it in xmlCurrentNodeToChange, and
			// the After handler writes the label into that attribute, so the two must be wired as
			// a pair.
			this.tlCommunication.AfterLabelEdit	+= new TreeListViewLabelEditEventHandler(CommunicationPage_OnAfterTreeListViewLabelEdit);
			this.tlCommunication.BeforeLabelEdit += new TreeListViewBeforeLabelEditEventHandler(CommunicationPage_BeforeLabelEdit);

			this.tlIdentifier.AfterLabelEdit += new TreeListViewLabelEditEventHandler(IdentifierPage_OnAfterTreeListViewLabelEdit);
			this.tlIdentifier.BeforeLabelEdit += new TreeListViewBeforeLabelEditEventHandler(IdentifierPage_BeforeLabelEdit);
			// Lets the identifier view scroll when its expanded tree grows past the visible area.
			this.tlIdentifier.Scrollable = true;

			this.tldatapointType.AfterLabelEdit	+= new TreeListViewLabelEditEventHandler(dpType_OnAfterTreeListViewLabelEdit);
			this.tldatapointType.BeforeLabelEdit += new TreeListViewBeforeLabelEditEventHandler(dpType_BeforeLabelEdit);

			this.tlDevice.AfterLabelEdit += new TreeListViewLabelEditEventHandler(device_OnAfterTreeListViewLabelEdit);
			this.tlDevice.BeforeLabelEdit += new TreeListViewBeforeLabelEditEventHandler(device_BeforeLabelEdit);

			this.tlCommon.AfterLabelEdit += new TreeListViewLabelEditEventHandler(CommonPage_OnAfterTreeListViewLabelEdit);
			this.tlCommon.BeforeLabelEdit += new TreeListViewBeforeLabelEditEventHandler(CommonPage_BeforeLabelEdit);

			// GetFormat with a name registers that clipboard format if it is not known yet and
			// returns the same format on later calls, so every running copy of the program shares
			// the format id.
			PraesideoFormat = DataFormats.GetFormat("PraesideoProxyFormat");
			PraesideoCommUnitFormat = DataFormats.GetFormat("PraesideoProxyCommUnitFormat");
			PraesideoDeviceFormat = DataFormats.GetFormat("PraesideoProxyDeviceFormat");

			// Create the configuration document
			m_XMLConfig = new XmlDocument();
			// With no resolver, loading resolves no external resources such as DTDs or external
			// entities referenced by the file.
			m_XMLConfig.XmlResolver = null;
			// Connects the document's change notification to m_XMLConfig_NodeChanged, which sets
			// the same unsaved-changes flag as the edit paths.
			m_XMLConfig.NodeChanged += new System.Xml.XmlNodeChangedEventHandler(this.m_XMLConfig_NodeChanged);

			// Grey with full alpha; all five views start with this background and individual cells
			// are then painted white.
			colorDisable = Color.FromArgb(255, 240, 240, 240);
			colorEnable = Color.White;
			tlCommunication.BackColor = colorDisable;
			tlIdentifier.BackColor = colorDisable;
			tldatapointType.BackColor = colorDisable;
			tlDevice.BackColor = colorDisable;
			tlCommon.BackColor = colorDisable;

			// if exist show document
			FileInfo fiConfigFileName = new FileInfo(sConfigDocFileName);
			// If the default file exists in the working directory it is loaded straight away;
			// otherwise the open dialog is shown, and if that dialog is cancelled the views stay
			// empty and no document is loaded.
			if(fiConfigFileName.Exists)
			{
				// Called directly here without clearing the views, which is enough because they
				// are still empty at start-up.
				showPagesFromFile(sConfigDocFileName);
			}
			else // Else, do not choose a file.
			{
				// OpenFileDialog manages the file selection for the user.
				openConfigFile();
			}
		}

		/// <summary>
		/// Loads the configuration from disk.
		/// </summary>
		/// <param name="sFileName"></param>
		private void showPagesFromFile(string sFileName)
		{
			// Any exception while loading or building the views, such as a missing file or
			// malformed XML, is shown and then ends the program through Application.Exit.
			try
			{
				// load the configuration file
				m_XMLConfig.Load(sFileName);					// Load the XML document from the specified file.
				
				// get the configuration root element
				m_nodeConfiguration = m_XMLConfig.GetElementsByTagName(XML_CONFIGURATION)[0];
				// The XmlNodeList indexer returns null when no element has that tag name, so a
				// file without the expected root element stops here. The document stays loaded but
				// none of the views are filled.
				if(m_nodeConfiguration == null)
				{
					MessageBox.Show("Invalid configuration file loaded.\nThe root element of the XML configuration file is either missing or does not match the current version!\nThe root element should have the name 'configuration30'.", sAppTitle);
					// Clearing the flag keeps the exit and open prompts from offering to save a
					// document that was not accepted.
					xmlConfigChanged = false;
					return;
				}

				// show each page
				showCommunicationPage();
				// The show methods only append rows and never clear a view, so a second load needs
				// the views emptied first, as openConfigFile does.
				showIdentifierPage();
				// Besides filling the datapointType and device views, this call may add missing
				// call-item attributes to the loaded document.
				showAddressSpacePage();
				showCommonPage();
			}
			catch ( Exception ex )
			{
				// The message of the exception is the only detail shown to the user.
				MessageBox.Show(ex.Message, sAppTitle);
				// Cleared before Application.Exit so OnApplicationExit does not ask to save a
				// document that failed to load.
				xmlConfigChanged = false;
				Application.Exit();
			}
		}

		/// <summary>
		/// Builds one row per child node of the first communication element found anywhere in the
		/// document.
		/// </summary>
		private void showCommunicationPage()
		{
			// get the root Element
			XmlNode nodeCommunication = m_XMLConfig.GetElementsByTagName(XML_COMMUNICATION)[0];
			// A file without a communication section leaves the tab empty; inserting a unit then
			// reports the missing section.
			if(nodeCommunication == null)
			{
				return;
			}

			// iterate all child elements: they all must be <communicationUnit>
			foreach ( XmlNode nodeChild in nodeCommunication.ChildNodes  )
			{
                // Comments are skipped; any other child node is passed on as a unit, and a node
                // without a name attribute becomes a row with no Tag, which cannot be edited,
                // deleted or copied.
                if (nodeChild.NodeType != XmlNodeType.Comment)
                {
                    showCommunicationUnitEntry(nodeChild);
                }
			} // each communication unit of the configuration file
		}

		/// <summary>
		/// Shared by the initial load, the insert menu and paste, so any unit row has the same
		/// column layout: name, IP address, IP port, user name, password and backupNCO, matching
		/// the order of s_comUnitAttributes that the edit handler indexes.
		/// </summary>
		private void showCommunicationUnitEntry(XmlNode xmlComUnit)
		{ 
			// add the actual window item
            TreeListViewItem comUnitLstItem = new TreeListViewItem();

			// add 6 attribute values (labelled: Name, IP address, IP port, Username and Password, BackupNCO)
			comUnitLstItem.BackColor = colorEnable;
            // A new item already has one sub item, the Text cell, so after this call SubItems[1]
            // to SubItems[5] back the remaining five columns.
            comUnitLstItem.SubItems.AddRange(new string[] { "", "", "", "", "", "" });
			comUnitLstItem.SubItems[1].BackColor = colorEnable;
			comUnitLstItem.SubItems[2].BackColor = colorEnable;
			comUnitLstItem.SubItems[3].BackColor = colorEnable;
			comUnitLstItem.SubItems[4].BackColor = colorEnable;
			comUnitLstItem.SubItems[5].BackColor = colorEnable;

			string szAttr;	// tested name of the attribut
			// retriev the attribut values
			foreach ( XmlAttribute XMLAttr in xmlComUnit.Attributes )
			{
				// Names are matched case-insensitively when reading, while
				// CommunicationPage_BeforeLabelEdit looks attributes up by the exact names in
				// s_comUnitAttributes.
				szAttr = XMLAttr.Name.ToLower();
                switch (szAttr)
                {
                    case "name":
                        comUnitLstItem.Text = XMLAttr.Value;
                        // The Tag is set only when a name attribute exists; without it the edit
                        // handler cancels every edit of the row and delete and copy skip it.
                        comUnitLstItem.Tag = xmlComUnit;	// stores reference on xml element
                        break;
                    case "ipaddress":
                        comUnitLstItem.SubItems[1].Text = XMLAttr.Value;
                        break;
                    case "ipport":
                        comUnitLstItem.SubItems[2].Text = XMLAttr.Value;
                        break;
                    case "username":
                        comUnitLstItem.SubItems[3].Text = XMLAttr.Value;
                        break;
                    case "password":
                        comUnitLstItem.SubItems[4].Text = XMLAttr.Value;
                        break;
                    case "backupnco":
                        comUnitLstItem.SubItems[5].Text = XMLAttr.Value;
                        break;
                }
			}
			// Appended at the end, so row order follows document order and the order of later
			// inserts and pastes.
			tlCommunication.Items.Add(comUnitLstItem);
		}
        
        /// <summary>
        /// Shows datapointType nodes at the Idendifier page
        /// </summary>
        private void showIdentifierPage()
        {
            // Get the root Element
            XmlNode nodeIdentifier = m_XMLConfig.GetElementsByTagName(XML_IDENTIFIER)[0];
            // Without an identifier section the tab stays empty; nothing in this form creates one.
            if (nodeIdentifier == null)
            {
                return;
            }

            // iterate all child elements: they all must be <datapointType> 
            foreach (XmlNode nodeChild in nodeIdentifier.ChildNodes)
            {
                // Only element children are handled; comments, text and other node types are
                // ignored.
                if (nodeChild.NodeType == XmlNodeType.Element)
                {
                    string nodeName, szAttr;
                    // Exact-case comparison with "datapointType"; elements with any other name
                    // inside the identifier section are not shown.
                    if (nodeChild.Name == XML_DATAPOINTTYPE)
                    {
                        TreeListViewItem lstChild = new TreeListViewItem();
                        lstChild.SubItems.AddRange(new string[] { "", "", "", "" });

                        // retrieve the attribute of the actual element
                        foreach (XmlAttribute XMLAttr in nodeChild.Attributes)
                        {
                            szAttr = XMLAttr.Name.ToLower();
                            switch (szAttr)
                            {
                                // The type row enters the view only when its id attribute is
                                // found, so a datapointType without id is not shown at all. Its
                                // Tag stays null, which makes the type row read-only and ignored
                                // by delete and copy. The five fixed group rows are created even
                                // when the type has no children of that kind.
                                case "id": lstChild.Text = XMLAttr.Value; lstChild.Tag = null; tlIdentifier.Items.Add(lstChild);
                                    TreeListViewItem lstItem_Item = new TreeListViewItem();
                                    TreeListViewItem lstItem_Property = new TreeListViewItem();
                                    TreeListViewItem lstItem_Command = new TreeListViewItem();
                                    TreeListViewItem lstItem_State = new TreeListViewItem();
                                    TreeListViewItem lstItem_Attribute = new TreeListViewItem();

                                    // items, properties, commands, states and attributes
                                    lstItem_Item.Tag = null; lstItem_Item.Text = "items";
                                    lstItem_Property.Tag = null; lstItem_Property.Text = "properties";
                                    lstItem_Command.Tag = null; lstItem_Command.Text = "commands";
                                    lstItem_State.Tag = null; lstItem_State.Text = "states";
                                    lstItem_Attribute.Tag = null; lstItem_Attribute.Text = "attributes";

                                    lstChild.Items.Add(lstItem_Item); lstChild.Items.Add(lstItem_Property); lstChild.Items.Add(lstItem_Command);
                                    lstChild.Items.Add(lstItem_State); lstChild.Items.Add(lstItem_Attribute);
                                    // Children are sorted into the five groups by exact tag name;
                                    // elements with other names are not shown.
                                    foreach (XmlNode node in nodeChild.ChildNodes)
                                    {
                                        if (node.NodeType == XmlNodeType.Element)
                                        {
                                            nodeName = node.Name;
                                            switch (nodeName)
                                            {
                                                case XML_ITEM:
                                                    // Each matching element becomes one row under its
                                                    // group, together with its parameter rows.
                                                    showDatapointTypeChildren(node, lstItem_Item);
                                                    break;
                                                case XML_PROPERTY:
                                                    showDatapointTypeChildren(node, lstItem_Property);
                                                    break;
                                                case XML_COMMAND:
                                                    showDatapointTypeChildren(node, lstItem_Command);
                                                     break;
                                                case XML_STATE:
                                                     showDatapointTypeChildren(node, lstItem_State);
                                                    break;
                                                case XML_ATTRIBUTE:
                                                    showDatapointTypeChildren(node, lstItem_Attribute);
                                                    break;
                                            }
                                        }
                                    } // end for node
                                    // Ends the id case; any other attribute of the datapointType
                                    // element is ignored.
                                    break;
                            } // switch case id
                        }// each member of nodeChild.Attributes
                    }// if ( nodeChild.Name == XML_DATAPOINTTYPE )
                } // if ( nodeChild.NodeType == XmlNodeType.Element )
            } // each child of nodeIdentifier
        } // end of showIdentifierPage()

        /// <summary>
        /// Shown all datapoint types, stateIDs and attributes in the tab-General, tab-Device, tab-GenaralIdentifier pages
        /// </summary>
        /// <param name="xmlUnit"></param>
        /// <param name="lstChild"></param>
        private void showDatapointTypeChildren(XmlNode xmlUnit, TreeListViewItem lstChild)
        {
            // The four added sub items give indexes 0 to 4; the columns are ID, name or message,
            // description and display name.
            TreeListViewItem structTreeViewItem = new TreeListViewItem();
            structTreeViewItem.SubItems.AddRange(new string[] { "", "", "", "" });
            // Column 1 is painted editable for every kind of element, while column 2 is painted
            // only for commands; IdentifierPage_BeforeLabelEdit also lets parameters edit their
            // description.
            structTreeViewItem.SubItems[1].BackColor = colorEnable;
            if (xmlUnit.Name == XML_COMMAND)
            {
                structTreeViewItem.SubItems[2].BackColor = colorEnable;
            }
            
            // retrieve the attributes of this element
            string szAttr;
            foreach (XmlAttribute attribNode in xmlUnit.Attributes)
            {
                szAttr = attribNode.Name.ToLower();
                switch (szAttr)
                {
                    // The row becomes editable only when the element has an id, because the Tag is
                    // set here.
                    case "id": structTreeViewItem.Text = attribNode.Value; structTreeViewItem.Tag = xmlUnit;
                        break;
                    case "name":
                    // Name and message share column 1. When a state row is edited, the handler
                    // switches to s_identifierState so column 1 maps to message instead of name.
                    case "message": structTreeViewItem.SubItems[1].Text = attribNode.Value;
                        break;
                    case "description": structTreeViewItem.SubItems[2].Text = attribNode.Value;
                        break;
                }
            }
            // The element row is added before its parameter rows are attached to it.
            lstChild.Items.Add(structTreeViewItem);

            // traverse the parameter items
            foreach (XmlNode nodeChild in xmlUnit.ChildNodes)
            {
                // Only parameter elements below the unit are shown; other children are ignored.
                if (nodeChild.NodeType == XmlNodeType.Element && nodeChild.Name == XML_PARAMETER)
                {
                    TreeListViewItem lstAddItem = new TreeListViewItem();
                    lstAddItem.SubItems.AddRange(new string[] { "", "", "", "" });
                    // Every sub item from index 1 on is painted editable, since a parameter row
                    // may edit name, description and display name.
                    for (int nColumn = 1; nColumn < lstAddItem.SubItems.Count; nColumn++)
                    {
                        lstAddItem.SubItems[nColumn].BackColor = colorEnable;
                    }
                    // retrieve the attributes of this element
                    foreach (XmlAttribute attribItem in nodeChild.Attributes)
                    {
                        szAttr = attribItem.Name.ToLower();
                        switch (szAttr)
                        {
                            // SubItems[0] is the same cell as Text, so clearing Text and then
                            // writing SubItems[0] leaves the id shown in the first column.
                            case "id": lstAddItem.Text = ""; lstAddItem.Tag = nodeChild; lstAddItem.SubItems[0].Text = attribItem.Value; break;
                            case "name": lstAddItem.SubItems[1].Text = attribItem.Value; break;
                            case "description": lstAddItem.SubItems[2].Text = attribItem.Value; break;
                            case "displayname": lstAddItem.SubItems[3].Text = attribItem.Value; break;
                        }
                    }
                    structTreeViewItem.Items.Add(lstAddItem);
                }
            }// each child element for xmlUnit
        }// end of showDatapointTypeChildren(XmlNode xmlUnit, TreeListViewItem lstChild)

        /// <summary>
        /// Show datapointYpe in the tab-Address Space and tab-Device pages
        /// </summary>
        private void showAddressSpacePage()
        {
            // Without an addressSpace section neither the datapointType nor the device view is
            // filled.
            XmlNode nodeAddressSpace = m_XMLConfig.GetElementsByTagName(XML_ADDRESSSPACE)[0];
            if (nodeAddressSpace == null)
            {
                return;
            }

            XmlAttribute attribAs;
            // An addressSpace with no attributes gets both defaults, so <addressSpace> turns into
            // one with nrCallItems="10" and callEndFaultyToInactivePeriod="-1". These attributes
            // are written into the loaded document and are saved with it.
            if (nodeAddressSpace.Attributes.Count <= 0)
            {
                attribAs = nodeAddressSpace.Attributes.Append(m_XMLConfig.CreateAttribute(XML_NRCALLITEMS));
                attribAs.Value = "10";
                attribAs = nodeAddressSpace.Attributes.Append(m_XMLConfig.CreateAttribute(XML_CALLENDFAULTY));
                attribAs.Value = "-1";
            }
            else
            {
                // GetNamedItem is case-sensitive, so only an attribute spelled exactly like the
                // constant counts as present.
                if (nodeAddressSpace.Attributes.GetNamedItem(XML_NRCALLITEMS) == null)
                {
                    attribAs = nodeAddressSpace.Attributes.Append(m_XMLConfig.CreateAttribute(XML_NRCALLITEMS));
                    attribAs.Value = "10";
                }
                if (nodeAddressSpace.Attributes.GetNamedItem(XML_CALLENDFAULTY) == null)
                {
                    attribAs = nodeAddressSpace.Attributes.Append(m_XMLConfig.CreateAttribute(XML_CALLENDFAULTY));
                    attribAs.Value = "-1";
                }
            }

            // Datapoint types are shown first because that pass rebuilds listDeviceDatapoints, the
            // list the device editor offers as datapoint type choices.
            showDatapointTypes();
            showDevices();
        }

        /// <summary>
        /// Shown datapoint types in the tab-Address Space page
        /// </summary>
        private void showDatapointTypes()
        {
            // Looks up the same addressSpace element that showAddressSpacePage already checked.
            XmlNode nodeAddressSpace = m_XMLConfig.GetElementsByTagName(XML_ADDRESSSPACE)[0];
            if (nodeAddressSpace == null)
            {
                return;
            }
            // The list is rebuilt from scratch on each call and is filled only here, so it
            // reflects the types present at the last load.
            listDeviceDatapoints.Clear();
            foreach (XmlNode nodeChild in nodeAddressSpace.ChildNodes)
            {
                string nodeName = nodeChild.Name.ToLower();
                // Both sides are lowercased, so "datapointType" matches in any spelling of case.
                string tagName = XML_DATAPOINTTYPE.ToLower();
                if ( nodeName == tagName && nodeChild.NodeType != XmlNodeType.Comment)
                {
                    TreeListViewItem lstChild = new TreeListViewItem();
                    lstChild.SubItems.AddRange(new string[] { "", "", "", "" });
                    lstChild.SubItems[4].BackColor = colorEnable;

                    // A type counts as a device datapoint unless its devicedatapoint attribute is
                    // exactly "false"; a value such as "False" still puts it in the list.
                    bool bDeviceDatapoint = true;
                    // retrieve the attributes of this element
                    foreach (XmlAttribute attribNode in nodeChild.Attributes)
                    {
                        string szAttr = attribNode.Name.ToLower();
                        switch (szAttr)
                        {
                            // The Tag points at the type element, but dpType_BeforeLabelEdit
                            // cancels columns 0 and 1 and lets columns 2 and 3 through only under
                            // its own rules.
                            case "id": lstChild.Text = attribNode.Value; lstChild.Tag = nodeChild; break;
                            case "devicedatapoint": if (attribNode.Value == "false") { bDeviceDatapoint = false; } break;
                        }
                    }
                    // The type row is added even when it has no id, in which case its name column
                    // stays blank and it still goes into the list below.
                    tldatapointType.Items.Add(lstChild);

                    if (bDeviceDatapoint)
                    {
                        // These ids become the choices of the datapointTypeID drop-down for device
                        // datapoints.
                        listDeviceDatapoints.Add(lstChild.Text);
                    }

                    // Each non-comment child becomes a child row; a child without a stateid
                    // attribute gets no Tag and cannot be edited or deleted.
                    foreach (XmlNode nodeItem in nodeChild.ChildNodes)
                    {
                        if (nodeItem.NodeType != XmlNodeType.Comment)
                        {
                            TreeListViewItem lstItem = new TreeListViewItem();
                            // Three added sub items give indexes 0 to 3, one per column of the
                            // view.
                            lstItem.SubItems.AddRange(new string[] { "", "", "" });
                            // The CV and additional attribute columns are painted editable,
                            // matching dpType_BeforeLabelEdit, which refuses columns 0 and 1.
                            lstItem.SubItems[2].BackColor = colorEnable;
                            lstItem.SubItems[3].BackColor = colorEnable;
                            // retrieve the attributes of this element
                            foreach (XmlAttribute attribItem in nodeItem.Attributes)
                            {
                                string szAttr = attribItem.Name.ToLower();
                                switch (szAttr)
                                {
                                    // The first column shows a single space, so the state id
                                    // appears only in the second column.
                                    case "stateid": lstItem.Text = " "; lstItem.Tag = nodeItem; lstItem.SubItems[1].Text = attribItem.Value; break;
                                    // Attribute names are compared after lowercasing, so "CV" and
                                    // "cv" both land in column 2.
                                    case "cv": lstItem.SubItems[2].Text = attribItem.Value; break;
                                    case "additionalattributes": lstItem.SubItems[3].Text = attribItem.Value; break;
                                }
                            }
                            lstChild.Items.Add(lstItem);
                        }
                    }
                }
            }
        }// end of showDatapointTypes()

        /// <summary>
        /// Show Device in the tab-Address Space and tab-Device pages.
        /// </summary>
        private void showDevices()
        {
            // Repeats the addressSpace lookup so the method stands on its own.
            XmlNode nodeAddressSpace = m_XMLConfig.GetElementsByTagName(XML_ADDRESSSPACE)[0];
            if (nodeAddressSpace == null)
            {
                return;
            }

            // This first row represents the addressSpace element itself; its nine sub item slots
            // line up with the nine device columns, and only the last two carry values.
            TreeListViewItem lstChild = new TreeListViewItem();
            lstChild.SubItems.AddRange(new string[] { "", "", "", "", "", "", "", "", "" });
            lstChild.SubItems[7].BackColor = colorEnable;
            lstChild.SubItems[8].BackColor = colorEnable;
            // retrieve the attributes of this element
            foreach (XmlAttribute attribNode in nodeAddressSpace.Attributes)
            {
                string szAttr = attribNode.Name.ToLower();
                switch (szAttr)
                {
                    // The Tag is set when either call-item attribute is found;
                    // showAddressSpacePage has added both before this runs, so the row normally
                    // gets its Tag.
                    case "nrcallitems": lstChild.Text = null; lstChild.Tag = nodeAddressSpace; lstChild.SubItems[7].Text = attribNode.Value;
                        break;
                    case "callendfaultytoinactiveperiod": lstChild.Text = null; lstChild.Tag = nodeAddressSpace; lstChild.SubItems[8].Text = attribNode.Value;
                        break;
                }
            }
            // Added before any device, so the addressSpace row stays first in the device view.
            tlDevice.Items.Add(lstChild);

            // Device elements are shown in document order, each with its own groups of datapoints
            // and aliases.
            foreach (XmlNode nodeChild in nodeAddressSpace.ChildNodes)
            {
                string nodeName = nodeChild.Name.ToLower();
                // The node name is lowercased and compared with XML_DEVICE, which is already
                // lowercase, so any case spelling of "device" matches.
                if (nodeName == Form1.XML_DEVICE && nodeChild.NodeType != XmlNodeType.Comment)
                {
                    showDeviceEntry(nodeChild);
                }
            }
        }//end of showDevices()

        /// <summary>
        /// Shows device properties, redundant unit name, datapoints, input and output aliases values.
        /// </summary>
        /// <param name="xmlChildNode">Xml node of device</param>
        private void showDeviceEntry(XmlNode xmlChildNode)
        {
            // Used at load time, after inserting a new device and after pasting one, so device
            // rows always get the same three group rows.
            TreeListViewItem lstDevice = new TreeListViewItem();
            lstDevice.BackColor = colorEnable;
            lstDevice.SubItems.AddRange(new string[] { "", "", "", "", "", "", "", "", "" });
            // Column 6, the redundant unit name, is painted editable; the name column is edited
            // through a drop-down of unit names.
            lstDevice.SubItems[6].BackColor = colorEnable;
            // retrieve the attributes of this element
            foreach (XmlAttribute attribNode in xmlChildNode.Attributes)
            {
                string szAttr = attribNode.Name.ToLower();
                switch (szAttr)
                {
                    // The row gets its Tag only when the device has a name attribute.
                    case "name": lstDevice.Text = attribNode.Value; lstDevice.Tag = xmlChildNode;
                        break;
                    case "redundantunitname": lstDevice.SubItems[6].Text = attribNode.Value;
                        break;
                }
            }
            tlDevice.Items.Add(lstDevice);
            // The three group rows carry no Tag; the insert and paste paths find them again by
            // comparing their Text with the group label fields.
            TreeListViewItem lstItemDatapointsGroup = new TreeListViewItem();
            TreeListViewItem lstItemDatapointInputAliasGroup = new TreeListViewItem();
            TreeListViewItem lstItemDatapointOutputAliasGroup = new TreeListViewItem();
            lstItemDatapointsGroup.Tag = null; lstItemDatapointsGroup.Text = sGroupDatapoints;
            lstItemDatapointInputAliasGroup.Tag = null; lstItemDatapointInputAliasGroup.Text = sGroupInputAliases;
            lstItemDatapointOutputAliasGroup.Tag = null; lstItemDatapointOutputAliasGroup.Text = sGroupOutputAliases;
            lstDevice.Items.Add(lstItemDatapointsGroup);
            lstDevice.Items.Add(lstItemDatapointInputAliasGroup);
            lstDevice.Items.Add(lstItemDatapointOutputAliasGroup);
            // Children are routed by lowercased name to the group they belong to; elements with
            // other names are not shown.
            foreach (XmlNode nodeChild in xmlChildNode.ChildNodes)
            {
                if (nodeChild.NodeType != XmlNodeType.Comment)
                {
                    string nodeName = nodeChild.Name.ToLower();
                    if (nodeName == XML_DATAPOINT)
                    {
                        showDeviceDatapointEntry(nodeChild, lstItemDatapointsGroup);
                    }
                    else if (nodeName == XML_INPUTALIAS)
                    {
                        showDeviceAliasEntry(nodeChild, lstItemDatapointInputAliasGroup);
                    }
                    else if (nodeName == XML_OUTPUTALIAS)
                    {
                        showDeviceAliasEntry(nodeChild, lstItemDatapointOutputAliasGroup);
                    }
                }
            }
        }//end of showDeviceEntry(XmlNode xmlChildNode)

        /// <summary>
        /// Shows device datapoints on tlDevice
        /// </summary>
        /// <param name="xmldataPoint"></param>
        /// <param name="item"></param>
        private void showDeviceDatapointEntry(XmlNode xmldataPoint, TreeListViewItem item)
        {
            // The row's nine sub item slots line up with the device columns; only the cells a
            // datapoint may edit are painted white.
            TreeListViewItem lstDevice = new TreeListViewItem();
            lstDevice.BackColor = colorEnable;
            lstDevice.SubItems.AddRange(new string[] { "", "", "", "", "", "", "", "", "" });
            lstDevice.SubItems[1].BackColor = colorEnable;
            lstDevice.SubItems[2].BackColor = colorEnable;
            // Columns 4 and 5 hold the two reset attributes; column 3 stays grey because
            // device_BeforeLabelEdit refuses it for datapoints.
            lstDevice.SubItems[4].BackColor = colorEnable;
            lstDevice.SubItems[5].BackColor = colorEnable;
            foreach (XmlAttribute attribNode in xmldataPoint.Attributes)
            {
                string szAttr = attribNode.Name.ToLower();
                switch (szAttr)
                {
                    // Only a datapoint with a name attribute gets a Tag and can be edited, copied
                    // or deleted.
                    case "name": lstDevice.Text = attribNode.Value; lstDevice.Tag = xmldataPoint;
                        break;
                    case "datapointtypeid": lstDevice.SubItems[1].Text = attribNode.Value;
                        break;
                    case "zoneunits": lstDevice.SubItems[2].Text = attribNode.Value;
                        break;
                    case "resetprimarycontroloutput": lstDevice.SubItems[4].Text = attribNode.Value;
                        break;
                    case "resetprimarycontroloutputstate": lstDevice.SubItems[5].Text = attribNode.Value;
                        break;
                }
            }
            // Added under the datapoints group row passed in by the caller.
            item.Items.Add(lstDevice);
        }//end of showDeviceDatapointEntry()
        
        /// <summary>
        /// Shows device input and output alias properties on tlDevice.
        /// </summary>
        /// <param name="xmldataPoint"></param>
        /// <param name="item"></param>
        private void showDeviceAliasEntry(XmlNode xmldataPoint, TreeListViewItem item)
        {
            // Alias rows use columns 1 to 3 for aliasid, unit and backupName, the same order as
            // s_deviceAliasAttributes, which device_BeforeLabelEdit uses for alias rows.
            TreeListViewItem lstDevice = new TreeListViewItem();
            lstDevice.BackColor = colorEnable;
            lstDevice.SubItems.AddRange(new string[] { "", "", "", "", "", "", "", "", "" });
            lstDevice.SubItems[1].BackColor = colorEnable;
            lstDevice.SubItems[2].BackColor = colorEnable;
            lstDevice.SubItems[3].BackColor = colorEnable;
            foreach (XmlAttribute attribNode in xmldataPoint.Attributes)
            {
                string szAttr = attribNode.Name.ToLower();
                switch (szAttr)
                {
                    // The Tag is set only when a name attribute exists.
                    case "name": lstDevice.Text = attribNode.Value; lstDevice.Tag = xmldataPoint;
                        break;
                    case "aliasid": lstDevice.SubItems[1].Text = attribNode.Value;
                        break;
                    case "unit": lstDevice.SubItems[2].Text = attribNode.Value;
                        break;
                    case "backupname": lstDevice.SubItems[3].Text = attribNode.Value;
                        break;
                }
            }
            // Added under the input or output alias group row chosen by the caller.
            item.Items.Add(lstDevice);
        }//end of showDeviceAliasEntry()

        /// <summary>
        /// Shows tab-Common page elements on serve.
        /// </summary>
        private void showCommonPage()
        {
            // Without a common section the tab stays empty.
            XmlNode nodeCommon = m_XMLConfig.GetElementsByTagName(XML_COMMON)[0];
            if (nodeCommon == null)
            {
                return;
            }

            foreach ( XmlNode nodeChild in nodeCommon.ChildNodes ) // for all elements
			{
                if (nodeChild.NodeType != XmlNodeType.Comment)
                {
                    // The trace element matches in any case spelling because LocalName is
                    // lowercased, while the two reconnect elements below must match the constants
                    // exactly.
                    string localName = nodeChild.LocalName.ToLower();
                    if (localName == XML_TRACE)
                    {
                        // The header row has no Tag, so CommonPage_BeforeLabelEdit refuses to edit
                        // it.
                        TreeListViewItem lstTrace = new TreeListViewItem();
                        lstTrace.Text = XML_TRACE;
                        lstTrace.Tag = null;
                        tlCommon.Items.Add(lstTrace);

                        // Fills the trace header with one row per known trace attribute and one
                        // subtree per traceFile element.
                        showTrace(nodeChild, lstTrace);
                    }
                    else if (nodeChild.LocalName == XML_RECONNECT)
                    {
                        // The header text is the element's own local name, so it appears exactly
                        // as written in the file.
                        TreeListViewItem reconnectTlViewItem = new TreeListViewItem();
                        reconnectTlViewItem.Text = nodeChild.LocalName;
                        reconnectTlViewItem.Tag = null;
                        tlCommon.Items.Add(reconnectTlViewItem);

                        showReconnect(nodeChild, reconnectTlViewItem);
                    }
                    else if (nodeChild.LocalName == XML_PARALLEL_RECONNECT)
                    {
                        // Built the same way as the reconnect header, but with its own attribute
                        // list.
                        TreeListViewItem reconnectTlViewItem = new TreeListViewItem();
                        reconnectTlViewItem.Text = nodeChild.LocalName;
                        reconnectTlViewItem.Tag = null;
                        tlCommon.Items.Add(reconnectTlViewItem);

                        showParallelReconnect(nodeChild, reconnectTlViewItem);
                    }
                } // if 
			}// foreach
		}

        /// <summary>
        /// Shown reconnect values in the tab-Commmon page on lstReconnect
        /// </summary>
        /// <param name="xmlComUnit"></param>
        /// <param name="lstReconnect"></param>
        private void showReconnect(XmlNode xmlComUnit, TreeListViewItem lstReconnect)
        {
            
            // One row per recognised attribute. The row text is the attribute name, which
            // CommonPage_BeforeLabelEdit later maps back to the attribute, and the Tag is the
            // reconnect element itself.
            foreach (XmlAttribute attribNode in xmlComUnit.Attributes)
            {
                TreeListViewItem tlItem = new TreeListViewItem();
                tlItem.SubItems.AddRange(new string[] { "", "" });
                tlItem.SubItems[1].BackColor = colorEnable;

                // Attribute names are compared exact-case here, so a differently cased
                // WaitTimeSpan is not shown.
                string szAttr = attribNode.Name;
                switch (szAttr)
                {
                    case Form1.XML_RECONNECT_ATT_TIMESPAN:
                        tlItem.Text = attribNode.Name; tlItem.Tag = xmlComUnit;
                        tlItem.SubItems[1].Text = attribNode.Value;
                        lstReconnect.Items.Add(tlItem);
                        break;
                    case Form1.XML_RECONNECT_ATT_CYCLEE:
                        tlItem.Text = attribNode.Name; tlItem.Tag = xmlComUnit;
                        tlItem.SubItems[1].Text = attribNode.Value;
                        lstReconnect.Items.Add(tlItem);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Shown parallel reconnect values in the tab-Commmon page on lstParallelReconnect
        /// </summary>
        /// <param name="xmlComUnit"></param>
        /// <param name="lstParallelReconnect"></param>
        private void showParallelReconnect(XmlNode xmlComUnit, TreeListViewItem lstParallelReconnect)
        {
            // Only the WaitTimeSpan attribute gets a row; any other attribute of the element is
            // not shown.
            foreach (XmlAttribute attribNode in xmlComUnit.Attributes)
            {
                TreeListViewItem tlItem = new TreeListViewItem();
                tlItem.SubItems.AddRange(new string[] { "", "" });
                tlItem.SubItems[1].BackColor = colorEnable;
                string szAttr = attribNode.Name;
                switch (szAttr)
                {
                    case Form1.XML_PARALLEL_RECONNECT_ATT_TIMESPAN:
                        tlItem.Text = attribNode.Name; tlItem.Tag = xmlComUnit;
                        tlItem.SubItems[1].Text = attribNode.Value;
                        lstParallelReconnect.Items.Add(tlItem);
                        break;
                }
            }
        }

        /// <summary>
        /// Shown trace values in the tab-Commmon page on lstTrace
        /// </summary>
        /// <param name="xmlComUnit"></param>
        /// <param name="lstTrace"></param>
        private void showTrace(XmlNode xmlComUnit, TreeListViewItem lstTrace)
        {
            // Only the four known trace level attributes get rows; the row text keeps the original
            // spelling while the comparison is done in lower case.
            foreach (XmlAttribute attribNode in xmlComUnit.Attributes)
            {
                TreeListViewItem tlItem = new TreeListViewItem();
                tlItem.SubItems.AddRange(new string[] { "", "" });
                tlItem.SubItems[1].BackColor = colorEnable;

                // Lowercasing lets "TraceError" and "traceerror" both match, and the edit handler
                // lowercases the row text in the same way.
                string szAttr = attribNode.Name.ToLower();
                switch (szAttr)
                {
                    case "traceerror":
                        tlItem.Text = attribNode.Name; tlItem.Tag = xmlComUnit;
                        tlItem.SubItems[1].Text = attribNode.Value;
                        lstTrace.Items.Add(tlItem);
                        break;
                    case "tracewarning":
                        tlItem.Text = attribNode.Name; tlItem.Tag = xmlComUnit;
                        tlItem.SubItems[1].Text = attribNode.Value;
                        lstTrace.Items.Add(tlItem);
                        break;
                    case "traceinfo":
                        tlItem.Text = attribNode.Name; tlItem.Tag = xmlComUnit;
                        tlItem.SubItems[1].Text = attribNode.Value;
                        lstTrace.Items.Add(tlItem);
                        break;
                    case "tracedebug":
                        tlItem.Text = attribNode.Name; tlItem.Tag = xmlComUnit;
                        tlItem.SubItems[1].Text = attribNode.Value;
                        lstTrace.Items.Add(tlItem);
                        break;
                }
            }

            // traverse all child elements: they all must be <traceFile> 
            foreach (XmlNode nodeChild in xmlComUnit.ChildNodes)
            {
                // Each traceFile child becomes a header row whose children show every one of its
                // attributes, known or not.
                if (nodeChild.NodeType == XmlNodeType.Element && nodeChild.LocalName.ToLower() == "tracefile")
                {
                    TreeListViewItem tlItem1 = new TreeListViewItem();
                    tlItem1.SubItems.AddRange(new string[] { "", "" });
                    // Header row without a Tag, so it cannot be edited.
                    tlItem1.Text = "tracefile"; tlItem1.Tag = null;
                    lstTrace.Items.Add(tlItem1);

                    // retrieve the attributes of this element
                    foreach (XmlAttribute attribNode in nodeChild.Attributes)
                    {
                        TreeListViewItem tlItem2 = new TreeListViewItem();
                        tlItem2.SubItems.AddRange(new string[] { "", "" });
                        tlItem2.SubItems[1].BackColor = colorEnable;
                        // The Tag is the traceFile element, so CommonPage_BeforeLabelEdit resolves
                        // the row through its traceFile branch.
                        tlItem2.Text = attribNode.Name; tlItem2.Tag = nodeChild;
                        tlItem2.SubItems[1].Text = attribNode.Value;

                        tlItem1.Items.Add(tlItem2);
                    }
                } // if element "tracefile"
            }// foreach
		}

        #region labelEdit
        /// <summary>
        /// Commits an edit in the communication view using the attribute chosen by
        /// CommunicationPage_BeforeLabelEdit.
        /// </summary>
        protected virtual void CommunicationPage_OnAfterTreeListViewLabelEdit(object sender, TreeListViewLabelEditEventArgs e)
		{
			// Null means BeforeLabelEdit chose no attribute, for example for a column outside the
			// array, and a null label means the edit was cancelled. The edited text is then dropped.
			if(xmlCurrentNodeToChange == null || e.Label == null)
			{
				xmlCurrentNodeToChange = null;
				return;
			}

			// The new text goes into the document as it is, with no check of format; an IP port
			// typed as "abc" is stored as "abc".
			xmlCurrentNodeToChange.Value = e.Label;
            // Clearing the shared field keeps a later edit, for which the Before handler picks
            // nothing, from writing into this attribute.
            xmlCurrentNodeToChange = null;
			// Marks the document dirty so the exit and open prompts offer to save.
			xmlConfigChanged = true;
		}

        /// <summary>
        /// Maps the clicked column to an attribute of the unit element through s_comUnitAttributes:
        /// column 0 to name, 1 to IPAddress and so on up to 5 for backupNCO.
        /// </summary>
        private void CommunicationPage_BeforeLabelEdit(object sender, TreeListViewBeforeLabelEditEventArgs e)
		{
            // A column outside 0 to 5 returns without choosing an attribute, so the After handler
            // drops the edit.
            if (e.ColumnIndex < 0 || e.ColumnIndex >= Form1.s_comUnitAttributes.Length)
            {
                return;
            }
						
			// The Tag is null for a unit row without a name attribute.
			XmlNode xmlComUnit = (XmlNode) e.Item.Tag; /* communication unit */

            if (xmlComUnit == null)
            {
                e.Cancel = true;
                return;
            }

            // get the 'wanted' attribute: if it does not exist create it
			xmlCurrentNodeToChange = xmlComUnit.Attributes.GetNamedItem(Form1.s_comUnitAttributes[e.ColumnIndex]);
			// When the attribute is missing it is appended empty first, so the document changes
			// even if the user then cancels the edit. For example, editing the password column of
			// a unit without that attribute adds password="".
			if(xmlCurrentNodeToChange == null)
			{
				// create the attribute
                XmlAttribute attribDp = xmlComUnit.Attributes.Append(m_XMLConfig.CreateAttribute(Form1.s_comUnitAttributes[e.ColumnIndex]));
				attribDp.Value = "";

				// get the new one: we can use this one, because it must be the last attribute in the list
				xmlCurrentNodeToChange = xmlComUnit.Attributes.GetNamedItem(Form1.s_comUnitAttributes[e.ColumnIndex]);
			}
		}

        /// <summary>
        /// Commits an identifier edit into the attribute chosen by IdentifierPage_BeforeLabelEdit.
        /// </summary>
        protected virtual void IdentifierPage_OnAfterTreeListViewLabelEdit(object sender, TreeListViewLabelEditEventArgs e)
		{
			if(xmlCurrentNodeToChange == null || e.Label == null)
			{
				xmlCurrentNodeToChange = null;
				return;
			}

			// Modify its value.
			xmlCurrentNodeToChange.Value = e.Label;
            xmlCurrentNodeToChange = null;
			xmlConfigChanged = true;
		}

        /// <summary>
        /// Columns map to s_identifierAttributes or, for state rows, s_identifierState, after the
        /// rules below decide whether the column may be edited for that element.
        /// </summary>
        private void IdentifierPage_BeforeLabelEdit(object sender, TreeListViewBeforeLabelEditEventArgs e)
		{
            // The identifier view has four columns, matching both attribute name arrays.
            if (e.ColumnIndex < 0 || e.ColumnIndex >= Form1.s_identifierAttributes.Length)
            {
                return;
            }

			// get element node
			if(e.Item.Tag == null)
			{
				// Type rows and group rows carry no Tag, so they are never editable.
				e.Cancel = true;
				return;
			}
			XmlNode xmlCurNode = (XmlNode) e.Item.Tag;

			// test & select relevant attributes
			switch(e.ColumnIndex)
			{
				// The id column is never editable, since rows are found and labelled by it.
				case 0:	// id
					e.Cancel = true;
					return;
				// Only command and parameter elements have an editable description; all other
				// elements refuse column 2.
				case 2: // description
					if(xmlCurNode.Name != Form1.XML_COMMAND && xmlCurNode.Name != Form1.XML_PARAMETER)
					{
						e.Cancel = true;
						return;
					}
					break;
				// Only parameters have a display name.
				case 3: // display name
					if(xmlCurNode.Name != Form1.XML_PARAMETER)
					{
						e.Cancel = true;
						return;
					}
					break;
			}
			string[] arrAttrNames;
            // State elements label column 1 with message; every other element uses name.
            if (xmlCurNode.Name != Form1.XML_STATE)
            {
                arrAttrNames = Form1.s_identifierAttributes;
            }
            else
            {
                arrAttrNames = Form1.s_identifierState;
            }

            // For example, column 1 on a state row resolves to "message" and on a command row to
            // "name"; a missing attribute is created empty below.
            xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(arrAttrNames[e.ColumnIndex]);
			if(xmlCurrentNodeToChange == null)
			{
				// create the attribute
				XmlAttribute attribDp = xmlCurNode.Attributes.Append(m_XMLConfig.CreateAttribute(arrAttrNames[e.ColumnIndex]));
				attribDp.Value = "";

				// get the new one: we can use this one, because it must be the last attribute in the list
                xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(arrAttrNames[e.ColumnIndex]);
			}
		}

        /// <summary>
        /// Commits a datapointType edit into the attribute chosen by dpType_BeforeLabelEdit.
        /// </summary>
        protected virtual void dpType_OnAfterTreeListViewLabelEdit(object sender, TreeListViewLabelEditEventArgs e)
		{
			if(xmlCurrentNodeToChange == null || e.Label == null)
			{
				xmlCurrentNodeToChange = null;
				return;
			}

			// Modify its value.
			xmlCurrentNodeToChange.Value = e.Label;
            xmlCurrentNodeToChange = null;
			xmlConfigChanged = true;
		}

        /// <summary>
        /// Maps the columns of the datapointType view to the names in s_datapointTypeAttributes:
        /// id, stateID, CV and AdditionalAttributes.
        /// </summary>
        private void dpType_BeforeLabelEdit(object sender, TreeListViewBeforeLabelEditEventArgs e)
		{
            // Columns outside the four names return without choosing an attribute.
            if (e.ColumnIndex < 0 || e.ColumnIndex >= Form1.s_datapointTypeAttributes.Length)
            {
                return;
            }

			// get element node
			XmlNode xmlCurNode = (XmlNode) e.Item.Tag;
			if(xmlCurNode == null)
			{
				// Child rows without a stateid attribute carry no Tag and cannot be edited.
				e.Cancel = true;
				return;
			}

			// test & select relevant attributes
			switch(e.ColumnIndex)
			{
				// The type id and the state id identify rows and are therefore read-only.
				case 0:	// datapointtype
				case 1:	// stateid
					e.Cancel = true;
					return;
				case 2: // CV
					// The CV column is editable only on rows whose element is named exactly "CV".
					if(xmlCurNode.Name != Form1.XML_CV)
					{
						e.Cancel = true;
						return;
					}
					break;
				// The additional attributes column is let through for any row with a Tag,
				// including the datapointType row itself.
				case 3: // Additional attributes atID
					break;
			}

			// test items common to the above
			xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(Form1.s_datapointTypeAttributes[e.ColumnIndex]);
			// A missing attribute is created empty on the row's element before the edit starts.
			if(xmlCurrentNodeToChange == null)
			{
				// create the attribute
				XmlAttribute attribDp = xmlCurNode.Attributes.Append(m_XMLConfig.CreateAttribute(Form1.s_datapointTypeAttributes[e.ColumnIndex]));
				attribDp.Value = "";

				// get the new one: we can use this one, because it must be the last attribute in the list
				xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(Form1.s_datapointTypeAttributes[e.ColumnIndex]);
			}
		}

        /// <summary>
        /// Commits a device-view edit into the attribute chosen by device_BeforeLabelEdit and
        /// traces the resulting name and value.
        /// </summary>
        protected virtual void device_OnAfterTreeListViewLabelEdit(object sender, TreeListViewLabelEditEventArgs e)
		{
			if(xmlCurrentNodeToChange == null || e.Label == null)
			{
				xmlCurrentNodeToChange = null;
				return;
			}

			// Modify its value.
			xmlCurrentNodeToChange.Value = e.Label;
            // Traced before the field is cleared, while the attribute reference is still
            // available.
            Trace.WriteLine(string.Format("device_OnAfterTreeListViewLabelEdit; attribute:{0}, value:{1}", xmlCurrentNodeToChange.Name, xmlCurrentNodeToChange.Value));
            xmlCurrentNodeToChange = null;
			xmlConfigChanged = true;
		}

        /// <summary>
        /// Decides per column and per kind of row (addressSpace, device, datapoint or alias)
        /// whether editing is allowed, may hand the control a drop-down editor, and then resolves
        /// the attribute name through the device or the alias name array.
        /// </summary>
        private void device_BeforeLabelEdit(object sender, TreeListViewBeforeLabelEditEventArgs e)
		{
            // Nine columns, matching the nine device attribute names.
            if (e.ColumnIndex < 0 || e.ColumnIndex >= Form1.s_deviceAttributes.Length)
            {
                return;
            }

			// get element node
			XmlNode xmlCurNode = (XmlNode) e.Item.Tag;
			if(xmlCurNode == null)
			{
				// Group rows and rows without a name attribute carry no Tag.
				e.Cancel = true;
				return;
			}

			// test & select relevant attributes
			switch(e.ColumnIndex)
			{
				case 0:	// name
					// The addressSpace row has no name to edit.
					if(xmlCurNode.Name == Form1.XML_ADDRESSSPACE) 
					{
						e.Cancel = true;
						return;
					}
                    else if (xmlCurNode.Name == Form1.XML_DEVICE) // 'communicationUnitName' will be coose from list box
                    {
                        // A new drop-down list is built for each edit from the current unit rows,
                        // so a device name can only be set to a unit name shown at that moment;
                        // DropDownList style allows no free text.
                        ComboBox comboBox = new ComboBox();
                        comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        foreach (TreeListViewItem tvItem in tlCommunication.Items)
                        {
                            comboBox.Items.Add(tvItem.Text);
                        }
                        e.Editor = comboBox;
                    }
                    break;
				// Devices and the addressSpace row have no type or alias id; datapoints choose
				// their type from listDeviceDatapoints, and aliases edit aliasid as free text.
				case 1: // datapointTypeId, aliasID
                    if (xmlCurNode.Name == Form1.XML_DEVICE || xmlCurNode.Name == Form1.XML_ADDRESSSPACE)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else if (xmlCurNode.Name == Form1.XML_DATAPOINT)
                    {
                        // The choices come from listDeviceDatapoints, which holds the type ids
                        // found at the last load.
                        ComboBox comboBox = new ComboBox();
                        comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        for (int i = 0; i < listDeviceDatapoints.Count; i++)
                        {
                            comboBox.Items.Add(listDeviceDatapoints[i]);
                        }
                        e.Editor = comboBox;
                    }
					break;
				// Column 2 maps to zoneUnits for a datapoint and to unit for an alias.
				case 2: // unit, backupName, zoneUnits
                    if (xmlCurNode.Name == Form1.XML_DEVICE || xmlCurNode.Name == Form1.XML_ADDRESSSPACE)
                    {
                        e.Cancel = true;
                        return;
                    }
					break;
				// Only alias rows reach the lookup here, where index 3 of the alias array is
				// backupName.
				case 3: // backupNCO
                    if (xmlCurNode.Name == Form1.XML_DEVICE || xmlCurNode.Name == Form1.XML_ADDRESSSPACE || xmlCurNode.Name == Form1.XML_DATAPOINT)
					{
						e.Cancel = true;
						return;
					}
					break;
                // Both reset columns belong to datapoints only.
                case 4: // resetPrimaryControlOutput
					if(xmlCurNode.Name != Form1.XML_DATAPOINT)
					{
						e.Cancel = true;
						return;
					}
                    break;
                case 5: // resetPrimaryControlOutputState
					if(xmlCurNode.Name != Form1.XML_DATAPOINT)
					{
						e.Cancel = true;
						return;
					}
					break;
                // The redundant unit name exists only on devices and, like the device name, is
                // picked from the current unit rows.
                case 6: // redundantUnitName
					if(xmlCurNode.Name != Form1.XML_DEVICE) 
					{
						e.Cancel = true;
						return;
					}
                    else  // 'communicationUnitName' will be coose from list box
                    {
                        ComboBox comboBox = new ComboBox();
                        comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        foreach (TreeListViewItem tvItem in tlCommunication.Items)
                        {
                            comboBox.Items.Add(tvItem.Text);
                        }
                        e.Editor = comboBox;
                    }
					break;
				// The two call-item columns belong only to the addressSpace row.
				case 7: // nrCallItems
					if(xmlCurNode.Name != Form1.XML_ADDRESSSPACE) 
					{
						e.Cancel = true;
						return;
					}
					break;
				case 8: // callEndFaultyToInactivePeriod
					if(xmlCurNode.Name != Form1.XML_ADDRESSSPACE) 
					{
						e.Cancel = true;
						return;
					}
					break;

			}

			string[] arrAttrNames;
			// Alias rows use the four alias names for columns 0 to 3; all other rows use the nine
			// device names. For example, column 2 on a datapoint resolves to zoneUnits, and on an
			// input alias to unit.
			if(xmlCurNode.Name != Form1.XML_INPUTALIAS && xmlCurNode.Name != Form1.XML_OUTPUTALIAS)
			{
				arrAttrNames = Form1.s_deviceAttributes;
			}
			else
			{
				arrAttrNames = Form1.s_deviceAliasAttributes;
			}

            // A missing attribute is created empty on the element before the edit begins, so the
            // After handler always has a node to write to.
            xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(arrAttrNames[e.ColumnIndex]);
			if(xmlCurrentNodeToChange == null)
			{
                // create the attribute
                XmlAttribute attribDp = xmlCurNode.Attributes.Append(m_XMLConfig.CreateAttribute(arrAttrNames[e.ColumnIndex]));
                attribDp.Value = "";

                // get the new one: we can use this one, because it must be the last attribute in the list
                xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(arrAttrNames[e.ColumnIndex]);
			}
            // Logs which attribute the edit will change and its value before the edit.
            Trace.WriteLine(string.Format("device_BeforeLabelEdit; attribute:{0}, value:{1}", xmlCurrentNodeToChange.Name, xmlCurrentNodeToChange.Value));
		}

        /// <summary>
        /// Commits an edit in the common view into the attribute chosen by
        /// CommonPage_BeforeLabelEdit.
        /// </summary>
        protected virtual void CommonPage_OnAfterTreeListViewLabelEdit(object sender, TreeListViewLabelEditEventArgs e)
		{
			if(xmlCurrentNodeToChange == null || e.Label == null)
			{
				xmlCurrentNodeToChange = null;
				return;
			}

			// Modify its value.
			xmlCurrentNodeToChange.Value = e.Label;
            xmlCurrentNodeToChange = null;
			xmlConfigChanged = true;
		}

        /// <summary>
        /// Resolves a row of the common view to one attribute of the element in its Tag, using the
        /// row text as the key because rows there list attribute names, not columns.
        /// </summary>
        private void CommonPage_BeforeLabelEdit(object sender, TreeListViewBeforeLabelEditEventArgs e)
		{
			// get element node
			if(e.Item.Tag == null)
			{
				// Header rows for trace, traceFile and the reconnect elements carry no Tag.
				e.Cancel = true;
				return;
			}
			XmlNode xmlCurNode = (XmlNode) e.Item.Tag;

			// test & select the column to edit
			switch(e.ColumnIndex)
			{
                // Only the value column is editable; the name column falls through to the default
                // branch and is cancelled.
                case 1: //Value
                    // The enable flag of a trace file is limited to "true" or "false" by a
                    // drop-down; every other value is free text.
                    if (e.Item.Text.ToLower() == "tracefileenable")
                    {
                        ComboBox comboBox = new ComboBox();
                        comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        comboBox.Items.Add("true");
                        comboBox.Items.Add("false");
                        e.Editor = comboBox;
                    }
					break;
				default: // all others: don't test, don't create; this should never happen
					e.Cancel = true;
					return;
			}

            // Trace level rows map their lowercased text to an index into s_traceAttributes, for
            // example "traceinfo" to 2.
            if (xmlCurNode.LocalName.ToLower() == XML_TRACE)
            {
                int nIndex;
                switch (e.Item.Text.ToLower())
                {
                    case "traceerror":
                        nIndex = 0;
                        break;
                    case "tracewarning":
                        nIndex = 1;
                        break;
                    case "traceinfo":
                        nIndex = 2;
                        break;
                    case "tracedebug":
                        nIndex = 3;
                        break;
                    default:
                        {
                            // An unknown row text ends the method without choosing an attribute,
                            // so the After handler discards the edit.
                            nIndex = -1;
                            return;
                        }
                }
                // Looked up by the exact name in the array, so an attribute spelled with different
                // case gets a second, correctly spelled attribute on save.
                xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(Form1.s_traceAttributes[nIndex]);
                if (xmlCurrentNodeToChange == null)
                {
                    // create the attribute
                    XmlAttribute attribDp = xmlCurNode.Attributes.Append(m_XMLConfig.CreateAttribute(Form1.s_traceAttributes[nIndex]));
                    attribDp.Value = "";
                    // get the new one: we can use this one, because it must be the last attribute in the list
                    xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(Form1.s_traceAttributes[nIndex]);
                }
            }

            if (xmlCurNode.LocalName == XML_RECONNECT)
            {
                int nIndex;
                // Reconnect rows compare their text exact-case with the reconnect attribute
                // constants.
                switch (e.Item.Text)
                {
                    case Form1.XML_RECONNECT_ATT_TIMESPAN:
                        nIndex = 0;
                        break;
                    case Form1.XML_RECONNECT_ATT_CYCLEE:
                        nIndex = 1;
                        break;
                    default:
                        {
                            nIndex = -1;
                            return;
                        }
                }
                xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(Form1.s_reconnectAttributes[nIndex]);
                if (xmlCurrentNodeToChange == null)
                {
                    // create the attribute
                    XmlAttribute attribDp = xmlCurNode.Attributes.Append(m_XMLConfig.CreateAttribute(Form1.s_reconnectAttributes[e.ColumnIndex]));
                    attribDp.Value = "";

                    // get the new one: we can use this one, because it must be the last attribute in the list
                    xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(Form1.s_reconnectAttributes[e.ColumnIndex]);
                }
            }

            if (xmlCurNode.LocalName == XML_PARALLEL_RECONNECT)
            {
                int nIndex;
                // Only the WaitTimeSpan row of this element is accepted; any other text ends
                // without choosing an attribute.
                switch (e.Item.Text)
                {
                    case Form1.XML_PARALLEL_RECONNECT_ATT_TIMESPAN:
                        nIndex = 0;
                        break;
                    default:
                        {
                            nIndex = -1;
                            return;
                        }
                }
                xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(Form1.s_reconnectAttributes[nIndex]);
                if (xmlCurrentNodeToChange == null)
                {
                    // create the attribute
                    XmlAttribute attribDp = xmlCurNode.Attributes.Append(m_XMLConfig.CreateAttribute(Form1.s_reconnectAttributes[e.ColumnIndex]));
                    attribDp.Value = "";

                    // get the new one: we can use this one, because it must be the last attribute in the list
                    xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(Form1.s_reconnectAttributes[e.ColumnIndex]);
                }
            }
            else if (xmlCurNode.LocalName.ToLower() == "tracefile")
            {
                // Trace file rows map their lowercased text to s_traceFileAttributes; since
                // showTrace lists every traceFile attribute, rows with other names fall to the
                // default and cannot be edited.
                int nIndex;
                switch (e.Item.Text.ToLower())
                {
                    case "tracefileenable":
                        nIndex = 0;
                        break;
                    case "tracefile1":
                        nIndex = 1;
                        break;
                    case "tracefile2":
                        nIndex = 2;
                        break;
                    case "tracefilemaxsize":
                        nIndex = 3;
                        break;
                    default:
                        {
                            nIndex = -1;
                            return;
                        }
                }
                // A missing attribute is created empty before it is used as the edit target.
                xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(Form1.s_traceFileAttributes[nIndex]);
                if (xmlCurrentNodeToChange == null)
                {
                    // create the attribute
                    XmlAttribute attribDp = xmlCurNode.Attributes.Append(m_XMLConfig.CreateAttribute(Form1.s_traceFileAttributes[nIndex]));
                    attribDp.Value = "";

                    // get the new one: we can use this one, because it must be the last attribute in the list
                    xmlCurrentNodeToChange = xmlCurNode.Attributes.GetNamedItem(Form1.s_traceFileAttributes[nIndex]);
                }
            }
		}
        #endregion

        /// <summary>
        /// Not used. This function supposed to keep a current tab page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedIndexChanged(object sender, System.EventArgs e)
		{
        }
        
        /// <summary>
        /// In case of any changes occured, asks to save configuration. Exits from the cofiguration file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuExit_Click(object sender, System.EventArgs e)
		{
            // Exit asks only when there are unsaved changes; answering No exits without saving.
            if (xmlConfigChanged)
            {
                String szMessageString = "Would you like to save the changes before exit?";
                // Displays the MessageBox.
                DialogResult dialogResult = MessageBox.Show(szMessageString, sAppTitle,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (dialogResult == DialogResult.Yes)
                {
                    // The check runs before saving; an invalid configuration may still be saved if
                    // the user confirms, and answering No keeps the program open with its changes.
                    if (!CheckConfiguration())
                    {
                        szMessageString = "Invalid configuration. Would you like to save the changes and exit the application anyway?";
                        // Displays the MessageBox.
                        dialogResult = MessageBox.Show(szMessageString, sAppTitle,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                        if (dialogResult == DialogResult.No)
                        {
                            return;
                        }
                    }

                    // Save document in old filename. A write error is shown, and the
                    // application stays open with its changes.
                    try
                    {
                        // Saves to the last opened or saved path.
                        m_XMLConfig.Save(sConfigDocFileName);
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message, sAppTitle);
                        return;
                    }
                }
            }
            // Cleared before exiting so OnApplicationExit, which Application.Exit triggers, does
            // not ask a second time.
            xmlConfigChanged = false;
            // Leads into OnApplicationExit and then ends the message loop.
            Application.Exit();
		}

		/// <summary>
		/// Ask to save file on exit
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnApplicationExit(object sender, System.EventArgs e)
		{
            // Runs on every Application.Exit: after menu exit the flag is already clear and
            // nothing is asked, while after other exit paths with unsaved changes the user is
            // asked once more.
            if (xmlConfigChanged)
            {
                String szMessageString = "Would you like to save the changes in current document?";
                DialogResult dialogResult = MessageBox.Show(szMessageString, sAppTitle,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (dialogResult == DialogResult.Yes)
                {
                    if (!CheckConfiguration())
                    {
                        szMessageString = "Invalid configuration. Would you like to save the changes and exit the application anyway?";
                        // Displays the MessageBox.
                        dialogResult = MessageBox.Show(szMessageString, sAppTitle,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                        if (dialogResult == DialogResult.No)
                        {
                            // The program is ending at this point, so this No leaves the changes
                            // unsaved.
                            return;
                        }
                    }
                   // Save document in old filename. The application is ending, so a write
                   // error can only be shown.
                    try
                    {
                        m_XMLConfig.Save(sConfigDocFileName);
                        // Cleared only after a successful save.
                        xmlConfigChanged = false;
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message, sAppTitle);
                    }
                }
            }
        }

        /// <summary>
        /// In case of any changes occured, asks to save configuration. Opens configuration file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void menuOpen_Click(object sender, System.EventArgs e)
		{
            // Offers to save unsaved changes of the current document before another file is
            // chosen.
            if (xmlConfigChanged)
            {
                String szMessageString = "Would you like to save the changes in current document?";
                // Displays the MessageBox.
                DialogResult dialogResult = MessageBox.Show(szMessageString, sAppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (dialogResult == DialogResult.Yes)
                {
                    if (!CheckConfiguration())
                    {
                        szMessageString = "Invalid configuration. Would you like to save the changes anyway?";
                        // Displays the MessageBox.
                        dialogResult = MessageBox.Show(szMessageString, sAppTitle,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                        // Declining to save an invalid configuration drops the changes and goes
                        // straight to the open dialog.
                        if (dialogResult == DialogResult.No)
                        {
                            xmlConfigChanged = false;
                            // OpenFileDialog manages the file selection for the user.
                            openConfigFile();
                            return;
                        }
                    }

                    // Save document in old filename. A write error is shown, and the current
                    // document stays open with its changes.
                    try
                    {
                        // Saves to the current path before the dialog can change it.
                        m_XMLConfig.Save(sConfigDocFileName);
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message, sAppTitle);
                        return;
                    }
                    // Cleared only after the save succeeded.
                    xmlConfigChanged = false;
                }
            }
            // Reached when nothing was changed, when saving was declined, or after a successful
            // save.
            openConfigFile();
		}

		/// <summary>
		/// Asks for a file, empties the views and the current document, and loads the chosen file;
		/// cancelling leaves the current document and views as they are.
		/// </summary>
		private void openConfigFile()
		{
			// Display OpenFileDialog by calling ShowDialog method.
			OpenFileDialog fileDialog = new OpenFileDialog();

			// Set filter options and filter index.
			fileDialog.Filter = "XML files (*.XML)|*.XML";

			// The dialog starts with the current file name filled in.
			fileDialog.Title = "Open Praesideo Proxy Configuration File";
			fileDialog.FileName = sConfigDocFileName;

			// Determine whether the user selected a file from the OpenFileDialog.
			if ( fileDialog.ShowDialog() == DialogResult.OK )
			{
				// The new path becomes the target of every later save.
				sConfigDocFileName = fileDialog.FileName;
				if(m_XMLConfig != null)
				{
					// RemoveAll empties the existing document, so the NodeChanged handler stays
					// attached to it.
					m_XMLConfig.RemoveAll();
					

					// The show methods only append, so the views must be empty before the new file
					// is shown.
					tlCommunication.Items.Clear();
					tlIdentifier.Items.Clear();
                    tldatapointType.Items.Clear();
                    tlDevice.Items.Clear();
					tlCommon.Items.Clear();
				}
				else
				{
					m_XMLConfig = new XmlDocument();
					m_XMLConfig.XmlResolver = null;
				}
				// On a load failure this call ends the program, so the line below runs only after
				// a load that did not throw.
				showPagesFromFile(sConfigDocFileName);
                // Cleared after display, so attributes that showAddressSpacePage adds during
                // loading are not reported as user changes.
                xmlConfigChanged = false;
			}
		}

        #region check configuration

        /// <summary>
        /// Checks on validity when saving or exiting data. Devices must have at least one datapoint under more than one unit. If only one unit then 'redundantUnitName' must be empty.
        /// </summary>
        /// <returns></returns>
	    private bool CheckConfiguration()
	    {
            // Without an addressSpace there is nothing to check and the configuration counts as
            // valid.
            XmlNode nodeAddressSpace = m_XMLConfig.GetElementsByTagName(XML_ADDRESSSPACE)[0];
            if (nodeAddressSpace == null) { return true; }

            string szMessageString;
            // Devices are checked in document order and the first failure shows a message and
            // returns false, so later devices are not checked.
            foreach (XmlNode nodeChild in nodeAddressSpace.ChildNodes)
            {
                string sNodeName = nodeChild.Name.ToLower();
                if (sNodeName == Form1.XML_DEVICE && nodeChild.NodeType != XmlNodeType.Comment)
                {
                    // Reset for each device, so values of one device never carry over to the next.
                    string szDeviceName = "";
                    string szCommUnitName = "";
                    string szRedundantUnitName = "";
                    // retrieve the attributes of this element
                    foreach (XmlAttribute attribNode in nodeChild.Attributes)
                    {
                        bool bCommunicationUnit = false;
                        // Attribute names are compared exact-case here, unlike the display code,
                        // which lowercases them.
                        string szAttr = attribNode.Name;
                        switch (szAttr)
                        {
                            case "name": szDeviceName = attribNode.Value; bCommunicationUnit = false;
                                // A device name must equal, with exact case, the text of one unit
                                // row; for example a device "DeviceName" fails while no unit of
                                // that name exists, which is the case right after inserting a new
                                // device.
                                foreach (TreeListViewItem retItem in tlCommunication.Items)
                                {
                                    if (retItem.Text.Equals(attribNode.Value))
                                    {
                                        bCommunicationUnit = true; break;
                                    }
                                }
                                if (!bCommunicationUnit)
                                {
                                    szMessageString = string.Format("Invalid device name '{0}'!", szDeviceName);
                                    MessageBox.Show(szMessageString, sAppTitle);
                                    return false;
                                }
                                break;
                            // Fills communicationUnitName with the device name, which changes the
                            // document during the check. If 'name' comes after this attribute,
                            // szDeviceName is still "" and the attribute is kept as it is.
                            case "communicationUnitName": szCommUnitName = attribNode.Value;
                                if (szDeviceName.Length == 0) { break; }
                                attribNode.Value = szDeviceName;
                                szCommUnitName = szDeviceName;
                                break;
                            case "redundantUnitName": szRedundantUnitName = attribNode.Value;
                                // An empty redundant unit name means no redundancy and passes.
                                if (szRedundantUnitName.Length == 0) { break; }
                                // With exactly one unit any non-empty redundant unit name is
                                // rejected; with more units it must match one of their names.
                                if (tlCommunication.Items.Count == 1)
                                {
                                    if (szRedundantUnitName.Length > 0)
                                    {
                                        szMessageString = string.Format("Invalid redundant unit name of the device '{0}' found.\nRedundant unit name must be empty, if only one communication unit exists!", szDeviceName);
                                        MessageBox.Show(szMessageString, sAppTitle);
                                        return false;
                                    }
                                    break;
                                }
                                else
                                {
                                    bCommunicationUnit = false;
                                    foreach (TreeListViewItem tvItem in tlCommunication.Items)
                                    {
                                        if (tvItem.Text.Equals(attribNode.Value))
                                        {
                                            bCommunicationUnit = true; break;
                                        }
                                    }
                                    if (!bCommunicationUnit)
                                    {
                                        szMessageString = string.Format("Invalid redundant unit name of the device '{0}' found.", szDeviceName);
                                        MessageBox.Show(szMessageString, sAppTitle);
                                        return false;
                                    }
                                }
                                break;
                        }
                    }

                    // For example, a device with name "UnitA", then communicationUnitName, passes
                    // only if it has a datapoint named "UnitA" whose datapointTypeID equals
                    // NETWORK_CONTROLLER.
                    if (!checkDeviceDatapoints(szDeviceName, szCommUnitName, szRedundantUnitName, nodeChild))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 'NETWORK_CONTROLLER = 'Network controller''. Datapoints must have at least one communication unit. If has redundant unit then datapoints must have at least one.
        /// </summary>
        /// <param name="szDeviceName">Device name</param>
        /// <param name="szCommUnitName">Communication unit name</param>
        /// <param name="szRedundantUnitName">Redundant unit name</param>
        /// <param name="xmlChildNode">Xml node of device</param>
        /// <returns>False if one of the items is in incorrect. Else returns true.</returns>
        private bool checkDeviceDatapoints(string szDeviceName, string szCommUnitName, string szRedundantUnitName, XmlNode xmlChildNode)
        {
            // Track whether a datapoint matching the communication unit name and one matching the
            // redundant unit name were found.
            bool bCmmUnitName = false;
            bool bRedUnitName = false;
            foreach (XmlNode nodeChild in xmlChildNode.ChildNodes)
            {
                if (nodeChild.NodeType != XmlNodeType.Comment)
                {
                    string sNodeName = nodeChild.Name;
                    // Exact-case match with "datapoint"; other children of the device are ignored
                    // here.
                    if (sNodeName == XML_DATAPOINT)
                    {
                        string sdpName = "";
                        string sdpTypeID = "";
                        // A datapoint without name or datapointTypeID attribute is compared using
                        // empty strings.
                        foreach (XmlAttribute attribNode in nodeChild.Attributes)
                        {
                            string szAttr = attribNode.Name.ToLower();
                            switch (szAttr)
                            {
                                case "name": sdpName = attribNode.Value;
                                    break;
                                case "datapointtypeid": sdpTypeID = attribNode.Value;
                                    break;
                            }
                        }
                        // The datapoint named after the communication unit must have
                        // NETWORK_CONTROLLER as its type; any other type fails at once.
                        if (szCommUnitName.Equals(sdpName))
                        {
                            bCmmUnitName = true;
                            if (!sdpTypeID.Equals(NETWORK_CONTROLLER))
                            {
                                string szMessageString = string.Format("Invalid datapointTypeID of the device '{0}'.\nThe datapointTypeID of the datapoint '{1}' must have the value '{2}'!", szDeviceName, sdpName, NETWORK_CONTROLLER);
                                MessageBox.Show(szMessageString, sAppTitle);
                                return false;
                            }
                        }
                        // The redundant unit gets the same rule, but only when a redundant name is
                        // set.
                        if (szRedundantUnitName.Length > 0 && szRedundantUnitName.Equals(sdpName))
                        {
                            bRedUnitName = true;
                            if (!sdpTypeID.Equals(NETWORK_CONTROLLER))
                            {
                                string szMessageString = string.Format("Invalid datapointTypeID of the device '{0}'.\nThe datapointTypeID of the datapoint '{1}' must have the value '{2}'!", szDeviceName, sdpName, NETWORK_CONTROLLER);
                                MessageBox.Show(szMessageString, sAppTitle);
                                return false;
                            }
                        }
                    }
                }
            }
            // A device must have a datapoint named after its communication unit.
            if (!bCmmUnitName)
            {
                string szMessageString = string.Format("No datapointTypeID found to the device '{0}'!", szDeviceName);
                MessageBox.Show(szMessageString, sAppTitle);
                return false;
            }
            // When a redundant unit is set, a datapoint of that name must exist too.
            if (!bRedUnitName && szRedundantUnitName.Length > 0)
            {
                string szMessageString = string.Format("No datapointTypeID found to the redundantUnitName '{0}'!", szRedundantUnitName);
                MessageBox.Show(szMessageString, sAppTitle);
                return false;
            }
            return true;
        }
        #endregion checkConfiguration

        /// <summary>
        /// Saves configuration to XML file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void menuSave_Click(object sender, System.EventArgs e)
		{
			// Exceptions from the check or from writing the file are shown, and the
			// unsaved-changes flag then stays as it was.
			try
			{
                // An invalid configuration can still be saved if the user confirms.
                if (!CheckConfiguration())
                {
                    String szMessageString = "Invalid configuration. Would you like to save the changes anyway?";
                    // Displays the MessageBox.
                    DialogResult dialogResult = MessageBox.Show(szMessageString, sAppTitle,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (dialogResult == DialogResult.No)
                    {
                        return;
                    }
                }

				// Writes to the current path; the flag is cleared only when this succeeds.
				m_XMLConfig.Save(sConfigDocFileName);
                xmlConfigChanged = false;
			}
			catch ( System.Exception ex )
			{
				MessageBox.Show(ex.Message, sAppTitle);
			}
		}

        /// <summary>
        /// Save configuration values in other location with configuration name of CS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuSaveAs_Click(object sender, System.EventArgs e)
        {
            // The configuration is checked before the dialog opens, so the user confirms an
            // invalid state before choosing the target.
            try
            {
                if (!CheckConfiguration())
                {
                    String szMessageString = "Invalid configuration. Would you like to save the changes anyway?";
                    // Displays the MessageBox.
                    DialogResult dialogResult = MessageBox.Show(szMessageString, sAppTitle,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (dialogResult == DialogResult.No)
                    {
                        return;
                    }
                }

                // Display Save File dialog box.
                SaveFileDialog saveFileDialog = new SaveFileDialog();

                // Set filter options and filter index.
                saveFileDialog.Filter = "XML files (*.XML)|*.XML|All files (*.*)|*.*";
                // The default extension is added when the user types a name without one.
                saveFileDialog.DefaultExt = "XML";
                // The dialog asks before replacing an existing file.
                saveFileDialog.OverwritePrompt = true;

                // Set an open document dialog title
                saveFileDialog.Title = "Save Praesideo Proxy Configuration File";
                saveFileDialog.FileName = sConfigDocFileName;

                // Determine whether the user selected a file from the OpenFileDialog.
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // From here on all saves, including those from the exit and open prompts, go
                    // to this new path.
                    sConfigDocFileName = saveFileDialog.FileName;
                    m_XMLConfig.Save(sConfigDocFileName);
                    xmlConfigChanged = false;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, sAppTitle);
            }
        }

        /// <summary>
        /// Delete a selected node in the communication tab of the elements list(tlCommunication)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuDelete_Click(object sender, System.EventArgs e)
        {
            // Deletes the selected communication unit from both the view and the document.
            deleteNode(tlCommunication);
        }

        /// <summary>
        /// Delete a selected node in a list
        /// </summary>
        /// <param name="tlList">List box</param>
        private void deleteNode(TreeListView tlList)
        {
            // Removes the selected rows and their XML nodes together; the views are single-select,
            // so at most one row is handled.
            SelectedTreeListViewItemCollection pSelectedItems = tlList.SelectedItems;
            if (pSelectedItems == null || pSelectedItems.Count == 0)
            {
                MessageBox.Show("Please select a node to delete!", sAppTitle);
                return;
            }

            TreeListViewItem selectedItem = null;
            XmlNode curNode, parentNode;
            foreach (TreeListViewItem selLstItem in pSelectedItems)
            {
                // Rows without a Tag, such as group and header rows, are skipped silently.
                if (selLstItem.Tag != null)
                {
                    curNode = (XmlNode)selLstItem.Tag;

                    // The neighbour to select next is found before the row is removed, while it
                    // still has a position in the tree.
                    selectedItem = selLstItem.NextVisibleItem;
                    if (selectedItem == null)
                    {
                        selectedItem = selLstItem.PrevVisibleItem;
                    }
                    // Removes the row from the view.
                    selLstItem.Remove();

                    // remove all sub-nodes
                    curNode.RemoveAll();

                    // After RemoveAll the element is still attached to its parent, so ParentNode
                    // is still valid and the element itself can be taken out.
                    parentNode = curNode.ParentNode;
                    parentNode.RemoveChild(curNode);
                }
            } // for each selected item

            if (selectedItem != null)
            {
                // Keeps a selection near the deleted row so repeated deletes can follow.
                selectedItem.Selected = true;
            }

            tlList.Refresh();
            // Marks the document as changed.
            xmlConfigChanged = true;
        }

        /// <summary>
        /// Copy a selected node in the communication tab to the clipboard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuCopy_Click(object sender, System.EventArgs e)
        {
            // Copies the selected communication unit under the communication clipboard format.
            CopyNode(tlCommunication, PraesideoFormat);
        }

        /// <summary>
        /// Copies a selected node in a list to the clipboard
        /// </summary>
        /// <param name="tlList">List box</param>
        /// <param name="dFormat">Format</param>
        private void CopyNode(TreeListView tlList, DataFormats.Format dFormat)
        {
            // Puts the OuterXml of the first selected row's node on the clipboard under the given
            // format name; rows without a Tag copy nothing.
            SelectedTreeListViewItemCollection pSelectedItems = tlList.SelectedItems;
            if (pSelectedItems == null || pSelectedItems.Count == 0)
            {
                MessageBox.Show("Please select a node to copy!", sAppTitle);
                return;
            }

            XmlNode curNode;
            string szCopiedNode = "";
            foreach (TreeListViewItem selLstItem in pSelectedItems)
            {
                curNode = (XmlNode)selLstItem.Tag;
                if (curNode == null)
                {
                    // A group or header row ends the copy without a message.
                    break;
                }

                // OuterXml includes the element with all its attributes and children, so copying a
                // device also copies its datapoints and aliases.
                szCopiedNode += curNode.OuterXml;
                break; // we use the first entry only
            }

            // Nothing is put on the clipboard when no text was collected.
            if (string.IsNullOrEmpty(szCopiedNode))
            {
                return;
            }

            // create a data object
            DataObject pCopiedObject = new DataObject(dFormat.Name, szCopiedNode);

            // copy to the clipboard
            Clipboard.SetDataObject(pCopiedObject);
        }

        /// <summary>
        /// Paste a node from the clipboard in the communication tab of the elements list(tlCommunication)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuPaste_Click(object sender, System.EventArgs e)
        {
            // Pastes from the clipboard using the communication clipboard format.
            PasteNode(PraesideoFormat);
        }

        /// <summary>
        /// Paste a node from the clipboard in a list
        /// </summary>
        /// <param name="dFormat"></param>
        private void PasteNode(DataFormats.Format dFormat)
        {
            // Only data stored under the same format name counts; text copied from the device tab
            // is not found here and the message below is shown.
            IDataObject objData = Clipboard.GetDataObject();
            if (objData != null && objData.GetDataPresent(dFormat.Name))
            {
                // The data was stored as a string by CopyNode, so it is read back as one.
                string szCopiedNode = (string)objData.GetData(dFormat.Name);
                Trace.WriteLine(string.Format("PastedNode length:{0}", szCopiedNode == null ? 0 : szCopiedNode.Length));
                PasteCommunicationNode(szCopiedNode);
            }
            else
            {
                MessageBox.Show("Could not retrieve data off the clipboard.", sAppTitle);
            }
        }

        /// <summary>
        /// Paste a node in the tab-Commnunication as a property
        /// </summary>
        /// <param name="sXml">xml node value as a string</param>
        private void PasteCommunicationNode(string sXml)
        {
            // Parses the clipboard text in a scratch document; malformed text throws and is shown
            // as a message.
            try
            {
                m_XMLTempDoc = new XmlDocument();
                m_XMLTempDoc.XmlResolver = null;
                m_XMLTempDoc.LoadXml(sXml);

                // The first communicationUnit anywhere in the text is pasted; text without one is
                // ignored without a message.
                XmlNode xmlCopiedUnit = m_XMLTempDoc.GetElementsByTagName(XML_COMMUNICATIONUNIT)[0];
                if (xmlCopiedUnit != null)
                {
                    PasteCommunicationUnitNode(xmlCopiedUnit);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, sAppTitle);
            }
        }

        private void PasteCommunicationUnitNode(XmlNode xmlPaste)
        {
            // Appends a copy of the given unit to the communication section and shows it as a new
            // row.
            if (xmlPaste == null)
            {
                return;
            }

            XmlNode xmlCommunication = m_XMLConfig.GetElementsByTagName(XML_COMMUNICATION)[0];
            if (xmlCommunication == null)
            {
                return;
            }

            // ImportNode makes a deep copy owned by m_XMLConfig; appending the scratch document's
            // node directly would throw because it belongs to another document. No check for a
            // duplicate name is made, so pasting the same unit twice gives two units with equal
            // names.
            XmlNode xmlCopiedUnit = m_XMLConfig.ImportNode(xmlPaste, true);
            xmlCommunication.AppendChild(xmlCopiedUnit);
            // The new row goes to the end, matching the position of the appended element.
            showCommunicationUnitEntry(xmlCopiedUnit);

            // Marks the document as changed.
            xmlConfigChanged = true;
        }

        /// <summary>
        /// Insert a new tag <communication> on the tab-Communication
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuInsertCommunicationUnit_Click(object sender, System.EventArgs e)
        {
            // Appends a new unit element with default attribute values to the communication
            // section and shows it.
            try
            {
                XmlNode nodeCommunication = m_XMLConfig.GetElementsByTagName(XML_COMMUNICATION)[0];
                if (nodeCommunication == null)
                {
                    System.Windows.Forms.MessageBox.Show("The section 'communication' does not exist in the XML file!", sAppTitle);
                    return;
                }

                // Created without a namespace, matching how the rest of the document is searched
                // by plain tag names.
                XmlNode xmlNewComUnit = m_XMLConfig.CreateElement(XML_COMMUNICATIONUNIT, "");
                // add default attributes to the new element
                XmlAttribute attribNode;
                // The attributes are created in the same order as s_comUnitAttributes, so the new
                // row fills all six columns.
                attribNode = xmlNewComUnit.Attributes.Append(m_XMLConfig.CreateAttribute("name"));
                attribNode.Value = "commUnitName";
                attribNode = xmlNewComUnit.Attributes.Append(m_XMLConfig.CreateAttribute("IPAddress"));
                attribNode.Value = "1.2.3.4";
                attribNode = xmlNewComUnit.Attributes.Append(m_XMLConfig.CreateAttribute("IPPort"));
                attribNode.Value = "12345";
                attribNode = xmlNewComUnit.Attributes.Append(m_XMLConfig.CreateAttribute("userName"));
                attribNode.Value = "user name";
                attribNode = xmlNewComUnit.Attributes.Append(m_XMLConfig.CreateAttribute("password"));
                attribNode.Value = "password";
                attribNode = xmlNewComUnit.Attributes.Append(m_XMLConfig.CreateAttribute("backupNCO"));
                attribNode.Value = "false";

                // Attached to the document before the row is built, so the row's Tag references a
                // node already in the document.
                nodeCommunication.AppendChild(xmlNewComUnit);
                xmlConfigChanged = true;

                // display the new node 
                showCommunicationUnitEntry(xmlNewComUnit);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, sAppTitle);
            }
        }

        /// <summary>
        /// Insert a new device to the XML file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuInsertDeviceName_Click(object sender, System.EventArgs e)
        {
            // Appends a new device with a placeholder name and empty unit names to the
            // addressSpace and shows it.
            try
            {
                XmlNode nodeAddressSpace = m_XMLConfig.GetElementsByTagName(XML_ADDRESSSPACE)[0];
                if (nodeAddressSpace == null)
                {
                    System.Windows.Forms.MessageBox.Show("The section 'addressSpace' does not exist in the XML file!", sAppTitle);
                    return;
                }

                XmlNode xmlNewDevice = m_XMLConfig.CreateElement(XML_DEVICE, "");
                // add default attributes to the new element
                XmlAttribute attribNode;
                // "DeviceName" matches no unit name unless one is named that way, so
                // CheckConfiguration rejects the new device until it is renamed through the
                // drop-down.
                attribNode = xmlNewDevice.Attributes.Append(m_XMLConfig.CreateAttribute("name"));
                attribNode.Value = "DeviceName";
                // The empty communicationUnitName is filled with the device name by
                // CheckConfiguration, because name comes before it.
                attribNode = xmlNewDevice.Attributes.Append(m_XMLConfig.CreateAttribute("communicationUnitName"));
                attribNode.Value = "";
                attribNode = xmlNewDevice.Attributes.Append(m_XMLConfig.CreateAttribute("redundantUnitName"));
                attribNode.Value = "";

                // Appended after existing devices, matching the position of its new row.
                nodeAddressSpace.AppendChild(xmlNewDevice);
                xmlConfigChanged = true;

                // display the new node 
                showDeviceEntry(xmlNewDevice);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, sAppTitle);
            }
        }
        
        /// <summary>
        /// Insert device datapoints values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuInsertDeviceDatapoint_Click(object sender, System.EventArgs e)
        {
            // Finds the device behind the current selection; nothing is inserted when no device
            // can be found.
            XmlNode xmlUnit = null;
            TreeListViewItem parentItem = null;
            if (positionToDevice(ref xmlUnit, ref parentItem))
            {
                insertDeviceDatapoint(xmlUnit, parentItem);
            }
        }
        
        /// <summary>
        /// Insert device input alias values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuInsertDeviceInputAlias_Click(object sender, System.EventArgs e)
        {
            // Same device lookup as the datapoint insert, then adds an input alias.
            XmlNode xmlUnit = null;
            TreeListViewItem parentItem = null;
            if (positionToDevice(ref xmlUnit, ref parentItem))
            {
                insertDeviceAlias(xmlUnit, parentItem, true);
            }
        }

        /// <summary>
        /// Insert device output alias values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuInsertDeviceOutputAlias_Click(object sender, System.EventArgs e)
        {
            // Same device lookup, then adds an output alias.
            XmlNode xmlUnit = null;
            TreeListViewItem parentItem = null;
            if (positionToDevice(ref xmlUnit, ref parentItem))
            {
                insertDeviceAlias(xmlUnit, parentItem, false);
            }
        }

        /// <summary>
        /// Walks from the selected row up to its device row and returns both the row and the device
        /// element through the ref parameters.
        /// </summary>
        private bool positionToDevice(ref XmlNode xmlUnit, ref TreeListViewItem parentItem)
        {
            // A selection is required, since the device to add to is taken from it.
            SelectedTreeListViewItemCollection pSelectedItems = tlDevice.SelectedItems;
            if (pSelectedItems == null || pSelectedItems.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("Please select a device before adding a child node!", sAppTitle);
                return false;
            }

            parentItem = pSelectedItems[0];
            // Group rows carry no Tag; their parent is the device row.
            if (parentItem.Tag == null)
            {
                parentItem = parentItem.Parent;
            }

            xmlUnit = (XmlNode)parentItem.Tag;
            // Exact-case match on the element name decides how far to climb.
            switch (xmlUnit.Name)
            {
                case Form1.XML_DEVICE: // OK
                    break;
                case Form1.XML_DATAPOINT:
                case Form1.XML_INPUTALIAS:
                case Form1.XML_OUTPUTALIAS:
                    // A datapoint or alias row sits under a group row, so two steps up reach the
                    // device row; for example, an input alias row goes to the inputaliases group
                    // and then to its device.
                    parentItem = parentItem.Parent; // switch to datapoints, aliases or property node
                    parentItem = parentItem.Parent;

                    xmlUnit = (XmlNode)parentItem.Tag;
                    if (parentItem == null || xmlUnit == null)
                    {
                        return false;
                    }
                    else // Device name like communication unit name
                    {
                        break;
                    }
                default:
                    // The addressSpace row and any other element return false without a message.
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Appends a new datapoint with default attributes to the device and shows it under the
        /// datapoints group.
        /// </summary>
        private void insertDeviceDatapoint(XmlNode xmlUnit, TreeListViewItem parentItem)
        {
            try
            {
                XmlNode xmlNewD = m_XMLConfig.CreateElement(XML_DATAPOINT, "");
                // add default attributes to the new element
                XmlAttribute attribNode;
                attribNode = xmlNewD.Attributes.Append(m_XMLConfig.CreateAttribute("name"));
                attribNode.Value = "dpName";
                attribNode = xmlNewD.Attributes.Append(m_XMLConfig.CreateAttribute("datapointTypeID"));
                // The default type is "Zone"; CheckConfiguration does not inspect datapoints that
                // are not named after the device's unit names.
                attribNode.Value = "Zone";
                attribNode = xmlNewD.Attributes.Append(m_XMLConfig.CreateAttribute("zoneUnits"));
                attribNode.Value = "";
                attribNode = xmlNewD.Attributes.Append(m_XMLConfig.CreateAttribute("resetPrimaryControlOutput"));
                attribNode.Value = "";
                attribNode = xmlNewD.Attributes.Append(m_XMLConfig.CreateAttribute("resetPrimaryControlOutputState"));
                attribNode.Value = "";

                // The element goes at the end of the device's children, after any aliases already
                // there.
                xmlUnit.AppendChild(xmlNewD);
                parentItem.Expand(); // expand node
                xmlConfigChanged = true;

                parentItem.Tag = xmlUnit; // Set / Update reference on xml element
                parentItem.Expand(); // Update its display

                xmlConfigChanged = true;
                // The datapoints group row is found by its label; if none matches, the element is
                // in the document but no row shows it until the file is loaded again.
                foreach (TreeListViewItem lvItem in parentItem.Items)
                {
                    if (lvItem.Text == sGroupDatapoints) 
                    {
                        lvItem.Expand();
                        // The new row goes to the end of the datapoints group.
                        showDeviceDatapointEntry(xmlNewD, lvItem);
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, sAppTitle);
            }
        }

        /// <summary>
        /// Appends a new input or output alias, as chosen by the flag, to the device and shows it
        /// under the matching group row.
        /// </summary>
        private void insertDeviceAlias(XmlNode xmlUnit, TreeListViewItem parentItem, bool bInputAlias)
        {
            try
            {
                string groupTag = "";
                XmlNode xmlNewDpAlias;
                if (bInputAlias) 
                {
                    // The flag chooses both the element name and the group label used to find the
                    // group row below.
                    xmlNewDpAlias = m_XMLConfig.CreateElement(XML_INPUTALIAS, ""); 
                    groupTag = Form1.sGroupInputAliases;
                }
                else
                {
                    xmlNewDpAlias = m_XMLConfig.CreateElement(XML_OUTPUTALIAS, "");
                    groupTag = Form1.sGroupOutputAliases;
                }
                // add default attributes to the new element
                XmlAttribute attribNode;
                attribNode = xmlNewDpAlias.Attributes.Append(m_XMLConfig.CreateAttribute("name"));
                if (bInputAlias)
                {
                    attribNode.Value = "inputAliasName";
                }
                else
                {
                    attribNode.Value = "outputAliasName";
                }
                // The attributes are created in a different order from s_deviceAliasAttributes,
                // which does not matter because the edit handler looks attributes up by name.
                attribNode = xmlNewDpAlias.Attributes.Append(m_XMLConfig.CreateAttribute("aliasid"));
                attribNode.Value = "";
                attribNode = xmlNewDpAlias.Attributes.Append(m_XMLConfig.CreateAttribute("backupName"));
                attribNode.Value = "";
                attribNode = xmlNewDpAlias.Attributes.Append(m_XMLConfig.CreateAttribute("unit"));
                attribNode.Value = "";

                // Appended at the end of the device's children.
                xmlUnit.AppendChild(xmlNewDpAlias);
                parentItem.Expand(); // expand node
                xmlConfigChanged = true;

                parentItem.Tag = xmlUnit; // Set / Update reference on xml element
                parentItem.Expand(); // Update its display

                xmlConfigChanged = true;
                // The group row is found by label; without a match the new alias is not shown
                // until reload.
                foreach (TreeListViewItem lvItem in parentItem.Items)
                {
                    if (lvItem.Text == groupTag)
                    {
                        lvItem.Expand();
                        // The new row goes to the end of the matching alias group.
                        showDeviceAliasEntry(xmlNewDpAlias, lvItem);
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, sAppTitle);
            }
        }

        /// <summary>
        /// Deletes device a node or unit values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuDeleteDevice_Click(object sender, System.EventArgs e)
        {

            // Guards the addressSpace row against deletion and then uses the shared delete path.
            SelectedTreeListViewItemCollection pSelectedItems = tlDevice.SelectedItems;
            if (pSelectedItems == null || pSelectedItems.Count == 0)
            {
                MessageBox.Show("Please select a node to delete!", sAppTitle);
                return;
            }

            TreeListViewItem parentItem = pSelectedItems[0];
            // Starting from a group row, the check looks at its device row instead.
            if (parentItem.Tag == null)
            {
                parentItem = parentItem.Parent;
            }
            XmlNode xmlUnit = (XmlNode)parentItem.Tag;
            // The addressSpace row stays, because the call-item settings on it have no other place
            // in the view.
            if (xmlUnit.Name == Form1.XML_ADDRESSSPACE)
            {
                MessageBox.Show("This line can not be deleted!\nYou can change only the item values in this line.", sAppTitle);
                return;
            }
            // deleteNode skips rows without a Tag, so with a group row selected nothing is
            // removed.
            deleteNode(tlDevice);
        }//end of menuDeleteDevice_Click

        /// <summary>
        /// Deletes device datapoint type value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuDeleteDatapointType_Click(object sender, System.EventArgs e)
        {
            // A type row removes the whole datapointType element with its children; a child row
            // removes only that child element.
            deleteNode(tldatapointType);
        }

        /// <summary>
        /// Copies device a node or values to the clipboard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuCopyDevice_Click(object sender, System.EventArgs e)
        {
            // Copies under the device clipboard format; depending on the selected row the text
            // holds a device, a datapoint, an alias or the whole addressSpace.
            CopyNode(tlDevice, PraesideoDeviceFormat);
        }

        /// <summary>
        /// Paste device a node or value from the clipboard values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuPasteDevice_Click(object sender, System.EventArgs e)
        {
            // Only text copied in the device tab, under the device format name, is accepted.
            IDataObject objData = Clipboard.GetDataObject();
            if (objData != null && objData.GetDataPresent(PraesideoDeviceFormat.Name))
            {
                string sCopiedNode = (string)objData.GetData(PraesideoDeviceFormat.Name);
                // The full clipboard text is written to the trace output.
                Trace.WriteLine(string.Format("PastedNode:{0}", sCopiedNode));
                PasteDeviceNode(sCopiedNode);
            }
            else
            {
                MessageBox.Show("Could not retrieve data off the clipboard.", sAppTitle);
            }
        }//end of menuPasteDevice_Click

        /// <summary>
        /// Paste node xml value as a string
        /// </summary>
        /// <param name="sXml">Xml value as a string</param>
        private void PasteDeviceNode(string sXml)
        {
            // Parses the clipboard text and pastes the first element found, checked in this order:
            // device, datapoint, input alias, output alias. A device snippet that contains
            // datapoints is therefore pasted as a whole device, and text copied from the
            // addressSpace row pastes its first device.
            try
            {
                m_XMLTempDoc = new XmlDocument();
                m_XMLTempDoc.XmlResolver = null;
                m_XMLTempDoc.LoadXml(sXml);

                XmlNode xmlCopiedDevice = m_XMLTempDoc.GetElementsByTagName(XML_DEVICE)[0];
                if (xmlCopiedDevice != null)
                {
                    // A pasted device goes to the end of the addressSpace.
                    PasteDeviceEntry(xmlCopiedDevice);
                }
                else
                {
                    xmlCopiedDevice = m_XMLTempDoc.GetElementsByTagName(XML_DATAPOINT)[0];
                    if (xmlCopiedDevice != null)
                    {
                        // A pasted datapoint goes into the device that is currently selected.
                        PasteDeviceDatapointEntry(xmlCopiedDevice);
                    }
                    else
                    {
                        xmlCopiedDevice = m_XMLTempDoc.GetElementsByTagName(XML_INPUTALIAS)[0];
                        if (xmlCopiedDevice != null)
                        {
                            // The flag tells the alias paste which group row to use.
                            PasteDeviceAliasEntry(xmlCopiedDevice, true);
                        }
                        else
                        {
                            xmlCopiedDevice = m_XMLTempDoc.GetElementsByTagName(XML_OUTPUTALIAS)[0];
                            if (xmlCopiedDevice != null)
                            {
                                PasteDeviceAliasEntry(xmlCopiedDevice, false);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Parse errors of the clipboard text are shown here.
                MessageBox.Show(ex.Message, sAppTitle);
            }
        }

        /// <summary>
        /// Imports a deep copy of the device into the document, appends it to the addressSpace and
        /// shows it as a new device row.
        /// </summary>
        private void PasteDeviceEntry(XmlNode xmlPaste)
        {
            if (xmlPaste == null)
            {
                return;
            }

            // The addressSpace must exist in the current document.
            XmlNode xmlAddressSpace = m_XMLConfig.GetElementsByTagName(XML_ADDRESSSPACE)[0];
            if (xmlAddressSpace == null)
            {
                System.Windows.Forms.MessageBox.Show("The section 'addressSpace' does not exist in the XML file!", sAppTitle);
                return;
            }

            // ImportNode is needed because the source node belongs to the scratch document.
            XmlNode xmlCopiedDevice = m_XMLConfig.ImportNode(xmlPaste, true);
            xmlAddressSpace.AppendChild(xmlCopiedDevice);
            // Built by the same routine as at load time, so the pasted device gets its three group
            // rows.
            showDeviceEntry(xmlCopiedDevice);

            // Marks the document as changed.
            xmlConfigChanged = true;
        }

        /// <summary>
        /// Appends an imported copy of the datapoint to the device behind the current selection, so
        /// the user selects the target device, or any row under it, before pasting.
        /// </summary>
        private void PasteDeviceDatapointEntry(XmlNode xmlPaste)
        {
            if (xmlPaste == null)
            {
                return;
            }

            XmlNode xmlUnit = null;
            TreeListViewItem lstPaste = null;
            // Without a resolvable device nothing is pasted.
            if (!positionToDevice(ref xmlUnit, ref lstPaste))
            {
                return;
            }
            if (xmlUnit == null || lstPaste == null)
            {
                return;
            }

            XmlNode xmlCopieddp = m_XMLConfig.ImportNode(xmlPaste, true);
            // Pasting while the copied datapoint itself is selected adds a second datapoint of the
            // same name to the same device; no uniqueness check is made.
            xmlUnit.AppendChild(xmlCopieddp);

            lstPaste.Tag = xmlUnit; // Set / Update reference on xml element

            // The new row goes under the datapoints group found by its label.
            foreach (TreeListViewItem lvItem in lstPaste.Items)
            {
                if (lvItem.Text == sGroupDatapoints)
                {
                    lvItem.Expand();
                    showDeviceDatapointEntry(xmlCopieddp, lvItem);
                    break;
                }
            }
            // Marks the document as changed.
            xmlConfigChanged = true;
        }

        /// <summary>
        /// Appends an imported copy of the alias to the device behind the current selection and
        /// shows it under the input or output alias group chosen by the flag.
        /// </summary>
        private void PasteDeviceAliasEntry(XmlNode xmlPaste, bool bInputAlias)
        {
            if (xmlPaste == null)
            {
                return;
            }

            XmlNode xmlUnit = null;
            TreeListViewItem lstPaste = null;
            // The target device comes from the current selection, as for datapoints.
            if (!positionToDevice(ref xmlUnit, ref lstPaste))
            {
                return;
            }
            if (xmlUnit == null || lstPaste == null)
            {
                return;
            }

            // Deep copy owned by the configuration document.
            XmlNode xmlCopiedProp = m_XMLConfig.ImportNode(xmlPaste, true);
            xmlUnit.AppendChild(xmlCopiedProp);
            lstPaste.Tag = xmlUnit; // Set / Update reference on xml element

            string groupTag = "";
            if (bInputAlias)
            {
                groupTag = Form1.sGroupInputAliases;
            }
            else
            {
                groupTag = Form1.sGroupOutputAliases;
            }
            // The group row is found by label, as in the insert path.
            foreach (TreeListViewItem lvItem in lstPaste.Items)
            {
                if (lvItem.Text == groupTag)
                {
                    lvItem.Expand();
                    showDeviceAliasEntry(xmlCopiedProp, lvItem);
                    break;
                }
            }

            // Marks the document as changed.
            xmlConfigChanged = true;
        }

        /// <summary>
        /// On change event of an xml node
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_XMLConfig_NodeChanged(object sender, System.Xml.XmlNodeChangedEventArgs e)
        {
            // Any change notification from the document marks it as unsaved, the same flag the
            // edit, insert and delete paths set directly.
            xmlConfigChanged = true;
            // Logs the name of the changed node to the trace output.
            Trace.WriteLine(string.Format("Node changed; Name:{0}", e.Node.Name));
        }
    }
}
