/*
 * Implements one template's drawing canvas in the image template editor. A picture box inside a
 * scrolling panel shows the rendered template layers scaled by ZoomLevel, and the mouse handlers
 * turn presses, drags and releases into selecting, moving, resizing or creating layout objects.
 * Pointer positions arrive in zoomed screen pixels and are divided by ZoomLevel before they are
 * written to objects in template pixels. MouseDown records the press and hit-tests, MouseMove
 * tracks the pointer and marks a drag once it passes a small threshold, Paint previews the pending
 * change, and MouseUp commits it and asks the owning EslImageEditor to rewrite its XML. Selection,
 * clipboard, z-order and color changes all work on the shared SelectedObjects list and the
 * editor's Clipboard.
 */
using Mivanix.EslControl;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace EslServer
{
    public partial class EslImageEditorField : UserControl
    {
        /// <summary>
        /// Only read here, in MouseDown, to decide whether a click adds to or removes from the
        /// selection; it is set from outside through the public setter.
        /// </summary>
        public bool ControlPressed { get; set; } = false;
        /// <summary>
        /// The owning editor, which supplies the draw mode, clipboard, sample data, the list of all
        /// templates and the XML write-back used throughout this class.
        /// </summary>
        private EslImageEditor TemplateEditor;
        /// <summary>
        /// Current selection. The first element is the primary object that SelectedObject returns,
        /// and that FocusedDrawingObject tests first so its handles win over overlapping objects.
        /// </summary>
        public List<EslImgLayout.EslObject> SelectedObjects = new List<EslImgLayout.EslObject>(); 
        /// <summary>
        /// Single-object view of the selection: reading gives the first entry or null, and
        /// assigning replaces the whole list with just that object, or empties it on null.
        /// </summary>
        public EslImgLayout.EslObject SelectedObject
        {
            get { return SelectedObjects.Count > 0 ? SelectedObjects[0] : null; }
            set
            {
                SelectedObjects.Clear();
                if (value != null)
                    SelectedObjects.Add(value);
            }
        }
        /// <summary>
        /// Set once a press has moved at least 3 pixels on either axis, and cleared in MouseUp. It
        /// tells MouseUp whether a move, resize, rubber-band selection or new object should be
        /// committed at all.
        /// </summary>
        bool Resizing;
        /// <summary>
        /// Object under the pointer that gets the hover border in Paint; it is cleared whenever the
        /// pointer is over empty canvas or leaves the picture box.
        /// </summary>
        EslImgLayout.EslObject hoverObject = null;
        /// <summary>
        /// Handle under the pointer, refreshed on every unpressed mouse move and used only to
        /// choose the cursor shape.
        /// </summary>
        SelectedParts hoveredPart = SelectedParts.None;
        /// <summary>
        /// Handle grabbed at MouseDown. It drives both the live resize preview in Paint and the
        /// final geometry change in MouseUp.
        /// </summary>
        SelectedParts selectedPart = SelectedParts.None;
        /// <summary>
        /// Both positions are picture-box pixels, not template pixels; divide by ZoomLevel to get
        /// template coordinates.
        /// </summary>
        Point MousePressedPosition = new Point();
        Point MouseMovePosition = new Point();
        /// <summary>
        /// True between MouseDown and MouseUp. Paint, MouseMove and PasteSelection branch on it.
        /// </summary>
        bool MousePressed;
        /// <summary>
        /// Last crosshair cursor built by crossCursor, kept so it can be disposed together with its
        /// icon handle when the next one replaces it.
        /// </summary>
        private Cursor _crossCursor;
        /// <summary>
        /// Native icon handle behind _crossCursor, released with DestroyIcon before a new one is
        /// created.
        /// </summary>
        private IntPtr IconPtr = System.IntPtr.Zero;
        public EslTemplate Template { get; set; } = null;
        /// <summary>
        /// Screen pixels per template pixel. At 2.0 a 200-pixel-wide template is shown 400 pixels
        /// wide, and a click at x=90 means template x=45.
        /// </summary>
        public float ZoomLevel { get; set; } = 1.0f;

        /// <summary>
        /// Actions that ExecuteContextMenuAction can run. SelectAll has no entry in the context
        /// menu, so it is reachable only through a direct call.
        /// </summary>
        public enum ContextMenuAction
        {
            SendToBack, SendBackward, SendForward, SendToFront,
            Cut, Copy, Paste, Delete, SelectAll
        }
        /// <summary>
        /// Flags for which part of a selected object the pointer is on. Corners combine two flags,
        /// for example Top|Left, and Center means the interior, which moves the object rather than
        /// resizing it.
        /// </summary>
        [Flags]
        enum SelectedParts
        {
            None    = 0,
            Top     = 1,
            Bottom  = 2,
            Left    = 4,
            Right   = 8,
            Center = 16
        }

        /// <summary>
        /// Builds the canvas for one template. InitializeComponent has to run first because
        /// UpdateControls touches the duration and color controls it creates.
        /// </summary>
        public EslImageEditorField(EslImageEditor parent, EslTemplate template)
        {
            InitializeComponent();
            TemplateEditor = parent;
            // Subscribes to the editor's selection-changed event so edits made in the editor's
            // property fields are pushed back into this template.
            TemplateEditor.UpdateSelectedObjectsEvent += UpdateSelectedObject;
            Dock = DockStyle.Fill;
            Template = template;
            UpdateControls(true);
        }

        /// <summary>
        /// True when the template has a non-empty Variant whose first character maps to a variant
        /// with Bpp of at least 8; it gates the duration box and the background color button.
        /// </summary>
        public bool SlideShowSupport => ((Template != null) && !string.IsNullOrEmpty(Template.Variant) && EslVariantInfo.Info(Template.Variant[0]).Bpp >= 8);
        /// <summary>
        /// Layering is on either through the application setting or automatically whenever
        /// SlideShowSupport holds.
        /// </summary>
        public bool LayerSupport => (Template != null) && (Mivanix.EslControl.Properties.Settings.Default.Layering || SlideShowSupport);

        /// <summary>
        /// Shows or hides the slideshow controls for this template. Passing false hides both the
        /// duration box and the color button whatever the template supports.
        /// </summary>
        private void UpdateControls(bool enabled)
        {
            if (LayerSupport) { };
            // Looks for a template named "background", ignoring case, among all of the editor's
            // templates; a null template list or a null name simply yields no match.
            var backgroundTemplate = TemplateEditor.CurrentTemplates?.Find(obj => obj.Name?.Equals("background", StringComparison.InvariantCultureIgnoreCase) ?? false) ?? null;
            // The duration box appears only for non-background templates, and it is loaded from
            // Template.Duration, which also fires its ValueChanged handler.
            if(SlideShowSupport && enabled && (Template != backgroundTemplate))
            {
                labelDuration.Visible = true;
                numericUpDownDuration.Visible = true;
                numericUpDownDuration.Value = Template.Duration;
            }
            else
            {
                numericUpDownDuration.Visible = false;
                labelDuration.Visible = false;
            }
            // The color button is offered on the background template itself, or on any template
            // when no background template exists; other layers in a slideshow get no color button.
            if (SlideShowSupport && enabled) 
            {
                if ((backgroundTemplate == null) || (Template == backgroundTemplate))
                {
                    buttonColor.Visible = true;
                    // The parsed color is reinterpreted through uint into the signed ARGB int that
                    // Color.FromArgb expects.
                    buttonColor.BackColor = System.Drawing.Color.FromArgb((int)(uint)EslImgLayout.ParseColor(Template.BackGroundColor));
                }
                else
                {
                    buttonColor.Visible = false;
                }
            }
            else
            {
                buttonColor.Visible = false;
            }
        }

        public Panel panelEditorx => panelEditor;
        /// <summary>
        /// Shows and positions the canvas for the current template and zoom, or hides the slideshow
        /// controls when disabled or when there is no template.
        /// </summary>
        public void Update(bool enabled)
        {
            if (enabled && Template != null)
            {
                pictureBoxEditor.Visible = true;
                // Centers the canvas in the panel on each axis, or pins it to 0 where the zoomed
                // template is larger than the panel so AutoScroll can reach it. For example, a
                // panel 426 wide with a 200-wide template at zoom 1.5 gives x = (426 - 300) / 2 =
                // 63, while zoom 3 gives 600 > 426 and so x = 0.
                pictureBoxEditor.Location = new Point(panelEditor.Width < (int)(Template.Width * ZoomLevel) ? 0 : ((panelEditor.Width - (int)((Template.Width * ZoomLevel))) / 2),
                    panelEditor.Height < (int)(Template.Height * ZoomLevel) ? 0 : ((panelEditor.Height - (int)((Template.Height * ZoomLevel))) / 2));
                pictureBoxEditor.Size = new Size((int)(Template.Width * ZoomLevel), (int)(Template.Height * ZoomLevel));
                pictureBoxEditor.SizeMode = PictureBoxSizeMode.Zoom;
                pictureBoxEditor.Refresh();
                UpdateControls(true);
            }
            else 
                UpdateControls(false);
        }

        /// <summary>
        /// Tracks the pointer, either advancing a drag or hit-testing for hover, and then redraws
        /// so the hover border and drag previews follow the mouse.
        /// </summary>
        private void pictureBoxEditor_MouseMove(object sender, MouseEventArgs e)
        {
            MouseMovePosition = e.Location;
            if (MousePressed) picBoxEditor_MouseMoveWhenPressed();
            // Hit-testing only while the button is up keeps hoveredPart fixed during a drag; the
            // drag itself uses selectedPart captured at MouseDown.
            if (!MousePressed) picBoxEditor_MouseMoveWhenNotPressed(FocusedDrawingObject(MouseMovePosition, out hoveredPart));
            if (hoverObject != null)
            {
                string text = hoverObject.ToString();
                if (string.IsNullOrEmpty(text))
                    text = "Select Type";
                // Setting the tooltip only when its text changes avoids resetting it on every
                // mouse move.
                if (!EditorToolTip.GetToolTip(pictureBoxEditor).Equals(text))
                    EditorToolTip.SetToolTip(pictureBoxEditor, text);
            }
            else if (!string.IsNullOrEmpty(EditorToolTip.GetToolTip(pictureBoxEditor)))
                EditorToolTip.SetToolTip(pictureBoxEditor, "");
            pictureBoxEditor.Refresh();
        }

        /// <summary>
        /// Picks the cursor for the object under the pointer. In MOVE mode any object can be
        /// grabbed, while in drawing modes only already selected objects can; over anything else a
        /// crosshair is shown and the hover is dropped.
        /// </summary>
        private void picBoxEditor_MouseMoveWhenNotPressed(EslImgLayout.EslObject fObject)
        {
            if (fObject != null)
            { 
                // In drawing modes an unselected object under the pointer is ignored, so a press
                // there starts a new shape instead of grabbing it.
                if (TemplateEditor.DrawMode == DrawingMode.MOVE || ((TemplateEditor.DrawMode != DrawingMode.MOVE) && SelectedObjects.Contains(fObject))) 
                    picBoxEditor_SetCursorStyleOnSelectedObject(fObject); 
                else
                {
                     // The crosshair bitmap scales with zoom, 10 pixels per zoom unit, and its pen
                     // is never thinner than 1 pixel.
                     Cursor = crossCursor(new Pen(Color.Gray, ZoomLevel < 1 ? 1 : (int)ZoomLevel), Brushes.Gray, "", (int)(10 * ZoomLevel), (int)(10 * ZoomLevel));
                    hoverObject = null;
                }
            }
            else if (TemplateEditor.DrawMode == DrawingMode.MOVE) 
            {
                Cursor = Cursors.Default;
            }
            else 
            {
                Cursor = crossCursor(new Pen(Color.Gray, ZoomLevel < 1 ? 1 : (int)ZoomLevel), Brushes.Gray, "", (int)(10 * ZoomLevel), (int)(10 * ZoomLevel));
            }
            if (fObject == null)
                hoverObject = null;
        }

        /// <summary>
        /// Chooses a move or resize cursor and records the hovered object. With nothing selected,
        /// SizeAll is set only when entering the first object, since hoverObject is then still
        /// null.
        /// </summary>
        private void picBoxEditor_SetCursorStyleOnSelectedObject(EslImgLayout.EslObject fObject)
        {
            if (SelectedObject == null)
            {
                if (hoverObject == null)
                    Cursor = Cursors.SizeAll;
                hoverObject = fObject;
            }
            else
            {
                // Resize handles are offered only for a single selected object in a drawing mode;
                // multi-selections and MOVE mode always move the objects as a whole.
                if ((TemplateEditor.DrawMode != DrawingMode.MOVE) && (SelectedObjects.Contains(fObject)) && (SelectedObjects.Count == 1))
                {
                    // hoveredPart is compared for exact flag values, so corner combinations fall
                    // through to the diagonal cursors below.
                    if (hoveredPart == SelectedParts.Top || hoveredPart == SelectedParts.Bottom)
                    {
                        Cursor = Cursors.SizeNS;
                    }
                    else if (hoveredPart == SelectedParts.Left || hoveredPart == SelectedParts.Right)
                    {
                        Cursor = Cursors.SizeWE;
                    }
                    else if ((hoveredPart == (SelectedParts.Top | SelectedParts.Left)) || (hoveredPart == (SelectedParts.Bottom | SelectedParts.Right)))
                    {
                        Cursor = Cursors.SizeNWSE;
                    }
                    else if ((hoveredPart == (SelectedParts.Top | SelectedParts.Right)) || (hoveredPart == (SelectedParts.Bottom | SelectedParts.Left)))
                    {
                        Cursor = Cursors.SizeNESW;
                    }
                    else if (hoveredPart == SelectedParts.Center)
                    {
                        Cursor = Cursors.SizeAll;
                    }
                }
                else
                {
                    Cursor = Cursors.SizeAll;
                    hoverObject = fObject;
                }
            }
        }

        /// <summary>
        /// Handles a drag in progress: it decides once whether the press has become a drag, clamps
        /// the pointer to the canvas and writes the coordinates into the status box.
        /// </summary>
        private void picBoxEditor_MouseMoveWhenPressed()
        {
            if (!Resizing)
            {
                // A 3-pixel dead zone on each axis keeps a plain click from being treated as a
                // move or resize. Once Resizing is set, it stays set until MouseUp.
                if (MouseMovePosition.X - MousePressedPosition.X >= 3 || MousePressedPosition.X - MouseMovePosition.X >= 3)
                {
                    Resizing = true;
                }
                else if (MouseMovePosition.Y - MousePressedPosition.Y >= 3 || MousePressedPosition.Y - MouseMovePosition.Y >= 3)
                {
                    Resizing = true;
                }
            }

            // Clamps the stored pointer to the zoomed template area, so previews and commits never
            // reach beyond the canvas even when the mouse leaves it.
            if (MouseMovePosition.X < 0) {
                MouseMovePosition.X = 0;
            }
            else if (MouseMovePosition.X >= Template.Width * ZoomLevel) {
                MouseMovePosition.X = (int)(Template.Width * ZoomLevel);
            }
            if (MouseMovePosition.Y < 0) {
                MouseMovePosition.Y = 0;
            }
            else if (MouseMovePosition.Y > Template.Height * ZoomLevel) {
                MouseMovePosition.Y = (int)(Template.Height * ZoomLevel);
            }
            // Shows template coordinates, plus the drag delta once dragging. At zoom 2, a pointer
            // at (50,30) pressed at (10,10) shows "(25,15)" followed by a tab and "(20,10)".
            pictureEditorTextbox.Text = string.Format("({0},{1})", MouseMovePosition.X / ZoomLevel, MouseMovePosition.Y / ZoomLevel);
            if (Resizing) {
                pictureEditorTextbox.Text += string.Format("\t({0},{1})", (MouseMovePosition.X - MousePressedPosition.X) / ZoomLevel, (MouseMovePosition.Y - MousePressedPosition.Y) / ZoomLevel);
            }
        }

        /// <summary>
        /// Draws in layers: the rendered template, then the hover border (not while pressing), the
        /// clipboard borders outside preview mode, and finally either the selection borders or the
        /// outline of the shape being drawn. Later layers paint over earlier ones.
        /// </summary>
        private void pictureBoxEditor_Paint(object sender, PaintEventArgs e)
        {
            if (Template == null)
            { 
                return;
            }
            if (Template.Objects != null)
            { 
                picBoxEditor_PaintDrawTemplateObjects(e);
            }
            if (hoverObject != null && !MousePressed)
            { 
                picBoxEditor_PaintDrawBorderAroundHoveredObject(e);
            }
            if (TemplateEditor.Clipboard.Objects.Count > 0 && !TemplateEditor.PreviewMode)
            { 
               picBoxEditor_PaintDrawBorderAroundCopiedObjects(e);
            }
            // A selection always takes precedence; the line, ellipse and rectangle previews appear
            // only while pressing on empty canvas in the matching draw mode.
            if (SelectedObject != null)
            {
                picBoxEditor_PaintDrawBorderAroundSelectedObjects(e);
            }
            else if (MousePressed && TemplateEditor.DrawMode == DrawingMode.LINE && SelectedObject == null)
            {
                picBoxEditor_PaintDrawLineForNewObject(e);
            }
            else if (MousePressed && TemplateEditor.DrawMode == DrawingMode.ELLIPSE && SelectedObject == null)
            {
                picBoxEditor_PaintDrawEllipseForNewObject(e);
            }
            else if (MousePressed && TemplateEditor.DrawMode != DrawingMode.MOVE && SelectedObject == null)
            {
                picBoxEditor_PaintDrawDottedBorderForNewObject(e);
            }
        }

        /// <summary>
        /// Draws the dotted rubber band for a new object: orange for most modes, and purple in
        /// SECTION mode, where the band spans the full template width.
        /// </summary>
        private void picBoxEditor_PaintDrawDottedBorderForNewObject(PaintEventArgs e)
        {
            Pen pen = null;
            if (TemplateEditor.DrawMode != DrawingMode.SECTION || Template == null) 
                pen = new Pen(Brushes.Orange, ZoomLevel < 1 ? 1 : (int)ZoomLevel);
            else 
                pen = new Pen(Brushes.Purple, ZoomLevel < 1 ? 1 : (int)ZoomLevel);
            pen.DashStyle = DashStyle.Dot;
            // Normalizes the two drag corners into a top-left point and a positive size. A press
            // at (40,10) dragged to (20,30) gives pos (20,10) and size (20,20).
            Point pos = new Point((MouseMovePosition.X > MousePressedPosition.X ? MousePressedPosition.X : MouseMovePosition.X), (MouseMovePosition.Y > MousePressedPosition.Y ? MousePressedPosition.Y : MouseMovePosition.Y));
            Size size = new Size(MouseMovePosition.X > MousePressedPosition.X ? MouseMovePosition.X - pos.X : MousePressedPosition.X - pos.X, MouseMovePosition.Y > MousePressedPosition.Y ? MouseMovePosition.Y - pos.Y : MousePressedPosition.Y - pos.Y);
            // One pixel is taken off the width and height so the rectangle's right and bottom
            // edges fall on the last pixel the drag covered.
            if (TemplateEditor.DrawMode != DrawingMode.SECTION || Template == null)
                e.Graphics.DrawRectangle(pen, pos.X, pos.Y, size.Width - 1, size.Height - 1);
            else
                e.Graphics.DrawRectangle(pen, 0, pos.Y, (int)((Template.Width-1) * ZoomLevel), size.Height - 1);
        }

        /// <summary>
        /// Previews a new line straight from the press point to the current pointer.
        /// </summary>
        private void picBoxEditor_PaintDrawLineForNewObject(PaintEventArgs e)
        {
            Pen pen = new Pen(Brushes.Orange, ZoomLevel < 1 ? 1 : (int)ZoomLevel);
            e.Graphics.DrawLine(pen, new Point(MousePressedPosition.X, MousePressedPosition.Y), new Point(MouseMovePosition.X, MouseMovePosition.Y));
        }

        /// <summary>
        /// Previews a new ellipse inside the same normalized drag rectangle as the dotted preview.
        /// </summary>
        private void picBoxEditor_PaintDrawEllipseForNewObject(PaintEventArgs e)
        {
            Pen pen = new Pen(Brushes.Orange, ZoomLevel < 1 ? 1 : (int)ZoomLevel);
            Point pos = new Point((MouseMovePosition.X > MousePressedPosition.X ? MousePressedPosition.X : MouseMovePosition.X), (MouseMovePosition.Y > MousePressedPosition.Y ? MousePressedPosition.Y : MouseMovePosition.Y));
            Size size = new Size(MouseMovePosition.X > MousePressedPosition.X ? MouseMovePosition.X - pos.X : MousePressedPosition.X - pos.X, MouseMovePosition.Y > MousePressedPosition.Y ? MouseMovePosition.Y - pos.Y : MousePressedPosition.Y - pos.Y);
            e.Graphics.DrawEllipse(pen, new RectangleF(pos, size));
        }

        /// <summary>
        /// Outlines every object held in the editor's clipboard, scaled to screen pixels.
        /// </summary>
        private void picBoxEditor_PaintDrawBorderAroundCopiedObjects(PaintEventArgs e)
        {
            foreach (EslImgLayout.EslObject CurrentObject in TemplateEditor.Clipboard.Objects)
            {
                SKRect rect = CurrentObject.Border;
                Point pos = new Point((int)(rect.Left * ZoomLevel), (int)(rect.Top * ZoomLevel));
                Point pos2 = new Point((int)(rect.Right * ZoomLevel), (int)(rect.Bottom * ZoomLevel));
                Size size = new Size(pos2.X - pos.X, pos2.Y - pos.Y);
                // Thistle marks clipboard objects taken from this template, and LavenderBlush
                // marks those taken from another template.
                Pen pen = new Pen(TemplateEditor.Clipboard.Source == Template ? Brushes.Thistle : Brushes.LavenderBlush, ZoomLevel < 1 ? 1 : (int)ZoomLevel);
                e.Graphics.DrawRectangle(pen, pos.X, pos.Y, size.Width, size.Height);
            }
        }

        /// <summary>
        /// Draws the selection borders, moved or resized live while dragging, so the user sees the
        /// result before MouseUp commits it.
        /// </summary>
        private void picBoxEditor_PaintDrawBorderAroundSelectedObjects(PaintEventArgs e)
        {
            // True when the selection holds exactly the clipboard's objects, so a selection that
            // was just copied or cut is drawn in clipboard colors.
            bool sameasclipboard = (SelectedObjects.Count == TemplateEditor.Clipboard.Objects.Count && SelectedObjects.All(value => TemplateEditor.Clipboard.Objects.Contains(value)));
            foreach (EslImgLayout.EslObject CurrentObject in SelectedObjects)
            {
                SKRect rect = CurrentObject.Border;
                Point pos = new Point((int)(rect.Left * ZoomLevel), (int)(rect.Top * ZoomLevel));
                Point pos2 = new Point((int)(rect.Right * ZoomLevel), (int)(rect.Bottom * ZoomLevel));
                // Mirrors the commit logic in picBoxEditor_MouseUpOnSelectedObject: an edge drag
                // on a single object in a drawing mode resizes it, and any other drag translates
                // every selected object.
                if (MousePressed && selectedPart != SelectedParts.None)
                {
                    if (selectedPart != SelectedParts.Center && TemplateEditor.DrawMode != DrawingMode.MOVE && SelectedObjects.Count == 1)
                    {
                        // Each dragged edge is kept at least 1 pixel from the opposite edge. With
                        // pos2.X = 100, dragging the left edge to 120 leaves pos.X at 99.
                        if ((selectedPart & SelectedParts.Left) != 0) pos.X = MouseMovePosition.X < pos2.X - 1 ? MouseMovePosition.X : pos2.X - 1;
                        if ((selectedPart & SelectedParts.Right) != 0) pos2.X = MouseMovePosition.X > pos.X + 1 ? MouseMovePosition.X : pos.X + 1;
                        if ((selectedPart & SelectedParts.Top) != 0) pos.Y = MouseMovePosition.Y < pos2.Y - 1 ? MouseMovePosition.Y : pos2.Y - 1;
                        if ((selectedPart & SelectedParts.Bottom) != 0) pos2.Y = MouseMovePosition.Y > pos.Y + 1 ? MouseMovePosition.Y : pos.Y + 1;
                    }
                    else
                    {
                        // Translation uses the raw pointer delta in screen pixels, so the preview
                        // lines up with the pointer at any zoom.
                        pos.X += MouseMovePosition.X - MousePressedPosition.X;
                        pos2.X += MouseMovePosition.X - MousePressedPosition.X;
                        pos.Y += MouseMovePosition.Y - MousePressedPosition.Y;
                        pos2.Y += MouseMovePosition.Y - MousePressedPosition.Y;
                    }
                }
                Size size = new Size(pos2.X - pos.X, pos2.Y - pos.Y);
                Pen pen = null;
                // Section objects are always drawn as full-width purple bands whatever their
                // stored X and width, matching how sections are committed.
                if (CurrentObject.Section != null && Template != null)
                {
                    pos.X = 0;
                    size.Width = (int)((Template.Width-1) * ZoomLevel);
                    pen = new Pen(Brushes.Purple, ZoomLevel < 1 ? 1 : (int)ZoomLevel);
                }
                else if (sameasclipboard)
                {
                    // Plum shows a pending cut and Orchid a copy; every other selection is
                    // outlined in orange.
                    if (TemplateEditor.Clipboard.IsCutAction)
                        pen = new Pen(Brushes.Plum, ZoomLevel < 1 ? 1 : (int)ZoomLevel);
                    else
                        pen = new Pen(Brushes.Orchid, ZoomLevel < 1 ? 1 : (int)ZoomLevel);
                }
                else
                    pen = new Pen(Brushes.Orange, ZoomLevel < 1 ? 1 : (int)ZoomLevel);
                e.Graphics.DrawRectangle(pen, pos.X, pos.Y, size.Width, size.Height);
            }
        }

        /// <summary>
        /// Draws the green-yellow hover border, or a full-width purple band when the hovered object
        /// is a section.
        /// </summary>
        private void picBoxEditor_PaintDrawBorderAroundHoveredObject(PaintEventArgs e)
        {
            SKRect rect = hoverObject.Border;
            Point pos = new Point((int)(rect.Left * ZoomLevel), (int)(rect.Top * ZoomLevel));
            // Size comes from the scaled width and height, rather than from the scaled right and
            // bottom edges as for selections.
            Size size = new Size((int)(rect.Width * ZoomLevel), (int)(rect.Height * ZoomLevel));
            Pen pen = null;
            if (hoverObject.Section != null && Template != null)
            {
                pos.X = 0;
                size.Width = (int)((Template.Width-1) * ZoomLevel);
                pen = new Pen(Brushes.Purple, ZoomLevel < 1 ? 1 : (int)ZoomLevel);
            }
            else
            {
                pen = new Pen(Brushes.GreenYellow, ZoomLevel < 1 ? 1 : (int)ZoomLevel);
            }
            e.Graphics.DrawRectangle(pen, pos.X, pos.Y, size.Width, size.Height);
        }

        /// <summary>
        /// Renders the template layers into one SKBitmap through EslImgLayout.CreateBitmap, which
        /// builds up the image through its ref argument, and then draws it scaled onto the canvas.
        /// Any error is logged and the canvas is left without the template image.
        /// </summary>
        private void picBoxEditor_PaintDrawTemplateObjects(PaintEventArgs e)
        {
            try
            {
                EslImgLayout imgGenerator = new EslImgLayout();
                EslLink data = new EslLink(Template.Variant) { UniqueId = TemplateEditor.SampleID };
                List<EslTemplate> allTemplates = TemplateEditor.CurrentTemplates;
                SKBitmap templateBitmap = null;
                // In hide-layer mode only the background template and this template are composed;
                // otherwise every template in the editor's list is stacked in list order.
                if (TemplateEditor.HideLayerMode)
                {
                    var backgroundTemplate = allTemplates.Find(template => template?.Name?.Equals("background", StringComparison.OrdinalIgnoreCase) ?? false);
                    if(backgroundTemplate != null)
                    { 
                        bool active = TemplateEditor.PreviewMode || backgroundTemplate.Equals(TemplateEditor.ActiveEditorField.Template);
                        // Layers that are not active get 0 for this argument; the active one gets
                        // 2 when zoomed out below 1 and 1 otherwise. The same choice is made in
                        // the full-stack branch below.
                        int zoom = !active ? 0 :(ZoomLevel < 1 ? 2 : 1);
                        imgGenerator.CreateBitmap(ref templateBitmap, backgroundTemplate, TemplateEditor.SampleData, true, zoom, data, active || TemplateEditor.PreviewMode);
                    }
                    // When this template is itself the background, or there is no background, only
                    // one layer is drawn here, so the background is never rendered twice.
                    if(backgroundTemplate != Template)
                    { 
                        bool active = Template.Equals(TemplateEditor.ActiveEditorField.Template);
                        int zoom = !active ? 0 : (ZoomLevel < 1 ? 2 : 1);
                        imgGenerator.CreateBitmap(ref templateBitmap, Template, TemplateEditor.SampleData, true, zoom, data, active);
                    }
                }
                else if (allTemplates != null)
                {
                    // In preview mode every layer is rendered with 0 and the default last
                    // argument; outside it only the active editor's template gets the
                    // zoom-dependent value.
                    foreach (EslTemplate template in allTemplates)
                    {
                        if (TemplateEditor.PreviewMode)
                            imgGenerator.CreateBitmap(ref templateBitmap, template, TemplateEditor.SampleData, true, 0, data);
                        else if (template.Equals(TemplateEditor.ActiveEditorField.Template))
                            imgGenerator.CreateBitmap(ref templateBitmap, template, TemplateEditor.SampleData, true, (ZoomLevel < 1 ? 2 : 1), data);
                        else
                            imgGenerator.CreateBitmap(ref templateBitmap, template, TemplateEditor.SampleData, true, 0, data, false);
                    }
                }
                // SKBitmap cannot be drawn by GDI+ directly, so it is encoded to PNG in memory and
                // decoded again as a System.Drawing.Bitmap.
                if (templateBitmap != null)
                {
                    // Nearest-neighbour scaling keeps each template pixel a sharp block when
                    // zoomed in, which matters because the editor works at pixel level.
                    e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                    using (var skimg = templateBitmap.Encode(SKEncodedImageFormat.Png, 100))
                    using (var stream = new MemoryStream())
                    {
                        skimg.SaveTo(stream);
                        stream.Position = 0;
                        Bitmap picBitmap = (Bitmap)Image.FromStream(stream);
                        e.Graphics.DrawImage(picBitmap, 0, 0, (int)(Template.Width * ZoomLevel), (int)(Template.Height * ZoomLevel));
                        picBitmap.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                Mivanix.EslControl.EslController.LogException(exc.Message);
            }
        }

        /// <summary>
        /// These flags record whether the pointer is over the panel or the picture box, not
        /// keyboard focus; they feed HasFocus and the paste position.
        /// </summary>
        bool _PanelHasFocus = true;
        bool _PictureBoxHasFocus = true;

        /// <summary>
        /// Shows the crosshair when entering the canvas in any drawing mode, and the normal arrow
        /// in MOVE mode.
        /// </summary>
        private void pictureBoxEditor_MouseEnter(object sender, EventArgs e)
        {
            _PictureBoxHasFocus = true;
            if (TemplateEditor.DrawMode != DrawingMode.MOVE)
                Cursor = crossCursor(new Pen(Color.Gray, ZoomLevel < 1 ? 1 : (int)ZoomLevel), Brushes.Gray, "", (int)(10 * ZoomLevel), (int)(10 * ZoomLevel));
            else
                Cursor = Cursors.Default;
        }

        /// <summary>
        /// Clears the hover state and redraws so the hover border does not stay behind after the
        /// pointer leaves.
        /// </summary>
        private void pictureBoxEditor_MouseLeave(object sender, EventArgs e)
        {
            _PictureBoxHasFocus = false;
            Cursor = Cursors.Default;
            hoverObject = null;
            pictureBoxEditor.Refresh();
        }

        /// <summary>
        /// Starts a press: it records the position, hit-tests for an object and handle, updates the
        /// selection by mode and Ctrl state, and drops empty objects that were left behind by the
        /// previous selection.
        /// </summary>
        private void pictureBoxEditor_MouseDown(object sender, MouseEventArgs e)
        {
            MousePressed = true;
            MousePressedPosition = e.Location;
            // At integer zooms of 1 or more the press point snaps down to a template pixel
            // boundary. At zoom 3, x=17 becomes 15, which is template pixel 5. For zooms below 2,
            // (int)ZoomLevel is 1 and nothing changes.
            MousePressedPosition.X -= ZoomLevel < 1 ? 0 : (MousePressedPosition.X % (int)ZoomLevel);
            MousePressedPosition.Y -= ZoomLevel < 1 ? 0 : (MousePressedPosition.Y % (int)ZoomLevel);
            // Snapshot of the selection before this click, used to tell whether the clicked object
            // was already selected and which old objects may need cleanup.
            EslImgLayout.EslObject[] list = new EslImgLayout.EslObject[SelectedObjects != null ? SelectedObjects.Count : 0];
            SelectedObjects?.CopyTo(list);
            // The unsnapped location is used for hit-testing, and selectedPart is captured here
            // for the rest of the drag.
            EslImgLayout.EslObject CurrentObject = FocusedDrawingObject(e.Location, out selectedPart);
            if (CurrentObject != null)
            {
                // In a drawing mode, pressing an unselected object clears the selection so the
                // drag draws a new shape. Pressing an object of the wrong kind, a section outside
                // SECTION mode or an ordinary object inside it, also clears the selection.
                if (TemplateEditor.DrawMode != DrawingMode.MOVE && !SelectedObjects.Contains(CurrentObject))
                    SelectedObject = null;
                else if (TemplateEditor.DrawMode == DrawingMode.SECTION && CurrentObject.Section != null)
                {
                    if (!list.Contains(CurrentObject))
                        SelectedObject = CurrentObject;
                }
                else if (TemplateEditor.DrawMode != DrawingMode.SECTION && CurrentObject.Section == null)
                {
                    // A plain click on an unselected object replaces the selection and Ctrl-click
                    // adds to it. A plain click on a selected object keeps the whole selection, so
                    // the drag moves all of it.
                    if (!list.Contains(CurrentObject))
                    { 
                        if (ControlPressed)
                            SelectedObjects.Add(CurrentObject);
                        else
                            SelectedObject = CurrentObject;
                    }
                    else
                    {
                        // Ctrl-click on an already selected object removes it from the selection.
                        if (ControlPressed)
                           SelectedObjects.Remove(CurrentObject);
                    }
                }
                else
                {
                    SelectedObject = null;
                }
            }
            else
            {
                SelectedObject = null;
                hoverObject = null;
            }
            // Objects that were selected before this click, are not the new primary selection and
            // whose content is empty get removed from the template.
            foreach(EslImgLayout.EslObject item in list)
            {
                if (SelectedObject != item && ObjectIsEmpty(item))
                    Template.Objects.Remove(item);
            }
            // Paste availability is refreshed on each press, which is also when the context menu
            // could be opened.
            UpdateContextMenu();
            TemplateEditor.UpdateObjectFields();

        }

        /// <summary>
        /// Enables Paste only while the editor's clipboard holds objects; a missing editor counts
        /// as an empty clipboard.
        /// </summary>
        private void UpdateContextMenu()
        {
            toolStripMenuItemPaste.Enabled = ((TemplateEditor?.Clipboard.Objects.Count ?? 0) > 0);
        }

        /// <summary>
        /// Ends a press and commits the pending change: it moves or resizes a selection,
        /// rubber-band selects in MOVE mode, or creates a new object in a drawing mode. Without a
        /// drag past the threshold nothing changes on empty canvas.
        /// </summary>
        private void pictureBoxEditor_MouseUp(object sender, MouseEventArgs e)
        {
            MousePressed = false;
            // SelectedObject was set by MouseDown, so a press on an object commits a move or
            // resize and a press on empty canvas commits a rubber band.
            if (SelectedObject != null)
            {
                picBoxEditor_MouseUpOnSelectedObject();
            }
            else if (SelectedObject == null && Resizing)
            {
                if (TemplateEditor.DrawMode == DrawingMode.MOVE)
                    picBoxEditor_MouseUpOnSelection();
                else if (TemplateEditor.DrawMode != DrawingMode.MOVE)
                    picBoxEditor_MouseUpOnResize();
            }
            TemplateEditor.UpdateObjectFields();
            // Resizing is cleared only after the commit helpers have read it, so the next press
            // starts below the threshold again.
            Resizing = false;
            pictureBoxEditor.Refresh();
        }

        /// <summary>
        /// Applies a finished drag to the selected objects in template pixels and writes the
        /// template back to XML. A click without a drag changes nothing.
        /// </summary>
        private void picBoxEditor_MouseUpOnSelectedObject()
        {
            try
            {
                if (Resizing)
                {
                    foreach (EslImgLayout.EslObject current in SelectedObjects)
                    {
                        Point pt1 = new Point(current.X, current.Y);
                        Point pt2 = new Point(current.X + current.Width, current.Y + current.Height);
                        // Uses the same condition as the Paint preview: an edge drag on a single
                        // object in a drawing mode resizes, and everything else translates.
                        if (selectedPart != SelectedParts.Center && TemplateEditor.DrawMode != DrawingMode.MOVE && SelectedObjects.Count == 1)
                        {
                            Point temp = new Point();
                            // Each edge is converted to template pixels and kept at least 1 pixel
                            // from the opposite edge. For an object at Y=10 with height 20, a drag
                            // of the top edge to screen Y=80 at zoom 2 gives 40, which is capped
                            // at 29, leaving Y=29 and height 1.
                            if ((selectedPart & SelectedParts.Top) != 0) temp.Y = MouseMovePosition.Y / ZoomLevel < pt2.Y - 1 ? (int)(MouseMovePosition.Y / ZoomLevel) : pt2.Y - 1;
                            if ((selectedPart & SelectedParts.Bottom) != 0) temp.Y = MouseMovePosition.Y / ZoomLevel > pt1.Y + 1 ? (int)(MouseMovePosition.Y / ZoomLevel) : pt1.Y + 1;
                            if ((selectedPart & SelectedParts.Left) != 0) temp.X = MouseMovePosition.X / ZoomLevel < pt2.X - 1 ? (int)(MouseMovePosition.X / ZoomLevel) : pt2.X - 1;
                            if ((selectedPart & SelectedParts.Right) != 0) temp.X = MouseMovePosition.X / ZoomLevel > pt1.X + 1 ? (int)(MouseMovePosition.X / ZoomLevel) : pt1.X + 1;
                            // The new edge is then clamped to the template area, so a resize
                            // cannot push an object outside the canvas.
                            if (temp.X < 0)
                                temp.X = 0;
                            else if (temp.X > Template.Width)
                                temp.X = (int)Template.Width;

                            if (temp.Y < 0)
                                temp.Y = 0;
                            else if (temp.Y > Template.Height)
                                temp.Y = (int)Template.Height;

                            // Sections ignore horizontal resizing and are reset to X=0 and the
                            // full template width.
                            if (current.Section == null || Template == null)
                            {
                                if ((selectedPart & SelectedParts.Left) != 0)
                                {
                                    current.Width += (short)(current.X - temp.X);
                                    current.X = (short)temp.X;
                                }
                                else if ((selectedPart & SelectedParts.Right) != 0)
                                    current.Width = (short)(temp.X - current.X);
                            }
                            else
                            {
                                current.X = (short)0;
                                current.Width = (short)Template.Width;
                            }
                            // Moving the top edge changes Y and height together so the bottom edge
                            // stays in place; the left-edge case above works the same way for X.
                            if ((selectedPart & SelectedParts.Top) != 0)
                            {
                                current.Height += (short)(current.Y - temp.Y);
                                current.Y = (short)temp.Y;
                            }
                            else if ((selectedPart & SelectedParts.Bottom) != 0) 
                                current.Height = (short)(temp.Y - current.Y);
                        }
                        else
                        {
                            // The pointer delta is divided by zoom and added to each object. The
                            // pointer was clamped to the canvas during the drag, which limits how
                            // far one move can go.
                            current.X += (short)((MouseMovePosition.X - MousePressedPosition.X) / ZoomLevel);
                            current.Y += (short)((MouseMovePosition.Y - MousePressedPosition.Y) / ZoomLevel);
                        }
                    }
                    // Only a real drag reaches this write-back, so plain clicks do not rewrite the
                    // XML.
                    TemplateEditor.UpdateXmlTemplate();
                }
            }
            catch (Exception exc)
            {
                Mivanix.EslControl.EslController.LogException("EslImageEditorField, OnMouseUp when object selected: " + exc.Message);
            }
        }

        /// <summary>
        /// Creates a new object from the rubber band drawn in a drawing mode, sized in template
        /// pixels, adds it to the template and opens the file browser for images.
        /// </summary>
        private void picBoxEditor_MouseUpOnResize()
        {
            try
            {
                // The same corner normalization as the dotted preview, so the new object matches
                // what was drawn.
                Point position = new Point(MouseMovePosition.X > MousePressedPosition.X ? MousePressedPosition.X : MouseMovePosition.X,
                MouseMovePosition.Y > MousePressedPosition.Y ? MousePressedPosition.Y : MouseMovePosition.Y);
                Point size = new Point(MouseMovePosition.X > MousePressedPosition.X ? MouseMovePosition.X - position.X : MousePressedPosition.X - position.X,
                    MouseMovePosition.Y > MousePressedPosition.Y ? MouseMovePosition.Y - position.Y : MousePressedPosition.Y - position.Y);

                // A zero extent on one axis, such as a perfectly horizontal line, is raised to 1
                // pixel.
                if (size.X == 0) size.X = 1;
                if (size.Y == 0) size.Y = 1;

                // Drags whose width plus height is under 10 template pixels are discarded. At zoom
                // 2, an 8×10 screen drag gives 4 + 5 = 9, and no object is created.
                if (size.X / ZoomLevel + size.Y / ZoomLevel >= 10)
                {
                    SelectedObject = TemplateEditor.CreateSelectedObject();
                    SelectedObject.Y = (short)(position.Y / ZoomLevel);
                    SelectedObject.Height = (short)(size.Y / ZoomLevel);
                    // Lines dragged toward the upper right or the lower left get Rotation 90;
                    // every other direction gets 0.
                    if (TemplateEditor.DrawMode == DrawingMode.LINE)
                    {
                        if (MouseMovePosition.X > MousePressedPosition.X && MouseMovePosition.Y < MousePressedPosition.Y)
                            SelectedObject.Rotation = 90;
                        else if (MouseMovePosition.X < MousePressedPosition.X && MouseMovePosition.Y > MousePressedPosition.Y)
                            SelectedObject.Rotation = 90;
                        else
                            SelectedObject.Rotation = 0;
                    }
                    // Section objects span the full template width whatever was dragged, as in the
                    // resize commit.
                    if (SelectedObject.Section == null || Template == null)
                    {
                        SelectedObject.X = (short)(position.X / ZoomLevel);
                        SelectedObject.Width = (short)(size.X / ZoomLevel);
                    }
                    else
                    {
                        SelectedObject.X = (short)0;
                        SelectedObject.Width = (short)Template.Width;
                        // The new section is not in Template.Objects yet, so with two existing
                        // sections its content becomes "3".
                        int count = Template.Objects.FindAll(p => p.Section != null).Count + 1;
                        SelectedObject.Section.Content = $"{count}";
                    }
                    TemplateEditor.UpdateObjectFields();
                    // This call adds the new object to the template and writes the XML;
                    // UpdateObjectFields runs first so the editor's fields show the new object.
                    UpdateSelectedObject();
                    if (TemplateEditor.DrawMode == DrawingMode.IMAGE)
                    {
                        TemplateEditor.OpenImageFileBrowser(false);
                    }
                }
            }
            catch (Exception exc)
            {
                Mivanix.EslControl.EslController.LogException("EslImageEditorField, OnMouseUp when resizing: " + exc.Message);
            }
        }

        /// <summary>
        /// Rubber-band selection in MOVE mode: it replaces the selection with every object that
        /// lies wholly inside the dragged rectangle.
        /// </summary>
        private void picBoxEditor_MouseUpOnSelection()
        {
            try
            {
                Point position = new Point(MouseMovePosition.X > MousePressedPosition.X ? MousePressedPosition.X : MouseMovePosition.X,
                MouseMovePosition.Y > MousePressedPosition.Y ? MousePressedPosition.Y : MouseMovePosition.Y);
                Size size = new Size(MouseMovePosition.X > MousePressedPosition.X ? MouseMovePosition.X - position.X : MousePressedPosition.X - position.X,
                    MouseMovePosition.Y > MousePressedPosition.Y ? MouseMovePosition.Y - position.Y : MousePressedPosition.Y - position.Y);

                if (size.Width == 0) size.Width = 1;
                if (size.Height == 0) size.Height = 1;
                // The same 10-pixel minimum as for new objects, so a plain click does not empty
                // the selection.
                if (size.Width / ZoomLevel + size.Height / ZoomLevel >= 10)
                {
                    SelectedObjects.Clear();
                    foreach (EslImgLayout.EslObject obj in Template.Objects)
                    {
                        // Each object's box is first clipped to the template area, so objects that
                        // hang over an edge can still be caught by a band drawn inside the canvas.
                        Point pos = new Point(obj.X < 0 ? 0 : obj.X, obj.Y < 0 ? 0 : obj.Y);
                        Size size2 = new Size(obj.X < 0 ? (obj.Width + obj.X) : obj.Width, obj.Y < 0 ? (obj.Height + obj.Y) : obj.Height);
                        if (pos.X + size2.Width > Template.Width)
                            size2.Width = (int)Template.Width - pos.X;
                        if (pos.Y + size2.Height > Template.Height)
                            size2.Height = (int)Template.Height - pos.Y;
                        // Compares in template pixels. At zoom 2, a band from (20,20) to (120,80)
                        // selects an object at (15,15) sized 40×20, because its clipped box ends
                        // at (55,35), within (60,40).
                        if (pos.X >= position.X / ZoomLevel && pos.Y >= position.Y / ZoomLevel &&
                            (pos.X + size2.Width) <= (short)((position.X + size.Width) / ZoomLevel) && (pos.Y + size2.Height) <= (short)((position.Y + size.Height) / ZoomLevel))
                            SelectedObjects.Add(obj);
                    }
                    TemplateEditor.UpdateObjectFields();
                    UpdateSelectedObject();
                    if (TemplateEditor.DrawMode == DrawingMode.IMAGE)
                    {
                        TemplateEditor.OpenImageFileBrowser(false);
                    }
                }
            }
            catch (Exception exc)
            {
                Mivanix.EslControl.EslController.LogException("EslImageEditorField, OnMouseUp when resizing: " + exc.Message);
            }
        }

        /// <summary>
        /// Hit-tests a screen point and returns the topmost object under it together with the part
        /// that was hit. An unselected object is hit anywhere inside it, while a selected one also
        /// exposes 5-pixel edge and corner handles.
        /// </summary>
        private EslImgLayout.EslObject FocusedDrawingObject(Point MousePosition, out SelectedParts SelectPart)
        {
            // The handle band is measured in screen pixels, so it stays the same width at every
            // zoom.
            int dif = 5;
            if (Template == null || Template.Objects == null)
            {
                SelectPart = SelectedParts.None;
                return null;
            }
            // Walks from the last object, which is drawn on top, down to the first. The extra
            // first pass at index Count tests the primary selected object before all others.
            for (int index = Template.Objects.Count; index >= 0; index--)
            {
                EslImgLayout.EslObject CurrentObject = null;
                if (index == Template.Objects.Count)
                {
                    if (SelectedObject == null)
                        continue;
                    CurrentObject = SelectedObject;
                }
                else
                    CurrentObject = Template.Objects[index];
                // Scales the border into screen pixels and truncates each edge, matching how the
                // borders are drawn.
                SKRect Rect = CurrentObject.Border;
                Rect.Left = (int)(Rect.Left * ZoomLevel);
                Rect.Top = (int)(Rect.Top * ZoomLevel);
                Rect.Right = (int)(Rect.Right * ZoomLevel);
                Rect.Bottom = (int)(Rect.Bottom * ZoomLevel);
                // Unselected objects only answer to interior hits and report Center, so they can
                // be grabbed but not resized.
                if (!SelectedObjects.Contains(CurrentObject))
                {
                    if (MousePosition.X >= Rect.Left && MousePosition.X <= Rect.Right && MousePosition.Y >= Rect.Top && MousePosition.Y <= Rect.Bottom)
                    {
                        SelectPart = SelectedParts.Center;
                        return CurrentObject;
                    }
                    continue;
                }
                // A selected object that is missed, even within its handle band, lets the search
                // go on to the objects beneath it.
                SelectPart = FocusedDrawingObjectGetSelectedParts(MousePosition, dif, Rect);
                if (SelectPart != SelectedParts.None)
                {
                    return CurrentObject;
                }
            }
            SelectPart = SelectedParts.None;
            return null;
        }
        /// <summary>
        /// Classifies a point against a screen rectangle with a handle band of dif on each side.
        /// The left and right bands are tested before the top and bottom ones, so corners win over
        /// edges.
        /// </summary>
        private static SelectedParts FocusedDrawingObjectGetSelectedParts(Point MousePosition, int dif, SKRect Rect)
        { 
            SelectedParts Part;
            // For Rect left 100, top 50, 40×20 and dif 5: point (103,48) gives Top|Left, (120,52)
            // gives Top, (120,60) gives Center and (150,60) gives None.
            if (MousePosition.X >= Rect.Left - dif && MousePosition.X <= Rect.Left + dif)
            {
                if (MousePosition.Y >= Rect.Top - dif && MousePosition.Y <= Rect.Top + dif)
                {
                    Part = SelectedParts.Top | SelectedParts.Left;
                }
                else if (MousePosition.Y >= Rect.Top - dif + Rect.Height && MousePosition.Y <= Rect.Top + dif + Rect.Height)
                {
                    Part = SelectedParts.Bottom | SelectedParts.Left;
                }
                else if (MousePosition.Y >= Rect.Top && MousePosition.Y <= Rect.Top + Rect.Height)
                {
                    Part = SelectedParts.Left;
                }
                else
                {
                    Part = SelectedParts.None;
                }
            }
            else if (MousePosition.X >= Rect.Left - dif + Rect.Width && MousePosition.X <= Rect.Left + dif + Rect.Width)
            {
                if (MousePosition.Y >= Rect.Top - dif && MousePosition.Y <= Rect.Top + dif)
                {
                    Part = SelectedParts.Top | SelectedParts.Right;
                }
                else if (MousePosition.Y >= Rect.Top - dif + Rect.Height && MousePosition.Y <= Rect.Top + dif + Rect.Height)
                {
                    Part = SelectedParts.Bottom | SelectedParts.Right;
                }
                else if (MousePosition.Y >= Rect.Top && MousePosition.Y <= Rect.Top + Rect.Height)
                {
                    Part = SelectedParts.Right;
                }
                else
                {
                    Part = SelectedParts.None;
                }
            }
            else if (MousePosition.Y >= Rect.Top - dif && MousePosition.Y <= Rect.Top + dif)
            {
                if (MousePosition.X >= Rect.Left && MousePosition.X <= Rect.Left + Rect.Width)
                {
                    Part = SelectedParts.Top;
                }
                else
                {
                    Part = SelectedParts.None;
                }
            }
            else if (MousePosition.Y >= Rect.Top - dif + Rect.Height && MousePosition.Y <= Rect.Top + dif + Rect.Height)
            {
                if (MousePosition.X >= Rect.Left && MousePosition.X <= Rect.Left + Rect.Width)
                {
                    Part = SelectedParts.Bottom;
                }
                else
                {
                    Part = SelectedParts.None;
                }
            }
            else if (MousePosition.X >= Rect.Left && MousePosition.X <= Rect.Right && MousePosition.Y >= Rect.Top && MousePosition.Y <= Rect.Bottom)
            {
                Part = SelectedParts.Center;
            }
            else
            {
                Part = SelectedParts.None;
            }
            return Part;
        }

        /// <summary>
        /// Builds a crosshair cursor of size x by y, swapping it in for the previous one. If
        /// anything fails it returns the old cursor, or the default cursor when none is left.
        /// </summary>
        private Cursor crossCursor(Pen pen, Brush brush, string name, int x, int y)
        {
            Bitmap Mousebmp = null;
            Graphics MouseGraph = null;
            try { 
                // When 10 × ZoomLevel truncates to 0, the Bitmap constructor throws; that error is
                // logged and handled like any other failure here.
                Mousebmp = new Bitmap(x, y);
                MouseGraph = Graphics.FromImage(Mousebmp);

                GraphicsPath p1 = new GraphicsPath();
                GraphicsPath p2 = new GraphicsPath();

                // The two lines cross at the bitmap's center: at zoom 2 the bitmap is 20×20 and
                // both lines pass through 10.
                p1.AddLine(0, y / 2, x, y / 2);
                p2.AddLine(x / 2, 0, x / 2, y);

                MouseGraph.DrawPath(pen, p1);
                MouseGraph.DrawPath(pen, p2);
                
            
                // The label is drawn to the right of center and 35 pixels above the bottom edge;
                // every caller in this class passes an empty label.
                MouseGraph.DrawString(name, this.Font, brush, x / 2 + 5, y - 35);

                // The old cursor and its icon handle are released before the new ones are made, so
                // at most one native icon handle is held at a time.
                if (_crossCursor != null)
                {
                    _crossCursor.Dispose();
                    _crossCursor = null;
                    DestroyIcon(IconPtr);
                }
                // GetHicon creates a native icon that is not freed when the bitmap is disposed,
                // which is why the handle is kept in IconPtr for DestroyIcon.
                IconPtr = Mousebmp.GetHicon();

                _crossCursor = new Cursor(IconPtr);
            
            }
            catch (Exception exc)
            {
                Mivanix.EslControl.EslController.LogException("EslImageEditorField, crossCursor: " + exc.Message);
            }
            finally
            {
                if (Mousebmp != null) Mousebmp.Dispose();
                if (MouseGraph != null) MouseGraph.Dispose();
            }
        if (_crossCursor == null) return Cursors.Default;
            return _crossCursor;
        }

        /// <summary>
        /// Tells whether an object is an unfilled placeholder: it returns true if any of its text,
        /// barcode, last-update, image or section parts exists with empty content or an empty file
        /// name. Null gives false.
        /// </summary>
        public bool ObjectIsEmpty(EslImgLayout.EslObject CurrentObject)
        {
            if (CurrentObject == null) return false;
            bool flag = false;
            if (CurrentObject.Text != null && string.IsNullOrEmpty(CurrentObject.Text.Content))
            {
                flag = true;
            }
            else if (CurrentObject.Barcode != null && string.IsNullOrEmpty(CurrentObject.Barcode.Content))
            {
                flag = true;
            }
            else if (CurrentObject.LastUpdate != null && string.IsNullOrEmpty(CurrentObject.LastUpdate.Content))
            {
                flag = true;
            }
            else if (CurrentObject.Image != null && string.IsNullOrEmpty(CurrentObject.Image.File))
            {
                flag = true;
            }
            else if (CurrentObject.Section != null && string.IsNullOrEmpty(CurrentObject.Section.Content))
            { 
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Pushes the primary selection through the editor's field update, adds it to the template
        /// if it is new and writes the XML. It runs on the editor's selection event and after a new
        /// object is created.
        /// </summary>
        private void UpdateSelectedObject()
        {
            if (SelectedObject == null)
            {
                return;
            }
            try
            {
                EslImgLayout.EslObject CurrentObject = SelectedObject;
                // The editor receives a local copy of the reference; anything it assigns to that
                // variable does not change SelectedObject.
                TemplateEditor.UpdateSelectedObject(ref CurrentObject, false);
                // Adding here is how a newly drawn object first enters the template.
                if (!Template.Objects.Contains(SelectedObject))
                {
                    Template.Objects.Add(SelectedObject);
                    pictureBoxEditor.Refresh();
                }
                // A text object with empty content is not written to the XML yet, so a blank text
                // box does not reach the saved template.
                if (SelectedObject.Text == null || !string.IsNullOrEmpty(SelectedObject.Content))
                    TemplateEditor.UpdateXmlTemplate();
                pictureBoxEditor.Refresh();
            }
            catch
            {
                // Any failure during the update is reported in the status box as a number format
                // error.
                pictureEditorTextbox.Text = "Number format error!";
            }
        }

        /// <summary>
        /// Hides Control.Refresh, so calls through this type redraw only the canvas, not the whole
        /// control.
        /// </summary>
        public void Refresh()
        {
            pictureBoxEditor.Refresh();
        }

        /// <summary>
        /// Clears the selection and hover and resets the cursor for the current draw mode.
        /// </summary>
        public void DeSelectObject()
        {
            SelectedObject = null;
            hoverObject = null;
            if (TemplateEditor.DrawMode != DrawingMode.MOVE)
                Cursor = crossCursor(new Pen(Color.Gray, ZoomLevel < 1 ? 1 : (int)ZoomLevel), Brushes.Gray, "", (int)(10 * ZoomLevel), (int)(10 * ZoomLevel));
            else
                Cursor = Cursors.Default;
            pictureBoxEditor.Refresh();
        }

        /// <summary>
        /// Nudges every selected object by the given template-pixel offsets. Each axis moves only
        /// if the object would still overlap the template afterwards.
        /// </summary>
        public bool MoveSelectedObjects(short diff_x, short diff_y)
        {
            foreach (EslImgLayout.EslObject obj in SelectedObjects)
            {
                // With a template 128 high, an object at Y=120 with height 10 and diff_y 10 would
                // start at 130, so it is not moved vertically; X is checked separately.
                if (obj.Y + obj.Height + diff_y > 0 && obj.Y + diff_y < Template.Height)
                {
                    obj.Y += diff_y;
                }
                if (obj.X + obj.Width + diff_x > 0 && obj.X + diff_x < Template.Width)
                {
                    obj.X += diff_x;
                }
            }
            // The result is true even when no object moved.
            return true;
        }
        /// <summary>
        /// Maps a menu item to its action, then writes the XML and redraws.
        /// </summary>
        private void contextMenuEditor_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if(e.ClickedItem == toolStripMenuItemSendToBack)
                ExecuteContextMenuAction(ContextMenuAction.SendToBack);
            else if (e.ClickedItem == toolStripMenuItemSendBackward)
                ExecuteContextMenuAction(ContextMenuAction.SendBackward);
            else if(e.ClickedItem == toolStripMenuItemBringForward)
                ExecuteContextMenuAction(ContextMenuAction.SendForward);
            else if (e.ClickedItem == toolStripMenuItemBringToFront)
                ExecuteContextMenuAction(ContextMenuAction.SendToFront);
            else if (e.ClickedItem == toolStripMenuItemDelete)
                ExecuteContextMenuAction(ContextMenuAction.Delete);
            else if (e.ClickedItem == toolStripMenuItemCut)
                ExecuteContextMenuAction(ContextMenuAction.Cut);
            else if (e.ClickedItem == toolStripMenuItemCopy)
                ExecuteContextMenuAction(ContextMenuAction.Copy);
            else if (e.ClickedItem == toolStripMenuItemPaste)
                ExecuteContextMenuAction(ContextMenuAction.Paste);
            TemplateEditor.UpdateXmlTemplate();
            Refresh();
        }


        /// <summary>
        /// Runs an edit, arrange or clipboard action on the current selection, then writes the XML
        /// and redraws. It returns false without doing anything when there is nothing to act on.
        /// </summary>
        public bool ExecuteContextMenuAction(ContextMenuAction action)
        {
            var CurrentClipboard = TemplateEditor.Clipboard;
            // With nothing selected, only SelectAll and a Paste with a non-empty clipboard go
            // ahead.
            if (SelectedObject == null && (action != ContextMenuAction.Paste || CurrentClipboard.Objects.Count == 0) && action != ContextMenuAction.SelectAll)
            {
                return false;
            }
            // The actions work on a copy because Delete and Paste replace SelectedObjects while
            // they run.
            var list = new List<EslImgLayout.EslObject>(); 
                list.AddRange(SelectedObjects);
            switch (action)
            {
                case ContextMenuAction.Paste: PasteSelection(list); break;
                case ContextMenuAction.Cut: CutSelection(list); break;
                case ContextMenuAction.Copy: CopySelection(list); break;
                case ContextMenuAction.Delete: DeleteSelection(list); break;
                case ContextMenuAction.SendToFront: SendToFront(list); break;
                case ContextMenuAction.SendForward: SendForward(list); break;
                case ContextMenuAction.SendBackward: SendBackward(list); break;
                case ContextMenuAction.SendToBack: SendToBack(list); break;
                case ContextMenuAction.SelectAll: SelectAll(); break;
            }
            TemplateEditor.UpdateXmlTemplate();
            Refresh();
            return true;
        }

        /// <summary>
        /// Moves each selected object to index 0, starting from the highest index, so their order
        /// is kept. Objects at 2 and 5 end up first and second, in that order. OrderBy computes all
        /// indexes before the loop starts moving anything.
        /// </summary>
        private void SendToBack(List<EslImgLayout.EslObject> Selection)
        {
            foreach (var obj in Selection.OrderByDescending(obj => Template.Objects.IndexOf(obj)))
            {
                Template.Objects.Remove(obj);
                Template.Objects.Insert(0, obj);
            }
        }
        /// <summary>
        /// Swaps each selected object with the one just below it, lowest first, so neighbours that
        /// are both selected move down together. Objects at 3 and 4 end at 2 and 3.
        /// </summary>
        private void SendBackward(List<EslImgLayout.EslObject> Selection)
        {
            EslImgLayout.EslObject tmp;
            int idx;
            foreach (var obj in Selection.OrderBy(obj => Template.Objects.IndexOf(obj)))
            {
                // As soon as one object is already at the bottom or not found, the method returns
                // and the objects after it stay where they are.
                if ((idx = Template.Objects.IndexOf(obj)) < 1) return;
                tmp = Template.Objects[idx - 1];
                Template.Objects[idx - 1] = Template.Objects[idx];
                Template.Objects[idx] = tmp;
            }
        }
        /// <summary>
        /// Swaps each selected object with the one just above it, highest first, so selected
        /// neighbours move up together.
        /// </summary>
        private void SendForward(List<EslImgLayout.EslObject> Selection)
        {
            EslImgLayout.EslObject tmp;
            int idx;
            foreach (var obj in Selection.OrderByDescending(obj => Template.Objects.IndexOf(obj)))
            {
                idx = Template.Objects.IndexOf(obj);
                // The loop ends at the first object that is already on top or not in the template.
                if (idx < 0 || idx >= Template.Objects.Count - 1) return;
                tmp = Template.Objects[idx + 1];
                Template.Objects[idx + 1] = Template.Objects[idx];
                Template.Objects[idx] = tmp;
            }
        }
        /// <summary>
        /// Removes the selected objects from this template and clears the selection.
        /// </summary>
        private void DeleteSelection(List<EslImgLayout.EslObject> Selection)
        {
            foreach (EslImgLayout.EslObject obj in Selection)
            {
                Template.Objects.Remove(obj);
            }
            SelectedObject = null;
            // The clipboard is emptied too, because it may still hold the objects that were just
            // deleted.
            TemplateEditor.Clipboard.Clear();
            TemplateEditor.UpdateObjectFields();
        }
        /// <summary>
        /// Appends each selected object at the end of the list, lowest index first, so they become
        /// topmost and keep their order.
        /// </summary>
        private void SendToFront(List<EslImgLayout.EslObject> Selection)
        {
            foreach (var obj in Selection.OrderBy(obj => Template.Objects.IndexOf(obj)))
            {
                Template.Objects.Remove(obj);
                Template.Objects.Add(obj);
            }
        }

        private void CopySelection(List<EslImgLayout.EslObject> Selection)
        {
            CopyOrCutSelection(Selection, true);
        }
        private void CutSelection(List<EslImgLayout.EslObject> Selection)
        {
            CopyOrCutSelection(Selection, false);
        }
        /// <summary>
        /// Fills the editor's clipboard with the selection in z-order and records whether it is a
        /// cut, which template it came from and its top-left corner. The objects themselves stay in
        /// place until they are pasted.
        /// </summary>
        private void CopyOrCutSelection(List<EslImgLayout.EslObject> Selection, bool copy)
        {
            try
            {
                ImgObjectClipboard CurrentClipboard = TemplateEditor.Clipboard;
                // The minimum X and Y of the selection become the paste anchor. Objects at (30,40)
                // and (50,20) give an offset of (30,20).
                int xmin = 65535, ymin = 65535;
                CurrentClipboard.Objects.Clear();
                foreach (EslImgLayout.EslObject obj in Selection.OrderBy(obj => Template.Objects.IndexOf(obj)))
                {
                    if (obj.X < xmin) xmin = obj.X;
                    if (obj.Y < ymin) ymin = obj.Y;
                    // References, not clones, go into the clipboard, so the live objects are what
                    // get outlined, moved or cloned at paste time.
                    CurrentClipboard.Objects.Add(obj);
                }
                CurrentClipboard.IsCutAction = !copy;
                CurrentClipboard.Source = Template;
                CurrentClipboard.ClipboardOffset = new System.Drawing.Point(xmin, ymin);
                TemplateEditor.UpdateObjectFields();
            }
            catch (Exception exc)
            {
                Mivanix.EslControl.EslController.LogException("Copy Selection: " + exc.Message);
            }
        }

        /// <summary>
        /// Places the clipboard objects so that the clipboard offset lands on the target point. The
        /// pasted objects become the new selection.
        /// </summary>
        private void PasteSelection(List<EslImgLayout.EslObject> Selection)
        {
            try
            {
                // Paste target: the press point while the mouse is down or the context menu is
                // open. Otherwise it is the pointer when over the canvas, or else the origin. It is
                // taken from screen pixels to template pixels, as moving does.
                Point pos = MousePressed || contextMenuEditor.Visible ? MousePressedPosition : _PictureBoxHasFocus ? MouseMovePosition : new Point(0,0);
                pos = new Point((int)(pos.X / ZoomLevel), (int)(pos.Y / ZoomLevel));
                ImgObjectClipboard CurrentClipboard = TemplateEditor.Clipboard;
                List<EslImgLayout.EslObject> ObjectsToSelect = new List<EslImgLayout.EslObject>();
                // A copy adds clones and leaves the clipboard filled, so it can be pasted again.
                // With offset (30,20), an object at (50,20) pasted at (100,100) lands at
                // (120,100).
                if (!CurrentClipboard.IsCutAction)
                {
                    foreach (EslImgLayout.EslObject ccObj in CurrentClipboard.Objects)
                    {
                        EslImgLayout.EslObject CurrentObject = ccObj.Clone();
                        CurrentObject.X = (short)(pos.X + (CurrentObject.X - CurrentClipboard.ClipboardOffset.X));
                        CurrentObject.Y = (short)(pos.Y + (CurrentObject.Y - CurrentClipboard.ClipboardOffset.Y));
                        Template.Objects.Add(CurrentObject);
                        ObjectsToSelect.Add(CurrentObject);
                    }
                }
                else
                {
                    // A cut is pasted once: afterwards the clipboard is emptied.
                    foreach (EslImgLayout.EslObject ccObj in CurrentClipboard.Objects)
                    {
                        // When cutting from another template, a clone is added here and the
                        // original is removed from its source template.
                        if (CurrentClipboard.Source != Template)
                        {
                            EslImgLayout.EslObject CurrentObject = ccObj.Clone();
                            CurrentObject.X = (short)(pos.X + (CurrentObject.X - CurrentClipboard.ClipboardOffset.X));
                            CurrentObject.Y = (short)(pos.Y + (CurrentObject.Y - CurrentClipboard.ClipboardOffset.Y));
                            CurrentClipboard.Source.Objects.Remove(ccObj);
                            Template.Objects.Add(CurrentObject);
                            ObjectsToSelect.Add(CurrentObject);
                        }
                        else
                        {
                            // When cutting within the same template, the original object itself is
                            // moved to the target and nothing is added.
                            ccObj.X = (short)(pos.X + (ccObj.X - CurrentClipboard.ClipboardOffset.X));
                            ccObj.Y = (short)(pos.Y + (ccObj.Y - CurrentClipboard.ClipboardOffset.Y));
                            ObjectsToSelect.Add(ccObj);
                        }
                    }
                    CurrentClipboard.Objects.Clear();
                }
                // Selecting the pasted objects lets the user drag or delete them straight away.
                SelectedObjects.Clear();
                SelectedObjects.AddRange(ObjectsToSelect);
                TemplateEditor.UpdateObjectFields();
            }
            catch (Exception exc)
            {
                Mivanix.EslControl.EslController.LogException("EslImageEditorField, MenuItemCopy: " + exc.Message);
            }
        }

        /// <summary>
        /// Selects every object in the template, drops the hover and resets the cursor for the
        /// current draw mode.
        /// </summary>
        private void SelectAll()
        {
            SelectedObjects.Clear();
            foreach (var item in Template.Objects)
                SelectedObjects.Add(item);
            hoverObject = null;
            if (TemplateEditor.DrawMode != DrawingMode.MOVE)
                Cursor = crossCursor(new Pen(Color.Gray, ZoomLevel < 1 ? 1 : (int)ZoomLevel), Brushes.Gray, "", (int)(10 * ZoomLevel), (int)(10 * ZoomLevel));
            else
                Cursor = Cursors.Default;
            pictureBoxEditor.Refresh();
        }

        /// <summary>
        /// True only while something is selected and the pointer is over the panel or the canvas.
        /// </summary>
        private bool HasFocus
        {
            get
            {
                if (SelectedObject != null && (_PanelHasFocus || _PictureBoxHasFocus)) 
                    return true;
                return false;
            }
        }

        /// <summary>
        /// These flags follow pointer entry and exit only, as the picture-box handlers do.
        /// </summary>
        private void panelEditor_MouseEnter(object sender, EventArgs e)
        {
            _PanelHasFocus = true;
        }

        private void panelEditor_MouseLeave(object sender, EventArgs e)
        {
            _PanelHasFocus = false;
        }

        /// <summary>
        /// Writes the duration box straight into the template; the value is an integer taken from
        /// the box, which allows 0 to 100000.
        /// </summary>
        private void numericUpDownDuration_ValueChanged(object sender, EventArgs e)
        {
            Template.Duration = (int)numericUpDownDuration.Value;
        }

        /// <summary>
        /// Accepts only file drops, as a copy. Any other data leaves the effect at None, so the
        /// drop is refused.
        /// </summary>
        private void panelEditor_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Hands the dropped file paths to the editor for import into this field.
        /// </summary>
        private void panelEditor_DragDrop(object sender, DragEventArgs e)
        {
            string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop);
            TemplateEditor.ImportImages(fileNames, this);
        }

        /// <summary>
        /// Opens the shared color dialog seeded with the template background. On OK it stores the
        /// new color and refreshes the button and the canvas layout.
        /// </summary>
        private void buttonColor_Click(object sender, EventArgs e)
        {
            if (Template == null) return;
            TemplateEditor.colorDlg.Color = Color.FromArgb((int)(uint)Template.Background);
            if (TemplateEditor.colorDlg.ShowDialog() == DialogResult.OK)
            {
                // The chosen color's ARGB int is reinterpreted through uint into an SKColor, the
                // reverse of the conversion used to seed the dialog.
                Template.Background = (SKColor)(uint)TemplateEditor.colorDlg.Color.ToArgb();
                UpdateControls(true);
                Update(true);
            }
        }
    }
}
