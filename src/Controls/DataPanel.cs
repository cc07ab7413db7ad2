/*
 * Builds a panel with two framed sections. In each, the user points at a data source file, picks a
 * table inside it, and maps named field roles to that file's column headers. Typing, browsing or
 * dropping a path changes a filename text box, and its TextChanged handler does the rest in order.
 * It checks the path, asks TableInfo for table and header names, refills the combo boxes,
 * preselects headers whose names match fixed defaults, switches which inputs are enabled, and then
 * raises ValueChanged. Public string properties read the current selections through Invoke. Their
 * setters choose matching list entries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using System.Reflection;


using BenchmarkBuilder.Utils;
using Quamezo.UI;
using BenchmarkBuilder.UserInterface.TableViewer;

using BenchmarkBuilder.Table;

namespace BenchmarkBuilder.Controls
{
    /// <summary>
    /// A Panel hosting two ExtendedGroupBox sections. The catchment section holds thirteen header
    /// rows: six in a left column and seven in a right column. The neighbour section holds two
    /// header rows. Each row is a status picture, a label and a drop-down list. Every child control
    /// is created by a field initializer, so all of them exist before the constructor positions and
    /// wires them.
    /// </summary>
    public class DataPanel : Panel
    {
        #region Events

            /// <summary>
            /// Starts with an empty delegate, so the handler list is never null and OnValueChanged
            /// can invoke it without a check. It is raised after any change to either filename text
            /// box, and after the user commits a choice in the catchment table combo or in any
            /// catchment header combo. Choices in the neighbour combos do not raise it.
            /// </summary>
            public event EventHandler ValueChanged = delegate{};

        #endregion

        #region Fields

            /// <summary>
            /// Assembly whose manifest holds the embedded images that InitializeControls loads by
            /// resource name.
            /// </summary>
            private Assembly _assembly = Assembly.GetExecutingAssembly();

            /// <summary>
            /// One tooltip shared by both sections. It gives each Table link label a fixed hint and
            /// each filename text box its full path, refreshed on every text change.
            /// </summary>
            private ToolTip _toolTip = new ToolTip();

            /// <summary>
            /// Loaded from embedded resources in InitializeControls. The open-file image goes on
            /// both browse buttons. The input image is the starting picture of every status marker.
            /// The invalid image marks a non-empty filename that is not an existing file.
            /// </summary>
            private Bitmap _openFileImage;
            private Bitmap _inputImage;
            private Bitmap _invalidImage;

            /// <summary>
            /// Catchment section. Each header row pairs a 10 by 10 status picture, placed 12 pixels
            /// left of its label, with a drop-down list of column names. All status pictures start
            /// hidden.
            /// </summary>
            private ExtendedGroupBox _patPanel = new ExtendedGroupBox();
                private PictureBox _patFilenameStatusPictBox = new PictureBox();
                private Label _patFilenameLabel = new Label();
                private Button _patOpenFilenameButton = new Button();
                private TextBox _patFilenameTextBox = new TextBox();
                private PictureBox _patTableStatusPictBox = new PictureBox();
                private LinkLabel _patTableLabel = new LinkLabel();
                private ComboBox _patTableComboBox = new ComboBox();

                private PictureBox _patAreaLandHeaderStatusPictBox = new PictureBox();
                private Label _patAreaLandHeaderLabel = new Label();
                private ComboBox _patAreaLandHeaderComboBox = new ComboBox();

                private PictureBox _patAreaWaterHeaderStatusPictBox = new PictureBox();
                private Label _patAreaWaterHeaderLabel = new Label();
                private ComboBox _patAreaWaterHeaderComboBox = new ComboBox();

                private PictureBox _patUIdHeaderStatusPictBox = new PictureBox();
                private Label _patUIdHeaderLabel = new Label();
                private ComboBox _patUIdHeaderComboBox = new ComboBox();

                private PictureBox _patCatchnumHeaderStatusPictBox = new PictureBox();
                private Label _patCatchnumHeaderLabel = new Label();
                private ComboBox _patCatchnumHeaderComboBox = new ComboBox();

                private PictureBox _patSubSubCodeHeaderStatusPictBox = new PictureBox();
                private Label _patSubSubCodeHeaderLabel = new Label();
                private ComboBox _patSubSubCodeHeaderComboBox = new ComboBox();

                private PictureBox _patBasinHeaderStatusPictBox = new PictureBox();
                private Label _patBasinHeaderLabel = new Label();
                private ComboBox _patBasinHeaderComboBox = new ComboBox();

                private PictureBox _patOrder1HeaderStatusPictBox = new PictureBox();
                private Label _patOrder1HeaderLabel = new Label();
                private ComboBox _patOrder1HeaderComboBox = new ComboBox();

                private PictureBox _patOrder2HeaderStatusPictBox = new PictureBox();
                private Label _patOrder2HeaderLabel = new Label();
                private ComboBox _patOrder2HeaderComboBox = new ComboBox();

                private PictureBox _patOrder3HeaderStatusPictBox = new PictureBox();
                private Label _patOrder3HeaderLabel = new Label();
                private ComboBox _patOrder3HeaderComboBox = new ComboBox();

                private PictureBox _patStreamLengthHeaderStatusPictBox = new PictureBox();
                private Label _patStreamLengthHeaderLabel = new Label();
                private ComboBox _patStreamLengthHeaderComboBox = new ComboBox();

                private PictureBox _patIntactnessHeaderStatusPictBox = new PictureBox();
                private Label _patIntactnessHeaderLabel = new Label();
                private ComboBox _patIntactnessHeaderComboBox = new ComboBox();

                private PictureBox _patZoneHeaderStatusPictBox = new PictureBox();
                private Label _patZoneHeaderLabel = new Label();
                private ComboBox _patZoneHeaderComboBox = new ComboBox();

                private PictureBox _patIsolatedHeaderStatusPictBox = new PictureBox();
                private Label _patIsolatedHeaderLabel = new Label();
                private ComboBox _patIsolatedHeaderComboBox = new ComboBox();

            /// <summary>
            /// Neighbour section, laid out like the catchment section but with only the catchnum
            /// and neighbours header rows.
            /// </summary>
            private ExtendedGroupBox _nbrPanel = new ExtendedGroupBox();
                private PictureBox _nbrFilenameStatusPictBox = new PictureBox();
                private Label _nbrFilenameLabel = new Label();
                private Button _nbrOpenFilenameButton = new Button();
                private TextBox _nbrFilenameTextBox = new TextBox();
                private PictureBox _nbrTableStatusPictBox = new PictureBox();
                private LinkLabel _nbrTableLabel = new LinkLabel();
                private ComboBox _nbrTableComboBox = new ComboBox();

                private PictureBox _nbrCatchnumHeaderStatusPictBox = new PictureBox();
                private Label _nbrCatchnumHeaderLabel = new Label();
                private ComboBox _nbrCatchnumHeaderComboBox = new ComboBox();

                private PictureBox _nbrNeighbourHeaderStatusPictBox = new PictureBox();
                private Label _nbrNeighbourHeaderLabel = new Label();
                private ComboBox _nbrNeighbourHeaderComboBox = new ComboBox();

            #endregion

        #region Constructors

            /// <summary>
            /// Subscribes to Resize first, then parents the child controls, then loads images and
            /// lays out and wires the controls. AddControls only sets containment and tooltip
            /// hints; positions, images and handlers all come from InitializeControls.
            /// InitializeControls leaves every input disabled, including the filename boxes and
            /// browse buttons, until the owner calls the public Enable methods or a filename is
            /// assigned.
            /// </summary>
            public DataPanel()
            {   Resize += DataPanel_Resize;

                AddControls();

                InitializeControls();
            }

        #endregion

        #region Properties

            /// <summary>
            /// Filter description used by GetFilename, which reads its FilterString, Count and
            /// GetIndex members. It has to be assigned before either browse button is clicked.
            /// </summary>
            public FileDialogFilter FileFilters { get; set; }

            public string PATFilename
                { get { string value = "";
                        // The read is marshalled through Invoke, so a caller on a worker thread
                        // gets the text from the control's own thread. Invoke blocks until the
                        // delegate has run, so value is filled in before the return. The setter
                        // makes no such hop and touches the controls on the caller's thread.
                        _patFilenameTextBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patFilenameTextBox.Text; });
                        return value; }
                    // Routes through SetPATFilename, which also rebuilds the table list when the
                    // path names an existing file.
                    set { SetPATFilename(value); } }
            public string PATTable
                { get { string value = "";
                        _patTableComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patTableComboBox.Text; });
                        return value; }
                    // Null is ignored. Otherwise SetComboboxValue selects the first item equal to
                    // the value ignoring case; a value with no match leaves the current selection
                    // as it was. Setting SelectedIndex in code does not raise
                    // SelectionChangeCommitted, so this assignment does not fire ValueChanged.
                    set { if(value != null) SetComboboxValue(_patTableComboBox, value); } }
            /// <summary>
            /// Header getters return the combo's displayed text. That is the chosen column name, or
            /// an empty string when nothing matched a default or ClearPATComboBoxes has reset the
            /// box.
            /// </summary>
            public string PATAreaLandHeader
                { get { string value = "";
                        _patAreaLandHeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patAreaLandHeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patAreaLandHeaderComboBox, value); } }
            public string PATAreaWaterHeader
                { get { string value = "";
                        _patAreaWaterHeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patAreaWaterHeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patAreaWaterHeaderComboBox, value); } }
            public string PATUIdHeader
                { get { string value = "";
                        _patUIdHeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patUIdHeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patUIdHeaderComboBox, value); } }
            public string PATCatchnumHeader
                { get { string value = "";
                        _patCatchnumHeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patCatchnumHeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patCatchnumHeaderComboBox, value); } }
            public string PATSubSubCodeHeader
                { get { string value = "";
                        _patSubSubCodeHeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patSubSubCodeHeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patSubSubCodeHeaderComboBox, value); } }
            public string PATBasinHeader
                { get { string value = "";
                        _patBasinHeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patBasinHeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patBasinHeaderComboBox, value); } }
            public string PATOrder1Header
                { get { string value = "";
                        _patOrder1HeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patOrder1HeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patOrder1HeaderComboBox, value); } }
            public string PATOrder2Header
                { get { string value = "";
                        _patOrder2HeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patOrder2HeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patOrder2HeaderComboBox, value); } }
            public string PATOrder3Header
                { get { string value = "";
                        _patOrder3HeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patOrder3HeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patOrder3HeaderComboBox, value); } }
            public string PATStreamLengthHeader
                { get { string value = "";
                        _patStreamLengthHeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patStreamLengthHeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patStreamLengthHeaderComboBox, value); } }
            public string PATIntactnessHeader
                { get { string value = "";
                        _patIntactnessHeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patIntactnessHeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patIntactnessHeaderComboBox, value); } }
            public string PATZoneHeader
                { get { string value = "";
                        _patZoneHeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patZoneHeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patZoneHeaderComboBox, value); } }
            public string PATIsolatedHeader
                { get { string value = "";
                        _patIsolatedHeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _patIsolatedHeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_patIsolatedHeaderComboBox, value); } }

            /// <summary>
            /// Reads through Invoke like the catchment properties. Writes go through
            /// SetNbrFilename, which reloads the neighbour table list for an existing path.
            /// </summary>
            public string NbrFilename
                { get { string value = "";
                        _nbrFilenameTextBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _nbrFilenameTextBox.Text; });
                        return value; }
                    set { SetNbrFilename(value); } }
            public string NbrTable
                { get { string value = "";
                        _nbrTableComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _nbrTableComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_nbrTableComboBox, value); } }
            public string NbrCatchnumHeader
                { get { string value = "";
                        _nbrCatchnumHeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _nbrCatchnumHeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_nbrCatchnumHeaderComboBox, value); } }
            public string NbrNeighbourHeader
                { get { string value = "";
                        _nbrNeighbourHeaderComboBox.Invoke(
                            (MethodInvoker)delegate
                                { value = _nbrNeighbourHeaderComboBox.Text; });
                        return value; }
                    set { if(value != null) SetComboboxValue(_nbrNeighbourHeaderComboBox, value); } }

        #endregion

        #region Methods

            #region Add/Set Properties

                /// <summary>
                /// Parents both sections and their rows, then applies the fixed tooltip hints.
                /// Sizes and positions are still defaults at this point.
                /// </summary>
                private void AddControls()
                {
                    AddPATControls();
                    AddNeighbourControls();
                    SetToolTips();
                }
                private void AddPATControls()
                {
                    Controls.Add(_patPanel);

                    _patPanel.Controls.Add(_patFilenameStatusPictBox);
                    _patPanel.Controls.Add(_patFilenameLabel);
                    _patPanel.Controls.Add(_patOpenFilenameButton);
                    _patPanel.Controls.Add(_patFilenameTextBox);
                    _patPanel.Controls.Add(_patTableStatusPictBox);
                    _patPanel.Controls.Add(_patTableLabel);
                    _patPanel.Controls.Add(_patTableComboBox);

                    _patPanel.Controls.Add(_patAreaLandHeaderStatusPictBox);
                    _patPanel.Controls.Add(_patAreaLandHeaderLabel);
                    _patPanel.Controls.Add(_patAreaLandHeaderComboBox);

                    _patPanel.Controls.Add(_patAreaWaterHeaderStatusPictBox);
                    _patPanel.Controls.Add(_patAreaWaterHeaderLabel);
                    _patPanel.Controls.Add(_patAreaWaterHeaderComboBox);

                    _patPanel.Controls.Add(_patUIdHeaderStatusPictBox);
                    _patPanel.Controls.Add(_patUIdHeaderLabel);
                    _patPanel.Controls.Add(_patUIdHeaderComboBox);

                    _patPanel.Controls.Add(_patCatchnumHeaderStatusPictBox);
                    _patPanel.Controls.Add(_patCatchnumHeaderLabel);
                    _patPanel.Controls.Add(_patCatchnumHeaderComboBox);

                    _patPanel.Controls.Add(_patSubSubCodeHeaderStatusPictBox);
                    _patPanel.Controls.Add(_patSubSubCodeHeaderLabel);
                    _patPanel.Controls.Add(_patSubSubCodeHeaderComboBox);

                    _patPanel.Controls.Add(_patStreamLengthHeaderStatusPictBox);
                    _patPanel.Controls.Add(_patStreamLengthHeaderLabel);
                    _patPanel.Controls.Add(_patStreamLengthHeaderComboBox);

                    _patPanel.Controls.Add(_patIntactnessHeaderStatusPictBox);
                    _patPanel.Controls.Add(_patIntactnessHeaderLabel);
                    _patPanel.Controls.Add(_patIntactnessHeaderComboBox);

                    _patPanel.Controls.Add(_patZoneHeaderStatusPictBox);
                    _patPanel.Controls.Add(_patZoneHeaderLabel);
                    _patPanel.Controls.Add(_patZoneHeaderComboBox);

                    _patPanel.Controls.Add(_patIsolatedHeaderStatusPictBox);
                    _patPanel.Controls.Add(_patIsolatedHeaderLabel);
                    _patPanel.Controls.Add(_patIsolatedHeaderComboBox);

                    _patPanel.Controls.Add(_patBasinHeaderStatusPictBox);
                    _patPanel.Controls.Add(_patBasinHeaderLabel);
                    _patPanel.Controls.Add(_patBasinHeaderComboBox);

                    _patPanel.Controls.Add(_patOrder1HeaderStatusPictBox);
                    _patPanel.Controls.Add(_patOrder1HeaderLabel);
                    _patPanel.Controls.Add(_patOrder1HeaderComboBox);

                    _patPanel.Controls.Add(_patOrder2HeaderStatusPictBox);
                    _patPanel.Controls.Add(_patOrder2HeaderLabel);
                    _patPanel.Controls.Add(_patOrder2HeaderComboBox);

                    _patPanel.Controls.Add(_patOrder3HeaderStatusPictBox);
                    _patPanel.Controls.Add(_patOrder3HeaderLabel);
                    _patPanel.Controls.Add(_patOrder3HeaderComboBox);
                }
                private void AddNeighbourControls()
                {
                    Controls.Add(_nbrPanel);

                    _nbrPanel.Controls.Add(_nbrFilenameStatusPictBox);
                    _nbrPanel.Controls.Add(_nbrFilenameLabel);
                    _nbrPanel.Controls.Add(_nbrOpenFilenameButton);
                    _nbrPanel.Controls.Add(_nbrFilenameTextBox);
                    _nbrPanel.Controls.Add(_nbrTableStatusPictBox);
                    _nbrPanel.Controls.Add(_nbrTableLabel);
                    _nbrPanel.Controls.Add(_nbrTableComboBox);

                    _nbrPanel.Controls.Add(_nbrCatchnumHeaderStatusPictBox);
                    _nbrPanel.Controls.Add(_nbrCatchnumHeaderLabel);
                    _nbrPanel.Controls.Add(_nbrCatchnumHeaderComboBox);

                    _nbrPanel.Controls.Add(_nbrNeighbourHeaderStatusPictBox);
                    _nbrPanel.Controls.Add(_nbrNeighbourHeaderLabel);
                    _nbrPanel.Controls.Add(_nbrNeighbourHeaderComboBox);
                }
                /// <summary>
                /// The tip appears after 750 ms and stays up to 32000 ms. The filename tooltips are
                /// not set here; the TextChanged handlers set them on each edit.
                /// </summary>
                private void SetToolTips()
                {
                    _toolTip.InitialDelay = 750;
                    _toolTip.AutoPopDelay = 32000;

                    _toolTip.SetToolTip(_patTableLabel, "Click to view table");
                    _toolTip.SetToolTip(_nbrTableLabel, "Click to view table");
                }

                /// <summary>
                /// The images must load before the two Initialize*Panel calls, because those calls
                /// assign _inputImage and _openFileImage to the status pictures and browse buttons.
                /// Called in the other order, the markers and buttons would get null images.
                /// </summary>
                private void InitializeControls()
                {
                    // GetManifestResourceStream looks names up exactly, namespace prefix included,
                    // and returns null for a name that is not embedded.
                    _openFileImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.OpenFile.ico"));

                    _inputImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.Input.bmp"));
                    // MakeTransparent with the top-left pixel's colour makes every pixel of that
                    // colour transparent, so the bitmap's background colour, sampled from its
                    // corner, is not drawn.
                    _inputImage.MakeTransparent(_inputImage.GetPixel(0, 0));

                    _invalidImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.Invalid.bmp"));
                    _invalidImage.MakeTransparent(_invalidImage.GetPixel(0, 0));

                    InitializePATPanel();
                    InitializeNeighbourPanel();

                    // Everything starts disabled. Assigning a filename later re-enables the
                    // filename inputs through the TextChanged check, whether or not the file
                    // exists.
                    EnablePATFilenameControls(false);
                    EnableNbrFilenameControls(false);

                    EnablePATHeaderComboBoxes(false);
                    EnableNbrHeaderComboBoxes(false);

                    EnablePATTableControls(false);
                    EnableNbrTableControls(false);
                }
                private void InitializePATPanel()
                {
                    // Panel properties
                    _patPanel.Left = 10;
                    // Width follows this panel's width at construction. The Top, Left and Right
                    // anchor then stretches the section as the panel resizes, keeping 10-pixel
                    // margins on both sides.
                    _patPanel.Top = 10;
                    _patPanel.Width = (Width - 20);
                    _patPanel.Height = 280;
                    _patPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    _patPanel.BorderStyle= ButtonBorderStyle.Inset;
                    _patPanel.Text = "Catchment Attribute Table";

                    // Left edge of the label column. Status markers sit at startX - 12 = 8, inside
                    // the section frame.
                    const int startX = 20;

                    // Input;
                    _patFilenameLabel.Text = "Data source";
                    _patFilenameLabel.Left = startX;
                    _patFilenameLabel.Top = 20;
                    _patFilenameLabel.AutoSize = true;

                    _patFilenameStatusPictBox.Width = 10;
                    _patFilenameStatusPictBox.Height = 10;
                    // Markers share their label's Top and sit 12 pixels to its left. With the
                    // label at x = 20, the 10-pixel marker spans 8 to 18, leaving a 2-pixel gap.
                    _patFilenameStatusPictBox.Left = _patFilenameLabel.Left - 12;
                    _patFilenameStatusPictBox.Image = _inputImage;
                    _patFilenameStatusPictBox.Top = _patFilenameLabel.Top;
                    _patFilenameStatusPictBox.Visible = false;

                    // The 25-pixel button sits 8 pixels under the label and the 20-pixel text box
                    // 10 pixels under it, so the box sits roughly centred beside the button. The
                    // box starts 5 pixels right of the button, at 20 + 25 + 5 = 50.
                    _patOpenFilenameButton.Top = (_patFilenameLabel.Top + _patFilenameLabel.Height + 8);
                    _patOpenFilenameButton.Left = startX;
                    _patOpenFilenameButton.Width = 25;
                    _patOpenFilenameButton.Height = 25;
                    _patOpenFilenameButton.Image = _openFileImage;

                    _patFilenameTextBox.Left = (_patOpenFilenameButton.Left + _patOpenFilenameButton.Width + 5);
                    _patFilenameTextBox.Top = (_patFilenameLabel.Top + _patFilenameLabel.Height + 10);
                    // Width is not set here; ShowPATTableCombobox and DataPanel_Resize compute it
                    // from the space left beside the table combo.
                    _patFilenameTextBox.Height = 20;

                    _patTableLabel.Text = "Table";
                    // Placed 45 pixels in from the section's right edge and anchored Right, so the
                    // label and its marker keep that distance as the section widens.
                    _patTableLabel.Left = (_patPanel.Width - 45);
                    _patTableLabel.Top = (_patFilenameLabel.Top);
                    _patTableLabel.AutoSize = true;
                    _patTableLabel.Anchor = AnchorStyles.Right;

                    _patTableStatusPictBox.Width = 10;
                    _patTableStatusPictBox.Height = 10;
                    _patTableStatusPictBox.Left = _patTableLabel.Left - 12;
                    _patTableStatusPictBox.Image = _inputImage;
                    _patTableStatusPictBox.Top = _patTableLabel.Top;
                    _patTableStatusPictBox.Anchor = AnchorStyles.Right;
                    _patTableStatusPictBox.Visible = false;

                    _patTableComboBox.Left = _patPanel.Width - _patTableComboBox.Width - 10;
                    _patTableComboBox.Top = _patFilenameTextBox.Top;
                    _patTableComboBox.Size = new Size(125, 21);
                    _patTableComboBox.Anchor = AnchorStyles.Right;
                    // A drop-down list, so only listed table names can be chosen. It stays hidden
                    // until ShowPATTableCombobox finds an existing file for which
                    // TableInfo.IsTablesFileType is true.
                    _patTableComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    _patTableComboBox.Visible = false;

                    // Main control locations

                    // Left Header

                    const int leftHeaderComboX = 85;

                    // Left column rows stack from 15 pixels under the text box. Each label's Top
                    // is the previous label's Top plus its Height plus 15, and each row's combo
                    // and marker share that Top. Combos start at x = 85, so a label wider than 65
                    // pixels would reach under its combo.
                    _patAreaLandHeaderLabel.Text = "Area Land";
                    _patAreaLandHeaderLabel.Left = startX;
                    _patAreaLandHeaderLabel.Top = (_patFilenameTextBox.Top + _patFilenameTextBox.Height + 15);
                    _patAreaLandHeaderLabel.AutoSize = true;

                    _patAreaLandHeaderComboBox.Left = leftHeaderComboX;
                    _patAreaLandHeaderComboBox.Top = _patAreaLandHeaderLabel.Top;
                    _patAreaLandHeaderComboBox.Size = new Size(125, 21);
                    // DropDownList stops the user from typing a name that is not a header. The
                    // property getters therefore return either a listed header or an empty string.
                    _patAreaLandHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _patAreaLandHeaderStatusPictBox.Width = 10;
                    _patAreaLandHeaderStatusPictBox.Height = 10;
                    _patAreaLandHeaderStatusPictBox.Left = _patAreaLandHeaderLabel.Left - 12;
                    _patAreaLandHeaderStatusPictBox.Image = _inputImage;
                    _patAreaLandHeaderStatusPictBox.Top = _patAreaLandHeaderLabel.Top;
                    _patAreaLandHeaderStatusPictBox.Visible = false;

                    _patAreaWaterHeaderLabel.Text = "Area Water";
                    _patAreaWaterHeaderLabel.Left = startX;
                    _patAreaWaterHeaderLabel.Top = (_patAreaLandHeaderLabel.Top + _patAreaLandHeaderLabel.Height + 15);
                    _patAreaWaterHeaderLabel.AutoSize = true;

                    _patAreaWaterHeaderComboBox.Left = leftHeaderComboX;
                    _patAreaWaterHeaderComboBox.Top = _patAreaWaterHeaderLabel.Top;
                    _patAreaWaterHeaderComboBox.Size = new Size(125, 21);
                    _patAreaWaterHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _patAreaWaterHeaderStatusPictBox.Width = 10;
                    _patAreaWaterHeaderStatusPictBox.Height = 10;
                    _patAreaWaterHeaderStatusPictBox.Left = _patAreaWaterHeaderLabel.Left - 12;
                    _patAreaWaterHeaderStatusPictBox.Image = _inputImage;
                    _patAreaWaterHeaderStatusPictBox.Top = _patAreaWaterHeaderLabel.Top;
                    _patAreaWaterHeaderStatusPictBox.Visible = false;

                    _patUIdHeaderLabel.Text = "SkeluId";
                    _patUIdHeaderLabel.Left = startX;
                    _patUIdHeaderLabel.Top = (_patAreaWaterHeaderLabel.Top + _patAreaWaterHeaderLabel.Height + 15);
                    _patUIdHeaderLabel.AutoSize = true;

                    _patUIdHeaderComboBox.Left = leftHeaderComboX;
                    _patUIdHeaderComboBox.Top = _patUIdHeaderLabel.Top;
                    _patUIdHeaderComboBox.Size = new Size(125, 21);
                    _patUIdHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _patUIdHeaderStatusPictBox.Width = 10;
                    _patUIdHeaderStatusPictBox.Height = 10;
                    _patUIdHeaderStatusPictBox.Left = _patUIdHeaderLabel.Left - 12;
                    _patUIdHeaderStatusPictBox.Image = _inputImage;
                    _patUIdHeaderStatusPictBox.Top = _patUIdHeaderLabel.Top;
                    _patUIdHeaderStatusPictBox.Visible = false;

                    _patCatchnumHeaderLabel.Text = "Catchnum";
                    _patCatchnumHeaderLabel.Left = startX;
                    _patCatchnumHeaderLabel.Top = (_patUIdHeaderLabel.Top + _patUIdHeaderLabel.Height + 15);
                    _patCatchnumHeaderLabel.AutoSize = true;

                    _patCatchnumHeaderComboBox.Left = leftHeaderComboX;
                    _patCatchnumHeaderComboBox.Top = _patCatchnumHeaderLabel.Top;
                    _patCatchnumHeaderComboBox.Size = new Size(125, 21);
                    _patCatchnumHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                
                    _patCatchnumHeaderStatusPictBox.Width = 10;
                    _patCatchnumHeaderStatusPictBox.Height = 10;
                    _patCatchnumHeaderStatusPictBox.Left = _patCatchnumHeaderLabel.Left - 12;
                    _patCatchnumHeaderStatusPictBox.Image = _inputImage;
                    _patCatchnumHeaderStatusPictBox.Top = _patCatchnumHeaderLabel.Top;
                    _patCatchnumHeaderStatusPictBox.Visible = false;

                    _patSubSubCodeHeaderLabel.Text = "SubUnit";
                    _patSubSubCodeHeaderLabel.Left = startX;
                    _patSubSubCodeHeaderLabel.Top = (_patCatchnumHeaderLabel.Top + _patCatchnumHeaderLabel.Height + 15);
                    _patSubSubCodeHeaderLabel.AutoSize = true;

                    _patSubSubCodeHeaderComboBox.Left = leftHeaderComboX;
                    _patSubSubCodeHeaderComboBox.Top = _patSubSubCodeHeaderLabel.Top;
                    _patSubSubCodeHeaderComboBox.Size = new Size(125, 21);
                    _patSubSubCodeHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _patSubSubCodeHeaderStatusPictBox.Width = 10;
                    _patSubSubCodeHeaderStatusPictBox.Height = 10;
                    _patSubSubCodeHeaderStatusPictBox.Left = _patSubSubCodeHeaderLabel.Left - 12;
                    _patSubSubCodeHeaderStatusPictBox.Image = _inputImage;
                    _patSubSubCodeHeaderStatusPictBox.Top = _patSubSubCodeHeaderLabel.Top;
                    _patSubSubCodeHeaderStatusPictBox.Visible = false;

                    _patBasinHeaderLabel.Text = "Basin";
                    _patBasinHeaderLabel.Left = startX;
                    _patBasinHeaderLabel.Top = (_patSubSubCodeHeaderLabel.Top + _patSubSubCodeHeaderLabel.Height + 15); 
                    _patBasinHeaderLabel.AutoSize = true; 

                    _patBasinHeaderComboBox.Left = leftHeaderComboX;
                    _patBasinHeaderComboBox.Top = _patBasinHeaderLabel.Top;
                    _patBasinHeaderComboBox.Size = new Size(125, 21);
                    _patBasinHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _patBasinHeaderStatusPictBox.Width = 10;
                    _patBasinHeaderStatusPictBox.Height = 10;
                    _patBasinHeaderStatusPictBox.Left = _patBasinHeaderLabel.Left - 12;
                    _patBasinHeaderStatusPictBox.Image = _inputImage;
                    _patBasinHeaderStatusPictBox.Top = _patBasinHeaderLabel.Top;
                    _patBasinHeaderStatusPictBox.Visible = false;

                    // Right Header
                    const int rightHeaderComboX = 280 ;
                    // Right column labels sit at x = 220, combos at x = 280 and markers at 208.
                    // The first right row takes the same Top as the first left row.
                    const int rightHeaderLabelX = 220;

                    _patOrder1HeaderLabel.Text = "Order1";
                    _patOrder1HeaderLabel.Left = rightHeaderLabelX;
                    _patOrder1HeaderLabel.Top = (_patFilenameTextBox.Top + _patFilenameTextBox.Height + 15);
                    _patOrder1HeaderLabel.AutoSize = true;

                    _patOrder1HeaderComboBox.Left = rightHeaderComboX;
                    _patOrder1HeaderComboBox.Top = _patOrder1HeaderLabel.Top;
                    _patOrder1HeaderComboBox.Size = new Size(125, 21);
                    _patOrder1HeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _patOrder1HeaderStatusPictBox.Width = 10;
                    _patOrder1HeaderStatusPictBox.Height = 10;
                    _patOrder1HeaderStatusPictBox.Left = _patOrder1HeaderLabel.Left - 12;
                    _patOrder1HeaderStatusPictBox.Image = _inputImage;
                    _patOrder1HeaderStatusPictBox.Top = _patOrder1HeaderLabel.Top;
                    _patOrder1HeaderStatusPictBox.Visible = false;

                    _patOrder2HeaderLabel.Text = "Order2";
                    _patOrder2HeaderLabel.Left = rightHeaderLabelX;
                    _patOrder2HeaderLabel.Top = (_patOrder1HeaderLabel.Top + _patOrder1HeaderLabel.Height + 15);
                    _patOrder2HeaderLabel.AutoSize = true;

                    _patOrder2HeaderComboBox.Left = rightHeaderComboX;
                    _patOrder2HeaderComboBox.Top = _patOrder2HeaderLabel.Top;
                    _patOrder2HeaderComboBox.Size = new Size(125, 21);
                    _patOrder2HeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _patOrder2HeaderStatusPictBox.Width = 10;
                    _patOrder2HeaderStatusPictBox.Height = 10;
                    _patOrder2HeaderStatusPictBox.Left = _patOrder2HeaderLabel.Left - 12;
                    _patOrder2HeaderStatusPictBox.Image = _inputImage;
                    _patOrder2HeaderStatusPictBox.Top = _patOrder2HeaderLabel.Top;
                    _patOrder2HeaderStatusPictBox.Visible = false;

                    _patOrder3HeaderLabel.Text = "Order3";
                    _patOrder3HeaderLabel.Left = rightHeaderLabelX;
                    _patOrder3HeaderLabel.Top = (_patOrder2HeaderLabel.Top + _patOrder2HeaderLabel.Height + 15);
                    _patOrder3HeaderLabel.AutoSize = true;

                    _patOrder3HeaderComboBox.Left = rightHeaderComboX;
                    _patOrder3HeaderComboBox.Top = _patOrder3HeaderLabel.Top;
                    _patOrder3HeaderComboBox.Size = new Size(125, 21);
                    _patOrder3HeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _patOrder3HeaderStatusPictBox.Width = 10;
                    _patOrder3HeaderStatusPictBox.Height = 10;
                    _patOrder3HeaderStatusPictBox.Left = _patOrder3HeaderLabel.Left - 12;
                    _patOrder3HeaderStatusPictBox.Image = _inputImage;
                    _patOrder3HeaderStatusPictBox.Top = _patOrder3HeaderLabel.Top;
                    _patOrder3HeaderStatusPictBox.Visible = false;

                    _patStreamLengthHeaderLabel.Text = "Length";
                    _patStreamLengthHeaderLabel.Left = rightHeaderLabelX; 
                    _patStreamLengthHeaderLabel.Top = (_patOrder3HeaderLabel.Top + _patOrder3HeaderLabel.Height + 15);
                    _patStreamLengthHeaderLabel.AutoSize = true;

                    _patStreamLengthHeaderComboBox.Left = rightHeaderComboX;
                    _patStreamLengthHeaderComboBox.Top = _patStreamLengthHeaderLabel.Top;
                    _patStreamLengthHeaderComboBox.Size = new Size(125, 21);
                    _patStreamLengthHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _patStreamLengthHeaderStatusPictBox.Width = 10;
                    _patStreamLengthHeaderStatusPictBox.Height = 10;
                    _patStreamLengthHeaderStatusPictBox.Left = _patStreamLengthHeaderLabel.Left - 12;
                    _patStreamLengthHeaderStatusPictBox.Image = _inputImage;
                    _patStreamLengthHeaderStatusPictBox.Top = _patStreamLengthHeaderLabel.Top;
                    _patStreamLengthHeaderStatusPictBox.Visible = false;

                    _patIntactnessHeaderLabel.Text = "Intactness";
                    _patIntactnessHeaderLabel.Left = rightHeaderLabelX;
                    _patIntactnessHeaderLabel.Top = (_patStreamLengthHeaderLabel.Top + _patStreamLengthHeaderLabel.Height + 15);
                    _patIntactnessHeaderLabel.AutoSize = true;

                    _patIntactnessHeaderComboBox.Left = rightHeaderComboX;
                    _patIntactnessHeaderComboBox.Top = _patIntactnessHeaderLabel.Top;
                    _patIntactnessHeaderComboBox.Size = new Size(125, 21);
                    _patIntactnessHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _patIntactnessHeaderStatusPictBox.Width = 10;
                    _patIntactnessHeaderStatusPictBox.Height = 10;
                    _patIntactnessHeaderStatusPictBox.Left = _patIntactnessHeaderLabel.Left - 12;
                    _patIntactnessHeaderStatusPictBox.Image = _inputImage;
                    _patIntactnessHeaderStatusPictBox.Top = _patIntactnessHeaderLabel.Top;
                    _patIntactnessHeaderStatusPictBox.Visible = false;

                    _patZoneHeaderLabel.Text = "Zone";
                    _patZoneHeaderLabel.Left = rightHeaderLabelX;
                    _patZoneHeaderLabel.Top = (_patIntactnessHeaderLabel.Top + _patIntactnessHeaderLabel.Height + 15);
                    _patZoneHeaderLabel.AutoSize = true;

                    _patZoneHeaderComboBox.Left = rightHeaderComboX;
                    _patZoneHeaderComboBox.Top = _patZoneHeaderLabel.Top;
                    _patZoneHeaderComboBox.Size = new Size(125, 21);
                    _patZoneHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _patZoneHeaderStatusPictBox.Width = 10;
                    _patZoneHeaderStatusPictBox.Height = 10;
                    _patZoneHeaderStatusPictBox.Left = _patZoneHeaderLabel.Left - 12;
                    _patZoneHeaderStatusPictBox.Image = _inputImage;
                    _patZoneHeaderStatusPictBox.Top = _patZoneHeaderLabel.Top;
                    _patZoneHeaderStatusPictBox.Visible = false;

                    _patIsolatedHeaderLabel.Text = "Isolated";
                    _patIsolatedHeaderLabel.Left = rightHeaderLabelX;
                    _patIsolatedHeaderLabel.Top = (_patZoneHeaderLabel.Top + _patZoneHeaderLabel.Height + 15);
                    _patIsolatedHeaderLabel.AutoSize = true;

                    _patIsolatedHeaderComboBox.Left = rightHeaderComboX;
                    _patIsolatedHeaderComboBox.Top = _patIsolatedHeaderLabel.Top;
                    _patIsolatedHeaderComboBox.Size = new Size(125, 21);
                    _patIsolatedHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _patIsolatedHeaderStatusPictBox.Width = 10;
                    _patIsolatedHeaderStatusPictBox.Height = 10;
                    _patIsolatedHeaderStatusPictBox.Left = _patIsolatedHeaderLabel.Left - 12;
                    _patIsolatedHeaderStatusPictBox.Image = _inputImage;
                    _patIsolatedHeaderStatusPictBox.Top = _patIsolatedHeaderLabel.Top;
                    _patIsolatedHeaderStatusPictBox.Visible = false;


                    // Event association
                    _patOpenFilenameButton.Click += PatOpenFilenameButton_Click;
                    // A text change is the main entry point that loads tables and headers, whether
                    // the path was typed, browsed, dropped or set through PATFilename.
                    _patFilenameTextBox.TextChanged += PatFilenameTextBox_TextChanged;

                    _patTableLabel.Click += PatTableLabel_Click;

                    _patTableComboBox.SelectionChangeCommitted += PatTableComboBox_SelectionChangeCommitted;

                    // All thirteen header combos share one handler, which only raises
                    // ValueChanged. SelectionChangeCommitted fires for user choices and not for
                    // the defaults picked in code.
                    _patAreaLandHeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;
                    _patAreaWaterHeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;
                    _patUIdHeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;
                    _patCatchnumHeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;
                    _patSubSubCodeHeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;
                    _patBasinHeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;
                    _patOrder1HeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;
                    _patOrder2HeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;
                    _patOrder3HeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;
                    _patStreamLengthHeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;
                    _patIntactnessHeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;
                    _patZoneHeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;
                    _patIsolatedHeaderComboBox.SelectionChangeCommitted += PatHeaderComboBox_SelectionChangeCommitted;

                    // AllowDrop must be true for the text box to receive DragEnter and DragDrop at
                    // all.
                    _patFilenameTextBox.AllowDrop = true;
                    _patFilenameTextBox.DragEnter += PATFilenameTextBox_DragEnter;
                    _patFilenameTextBox.DragDrop += PATFilenameTextBox_DragDrop;
                }
                /// <summary>
                /// Same layout scheme as the catchment section, placed 10 pixels under it. With the
                /// catchment section at Top 10 and Height 280, this section starts at 300 and is
                /// 150 pixels tall.
                /// </summary>
                private void InitializeNeighbourPanel()
                {
                    // Panel properties
                    _nbrPanel.Left = (10);
                    _nbrPanel.Top = (_patPanel.Top + _patPanel.Height + 10);
                    _nbrPanel.Width = (Width - 20);
                    _nbrPanel.Height = 150;
                    _nbrPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    _nbrPanel.BorderStyle = ButtonBorderStyle.Inset;
                    _nbrPanel.Text = "Neighbour Attribute Table";

                    const int startX = 20;

                    _nbrFilenameLabel.Text = "Data source";
                    _nbrFilenameLabel.Left = startX;
                    _nbrFilenameLabel.Top = 20;
                    _nbrFilenameLabel.AutoSize = true;

                    _nbrFilenameStatusPictBox.Size = new Size(10, 10);
                    _nbrFilenameStatusPictBox.Left = _nbrFilenameLabel.Left - 12;
                    _nbrFilenameStatusPictBox.Image = _inputImage;
                    _nbrFilenameStatusPictBox.Top = _nbrFilenameLabel.Top;
                    _nbrFilenameStatusPictBox.Visible = false;

                    _nbrOpenFilenameButton.Top = (_nbrFilenameLabel.Top + _nbrFilenameLabel.Height + 8);
                    _nbrOpenFilenameButton.Left = startX;
                    _nbrOpenFilenameButton.Size = new Size(25, 25);
                    _nbrOpenFilenameButton.Image = _openFileImage;

                    _nbrFilenameTextBox.Left = (_nbrOpenFilenameButton.Left + _nbrOpenFilenameButton.Width + 5);
                    _nbrFilenameTextBox.Top = (_nbrFilenameLabel.Top + _nbrFilenameLabel.Height + 10);
                    _nbrFilenameTextBox.Height = 20;

                    _nbrTableLabel.Text = "Table";
                    _nbrTableLabel.Left = (_nbrPanel.Width - 45);
                    _nbrTableLabel.Top = _nbrFilenameLabel.Top;
                    _nbrTableLabel.AutoSize = true;
                    _nbrTableLabel.Anchor = AnchorStyles.Right;

                    _nbrTableStatusPictBox.Size = new Size(10, 10);
                    _nbrTableStatusPictBox.Left = _nbrTableLabel.Left - 12;
                    _nbrTableStatusPictBox.Image = _inputImage;
                    _nbrTableStatusPictBox.Top = _nbrTableLabel.Top;
                    _nbrTableStatusPictBox.Anchor = AnchorStyles.Right;
                    _nbrTableStatusPictBox.Visible = false;

                    // Reads the catchment section's width, which equals this section's width
                    // because both are set to Width - 20.
                    _nbrTableComboBox.Left = _patPanel.Width - _nbrTableComboBox.Width - 10;
                    _nbrTableComboBox.Top = _nbrFilenameTextBox.Top;
                    _nbrTableComboBox.Size = new Size(125, 21);
                    _nbrTableComboBox.Anchor = AnchorStyles.Right;
                    _nbrTableComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    _nbrTableComboBox.Visible = false;

                    _nbrCatchnumHeaderLabel.Text = "Catchnum";
                    _nbrCatchnumHeaderLabel.Left = startX;
                    _nbrCatchnumHeaderLabel.Top = (_nbrFilenameTextBox.Top + _nbrFilenameTextBox.Height + 15);
                    _nbrCatchnumHeaderLabel.AutoSize = true;

                    // Neighbour header combos start at x = 100 rather than the 85 used in the
                    // catchment section.
                    _nbrCatchnumHeaderComboBox.Left = 100;
                    _nbrCatchnumHeaderComboBox.Top = _nbrCatchnumHeaderLabel.Top;
                    _nbrCatchnumHeaderComboBox.Size = new Size(125, 21);
                    _nbrCatchnumHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _nbrCatchnumHeaderStatusPictBox.Size = new Size(10, 10);
                    _nbrCatchnumHeaderStatusPictBox.Left = _nbrCatchnumHeaderLabel.Left - 12;
                    _nbrCatchnumHeaderStatusPictBox.Image = _inputImage;
                    _nbrCatchnumHeaderStatusPictBox.Top = _nbrCatchnumHeaderLabel.Top;
                    _nbrCatchnumHeaderStatusPictBox.Visible = false;

                    _nbrNeighbourHeaderLabel.Text = "Neighbours";
                    _nbrNeighbourHeaderLabel.Left = startX;
                    _nbrNeighbourHeaderLabel.Top = (_nbrCatchnumHeaderLabel.Top + _nbrCatchnumHeaderLabel.Height + 15);
                    _nbrNeighbourHeaderLabel.AutoSize = true;

                    _nbrNeighbourHeaderComboBox.Left = 100;
                    _nbrNeighbourHeaderComboBox.Top = _nbrNeighbourHeaderLabel.Top;
                    _nbrNeighbourHeaderComboBox.Size = new Size(125, 21);
                    _nbrNeighbourHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    _nbrNeighbourHeaderStatusPictBox.Width = 10;
                    _nbrNeighbourHeaderStatusPictBox.Height = 10;
                    _nbrNeighbourHeaderStatusPictBox.Left = _nbrNeighbourHeaderLabel.Left - 12;
                    _nbrNeighbourHeaderStatusPictBox.Image = _inputImage;
                    _nbrNeighbourHeaderStatusPictBox.Top = _nbrNeighbourHeaderLabel.Top;
                    _nbrNeighbourHeaderStatusPictBox.Visible = false;

                    // For this section, only a filename change raises ValueChanged. The catchnum
                    // combo is hooked to SelectedIndexChanged, which also fires for changes made
                    // in code, and its handler body is empty. The neighbours combo and the table
                    // combo get no handler here.
                    _nbrOpenFilenameButton.Click += NbrOpenFilenameButton_Click;
                    _nbrFilenameTextBox.TextChanged += NbrFilenameTextBox_TextChanged;

                    _nbrCatchnumHeaderComboBox.SelectedIndexChanged += NbrHeaderComboBox_SelectionChangeCommitted;

                    _nbrTableLabel.Click += NbrTableLabel_Click;

                    _nbrFilenameTextBox.AllowDrop = true;
                    _nbrFilenameTextBox.DragEnter += NbrFilenameTextBox_DragEnter;
                    _nbrFilenameTextBox.DragDrop += NbrFilenameTextBox_DragDrop;
                }

                /// <summary>
                /// Public switches the owner can use to lock or unlock groups of inputs. They only
                /// set Enabled and never clear or reload anything.
                /// </summary>
                public void EnablePATFilenameControls(bool enable)
                {   _patOpenFilenameButton.Enabled = enable;
                    _patFilenameTextBox.Enabled = enable;
                }
                public void EnablePATHeaderComboBoxes(bool enable)
                {   _patAreaLandHeaderComboBox.Enabled = enable;
                    _patAreaWaterHeaderComboBox.Enabled = enable;
                    _patUIdHeaderComboBox.Enabled = enable;
                    _patCatchnumHeaderComboBox.Enabled = enable;
                    _patSubSubCodeHeaderComboBox.Enabled = enable;
                    _patBasinHeaderComboBox.Enabled = enable;
                    _patOrder1HeaderComboBox.Enabled = enable;
                    _patOrder2HeaderComboBox.Enabled = enable;
                    _patOrder3HeaderComboBox.Enabled = enable;
                    _patStreamLengthHeaderComboBox.Enabled = enable;
                    _patIntactnessHeaderComboBox.Enabled = enable;
                    _patZoneHeaderComboBox.Enabled = enable;
                    _patIsolatedHeaderComboBox.Enabled = enable;
                }

                public void EnableNbrFilenameControls(bool enable)
                {   _nbrOpenFilenameButton.Enabled = enable;
                    _nbrFilenameTextBox.Enabled = enable;
                }
                public void EnableNbrHeaderComboBoxes(bool enable)
                {   _nbrCatchnumHeaderComboBox.Enabled = enable;
                    _nbrNeighbourHeaderComboBox.Enabled = enable;
                }

                /// <summary>
                /// Enables the Table link label, which opens the viewer, together with the table
                /// combo. Whether the combo is visible is decided separately by
                /// ShowPATTableCombobox.
                /// </summary>
                public void EnablePATTableControls(bool enable)
                {   _patTableLabel.Enabled = enable;
                    _patTableComboBox.Enabled = enable;
                }
                public void EnableNbrTableControls(bool enable)
                {   _nbrTableLabel.Enabled = enable;
                    _nbrTableComboBox.Enabled = enable;
                }

                /// <summary>
                /// If the text was not already empty, clearing it raises TextChanged. That hides
                /// the status marker, enables the filename inputs, disables header and table
                /// inputs, hides the table combo and raises ValueChanged.
                /// </summary>
                public void ClearPATTextBoxes()
                {   _patFilenameTextBox.Text = "";
                }
                /// <summary>
                /// Removes every header name and then resets each displayed text, so the header
                /// properties read as empty strings. Enabled state is left as it is.
                /// </summary>
                public void ClearPATComboBoxes()
                {   _patAreaLandHeaderComboBox.Items.Clear();
                    _patAreaWaterHeaderComboBox.Items.Clear();
                    _patUIdHeaderComboBox.Items.Clear();
                    _patCatchnumHeaderComboBox.Items.Clear();
                    _patSubSubCodeHeaderComboBox.Items.Clear();
                    _patStreamLengthHeaderComboBox.Items.Clear();
                    _patIntactnessHeaderComboBox.Items.Clear();
                    _patZoneHeaderComboBox.Items.Clear();
                    _patIsolatedHeaderComboBox.Items.Clear();
                    _patBasinHeaderComboBox.Items.Clear();
                    _patOrder1HeaderComboBox.Items.Clear();
                    _patOrder2HeaderComboBox.Items.Clear();
                    _patOrder3HeaderComboBox.Items.Clear();
                    _patAreaLandHeaderComboBox.ResetText();
                    _patAreaWaterHeaderComboBox.ResetText();
                    _patUIdHeaderComboBox.ResetText();
                    _patCatchnumHeaderComboBox.ResetText();
                    _patSubSubCodeHeaderComboBox.ResetText();
                    _patStreamLengthHeaderComboBox.ResetText();
                    _patIntactnessHeaderComboBox.ResetText();
                    _patZoneHeaderComboBox.ResetText();
                    _patIsolatedHeaderComboBox.ResetText();
                    _patBasinHeaderComboBox.ResetText();
                    _patOrder1HeaderComboBox.ResetText();
                    _patOrder2HeaderComboBox.ResetText();
                    _patOrder3HeaderComboBox.ResetText();
                }
                /// <summary>
                /// Empties the table list and its displayed text; enabled and visible state are
                /// left as they are.
                /// </summary>
                public void ClearPATTableComboBox()
                {
                    _patTableComboBox.Items.Clear();
                    _patTableComboBox.Items.Clear();
                    _patTableComboBox.ResetText();
                    _patTableComboBox.ResetText();
                }

                /// <summary>
                /// Same text-change chain as ClearPATTextBoxes, applied to the neighbour section.
                /// </summary>
                public void ClearNbrTextBoxes()
                {   _nbrFilenameTextBox.Text = "";
                }
                public void ClearNbrComboBoxes()
                {   _nbrCatchnumHeaderComboBox.Items.Clear();
                    _nbrNeighbourHeaderComboBox.Items.Clear();
                    _nbrCatchnumHeaderComboBox.ResetText();
                    _nbrNeighbourHeaderComboBox.ResetText();
                }
                public void ClearNbrTableComboBox()
                {
                    _nbrTableComboBox.Items.Clear();
                    _nbrTableComboBox.Items.Clear();
                    _nbrTableComboBox.ResetText();
                    _nbrTableComboBox.ResetText();
                }

            #endregion

            #region Events

                /// <summary>
                /// Opens the file dialog starting from the current path. A cancelled dialog returns
                /// null and leaves the text alone. A chosen file is written to the text box, whose
                /// TextChanged handler then loads it.
                /// </summary>
                private void PatOpenFilenameButton_Click(object sender, EventArgs e)
                {
                    string filename = GetFilename(_patFilenameTextBox.Text);

                    if(filename != null)
                    {
                        _patFilenameTextBox.Text = filename;
                    }
                }
                /// <summary>
                /// Fills the table list and all thirteen header combos from one file. Headers are
                /// read for the file as a whole; the selected table is not passed to GetHeaders. A
                /// null result from either TableInfo call leaves that part untouched. For a path
                /// that does not exist, it only re-enables the filename inputs and keeps the
                /// existing lists.
                /// </summary>
                public void InitPATTableComboBoxes(string filename)
                {
                    if(File.Exists(filename))
                    {
                        // Table box
                        List<string> tableNames = TableInfo.GetTables(filename);

                        // The table list is rebuilt only when TableInfo returned names. The first
                        // table becomes the selection, which does not raise
                        // SelectionChangeCommitted.
                        if(tableNames != null)
                        {
                            _patTableComboBox.Items.Clear();

                            foreach(string tableName in tableNames)
                            {
                                _patTableComboBox.Items.Add(tableName);
                            }

                            // Set first item default
                            _patTableComboBox.SelectedIndex = 0;
                        }

                        // Data
                        List<TableHeaderInfo> headers = TableInfo.GetHeaders(filename);

                        // Clearing here as well as in the TextChanged check means a direct call
                        // from the owner still starts from empty lists, so no header is listed
                        // twice.
                        if(headers != null)
                        {
                            // Clear comboboxes first
                            ClearPATComboBoxes();

                            // Add the header names
                            foreach(TableHeaderInfo headerInfo in headers)
                            {
                                // Every header combo gets the same full list of column names, so
                                // one column can be chosen for several roles.
                                _patAreaLandHeaderComboBox.Items.Add(headerInfo.Name);
                                _patAreaWaterHeaderComboBox.Items.Add(headerInfo.Name);
                                _patUIdHeaderComboBox.Items.Add(headerInfo.Name);
                                _patCatchnumHeaderComboBox.Items.Add(headerInfo.Name);
                                _patSubSubCodeHeaderComboBox.Items.Add(headerInfo.Name);
                                _patStreamLengthHeaderComboBox.Items.Add(headerInfo.Name);
                                _patIntactnessHeaderComboBox.Items.Add(headerInfo.Name);
                                _patZoneHeaderComboBox.Items.Add(headerInfo.Name);
                                _patIsolatedHeaderComboBox.Items.Add(headerInfo.Name);
                                _patBasinHeaderComboBox.Items.Add(headerInfo.Name);
                                _patOrder1HeaderComboBox.Items.Add(headerInfo.Name);
                                _patOrder2HeaderComboBox.Items.Add(headerInfo.Name);
                                _patOrder3HeaderComboBox.Items.Add(headerInfo.Name);
                            }

                            // Set defaults, if they exist
                            SetComboBoxDefault(_patAreaLandHeaderComboBox, "area_land");
                            // Each default is matched against the listed names ignoring case; a
                            // combo with no match keeps no selection and its property reads empty.
                            // Example: headers ID, AREA_LAND and Basin preselect AREA_LAND and
                            // Basin and leave the other eleven combos empty.
                            SetComboBoxDefault(_patAreaWaterHeaderComboBox, "area_water"); 
                            SetComboBoxDefault(_patUIdHeaderComboBox, "skeluid");
                            SetComboBoxDefault(_patCatchnumHeaderComboBox, "catchnum");
                            SetComboBoxDefault(_patSubSubCodeHeaderComboBox, "subsubcode");
                            SetComboBoxDefault(_patBasinHeaderComboBox, "basin");
                            SetComboBoxDefault(_patOrder1HeaderComboBox, "order1");
                            SetComboBoxDefault(_patOrder2HeaderComboBox, "order2");
                            SetComboBoxDefault(_patOrder3HeaderComboBox, "order3");
                            SetComboBoxDefault(_patStreamLengthHeaderComboBox, "length");
                            SetComboBoxDefault(_patIntactnessHeaderComboBox, "intactness");
                            SetComboBoxDefault(_patZoneHeaderComboBox, "zone");
                            SetComboBoxDefault(_patIsolatedHeaderComboBox, "isolated");
                        }
                    }
                    else
                    {
                        EnablePATFilenameControls(true);
                    }
                }
                /// <summary>
                /// The tooltip always shows the full path, which may be wider than the box. The
                /// state check runs before ValueChanged is raised, so listeners reading the header
                /// properties already see lists rebuilt for the new path.
                /// </summary>
                private void PatFilenameTextBox_TextChanged(object sender, EventArgs e)
                {   _toolTip.SetToolTip(_patFilenameTextBox, _patFilenameTextBox.Text);

                    CheckPatFilenameTextBoxTextChanged();

                    OnValueChanged();
                }
                /// <summary>
                /// Opens the table viewer as a modal dialog for the current path and table name.
                /// The using block disposes the form once ShowDialog returns.
                /// CheckPatFilenameTextBoxTextChanged enables the label only when the path names an
                /// existing file.
                /// </summary>
                private void PatTableLabel_Click(object sender, EventArgs e)
                {
                    using(TableViewerForm viewer = new TableViewerForm())
                    {
                        // CenterParent centres the modal viewer over the window that owns it.
                        viewer.StartPosition = FormStartPosition.CenterParent;
                        
                        viewer.Initialize(this, _patFilenameTextBox.Text, _patTableComboBox.Text);
                        
                        viewer.ShowDialog();
                    }
                }
                /// <summary>
                /// Runs only for user choices in the table list; the SelectedIndex = 0 assignments
                /// made in code do not reach here.
                /// </summary>
                protected void PatTableComboBox_SelectionChangeCommitted(object sender, EventArgs e)
                {
                    OnValueChanged();
                }
                private void PatHeaderComboBox_SelectionChangeCommitted(object sender, EventArgs e)
                {
                    OnValueChanged();
                }

                /// <summary>
                /// Sets the section's state from whether the text names an existing file. For an
                /// existing file, the marker is hidden, the lists are rebuilt and all three input
                /// groups are enabled. Otherwise, non-empty text shows the invalid marker, the
                /// filename inputs are enabled, and the header and table inputs are disabled.
                /// Header lists are not cleared in that branch, so old names stay listed but cannot
                /// be changed.
                /// </summary>
                private void CheckPatFilenameTextBoxTextChanged()
                {
                    // File.Exists is false for an empty string, a folder, or a path the process
                    // has no permission to see, so all of these take the else branch.
                    if(File.Exists(_patFilenameTextBox.Text))
                    {
                        // Don't show this, it's too much info...
                        _patFilenameStatusPictBox.Visible = false;

                        // Lock and load
                        ClearPATComboBoxes();
                        // Because the lists were cleared first, a file whose header read returns
                        // null ends with empty header lists rather than the previous file's names.
                        InitPATTableComboBoxes(_patFilenameTextBox.Text);

                        // The filename inputs are enabled here too, so a path assigned while they
                        // were still disabled from start-up unlocks them.
                        EnablePATFilenameControls(true);
                        EnablePATHeaderComboBoxes(true);
                        EnablePATTableControls(true);

                        // Called in both branches, so the table combo's visibility and the text
                        // box width always follow the current path.
                        ShowPATTableCombobox();
                    }
                    else
                    {
                        if(_patFilenameTextBox.Text != "")
                        {
                            // Non-empty text that is not an existing file gets the invalid
                            // picture.
                            _patFilenameStatusPictBox.Image = _invalidImage;
                            _patFilenameStatusPictBox.Visible = true;
                        }
                        else
                        {
                            // Empty text removes the picture as well as hiding the marker.
                            _patFilenameStatusPictBox.Image = null;
                            _patFilenameStatusPictBox.Visible = false;
                        }

                        EnablePATFilenameControls(true);
                        EnablePATHeaderComboBoxes(false);
                        EnablePATTableControls(false);

                        ShowPATTableCombobox();
                    }
                }
                /// <summary>
                /// Accepts drags that carry file paths and shows the no-drop cursor for anything
                /// else. All permits whichever drop effect the source offers.
                /// </summary>
                private void PATFilenameTextBox_DragEnter(object sender, DragEventArgs e)
                {
                    if(e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.All; 
                    else e.Effect = DragDropEffects.None;
                }
                private void PATFilenameTextBox_DragDrop(object sender, DragEventArgs e)
                {   
                    // FileDrop data is an array of full paths. Only the first is used, and
                    // assigning it starts the same load as typing it.
                    String[] userFiles = (string[]) e.Data.GetData(DataFormats.FileDrop, false);

                    _patFilenameTextBox.Text = userFiles[0];
                }
                /// <summary>
                /// Neighbour counterpart of the catchment browse button, writing the chosen path
                /// into the neighbour text box.
                /// </summary>
                private void NbrOpenFilenameButton_Click(object sender, EventArgs e)
                {
                    string filename = GetFilename(_nbrFilenameTextBox.Text);

                    if(filename != null)
                    {
                        _nbrFilenameTextBox.Text = filename;
                    }
                }
                /// <summary>
                /// Neighbour counterpart of InitPATTableComboBoxes. It fills the table list and the
                /// catchnum and neighbours combos, and only re-enables the filename inputs for a
                /// missing path.
                /// </summary>
                public void InitNbrTableComboBoxes(string filename)
                {
                    if(File.Exists(filename))
                    {
                        // Table box
                        List<string> tableNames = TableInfo.GetTables(filename);

                        if(tableNames != null)
                        {
                            ClearNbrTableComboBox();

                            _nbrTableComboBox.Items.Clear();

                            foreach(string tableName in tableNames)
                            {
                                _nbrTableComboBox.Items.Add(tableName);
                            }

                            // Set first item default
                            _nbrTableComboBox.SelectedIndex = 0;
                        }

                        // Data
                        List<TableHeaderInfo> nbrHeaders = TableInfo.GetHeaders(filename);

                        // ClearNbrComboBoxes runs before the refill, so a direct call does not
                        // list headers twice.
                        if(nbrHeaders != null)
                        {
                            ClearNbrComboBoxes();

                            foreach(TableHeaderInfo headerInfo in nbrHeaders)
                            {
                                _nbrCatchnumHeaderComboBox.Items.Add(headerInfo.Name);
                                _nbrNeighbourHeaderComboBox.Items.Add(headerInfo);
                            }

                            // Set defaults, if they exist
                            SetComboBoxDefault(_nbrCatchnumHeaderComboBox, "catchnum");
                            // Preselects the catchnum and neighbours columns when a header with
                            // that name exists, ignoring case.
                            SetComboBoxDefault(_nbrNeighbourHeaderComboBox, "neighbours");
                        }
                    }
                    else
                    {
                        EnableNbrFilenameControls(true);
                    }
                }
                /// <summary>
                /// Same order as the catchment handler: tooltip, state check, then ValueChanged.
                /// </summary>
                private void NbrFilenameTextBox_TextChanged(object sender, EventArgs e)
                {   _toolTip.SetToolTip(_nbrFilenameTextBox, _nbrFilenameTextBox.Text);

                    CheckNbrFilenameTextBoxTextChanged();

                    OnValueChanged();
                }
                /// <summary>
                /// Opens the modal table viewer for the neighbour path and table, as
                /// PatTableLabel_Click does for the catchment section.
                /// </summary>
                private void NbrTableLabel_Click(object sender, EventArgs e)
                {
                    using(TableViewerForm viewer = new TableViewerForm())
                    {
                        viewer.StartPosition = FormStartPosition.CenterParent;
                        
                        viewer.Initialize(this, _nbrFilenameTextBox.Text, _nbrTableComboBox.Text);
                        
                        viewer.ShowDialog();
                    }
                }
                /// <summary>
                /// Empty body, and nothing in this class subscribes it, so a neighbour table choice
                /// raises no event.
                /// </summary>
                protected void NbrTableComboBox_SelectionChangeCommitted(object sender, EventArgs e)
                {

                }
                /// <summary>
                /// Subscribed to the catchnum combo's SelectedIndexChanged in
                /// InitializeNeighbourPanel. The empty body means changes there have no effect
                /// beyond the combo itself.
                /// </summary>
                private void NbrHeaderComboBox_SelectionChangeCommitted(object sender, EventArgs e)
                {

                }
                /// <summary>
                /// Mirrors CheckPatFilenameTextBoxTextChanged for the neighbour section: same
                /// branches, same marker rules, same enabling.
                /// </summary>
                private void CheckNbrFilenameTextBoxTextChanged()
                {
                    if(File.Exists(_nbrFilenameTextBox.Text))
                    {
                        // Don't show this, it's too much info...
                        _nbrFilenameStatusPictBox.Visible = false;

                        // Lock and load
                        ClearNbrComboBoxes();
                        // Clearing first keeps stale neighbour headers from surviving a file whose
                        // header read returns null.
                        InitNbrTableComboBoxes(_nbrFilenameTextBox.Text);

                        EnableNbrFilenameControls(true);
                        EnableNbrHeaderComboBoxes(true);
                        EnableNbrTableControls(true);

                        ShowNbrTableCombobox();
                    }
                    else
                    {
                        if(_nbrFilenameTextBox.Text != "")
                        {
                            _nbrFilenameStatusPictBox.Image = _invalidImage;
                            _nbrFilenameStatusPictBox.Visible = true;
                        }
                        else
                        {
                            _nbrFilenameStatusPictBox.Image = null;
                            _nbrFilenameStatusPictBox.Visible = false;
                        }

                        EnableNbrFilenameControls(true);
                        EnableNbrHeaderComboBoxes(false);
                        EnableNbrTableControls(false);

                        ShowNbrTableCombobox();
                    }
                }
                /// <summary>
                /// Same drag filter as the catchment text box.
                /// </summary>
                private void NbrFilenameTextBox_DragEnter (object sender, DragEventArgs e)
                {
                    if(e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.All;
                    else e.Effect = DragDropEffects.None;
                }
                private void NbrFilenameTextBox_DragDrop(object sender, DragEventArgs e)
                {   
                    // Only the first dropped path is used; the TextChanged handler then loads it.
                    String[] userFiles = (string[]) e.Data.GetData(DataFormats.FileDrop, false);

                    _nbrFilenameTextBox.Text = userFiles[0];
                }
                /// <summary>
                /// Keeps each filename text box filling the space to its right. With the table
                /// combo visible, the box ends 5 pixels before the combo; otherwise it ends 35
                /// pixels before this panel's width. Example: panel width 500 and box Left 50 give
                /// 500 - 50 - 35 = 415; with the combo at Left 300 the width is 300 - 50 - 5 = 245.
                /// Any exception is caught and ignored.
                /// </summary>
                private void DataPanel_Resize(object sender, EventArgs e)
                {
                    try
                    {
                        if(_patTableComboBox.Visible)
                        {
                            _patFilenameTextBox.Width = (_patTableComboBox.Left - _patFilenameTextBox.Left - 5);
                        }
                        else
                        {
                            _patFilenameTextBox.Width = Width - _patFilenameTextBox.Left - 35;
                        }

                        if(_nbrTableComboBox.Visible)
                        {
                            _nbrFilenameTextBox.Width = (_nbrTableComboBox.Left - _nbrFilenameTextBox.Left - 5);
                        }
                        else
                        {
                            _nbrFilenameTextBox.Width = Width - _nbrFilenameTextBox.Left - 35;
                        }
                    }
                    catch{ }
                }

            #endregion

            #region Utilities

                /// <summary>
                /// Draws a 3D border around the panel, with its top edge lowered as a group box
                /// lowers its frame to meet its caption. The offset is half the height of this
                /// panel's own Text measured in its Font.
                /// </summary>
                protected override void OnPaint(PaintEventArgs e) // paint the group border
                {   Size s = TextRenderer.MeasureText(this.Text, this.Font);
                    Rectangle rect = new Rectangle(0, 0, this.Bounds.Width, this.Bounds.Height);

                    // Example: a measured height of 13 gives 13 / 2 = 6 in integer division. The
                    // border then starts at y = 6 and is 6 pixels shorter, so its bottom edge
                    // stays at the panel's bottom.
                    rect.Y += s.Height / 2;
                    rect.Height -= (s.Height / 2);

                    ControlPaint.DrawBorder3D(e.Graphics, rect);
                }
                
                /// <summary>
                /// Setter behind PATFilename. If the text already held this path, TextChanged does
                /// not fire, and only the table list below is rebuilt. A PATTable value assigned
                /// before the filename is replaced by the first table. A path that does not exist,
                /// null included, is only written to the text box.
                /// </summary>
                private void SetPATFilename(string filename)
                {
                    if(File.Exists(filename))
                    {
                        // The text is assigned first. Its TextChanged handler loads tables and
                        // headers before the table list below is rebuilt and its first table chosen.
                        _patFilenameTextBox.Text = filename;

                        // TableInfo is asked for the table names again, after the TextChanged
                        // handler has already read them once from the same file.
                        List<string> tableNames = TableInfo.GetTables(filename);

                        if(tableNames != null)
                        {
                            if(tableNames != null)
                            {
                                _patTableComboBox.Items.Clear();

                                foreach(string tableName in tableNames)
                                {
                                    _patTableComboBox.Items.Add(tableName);
                                }

                                // Set first item default, as the rebuild cleared the choice
                                _patTableComboBox.SelectedIndex = 0;
                            }
                        }
                    }
                    else
                    {
                        // Assigning a different missing path still raises TextChanged, which shows
                        // the invalid marker for non-empty text and disables the header and table
                        // inputs.
                        _patFilenameTextBox.Text = filename;
                    }
                }
                /// <summary>
                /// Neighbour counterpart of SetPATFilename. The text is set first, then the table
                /// list is rebuilt and its first entry selected.
                /// </summary>
                private void SetNbrFilename(string filename)
                {
                    if(File.Exists(filename))
                    {
                        _nbrFilenameTextBox.Text = filename;

                        List<string> tableNames = TableInfo.GetTables(filename);

                        if(tableNames != null)
                        {
                            if(tableNames != null)
                            {
                                _nbrTableComboBox.Items.Clear();

                                foreach(string tableName in tableNames)
                                {
                                    _nbrTableComboBox.Items.Add(tableName);
                                }

                                // Set first item default, as the rebuild cleared the choice
                                _nbrTableComboBox.SelectedIndex = 0;
                            }
                        }
                    }
                    else
                    {
                        _nbrFilenameTextBox.Text = filename;
                    }
                }

                /// <summary>
                /// Shows an open-file dialog and returns the chosen path, or null on cancel.
                /// FilterIndex is one-based, so FileFilters.Count selects the last filter by
                /// default. When the current path names an existing file, the dialog opens in that
                /// file's folder and FileFilters.GetIndex picks the filter for its extension.
                /// </summary>
                private string GetFilename(string currentFilename)
                {
                    using(FileDialog dlg = new OpenFileDialog())
                    {
                        dlg.Filter = FileFilters.FilterString;
                        dlg.FilterIndex = FileFilters.Count;

                        // An empty or missing path skips this block, so the dialog keeps its own
                        // start folder and the last filter.
                        if(File.Exists(currentFilename) && Directory.Exists(Path.GetDirectoryName(currentFilename)))
                        {
                            dlg.InitialDirectory = Path.GetDirectoryName(currentFilename);

                            string extension = Path.GetExtension(currentFilename);

                            dlg.FilterIndex = FileFilters.GetIndex(extension);
                        }

                        // ShowDialog blocks until the user closes the dialog. FileName is read
                        // before the using block disposes it.
                        return (dlg.ShowDialog() == DialogResult.OK) ? dlg.FileName : null;
                    }
                }

                /// <summary>
                /// Selects the first item whose text equals the value after lower-casing both with
                /// the current culture; later duplicates are never reached. Example: with items
                /// Basin and BASIN, the value basin selects index 0. No match leaves the selection
                /// unchanged.
                /// </summary>
                private void SetComboboxValue(ComboBox comboBox, string value)
                {
                    for(int i = 0; i < comboBox.Items.Count; i++)
                    {
                        if(comboBox.Items[i].ToString().ToLower() == value.ToLower())
                        {   
                            comboBox.SelectedIndex = i;
                            
                            break;
                        }
                    }
                }
                /// <summary>
                /// Unlike SetComboboxValue, the loop does not stop at a match, so among case
                /// variants of one name the last one wins. Example: items Zone and ZONE with the
                /// value zone end at index 1. No match leaves the combo without a selection.
                /// </summary>
                private void SetComboBoxDefault(ComboBox cb, string value)
                {
                    for (int i = 0; i < cb.Items.Count; i++ )
                    {
                        if(cb.Items[i].ToString().Equals(value, StringComparison.CurrentCultureIgnoreCase))
                        {
                            cb.SelectedIndex = i;
                        }
                    }
                }
                /// <summary>
                /// Shows the table combo only for an existing file that TableInfo reports as a
                /// tables file type; the &amp;&amp; stops IsTablesFileType from being asked about a
                /// missing path. Otherwise the text box takes the freed width, using the same
                /// formulas as DataPanel_Resize.
                /// </summary>
                private void ShowPATTableCombobox()
                {
                    if(File.Exists(_patFilenameTextBox.Text) && TableInfo.IsTablesFileType(_patFilenameTextBox.Text))
                    {
                        _patTableComboBox.Visible = true;
                        _patFilenameTextBox.Width = (_patTableComboBox.Left - _patFilenameTextBox.Left - 5);
                    }
                    else
                    {
                        _patTableComboBox.Visible = false;
                        _patFilenameTextBox.Width = Width - _patFilenameTextBox.Left - 35;
                    }
                }
                /// <summary>
                /// Neighbour counterpart of ShowPATTableCombobox, with the same widths.
                /// </summary>
                private void ShowNbrTableCombobox()
                {
                    if(File.Exists(_nbrFilenameTextBox.Text) && TableInfo.IsTablesFileType(_nbrFilenameTextBox.Text))
                    {
                        _nbrTableComboBox.Visible = true;
                        _nbrFilenameTextBox.Width = (_nbrTableComboBox.Left - _nbrFilenameTextBox.Left - 5);
                    }
                    else
                    {
                        _nbrTableComboBox.Visible = false;
                        _nbrFilenameTextBox.Width = Width - _nbrFilenameTextBox.Left - 35;
                    }
                }

            #endregion

            #region OnEvents

                /// <summary>
                /// Raises ValueChanged with this panel as sender. Handlers run synchronously,
                /// before the control event that triggered it returns.
                /// </summary>
                private void OnValueChanged()
                {   ValueChanged.Invoke(this, new EventArgs());
                }

            #endregion

        #endregion
    }
}
